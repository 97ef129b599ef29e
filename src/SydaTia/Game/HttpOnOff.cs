/*
 * Holds build switches and combines them in IsClosePacket to decide whether the packet feature is
 * closed.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SydaTia.Game
{
    public class HttpOnOff : TSingleton<HttpOnOff>
    {

        private bool m_IsAuditVersion;
        private bool m_IsOnLineVersion;

        public bool IsAuditVersion
        {
            set { m_IsAuditVersion = value; }
            get { return m_IsAuditVersion; }
        }

        private bool m_IsClosePacket;
        /// <summary>
        /// The online flag wins: when it is set, the stored close flag decides. Otherwise an audit
        /// build is closed and any other build is open.
        /// </summary>
        public bool IsClosePacket()
        {
            if (m_IsOnLineVersion)
            {
                return m_IsClosePacket;
            }
            else if (m_IsAuditVersion)
            {
                return true;
            }

            return false;
        }
		
    }
}
