// Stands in for the Umeng analytics plug-in: each call is printed where it would be sent.
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        public static string AppKey { get; private set; }
        public static string ChannelId { get; private set; }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            AppKey = appKey;
            ChannelId = channelId;
            Report("start " + appKey + " " + channelId);
        }

        public static void SetLogEnabled(bool value)
        {
            Report("log " + (value ? "on" : "off"));
        }

        public static void onResume(string appKey, string channelId)
        {
            Report("resume");
        }

        public static void onPause()
        {
            Report("pause");
        }

        public static void onKillProcess()
        {
            Report("kill");
        }

        protected static void Report(string call)
        {
            Debug.Log("Umeng: " + call);
        }
    }

    public class GA : Analytics
    {
        public static void StartLevel(string level)
        {
            Report("start level " + level);
        }

        public static void FinishLevel(string level)
        {
            Report("finish level " + level);
        }
    }
}
