/// <summary>
/// The cancel button shown while a game is looked for; pressing it (OnCancelClick) gives up and
/// goes back to the menu.
/// </summary>
public class UICancelConnect : UnityEngine.MonoBehaviour
{
    static UICancelConnect _instance;

    void Awake()
    {
        _instance = this;
        gameObject.SetActive(false);
    }

    public static void Show()
    {
        if (_instance != null)
            _instance.gameObject.SetActive(true);
    }

    public static void Hide()
    {
        if (_instance != null)
            _instance.gameObject.SetActive(false);
    }

    public void OnCancelClick()
    {
        Hide();
        OnlineGameManager.QuitGame();
    }
}
