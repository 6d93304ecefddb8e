/*
 * Runs the claw-machine screen as a four-state machine: a paid press moves idle to hover, a second
 * press grabs, and a play ends either in wait, which only ItemPickedUp clears, or back in idle
 * when MoveToDropPosition finishes outside wait. Static members reach the scene object through the
 * lazy instance lookup. A free-play schedule is kept in PlayerPrefs as UTC ticks plus a play
 * count, so the wait carries over between sessions.
 */
using System;
using System.Collections;
using UnityEngine;

public class ClawMachine : MonoBehaviour
{
    public Animation hover;
    public Animation grab;
    public GameObject machine;
    public UILabel timer;
    public Animation lightAnims;
    public Animation button;

    /// <summary>
    /// Shows the price while idle and the localized Grab once the claw hovers.
    /// </summary>
    [SerializeField]
    UILabel _buttonLabel;

    /// <summary>
    /// Set while the not-enough-coins box is open, so further presses are ignored until its
    /// callback clears it.
    /// </summary>
    bool _isCheckingMoney = false;

    ClawState state;

    #region public
    /// <summary>
    /// On Time.time's scale. Read lazily from PlayerPrefs, with 0 meaning not loaded yet: the saved
    /// UTC time (in ticks) becomes Time.time plus the seconds left, so the time that passed while
    /// the game was closed counts.
    /// </summary>
    public static float nextFreeTime
    {
        get
        {
            long savedTicks;
            if (_nextFreeTime == 0f && long.TryParse(PlayerPrefs.GetString(NEXT_FREE_TIME), out savedTicks))
            {
                // For example, saved ticks 90 s after now, read at Time.time 10, give 100.
                _nextFreeTime = Time.time + (float)TimeSpan.FromTicks(savedTicks - DateTime.UtcNow.Ticks).TotalSeconds;
            }
            return _nextFreeTime;
        }
    }

    public bool isClawMachineIdle
    {
        get { return state == ClawState.idle; }
    }
    #endregion

    static readonly string NEXT_FREE_TIME = "NEXT_FREE_TIME";
    static readonly string TOTAL_FREE_GAME = "TOTAL_FREE_GAME";
    /// <summary>
    /// Static, so one schedule is shared for the whole session rather than per object.
    /// </summary>
    static float _nextFreeTime = 0f;


    enum ClawState
    {
        idle,
        hover,
        grab,
        wait
    }

    void Awake()
    {
        // Hidden with the price label shown from the start, so the screen only appears through
        // ShowClawMachine.
        transform.localPosition = Vector3.zero;
        ToggleClawMachine(false);
        SetButtonLabelToPrice();
    }

    void Start()
    {
        CheckHideClawNew();
    }

    void Update()
    {
        // Ticked on every Update of this component, whatever the game state.
        ClawRewardManager.UpdateResetTimer();
        if (GameManager.curState == State.ClawGame)
        {
            // Escape, which Unity also reports for the Android back key, only tries to close the
            // screen in the ClawGame state.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Hide();
            }
        }
    }

    public static void CheckHideClawNew()
    {
        UIFrontpageButtons.ToggleClawMachineNew(ClawRewardManager.hasNewPrizes);
    }

    void SetButtonLabelToPrice()
    {
        _buttonLabel.text = COST + "G";
    }

    void SetButtonLabelToGrab()
    {
        _buttonLabel.text = StringHelper.Localize("Grab");
    }

    public static void ShowClawMachine()
    {
        UIFrontpage.Toggle(false);
        instance.ToggleClawMachine(true);
        GameManager.SetState(State.ClawGame);
        // The flag is cleared before the front page's new marker is refreshed from it.
        ClawRewardManager.hasNewPrizes = false;
        CheckHideClawNew();
        UITop.Toggle(true, toggleBack: true);// the re-opening sequence is messy; i prefer make the back button to be assigned maunally.
    }

    public void Hide()
    {
        DoHide(true);
    }

    public static void DoHide(bool showFrontpage)
    {
        // Closing is refused while a prize is unclaimed or a play is under way, so Escape mid-game
        // does nothing.
        if (GiftPickUp.allPrizesClaimed && instance.state == ClawState.idle)
        {
            instance.ToggleClawMachine(false);
            if (showFrontpage)
            {
                UIFrontpage.Toggle(true);
            }
        }
    }
    void ToggleClawMachine(bool isShown = true)
    {
        // Show / hide the gameObject
        machine.SetActive(isShown);
    }

    public void ClawButtonPressed()
    {
        // Presses act only from idle (pay and start) or hover (grab); grab and wait ignore them.
        if(!_isCheckingMoney && state == ClawState.idle)
        {
            if(MoneyManager.CheckCoins(COST))
            {
                MoneyManager.SpendCoins(COST);
                GameAnalytics.SpendCoinsClawMachine(COST);
                GameAnalytics.PlayClawMachineEvent(MoneyManager.currentCoins);
                StartClawGame();
                _isCheckingMoney = false;
            }
            else
            {
                _isCheckingMoney = true;
                UIMessageBox.ShowSmallMessageBox(StringHelper.Localize("You need {0} coins to play!", COST), NotEnoughtCoins);
            }
        }
        else
        if (state == ClawState.hover)
        {
            StartClawGame();
        }
    }

    /// <summary>
    /// Clears the flag when the message box calls back, letting the button work again.
    /// </summary>
    void NotEnoughtCoins() // this callback is required
    {
        _isCheckingMoney = false;
    }

    void StartClawGame()
    {
        switch (state)
        {
            case ClawState.idle:
                StartMachine();
                break;
            case ClawState.hover:
                Grab();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Run as a coroutine: moves the claw to the drop point, after two seconds back to the rest
    /// point, and a second later, unless WaitForPickUp set wait meanwhile, returns to idle with the
    /// ready button, losing lights and the price.
    /// </summary>
    public IEnumerator MoveToDropPosition()
    {
        lightAnims.Play("CMachineLightsProcessing");
        TweenPosition.Begin(hover.gameObject, 1f, new Vector3(-12, 33, 0));
        yield return new WaitForSeconds(2f);
        TweenPosition.Begin(hover.gameObject, 1f, new Vector3(15, 33, 0));
        //wait for the hanger move back to home position
        yield return new WaitForSeconds(1f);
        if (state != ClawState.wait)
        {
			state = ClawState.idle;

			button.Play("CMachineButtonReady");
            lightAnims.Play("CMachineLightsLose");
            lightAnims.Play("CMachineLightsIdle", AnimationPlayMode.Queue);
            SetButtonLabelToPrice();
        }
    }

    void StartMachine()
    {
        // The delta grows with the saved play count: 15 min, then 60 min, then 6 h after that.
        // Deltas are seconds added to Time.time, e.g. a third play at Time.time 100 gives 100 +
        // 21600 = 21700.
        if (Time.time > nextFreeTime)
        {
            // Reached only once the saved time has passed; earlier plays leave the schedule and
            // count untouched.
            int totalFreeGame = PlayerPrefs.GetInt(TOTAL_FREE_GAME, 0);
            if (totalFreeGame == 0)
            {
                _nextFreeTime = Time.time + FIRST_DELTA;
            }
            else if (totalFreeGame == 1)
            {
                _nextFreeTime = Time.time + SECOND_DELTA;
            }
            else
            {
                _nextFreeTime = Time.time + DELTA;
            }
            // The incremented count and the new time, as a UTC time, are both written to PlayerPrefs.
            PlayerPrefs.SetInt(TOTAL_FREE_GAME, ++totalFreeGame);
            PlayerPrefs.SetString(NEXT_FREE_TIME, DateTime.UtcNow.AddSeconds(_nextFreeTime - Time.time).Ticks.ToString());
        }
        SetButtonLabelToGrab();
        // hanger prefab need to be enabled first if Play() instead of CrossFade() is used in this state.
        hover.CrossFade("hanger_hover");
        state = ClawState.hover;
        lightAnims.Play("CMachineLightsProcessing");
        // Once lets the queued ready clip follow the press, while Grab uses ClampForever to hold
        // the button down.
        button["CMachineButtonPressed"].wrapMode = WrapMode.Once;
        button.Play("CMachineButtonPressed");
        button.Play("CMachineButtonReady", AnimationPlayMode.Queue);
    }

    void Grab()
    {
        hover.Stop();
        grab.Play();
        button["CMachineButtonPressed"].wrapMode = WrapMode.ClampForever;
        button.Play("CMachineButtonPressed");
        lightAnims.Play("CMachineLightsIdle");

        // Left only when WaitForPickUp or MoveToDropPosition moves the state on.
        state = ClawState.grab;
    }

    public void WaitForPickUp()
    {
        // Wait stops MoveToDropPosition from resetting to idle.
        state = ClawState.wait;
        lightAnims.Play("CMachineLightsWinNormal");
    }

    public void ItemPickedUp()
    {
        SetButtonLabelToPrice();
        state = ClawState.idle;
        button.Play("CMachineButtonReady");
    }

    static readonly int COST = 25;
    static readonly int FIRST_DELTA = 15 * 60;
    static readonly int SECOND_DELTA = 60 * 60;
    static readonly int DELTA = 6 * 60 * 60;

    public static void UpdateTimer(TimeSpan timeSpan)
    {
        // Each part is zero-padded to two digits, e.g. 1 h 5 min 9 s shows 01:05:09.
        instance.timer.text =StringHelper.Localize("Prize Reset in: {0}", string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds));
    }

    static ClawMachine _instance;
    public static ClawMachine instance
    {
        get
        {
            // Cached after the first hit; a null result is searched for again on the next access.
            if (_instance == null)
                _instance = FindObjectOfType<ClawMachine>();

            return _instance;
        }
    }
}
