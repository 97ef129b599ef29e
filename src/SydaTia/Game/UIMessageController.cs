/*
 * Singleton component with an empty Init and no state of its own.
 */
using Ixberex;
using UnityEngine;
using QuickEngine.Extensions;

namespace SydaTia.Game
{
    public class UIMessageController : TMonoSingleton<UIMessageController>
    {
        public void Init()
        {
        }
    }
}
