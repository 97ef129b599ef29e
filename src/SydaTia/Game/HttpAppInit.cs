using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// This object persists across scene loads. Its update hooks are empty.
    /// </summary>
    public class HttpAppInit : MonoBehaviour
    {
        int m_TimeInterval = 60;
        float tempTime = 0;
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {

        }

        void LateUpdate()
        {

        }
    }
}
