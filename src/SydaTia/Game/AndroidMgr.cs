/*
 * Reads the device's Android ID through Unity's Java bridge, and round-trips a two-entry
 * dictionary through LitJson into testclass, logging what comes back.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
	public class AndroidMgr : TSingleton<AndroidMgr> 
	{
		public string GetAndroidID() 
		{
			// Walks from UnityPlayer to the current activity, then to its content resolver, then
			// to the static Settings.Secure.getString with the android_id key, so this only works
			// in an Android player.
			AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
			AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
		    return secure.CallStatic<string>("getString",contentResolver,"android_id");
		}

		public void test() 
		{
			System.Collections.Generic.Dictionary<string, object> dic = new System.Collections.Generic.Dictionary<string, object>();
			dic.Add("test01", "test01111");
			dic.Add("test02", "test0222");

			// LitJson matches JSON keys to public field names, so test01 and test02 are filled
			// from the two entries.
			testclass obj = LitJson.JsonMapper.ToObject<testclass>(LitJson.JsonMapper.ToJson(dic));

			Ixberex.Log.e((obj == null));

			if (obj != null) 
				Ixberex.Log.e("clas.test01  =  " + obj.test01);
		}
	}

	public class testclass 
	{
		public string test01;
		public string test02;
	}

}
