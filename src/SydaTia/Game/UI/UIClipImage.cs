using DG.Tweening;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// Highlight that moves onto a target and shrinks from startScale to its normal size.
    /// </summary>
    public class UIClipImage : MonoBehaviour
    {
        public void ShowClip(RectTransform target, float duration, Vector3 startScale)
        {
            transform.DOKill();
            transform.position = target.position;
            transform.localScale = startScale;
            transform.DOScale(1f, duration);
        }
    }
}
