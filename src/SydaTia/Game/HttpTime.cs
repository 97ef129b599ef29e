/*
 * Keeps a clock tied to the server. ResetTime stores a server Unix timestamp in seconds, and
 * SUtcTimeStamps adds the unscaled time elapsed since then. Until a server stamp arrives, it falls
 * back to the device clock. The class also formats dates and durations and checks reachability.
 * IsServerTime asks the server again and shows a message while no server time has arrived.
 */
using System;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random = UnityEngine.Random;

namespace SydaTia.Game
{
    public class HttpTime : TSingleton<HttpTime>
    {
        public long SUtcTimeStamps
        {
            get
            {
                // Zero means no server stamp yet, so the device clock's UTC seconds are used
                // instead.
                if (m_SUtcTimeStamps == 0)
                {
                    return long.Parse(GetUtcSTimeStamp());
                }
                else
                {
                    // Example: the server gave 1000 at unscaledTime 12.3; at 42.5 this returns
                    // 1000 + RoundToInt(30.2) = 1030.
                    return m_SUtcTimeStamps + Mathf.RoundToInt(Time.unscaledTime - m_SUtcTimeAdd);
                }
            }
        }

        public void PullUtcTime()
        {
            TSingleton<CreditServerMgr>.S.GetServerTime(null);
        }


        float m_CurAddTime = 40;
        long m_SUtcTimeStamps = 0;
        float m_SUtcTimeAdd;

        public bool m_IsServerTime = false;

        public void ResetTime(string time)
        {
            if (!string.IsNullOrEmpty(time))
            {
                // Surrounding whitespace is allowed; a non-numeric string throws FormatException
                // before anything is stored.
                m_SUtcTimeStamps = long.Parse(time.Trim());
                // Records when the stamp arrived, so SUtcTimeStamps can advance it by the elapsed
                // unscaled time.
                m_SUtcTimeAdd = Time.unscaledTime;

                Log.w("<color=black>" + ("m_SUtcTimeStamps  = " + m_SUtcTimeStamps + "    localutc = " + GetUtcSTimeStamp()) + "</color>");

                m_IsServerTime = true;
            }
        }

        public string TimeStamp()
        {
            return SUtcTimeStamps.ToString();
        }

        public DateTime Utc2DateTime()
        {
            // Unix epoch; the result has DateTimeKind.Unspecified.
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return dt.AddSeconds(SUtcTimeStamps);
        }

        public DateTime LocalDataTime()
        {
            // Uses the device time zone's offset at the current device time; at UTC+8 this adds
            // 28800 seconds.
            TimeSpan ts = System.TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
            return Utc2DateTime().AddSeconds(ts.TotalSeconds);
        }

        public string FormatDateTime(DateTime time)
        {
            return string.Format("{0}-{1:D2}-{2:D2}", time.Year, time.Month, time.Day);
        }

        public string FormatTime(int seconds)
        {
            // Only minutes within the hour and seconds are shown, with hours dropped: 3725 gives
            // 02:05.
            int m = (seconds % 3600) / 60;
            int s = (seconds % 60);

            return string.Format("{0}:{1}", m.ToString("D2"), s.ToString("D2"));
        }

        public string GetUtcMTimeStamp()
        {
            var ts = System.DateTime.Now.ToUniversalTime() - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            return Convert.ToInt64(ts.TotalMilliseconds).ToString();
        }

        public string GetUtcSTimeStamp()
        {
            var ts = System.DateTime.Now.ToUniversalTime() - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            return Convert.ToInt64(ts.TotalSeconds).ToString();
        }

        public static string FormatTimeEx(long timestamp)
        {
            // Example: 90061 gives 01 : 01 : 01 : 01.
            long d = timestamp / 86400;
            long h = (timestamp % 86400) / 3600;
            long m = (timestamp % 3600) / 60;
            long s = timestamp % 60;

            return d.ToString("00") + " : " + h.ToString("00") + " : " + m.ToString("00") + " : " + s.ToString("00");
        }

        public static string FormatTimeEx2(long timestamp)
        {
            // Same without days, and a trailing space is kept: 90061 gives "01 : 01 : 01 ".
            long h = (timestamp % 86400) / 3600;
            long m = (timestamp % 3600) / 60;
            long s = timestamp % 60;

            return h.ToString("00") + " : " + m.ToString("00") + " : " + s.ToString("00") + " ";
        }

        public bool IsHasInternet()
        {
            // This only reports whether a network interface is available, not whether the server
            // answers.
            bool isReachable = (Application.internetReachability != NetworkReachability.NotReachable);

            if (!isReachable)
            {
                TSingleton<FloatMessage>.S.ShowMsg("网络出小差了～～～");
            }

            return isReachable;
        }

        public bool IsServerTime()
        {
            // Without a server stamp, it starts another request, shows a message and returns
            // false. It returns true only after ResetTime has run.
            if (!m_IsServerTime)
            {
                TSingleton<CreditServerMgr>.S.GetServerTime(null);
                TSingleton<FloatMessage>.S.ShowMsg("网络出小差了～～～");
            }

            return m_IsServerTime;
        }
    }
}
