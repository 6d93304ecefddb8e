using UnityEngine;

/// <summary>
/// The bar at the top of the screen: the player's coins, and a back button when asked for.
/// </summary>
public class UITop : MonoBehaviour
{
    static UITop _instance;

    public UILabel coinsLabel;
    public GameObject backButtonGO;

    void Awake()
    {
        _instance = this;
    }

    void OnEnable()
    {
        CurrencyManager.coinsChangedEvent += UpdateCoins;
        UpdateCoins(MoneyManager.currentCoins);
    }

    void OnDisable()
    {
        CurrencyManager.coinsChangedEvent -= UpdateCoins;
    }

    void UpdateCoins(int coins)
    {
        coinsLabel.text = coins.ToString();
    }

    public static void Toggle(bool isShown, bool toggleBack)
    {
        if (_instance == null)
            return;
        _instance.gameObject.SetActive(isShown);
        _instance.backButtonGO.SetActive(toggleBack);
    }
}
