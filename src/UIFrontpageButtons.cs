/*
 * Runs the front-page button row. It keeps a static instance, hides every "new" marker on wake,
 * lets TokenManager check the shop marker on start, and passes each button click to the screen or
 * purchase it opens.
 */
using UnityEngine;


[RequireComponent(typeof(UIGrid))]
public class UIFrontpageButtons : MonoBehaviour {

	public GameObject settingsNewGO;
	public GameObject worldsNewGO;
	public GameObject shopNewGO;
	public GameObject clawMachineGO;

	private UIGrid _uiGrid;

	#region Instance
	private static UIFrontpageButtons _instance;
	public static UIFrontpageButtons instance {
		get {
			if (_instance == null) {
				// This lookup lets the static toggles work before this component's Awake has set
				// the field.
				_instance = FindObjectOfType<UIFrontpageButtons>();
			}
			return _instance;
		}
	}
	#endregion

	void Awake() {
		_instance = this;
		_uiGrid = GetComponent<UIGrid>();

		// Start runs only after every Awake, so this reset cannot overwrite a shop marker that the
		// check in Start turns on.
		ToggleSettingsNew(false);
		ToggleWorldsNew(false);
		ToggleShopNew(false);
		ToggleClawMachineNew(false);
	}

	void Start() {
		TokenManager.CheckToggleShopNew();
	}

	/// <summary>
	/// Each toggle goes through instance and throws if no component is found in the scene or its
	/// marker field is unassigned.
	/// </summary>
	public static void ToggleSettingsNew(bool isShown = true) {
		instance.settingsNewGO.SetActive(isShown);
	}

	public static void ToggleWorldsNew(bool isShown = true) {
		instance.worldsNewGO.SetActive(isShown);
	}

	public static void ToggleShopNew(bool isShown = true) {
		instance.shopNewGO.SetActive(isShown);
	}

	public static void ToggleClawMachineNew(bool isShown = true) {
		instance.clawMachineGO.SetActive(isShown);
	}

	#region Event Handlers

	/// <summary>
	/// Event triggered when user click settings button
	/// </summary>
	public void ShowSettings() {
		UISettings.Show();
	}

    /// <summary>
    /// Event Trigger when user click remove ads button
    /// </summary>	
    public void PurchaseRemoveAds()
    {
        BillingManager.PurchaseRemoveAds();
    }

    public void ShopFlyerShop() {
        UIShopsController.ShowFlyerShop();
    }

    public void ShowExpansion()
    {
        UIExpansions.Toggle(true);
    }

    public void ShowClawMachine()
    {
        ClawMachine.ShowClawMachine();
    }
	#endregion
}
