/*
 * Scene singleton holding one ResLoader, created together with the component.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class GameplayMgr : TMonoSingleton<GameplayMgr>
    {
        public ResLoader ResLoader = new ResLoader();
    }
}
