/*
 * Two lazy singleton bases. TSingleton<T> is for plain classes and is constructed and initialised
 * on first access to S. TMonoSingleton<T> is for components: it finds the scene's instance or adds
 * one. MonoSingleton holds one flag for the whole process, set when the application quits.
 * Subclasses that override OnApplicationQuit call base to keep that flag working.
 */
using UnityEngine;

namespace Ixberex
{
    public class TSingleton<T> where T : TSingleton<T>, new()
    {
        /// <summary>
        /// Each closed generic type has its own instance.
        /// </summary>
        private static T s_Instance;

        public static T S
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new T();
                    // s_Instance is set before OnSingletonInit, so reading S inside it returns
                    // this object instead of constructing another.
                    s_Instance.OnSingletonInit();
                }
                return s_Instance;
            }
        }

        public virtual void OnSingletonInit()
        {
        }
    }

    public class MonoSingleton : MonoBehaviour
    {
        /// <summary>
        /// Static, so one flag is shared by every MonoSingleton subclass.
        /// </summary>
        public static bool isApplicationQuit = false;

        protected virtual void OnApplicationQuit()
        {
            isApplicationQuit = true;
        }
    }

    /// <summary>
    /// Finds the scene's instance or creates one on its own persistent GameObject; a destroyed
    /// instance is found or created again.
    /// </summary>
    public class TMonoSingleton<T> : MonoSingleton where T : TMonoSingleton<T>
    {
        private static T s_Instance;

        public static T S
        {
            get
            {
                if (s_Instance == null)
                {
                    // Unity's null check treats a destroyed component as null. A destroyed
                    // instance is therefore looked up again, and a new one is added if none is
                    // found.
                    s_Instance = FindObjectOfType<T>();
                    if (s_Instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        s_Instance = go.AddComponent<T>();
                    }
                }
                return s_Instance;
            }
        }
    }
}
