using UnityEngine;


/// <summary>
/// Holder that takes one EventButton as a child and forwards clicks to whatever click handler that
/// button carries.
/// </summary>
public class UIActiveEventButton : MonoBehaviour {
	private Transform _myTF;
	private GameObject _myGO;

	/// <summary>
	/// Current show event button. Will not be null if assigned.
	/// </summary>
	public EventButton activeEventButton;

	void Awake() {
		_myTF = this.transform;
		_myGO = this.gameObject;
	}

	/// <summary>
	/// Awake must have run first, because _myTF is needed to reparent. eventButton must not be
	/// null.
	/// </summary>
	public void SetActiveEventButton(EventButton eventButton) {
		// Save a reference
		activeEventButton = eventButton;

		// New parent the event button
		activeEventButton.myTF.SetParent(_myTF);

		// Show on screen
		activeEventButton.Toggle(true);
		
		Toggle(true);
	}
	
	public void ClickActiveEventButton() {
		// Clicks are ignored when nothing is assigned or the assigned button is hidden.
		if (activeEventButton == null || !activeEventButton.gameObject.activeSelf) {
			return;
		}

		// Handlers are tried in order: NGUI UIEventTrigger, then NGUI UIButton, then Unity UI
		// Button. Only the first one found is fired.
		UIEventTrigger uiTrigger = activeEventButton.GetComponent<UIEventTrigger>();
		if (uiTrigger != null) {
			EventDelegate.Execute(uiTrigger.onClick);
			return;
		}

		UIButton ed = activeEventButton.GetComponent<UIButton>();
		if (ed != null) {
			EventDelegate.Execute(ed.onClick);
			return;
		}

		UnityEngine.UI.Button b = activeEventButton.GetComponent<UnityEngine.UI.Button>();
		if (b != null) {
			b.onClick.Invoke();
			return;
		}
	}


	public void Toggle(bool isShown = true) {
		_myGO.SetActive(isShown);
	}
}

/// <summary>
/// UI Event Buttons. It manages which event button to show at a time. For event ads etc.
/// </summary>
public class UIEventButtons : MonoBehaviour {


	#region Instance
	/// <summary>
	/// Event instance
	/// </summary>
	private static UIEventButtons _instance;

	/// <summary>
	/// Active event button.
	/// </summary>
	[SerializeField]
	private UIActiveEventButton _activeEventButton;


	/// <summary>
	/// Event buttons.
	/// </summary>
	[SerializeField]
	private EventButton[] _eventButtons;
	#endregion


	#region Monobehaviour
	void Awake() {
		_instance = this;

		if (_eventButtons == null || _eventButtons.Length == 0) {
			Debug.Log("UIEventButtons:Awake - Please drag all event buttons in");
		}
	}
	#endregion


	#region Public Method
	/// <summary>
	/// Turn on the button with eventType. And turn off others.
	/// </summary>
	public static void Show(EventManager.EventType eventType) {
		if (instance == null) {
			return;
		}
		
		// Every button is sent back under this object and hidden first, so at most one is shown.
		// If no type matches, none remains visible.
		HideAll();

		foreach (var eb in instance._eventButtons) {
			if (eb.eventType != eventType) {
				continue;
			} 

			// Only the first button with a matching type is used.
			instance._activeEventButton.SetActiveEventButton(eb);
			break;
		}
	}

	/// <summary>
	/// Turn off all event buttons.
	/// </summary>
	public static void HideAll() {
		if (instance == null) {
			return;
		}
		
		for (int i = 0; i < instance._eventButtons.Length; i ++) {
			EventButton eb = instance._eventButtons[i];
			// Reparenting back here undoes the move made by SetActiveEventButton.
			eb.myTF.SetParent(instance.transform);
			eb.Toggle(false);
		}
	}
	#endregion


	#region Event Button Callback
	public void OnBuyChestClick() {
		EventManager.SetEvent(EventManager.EventType.BuyChest);
	}
	
	public void OnWatchVideoClick() {
		EventManager.SetEvent(EventManager.EventType.WatchVideoForCoins);
	}
	
	public void OnNewbiePackClick() {
		EventManager.SetEvent(EventManager.EventType.BuyNewbiePack);
	}
	
	public void OnFreeCoinsClick() {
		EventManager.SetEvent(EventManager.EventType.FreeCoins);
	}

	#endregion


	#region Property
	public static UIEventButtons instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<UIEventButtons>();
			}
			return _instance;
		}
	}
	#endregion
}
