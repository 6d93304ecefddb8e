// Stands in for Prime31's Play Game Services plug-in and the service behind it. It signs the player
// in when asked (unless signInAvailable is off), keeps the scores and achievement steps it is sent
// while signed in, in the file the host names (KeepIn), and answers leaderboard requests from what
// it keeps, through GPGManager's events in the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace Prime31
{
    public enum GPGLeaderboardTimeScope
    {
        Unknown = 0,
        Today = 1,
        Week = 2,
        AllTime = 3
    }

    public class GPGScore
    {
        public string leaderboardId;
        public string playerId;
        public string displayName;
        public long value;
        public long rank;
        [JsonInclude] internal DateTime submitted;

        public override string ToString()
        {
            return "[GPGScore: " + leaderboardId + " " + displayName + " " + value + " rank " + rank + "]";
        }
    }

    public static class GPGManager
    {
        public static event Action<string> authenticationSucceededEvent;
        public static event Action<List<GPGScore>> loadScoresSucceededEvent;
        public static event Action<GPGScore> loadCurrentPlayerLeaderboardScoreSucceededEvent;

        internal static void Authenticated(string playerId)
        {
            authenticationSucceededEvent?.Invoke(playerId);
        }

        internal static void ScoresLoaded(List<GPGScore> scores)
        {
            loadScoresSucceededEvent?.Invoke(scores);
        }

        internal static void PlayerScoreLoaded(GPGScore score)
        {
            loadCurrentPlayerLeaderboardScoreSucceededEvent?.Invoke(score);
        }
    }

    public static class PlayGameServices
    {
        /// <summary>
        /// The signed-in player is always this fixed id and name in this stub, unlike the real
        /// service, which reports the account that signed in.
        /// </summary>
        public const string PLAYER_ID = "player-1";
        public const string PLAYER_NAME = "Pilot";

        /// <summary>Off, the service refuses every sign-in. Only a test sets it.</summary>
        public static bool signInAvailable = true;

        /// <summary>What the service keeps: the scores and the steps of each achievement.</summary>
        public static readonly List<GPGScore> scores = new List<GPGScore>();
        public static readonly Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
        public static readonly HashSet<string> unlockedAchievements = new HashSet<string>();

        static bool _signedIn;
        static string _file;

        sealed class Kept
        {
            public List<GPGScore> scores;
            public Dictionary<string, int> achievementSteps;
            public HashSet<string> unlockedAchievements;
        }

        static readonly JsonSerializerOptions JSON = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>Reads what the service kept in the file, and keeps what it is sent there. For the host.</summary>
        public static void KeepIn(string file)
        {
            _file = file;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            if (!File.Exists(file))
                return;
            Kept kept = JsonSerializer.Deserialize<Kept>(File.ReadAllText(file), JSON);
            scores.AddRange(kept.scores);
            foreach (KeyValuePair<string, int> steps in kept.achievementSteps)
                achievementSteps[steps.Key] = steps.Value;
            unlockedAchievements.UnionWith(kept.unlockedAchievements);
        }

        static void Save()
        {
            if (_file != null)
                File.WriteAllText(_file, JsonSerializer.Serialize(new Kept { scores = scores, achievementSteps = achievementSteps, unlockedAchievements = unlockedAchievements }, JSON));
        }

        public static void attemptSilentAuthentication()
        {
            SignIn();
        }

        public static void authenticate()
        {
            SignIn();
        }

        static void SignIn()
        {
            if (!signInAvailable)
            {
                Debug.Log("PlayGameServices: sign-in failed");
                return;
            }
            _signedIn = true;
            Debug.Log("PlayGameServices: signed in as " + PLAYER_NAME);
            Engine.Post(() => GPGManager.Authenticated(PLAYER_ID));
        }

        public static bool isSignedIn()
        {
            return _signedIn;
        }

        public static void submitScore(string leaderboardId, long score, string metadata)
        {
            if (!_signedIn)
            {
                Debug.Log("PlayGameServices: not signed in, score " + score + " for " + leaderboardId + " dropped");
                return;
            }
            scores.Add(new GPGScore { leaderboardId = leaderboardId, playerId = PLAYER_ID, displayName = PLAYER_NAME, value = score, submitted = DateTime.UtcNow });
            Save();
            Debug.Log("PlayGameServices: score " + score + " submitted to " + leaderboardId);
        }

        /// <summary>Each player's best score on the board within the time scope, best first.</summary>
        public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
        {
            // isSocial and personalWindow are ignored in this stub: every player's best score is
            // listed from the top. The real service can limit the list to the player's social
            // circle or to a window around the player.
            DateTime since = timeScope == GPGLeaderboardTimeScope.Today ? DateTime.UtcNow.Date
                : timeScope == GPGLeaderboardTimeScope.Week ? DateTime.UtcNow.AddDays(-7) : DateTime.MinValue;
            var best = new Dictionary<string, GPGScore>();
            foreach (GPGScore s in scores)
            {
                if (s.leaderboardId == leaderboardId && s.submitted >= since && (!best.ContainsKey(s.playerId) || best[s.playerId].value < s.value))
                    best[s.playerId] = s;
            }
            var board = new List<GPGScore>();
            foreach (GPGScore s in best.Values)
                board.Add(new GPGScore { leaderboardId = s.leaderboardId, playerId = s.playerId, displayName = s.displayName, value = s.value });
            board.Sort((a, b) => b.value.CompareTo(a.value));
            for (int i = 0; i < board.Count; i++)
                board[i].rank = i + 1;
            Engine.Post(() => GPGManager.ScoresLoaded(board));
        }

        /// <summary>The player's best score on the board, 0 when there is none.</summary>
        public static void loadCurrentPlayerLeaderboardScore(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial)
        {
            // timeScope and isSocial are ignored in this stub, and no rank is set. The real call
            // reports the player's score and rank within the given scope.
            var mine = new GPGScore { leaderboardId = leaderboardId, playerId = PLAYER_ID, displayName = PLAYER_NAME };
            foreach (GPGScore s in scores)
            {
                if (s.leaderboardId == leaderboardId && s.playerId == PLAYER_ID && s.value > mine.value)
                    mine.value = s.value;
            }
            Engine.Post(() => GPGManager.PlayerScoreLoaded(mine));
        }

        public static void incrementAchievement(string achievementId, int numSteps)
        {
            if (!_signedIn)
                return;
            achievementSteps.TryGetValue(achievementId, out int steps);
            achievementSteps[achievementId] = steps + numSteps;
            Save();
            Debug.Log("PlayGameServices: " + achievementId + " at " + (steps + numSteps) + " steps");
        }

        public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
        {
            if (!_signedIn)
                return;
            // showsCompletionNotification is ignored in this stub, so no notification ever shows.
            // The real plug-in can show one on unlock.
            unlockedAchievements.Add(achievementId);
            Save();
            Debug.Log("PlayGameServices: " + achievementId + " unlocked");
        }

        public static void showLeaderboard(string leaderboardId)
        {
            // Only logs in this stub; the real plug-in opens the service's leaderboard screen.
            Debug.Log("PlayGameServices: showing leaderboard " + leaderboardId);
        }

        public static void showAchievements()
        {
            // Only logs in this stub; the real plug-in opens the achievements screen.
            Debug.Log("PlayGameServices: showing achievements");
        }

        /// <summary>Signed out, nothing kept. For tests.</summary>
        public static void Reset()
        {
            _signedIn = false;
            signInAvailable = true;
            scores.Clear();
            achievementSteps.Clear();
            unlockedAchievements.Clear();
        }
    }
}
