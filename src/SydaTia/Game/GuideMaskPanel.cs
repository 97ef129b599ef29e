/*
 * Declares an empty panel type; all its behaviour comes from AbstractPanel.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class GuideMaskPanel : AbstractPanel
    {

    }
}
