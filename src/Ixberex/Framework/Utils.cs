using System;
using TaurusXAdSdk.Api;
using UnityEngine;

namespace Ixberex
{
    public static class Log
    {
        public static void i(object msg)
        {
            Debug.Log(Text(msg));
        }

        public static void w(object msg)
        {
            Debug.LogWarning(Text(msg));
        }

        public static void e(object msg)
        {
            Debug.LogError(Text(msg));
        }

        private static string Text(object msg)
        {
            return msg == null ? "null" : msg.ToString();
        }
    }

    public static class RandomHelper
    {
        private static readonly System.Random s_Random = new System.Random();

        /// <summary>
        /// An int in [min, max); min when the range is empty.
        /// </summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : s_Random.Next(min, max);
        }
    }

    public static class DeviceID
    {
        private static string s_Id;

        public static string Get()
        {
            if (string.IsNullOrEmpty(s_Id))
            {
                s_Id = SydaTia.Game.AndroidMgr.S.GetAndroidID();
            }
            return s_Id;
        }
    }

    public enum TimeType
    {
        Day,
    }

    public static class UtilTools
    {
        /// <summary>
        /// Unix seconds of the start of the local day holding time (its fields read as local time).
        /// </summary>
        public static string GetTimeStartTsByType(TimeType type, DateTime time)
        {
            return ToUnix(DayStart(time)).ToString();
        }

        /// <summary>
        /// Unix seconds of the end of that local day, i.e. the start of the next one.
        /// </summary>
        public static string GetTimeEndTsByType(TimeType type, DateTime time)
        {
            return ToUnix(DayStart(time).AddDays(1)).ToString();
        }

        private static DateTime DayStart(DateTime time)
        {
            return DateTime.SpecifyKind(time.Date, DateTimeKind.Local);
        }

        private static long ToUnix(DateTime local)
        {
            return new DateTimeOffset(local).ToUnixTimeSeconds();
        }
    }

    public static class CustomExtensions
    {
        public static string GetTimeStampUniSec()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        }

        /// <summary>
        /// Plays a rewarded video at placement; onDone gets whether it was watched.
        /// </summary>
        public static void PlayAd(string tag, Action<bool> onDone, string placement, string scene)
        {
            DataAnalysisMgr.S.CustomEvent("ad_play", tag + "|" + placement + "|" + scene);
            new RewardedVideoAd(placement).Show(watched =>
            {
                DataAnalysisMgr.S.CustomEvent(watched ? "ad_watched" : "ad_skipped", tag);
                if (onDone != null)
                {
                    onDone(watched);
                }
            });
        }

        public static void ResetTrans(this Transform trans)
        {
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
            trans.localEulerAngles = Vector3.zero;
        }

        public static RectTransform rectTransform(this Transform trans)
        {
            RectTransform rect = trans as RectTransform;
            return rect != null ? rect : trans.GetComponent<RectTransform>();
        }

        public static void CallWithDelay(this MonoBehaviour behaviour, Action action, float seconds)
        {
            Timer.S.Post2Scale(tick =>
            {
                // Like a coroutine, nothing runs once its behaviour is destroyed or inactive.
                if (behaviour != null && behaviour.isActiveAndEnabled && action != null)
                {
                    action();
                }
            }, seconds, 1);
        }
    }
}
