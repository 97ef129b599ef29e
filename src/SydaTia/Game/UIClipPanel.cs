/*
 * Plays a clip effect framed on a caller-given target: the child UIClipImage found at init
 * receives the target's RectTransform, a duration and a start scale.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class UIClipPanel : AbstractPanel
    {
        private UIClipImage m_ClipImage;

        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_ClipImage = GetComponentInChildren<UIClipImage>();
        }

        protected override void OnPanelOpen(params object[] args)
        {
            // Args must be, in order, a Transform with a RectTransform, a float and a Vector3;
            // fewer or differently typed args throw.
            Transform target = (Transform)args[0];
            float duration = (float)args[1];
            Vector3 startScale = (Vector3)args[2];

            RectTransform rectTrans = target.GetComponent<RectTransform>();
            m_ClipImage.ShowClip(rectTrans, duration, startScale);
        }
    }
}
