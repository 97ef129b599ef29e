/*
 * Small game-wide services reached through singletons. They cover an object pool keyed by
 * Resources path, a tip panel opened through UIMgr, and sound and music switches stored in
 * PlayerPrefs. There are also logged analytics events, sprite lookup in Resources, image download
 * through RestClient, and a remote-config reply shape. The pool works in pairs: Allocate records
 * which name each new instance came from, and Recycle pools only objects with such a record,
 * destroying any others.
 */
using System;
using System.Collections.Generic;
using Proyecto26;
using SydaTia.Game;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Keeps recycled GameObjects inactive under a root per pool name for the next Allocate.
    /// </summary>
    public class GameObjectPoolMgr : TSingleton<GameObjectPoolMgr>
    {
        private readonly Dictionary<string, Stack<GameObject>> m_Pools = new Dictionary<string, Stack<GameObject>>();
        private readonly Dictionary<string, Transform> m_PoolRoots = new Dictionary<string, Transform>();
        /// <summary>
        /// Each instance made by Allocate is mapped to its Resources name. Recycle needs this to
        /// find the instance's pool.
        /// </summary>
        private readonly Dictionary<GameObject, string> m_Owners = new Dictionary<GameObject, string>();

        public GameObject Allocate(string name)
        {
            Stack<GameObject> pool;
            if (m_Pools.TryGetValue(name, out pool))
            {
                // Unity's == null is true for destroyed objects, so a pooled object destroyed
                // elsewhere is dropped and the next one tried. A returned object is still inactive
                // under its pool root, and the caller must activate and reparent it.
                while (pool.Count > 0)
                {
                    GameObject pooled = pool.Pop();
                    if (pooled != null)
                    {
                        return pooled;
                    }
                }
            }
            // The name is a path inside a Resources folder.
            GameObject prefab = Resources.Load<GameObject>(name);
            if (prefab == null)
            {
                Log.e("GameObjectPoolMgr: no prefab " + name);
                return null;
            }
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            m_Owners[go] = name;
            return go;
        }

        public void Recycle(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            string name;
            if (!m_Owners.TryGetValue(go, out name))
            {
                // An object without a recorded owner cannot be pooled and is destroyed.
                UnityEngine.Object.Destroy(go);
                return;
            }
            Stack<GameObject> pool;
            if (!m_Pools.TryGetValue(name, out pool))
            {
                pool = new Stack<GameObject>();
                m_Pools.Add(name, pool);
            }
            // The Contains check stops a double Recycle from pushing the same object twice. It
            // scans the whole stack.
            if (pool.Contains(go))
            {
                return;
            }
            go.SetActive(false);
            // Passing false keeps the object's local position, rotation and scale rather than its
            // world placement.
            go.transform.SetParent(GetPoolRoot(name), false);
            pool.Push(go);
        }

        private Transform GetPoolRoot(string name)
        {
            Transform root;
            // A root that was destroyed compares equal to null, so a new one is made and stored.
            if (!m_PoolRoots.TryGetValue(name, out root) || root == null)
            {
                GameObject go = new GameObject("Pool_" + name);
                UnityEngine.Object.DontDestroyOnLoad(go);
                root = go.transform;
                m_PoolRoots[name] = root;
            }
            return root;
        }
    }

    public class FloatMessage : TSingleton<FloatMessage>
    {
        public void ShowMsg(string msg)
        {
            Log.i(msg);
            // The opened panel is cast to TipsMsgPanel, so UIID.TipsMsgPanel must open that type.
            UIMgr.S.OpenTopPanel(UIID.TipsMsgPanel, p => ((TipsMsgPanel)p).PlayTipsMsg(TipsType.TipsTxtBottom, msg));
        }
    }

    /// <summary>
    /// Sound and music switches kept in PlayerPrefs. The audio device is not rebuilt: a sound is logged.
    /// </summary>
    public class AudioMgr : TSingleton<AudioMgr>
    {
        private const string SoundKey = "sound_enable";
        private const string MusicKey = "music_enable";

        public bool isSoundEnable
        {
            // A key that was never set reads as 1, so sound starts enabled. Any stored value other
            // than 1 counts as off.
            get { return PlayerPrefs.GetInt(SoundKey, 1) == 1; }
            set { PlayerPrefs.SetInt(SoundKey, value ? 1 : 0); }
        }

        public bool isMusicEnable
        {
            get { return PlayerPrefs.GetInt(MusicKey, 1) == 1; }
            set { PlayerPrefs.SetInt(MusicKey, value ? 1 : 0); }
        }

        public void PlaySoundShoot(string name)
        {
            if (isSoundEnable)
            {
                Log.i("Sound: " + name);
            }
        }
    }

    /// <summary>
    /// Analytics: the service is not rebuilt, so each event is logged.
    /// </summary>
    public class DataAnalysisMgr : TMonoSingleton<DataAnalysisMgr>
    {
        public void CustomEvent(string eventId, string label = null)
        {
            // CustomEvent("login", "guest") logs "Event: login guest". Without a label it logs
            // "Event: login".
            Log.i(label == null ? "Event: " + eventId : "Event: " + eventId + " " + label);
        }
    }

    public class ResLoader
    {
        /// <summary>
        /// The sprite at atlas/name in Resources; null (a blank picture) when missing.
        /// </summary>
        public Sprite FindSprite(string atlas, string name)
        {
            // FindSprite("Icons", "coin") loads the Resources path "Icons/coin".
            return Resources.Load<Sprite>(atlas + "/" + name);
        }
    }

    public class HttpWwwRequest : TSingleton<HttpWwwRequest>
    {
        /// <summary>
        /// Downloads an image; callback gets null when the request or the decoding fails.
        /// </summary>
        public void GetTexture(string url, Action<Texture2D> callback)
        {
            RestClient.Request(new RequestHelper { Uri = url, Method = "GET" }).Then(response =>
            {
                // The 2×2 size is only a starting size. LoadImage resizes the texture to the
                // decoded image.
                Texture2D tex = new Texture2D(2, 2);
                bool ok = response.Data != null && tex.LoadImage(response.Data);
                // An empty body or bytes that do not decode give null instead of the blank
                // texture.
                callback(ok ? tex : null);
            }, error =>
            {
                Log.w("GetTexture failed: " + url + " " + error.Message);
                callback(null);
            }).Catch(e => Debug.LogException(e));
        }
    }

    public class RemoteConfResponse
    {
        /// <summary>
        /// Field names match the JSON reply. v arrives as a string.
        /// </summary>
        public bool success;
        public Data data;

        public class Data
        {
            public string v;
        }
    }
}
