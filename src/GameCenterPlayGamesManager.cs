/*
 * Connects the game to Google Play Games through the Prime31 PlayGameServices plugin: sign-in,
 * per-world survival leaderboards, a coins leaderboard and achievements. Awake subscribes to
 * GPGManager events and sizes the per-world flag arrays, and Start tries a silent sign-in. After
 * sign-in, each world's all-time leaderboard is requested, and each finished download requests the
 * next time scope, AllTime then Week then Today. The scope that is in flight is tracked per world.
 * Survival scores reported while signed out are cached in PlayerPrefs and uploaded after sign-in.
 * Static methods reach inspector-set ids through a scene instance that is looked up lazily.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using UnityEngine.SocialPlatforms;

public class GameCenterPlayGamesManager : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs key holding the player id taken from the last own-score reply.
	/// </summary>
	const string PREF_MY_PLAYER_ID = "GameCenterPlayGamesCachedMyPlayerId";
	/// <summary>
	/// Prefix only; the world name is appended, giving one cached-score key per world.
	/// </summary>
	const string PREF_CACHED_SCORE = "GameCenterPlayGamesCachedScore";

	/// <summary>
	/// Indexed by (int)World and sized to World._LastDoNotUse in Awake; they are null until Awake
	/// runs.
	/// </summary>
	static bool[] _isAllTimeLeaderboardRetrivedArray;
	static bool[] _isWeekLeaderboardRetrivedArray;
	static bool[] _isTodayLeaderboardRetrivedArray;
	static bool[] _isMyScoreRetrivedArray;

	/// <summary>
	/// Indexed by (int)World; only the Android array is read in this class.
	/// </summary>
	[SerializeField]
	string[] _survivalLeaderboardIdIOSArray;
	[SerializeField]
	string[] _survivalLeaderboardIdAndroidArray;

	public string coinsLeaderbardIdIOS = "LEADERBOARD_ID_COINS_IOS";
	public string coinsLeaderbardIdAndroid = "LEADERBOARD_ID_COINS_ANDROID";

	public bool debugMode;

	static GameCenterPlayGamesManager _instance;
	/// <summary>
	/// Public so other classes such as UIScoreRow can read them; _initialized is set in Start and
	/// gates the retry on resume.
	/// </summary>
	public static bool _initialized = false;
	public static bool _isAuthenticated = false;
	/// <summary>
	/// Holds, per world, the scope of the download that is in flight. DoScoresLoaded files the
	/// reply under this scope, so each world can have only one scope pending at a time.
	/// </summary>
	static TimeScope[] _curRetrivingTimeScope;

	/// <summary>
	/// Thresholds are paired by index with the achievement id arrays below. Loops index the ids by
	/// the key array's length, so each pair must stay the same length.
	/// </summary>
	readonly static int[] KEYS_PLAYED_GAMES = new int[] { 10, 50, 100, 500, 1000, 5000 };
	readonly static int[] KEYS_SURVIVED_SECONDS = new int[] { 15, 20, 30, 40, 50 };
	readonly static int[] KEYS_UNLOCKED_SPACESHIPS = new int[] { 1, 5, 10, 20, 25, 30, 40, 50 };
	readonly static int[] KEYS_RECORDED_VIDEOS = new int[] { 1, 5, 10, 20, 50 };
	readonly static int[] KEYS_COLLECTED_COINS = new int[] { 10, 100, 1000, 10000 };
	readonly static string[] ACHIEVEMENT_IDS_PLAYED_GAMES = new string[]
	{
		"ACHIEVEMENT_ID_PLAYED_GAMES_01",
		"ACHIEVEMENT_ID_PLAYED_GAMES_02",
		"ACHIEVEMENT_ID_PLAYED_GAMES_03",
		"ACHIEVEMENT_ID_PLAYED_GAMES_04",
		"ACHIEVEMENT_ID_PLAYED_GAMES_05",
		"ACHIEVEMENT_ID_PLAYED_GAMES_06"
	};
	readonly static string[] ACHIEVEMENT_IDS_SURVIVED_SECONDS = new string[]
	{
		"ACHIEVEMENT_ID_SURVIVED_SECONDS_01",
		"ACHIEVEMENT_ID_SURVIVED_SECONDS_02",
		"ACHIEVEMENT_ID_SURVIVED_SECONDS_03",
		"ACHIEVEMENT_ID_SURVIVED_SECONDS_04",
		"ACHIEVEMENT_ID_SURVIVED_SECONDS_05"
	};
	readonly static string[] ACHIEVEMENT_IDS_UNLOCKED_SPACESHIPS = new string[]
	{
		"ACHIEVEMENT_ID_UNLOCKED_SPACESHIPS_01",
		"ACHIEVEMENT_ID_UNLOCKED_SPACESHIPS_02",
		"ACHIEVEMENT_ID_UNLOCKED_SPACESHIPS_03",
		"ACHIEVEMENT_ID_UNLOCKED_SPACESHIPS_04",
		"ACHIEVEMENT_ID_UNLOCKED_SPACESHIPS_05",
		"ACHIEVEMENT_ID_UNLOCKED_SPACESHIPS_06",
		"ACHIEVEMENT_ID_UNLOCKED_SPACESHIPS_07",
		"ACHIEVEMENT_ID_UNLOCKED_SPACESHIPS_08"
	};

	readonly static string[] ACHIEVEMENT_IDS_RECORDED_VIDEOS = new string[]
	{
		"ACHIEVEMENT_ID_RECORDED_VIDEOS_01",
		"ACHIEVEMENT_ID_RECORDED_VIDEOS_02",
		"ACHIEVEMENT_ID_RECORDED_VIDEOS_03",
		"ACHIEVEMENT_ID_RECORDED_VIDEOS_04",
		"ACHIEVEMENT_ID_RECORDED_VIDEOS_05"
	};
	readonly static string[] ACHIEVEMENT_IDS_COLLECTED_COINS = new string[]
	{
		"ACHIEVEMENT_ID_COLLECTED_COINS_01",
		"ACHIEVEMENT_ID_COLLECTED_COINS_02",
		"ACHIEVEMENT_ID_COLLECTED_COINS_03",
		"ACHIEVEMENT_ID_COLLECTED_COINS_04",
	};

	/// <summary>
	/// Found in the scene on first use and cached; every static method that reads instance needs a
	/// manager in the scene.
	/// </summary>
	static GameCenterPlayGamesManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<GameCenterPlayGamesManager>();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Any scope other than the three listed reads as not retrieved.
	/// </summary>
	static bool GetLeaderboardRetrived(World w, TimeScope ts)
	{
		switch (ts) 
		{
		case TimeScope.AllTime:
			return _isAllTimeLeaderboardRetrivedArray [(int)w];
		case TimeScope.Week:
			return _isWeekLeaderboardRetrivedArray [(int)w];
		case TimeScope.Today:
			return _isTodayLeaderboardRetrivedArray [(int)w];
		default:
			return false;
		}
	}

	static void SetLeaderboardRetrived(World w, TimeScope ts, bool value)
	{
		switch (ts) 
		{
		case TimeScope.AllTime:
			_isAllTimeLeaderboardRetrivedArray [(int)w] = value;
			break;
		case TimeScope.Week:
			_isWeekLeaderboardRetrivedArray [(int)w] = value;
			break;
		case TimeScope.Today:
			_isTodayLeaderboardRetrivedArray [(int)w] = value;
			break;
		}
	}

	/// <summary>
	/// Reads only the all-time flag, returning false for a world index past the array instead of
	/// throwing.
	/// </summary>
	static bool GetLeaderboardRetrived(World w)
	{
		if ((int)w >= _isAllTimeLeaderboardRetrivedArray.Length) {
			return false;
		}

		return _isAllTimeLeaderboardRetrivedArray [(int)w];
	}

	/// <summary>
	/// True only once all three scopes have been filed for the world.
	/// </summary>
	static bool CheckAllLeaderboardsRetrived(World w)
	{
		return GetLeaderboardRetrived (w, TimeScope.AllTime) && GetLeaderboardRetrived (w, TimeScope.Week) && GetLeaderboardRetrived (w, TimeScope.Today) ;
	}

	static string myPlayerId
	{
		get
		{
			return PlayerPrefs.GetString(PREF_MY_PLAYER_ID);
		}
		set
		{
			PlayerPrefs.SetString(PREF_MY_PLAYER_ID, value);
		}
	}

	static int GetCachedScore(World w)
	{
		return PlayerPrefs.GetInt(PREF_CACHED_SCORE + w.ToString());
	}

	/// <summary>
	/// Keeps the highest score: with 120 cached, 90 leaves it alone and 150 replaces it. A missing
	/// key reads as 0, so only positive scores get cached.
	/// </summary>
	static void SetCachedScore(World w, int value)
	{
		if (value > GetCachedScore(w)) {
			PlayerPrefs.SetInt (PREF_CACHED_SCORE + w.ToString (), value);
		}
	}
		
	/// <summary>
	/// Sizes every per-world array to the World count and points each world at AllTime before any
	/// download starts.
	/// </summary>
	private void Awake() 
	{
		GPGManager.authenticationSucceededEvent += PlayerAuthenticated;
		GPGManager.loadScoresSucceededEvent += ScoresLoaded;
		GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent += CurrentPlayerScoreLoaded;

		_isAllTimeLeaderboardRetrivedArray = new bool[(int)World._LastDoNotUse];
		_isWeekLeaderboardRetrivedArray = new bool[(int)World._LastDoNotUse];
		_isTodayLeaderboardRetrivedArray = new bool[(int)World._LastDoNotUse];
		_isMyScoreRetrivedArray = new bool[(int)World._LastDoNotUse];

		_curRetrivingTimeScope = new TimeScope[(int)World._LastDoNotUse];
		for (int i = 0, imax = _curRetrivingTimeScope.Length; i < imax; i++) {
			_curRetrivingTimeScope [i] = TimeScope.AllTime;
		}
	}

	/// <summary>
	/// The handlers go with the manager, so a reloaded scene's manager has them once.
	/// </summary>
	private void OnDestroy()
	{
		GPGManager.authenticationSucceededEvent -= PlayerAuthenticated;
		GPGManager.loadScoresSucceededEvent -= ScoresLoaded;
		GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent -= CurrentPlayerScoreLoaded;
	}

	private void Start() 
	{
		_initialized = true;
		DoAuthentication();
	}

	static float lastTryAutheticationTime;

	/// <summary>
	/// Records the attempt time that OnApplicationPause uses for its 60-second throttle; forceMode
	/// calls authenticate instead of the silent attempt.
	/// </summary>
	public static void DoAuthentication(bool forceMode = false)
	{
		lastTryAutheticationTime = Time.unscaledTime;

		if(!forceMode)
			PlayGameServices.attemptSilentAuthentication();
		else 
			PlayGameServices.authenticate();
	}

	//---------------------------------------------------------------------------

	#region Player Authenticated
	static void PlayerAuthenticated(string param)
	{
		if (instance.debugMode)
		{
			Debug.Log(string.Format("GameCenterPlayGamesManager:PlayerAuthenticated({0}) - _isAuthenticated:{1}", param, _isAuthenticated));
		}

		if (_isAuthenticated)
		{
			return;
		}

		DoPlayerAuthenticated();

		// Load my score
		for (int w = 0, wmax = (int)World._LastDoNotUse; w < wmax; w++)
		{
			PlayGameServices.loadCurrentPlayerLeaderboardScore(instance._survivalLeaderboardIdAndroidArray[w], GPGLeaderboardTimeScope.AllTime, false);
		}
	}

	/// <summary>
	/// Sets the signed-in flag first, because ReportCoinsScore and the achievement reports check
	/// it. Then it starts each world's download chain at AllTime, uploads any cached offline scores
	/// and refreshes the leaderboard screen.
	/// </summary>
	static void DoPlayerAuthenticated()
	{
		_isAuthenticated = true;
		for (int w = 0, wmax = (int)World._LastDoNotUse; w < wmax; w++)
		{
			DownloadLeaderboard((World)w, TimeScope.AllTime);
		}
		CheckUploadCachedScore();
		UILeaderboard.CheckOnlineMode();	// Refresh screen
	}

	#endregion

	//---------------------------------------------------------------------------

	#region Download Scores
	static void ScoresLoaded(List<GPGScore> scores)
	{
		if (instance.debugMode) 
		{
			Debug.Log(string.Format("GameCenterPlayGameManager:ScoresLoaded({0})", scores.Count));
			Utils.logObject(scores);
		}
			
		if (scores.Count <= 0)
		{
			return;
		}

		DoScoresLoaded(GPGScore2World(scores[0]), GPGScores2LeaderboardScores(scores));
	} 

	static TimeScope GetCurrentRetrivingTimeScope(World w) 
	{
		return _curRetrivingTimeScope [(int)w];
	}

	static void SetCurrentRetrivingTimeScope(World w, TimeScope value)
	{
		_curRetrivingTimeScope [(int)w] = value;
	}

	/// <summary>
	/// Files the results under the scope recorded at request time, then requests the next scope.
	/// For world 0 after sign-in this takes three round trips: AllTime, Week, Today. Once all three
	/// flags are set, a later refresh from ShowLeaderboard stores its scope without starting the
	/// chain again.
	/// </summary>
	static void DoScoresLoaded(World world, List<LeaderboardScore> leaderboardScores)
	{
		TimeScope curTS = GetCurrentRetrivingTimeScope (world);
		ScoreManager.SetTopScores(world, curTS, leaderboardScores);
		UILeaderboard.UpdateLeaderboard(world, curTS);

		// Continue Download
		switch(curTS)
		{
		case TimeScope.AllTime:
			SetLeaderboardRetrived(world, TimeScope.AllTime, true);
			
			if (!CheckAllLeaderboardsRetrived (world)) 
			{
				DownloadLeaderboard(world, TimeScope.Week);
			}
			break;
		case TimeScope.Week:
			SetLeaderboardRetrived(world, TimeScope.Week, true);
			
			if (!CheckAllLeaderboardsRetrived (world)) 
			{
				DownloadLeaderboard(world, TimeScope.Today);
			}
			break;
		case TimeScope.Today:
			SetLeaderboardRetrived(world, TimeScope.Today, true);

			break;
		}
	}
	#endregion

	//---------------------------------------------------------------------------

	#region Download my score
	static void CurrentPlayerScoreLoaded(GPGScore score)
	{
		if (instance.debugMode)
		{
			Debug.Log("GameCenterPlayGamesManager:CurrentPlayerScoreLoaded()");
			Utils.logObject(score);
		}

		DoCurrentPlayerScoreLoaded(GPGScore2World(score), new LeaderboardScore(score));
		myPlayerId = score.playerId;
	}

	/// <summary>
	/// Only the first reply per world is used. The server entry replaces the local one when the
	/// names differ or the server score is higher; a higher local score under the same name is
	/// kept.
	/// </summary>
	static void DoCurrentPlayerScoreLoaded(World world, LeaderboardScore myServerLeaderboardScore)
	{
		if (_isMyScoreRetrivedArray [(int)world]) {
			return;
		}


		_isMyScoreRetrivedArray [(int)world] = true;
		if (ScoreManager.myName != myServerLeaderboardScore.name || ScoreManager.GetMyScore (world) < myServerLeaderboardScore.score) {
			ScoreManager.SetMyLeaderboardScore(world, myServerLeaderboardScore);
		}
	}
	#endregion

	//---------------------------------------------------------------------------

	static void CheckUploadCachedScore()
	{
		for (int w = 0, wmax = (int)World._LastDoNotUse; w < wmax; w++)
		{
			World world = (World)w;
			int cachedScore = GetCachedScore (world);
			if (cachedScore > 0) {
				Debug.Log (string.Format ("GameCenterPlayGamesManager:CheckUploadCachedScore - Report a offline {0} score: {1}", world, cachedScore));
				ReportSurvivalScore (world, cachedScore);
				PlayerPrefs.DeleteKey (PREF_CACHED_SCORE + world.ToString ());
			}
		}
	}

	//---------------------------------------------------------------------------

	#region Public
	public static void DownloadLeaderboard(World world = World.Original, TimeScope timeScope = TimeScope.AllTime)
	{
		if (instance.debugMode)
		{
			Debug.Log(string.Format("GameCenterPlayGamesManager:DownloadLeaderboard({0},{1})", world, timeScope));
		}

		SetCurrentRetrivingTimeScope (world, timeScope);
		PlayGameServices.loadScoresForLeaderboard(GetLeaderboardId(world), TimeScope2GPGLeaderboardTimeScope(timeScope), false, false);
	}

	/// <summary>
	/// Opens the plugin's leaderboard view for the active world and also refreshes the in-game copy
	/// for the scope selected in UILeaderboard.
	/// </summary>
	public static void ShowLeaderboard()
	{
		if (instance.debugMode)
		{
			Debug.Log(string.Format("GameCenterPlayGameManager:ShowLeaderboard - ExpansionManager.curActiveWorld={0}, UILeaderboard.curTimeScope={1}", ExpansionManager.curActiveWorld, UILeaderboard.curTimeScope));
		}

		PlayGameServices.showLeaderboard(GetLeaderboardId(ExpansionManager.curActiveWorld));
		DownloadLeaderboard(ExpansionManager.curActiveWorld, UILeaderboard.curTimeScope);
	}

	public static void ShowAchievements()
	{
		if (instance.debugMode)
		{
			Debug.Log("GameCenterPlayGameManager:ShowAchievements()");
		}
		PlayGameServices.showAchievements();
	}

	public static void ShowCustomNotificationBanner(string title, string message, float duration)
	{
	}
	#endregion

	//---------------------------------------------------------------------------

	static string GetLeaderboardId(World world)
	{
		if (instance.debugMode)
		{
			Debug.Log(string.Format("GameCenterPlayGamesManager:GetLeaderboardId({0})", world));
		}

		return instance._survivalLeaderboardIdAndroidArray[(int)world];
	}

	/// <summary>
	/// While signed out, the score is also cached (highest kept) for upload after sign-in; the
	/// submit call is made in both cases.
	/// </summary>
	public static void ReportSurvivalScore(World world, int score) 
	{
		if (!PlayGameServices.isSignedIn ()) {
			SetCachedScore (world, score);
		}
		PlayGameServices.submitScore(GetLeaderboardId(world), score, string.Empty);
	}

	/// <summary>
	/// Unlike survival scores, nothing is cached here; while signed out the call does nothing.
	/// </summary>
	public static void ReportCoinsScore(long score) 
	{
		if (!_isAuthenticated) {
			return;
		}

		PlayGameServices.submitScore(instance.coinsLeaderbardIdAndroid, score, string.Empty);
	}

	/// <summary>
	/// Each of the six played-games achievements is incremented by one on every call;
	/// numGamesPlayed is only logged.
	/// </summary>
	public static void ReportPlayedGamesAchievements(int numGamesPlayed)
	{
		if (!_isAuthenticated)
		{
			return;
		}

		if (instance.debugMode)
		{
			Debug.Log("GameCenterPlayGamesManager:ReportPlayedGamesAchievements(" + numGamesPlayed + ")");
		}
		for (int i = 0, imax = KEYS_PLAYED_GAMES.Length; i < imax; i++)
		{
			PlayGameServices.incrementAchievement(ACHIEVEMENT_IDS_PLAYED_GAMES[i], 1);
		}
	}

	/// <summary>
	/// Unlocks each achievement whose threshold is strictly below the duration: 35 seconds unlocks
	/// the 15, 20 and 30 ones, and exactly 40 does not unlock the 40 one.
	/// </summary>
	public static void ReportSurvivedSecondsAchievements(float duration)
	{
		if (!_isAuthenticated)
		{
			return;
		}

		if (instance.debugMode)
		{
			Debug.Log("GameCenterPlayGamesManager:ReportSurvivedSecondsAchievements(" + duration + ")");
		}
		for (int i = 0, imax = KEYS_SURVIVED_SECONDS.Length; i < imax; i++)
		{
			if (duration > KEYS_SURVIVED_SECONDS[i])
			{
				PlayGameServices.unlockAchievement(ACHIEVEMENT_IDS_SURVIVED_SECONDS[i], true);
			}
		}
	}

	/// <summary>
	/// The first spaceship achievement is unlocked outright and the other seven are incremented by
	/// one; the count argument is only logged.
	/// </summary>
	public static void ReportUnlockedSpaceshipsAchievements(int numSpaceshipsUnlocked)
	{
		if (!_isAuthenticated)
		{
			return;
		}

		if (instance.debugMode)
		{
			Debug.Log("GameCenterPlayGamesManager:ReportUnlockedSpaceshipsAchievements(" + numSpaceshipsUnlocked + ")");
		}
		PlayGameServices.unlockAchievement(ACHIEVEMENT_IDS_UNLOCKED_SPACESHIPS[0], true);
		for (int i = 1, imax = KEYS_UNLOCKED_SPACESHIPS.Length; i < imax; i++)
		{
			PlayGameServices.incrementAchievement(ACHIEVEMENT_IDS_UNLOCKED_SPACESHIPS[i], 1);
		}
	}

	/// <summary>
	/// Same pattern: the first video achievement is unlocked and the remaining four are incremented
	/// by one.
	/// </summary>
	public static void ReportRecordedVideosAchievements(int numVideosRecorded)
	{
		if (!_isAuthenticated)
		{
			return;
		}

		if (instance.debugMode)
		{
			Debug.Log("GameCenterPlayGamesManager:ReportRecordedVideosAchievements(" + numVideosRecorded + ")");
		}
		PlayGameServices.unlockAchievement(ACHIEVEMENT_IDS_RECORDED_VIDEOS[0], true);
		for (int i = 1, imax = KEYS_RECORDED_VIDEOS.Length; i < imax; i++)
		{
			PlayGameServices.incrementAchievement(ACHIEVEMENT_IDS_RECORDED_VIDEOS[i], 1);
		}
	}

	/// <summary>
	/// All four coin achievements grow by the coins collected, so 25 coins adds 25 to each.
	/// </summary>
	public static void ReportCollectedCoinsAchievements(int numCollectedCoins)
	{	
		if (!_isAuthenticated)
		{
			return;
		}

		if (instance.debugMode)
		{
			Debug.Log("GameCenterPlayGamesManager:ReportCollectedCoinsAchievements(" + numCollectedCoins + ")");
		}
		for (int i = 0, imax = KEYS_COLLECTED_COINS.Length; i < imax; i++)
		{
			PlayGameServices.incrementAchievement(ACHIEVEMENT_IDS_COLLECTED_COINS[i], numCollectedCoins);
		}
	}

	//---------------------------------------------------------------------------

	#region Private Methods
	static List<LeaderboardScore> GPGScores2LeaderboardScores(List<GPGScore> scores)
	{
		List<LeaderboardScore> ls = new List<LeaderboardScore>();
		foreach (GPGScore score in scores) 
		{
			ls.Add(new LeaderboardScore(score));
		}
		return ls;
	}

	/// <summary>
	/// Relies on each GPGLeaderboardTimeScope value being one above the matching TimeScope value,
	/// so TimeScope value n becomes n+1.
	/// </summary>
	static GPGLeaderboardTimeScope TimeScope2GPGLeaderboardTimeScope(TimeScope timeScope)
	{
		return (GPGLeaderboardTimeScope)((int)timeScope + 1);
	}

	/// <summary>
	/// Searches the Android ids in order; an id that is not found logs a warning and returns
	/// World._LastDoNotUse.
	/// </summary>
	static World GPGScore2World(GPGScore score)
	{
		for (int i = 0, imax = instance._survivalLeaderboardIdAndroidArray.Length; i < imax; i++) 
		{
			if (score.leaderboardId == instance._survivalLeaderboardIdAndroidArray[i])
			{
				return (World)i;
			}
		}

		Debug.LogWarning ("GameCenterPlayGames:GPGScore2World - Cannot find world with leaderboard id=" + score.leaderboardId);
		return World._LastDoNotUse;
	}
	#endregion

	//---------------------------------------------------------------

	#region Unity Lifecycles
	void OnApplicationPause(bool isPaused)
	{
		if (!isPaused && _initialized && !_isAuthenticated) {
			if (Time.unscaledTime - lastTryAutheticationTime > 60f){
				DoAuthentication (true);
			}
		}
	}
	#endregion
}
