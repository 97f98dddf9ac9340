/*
 * Gem balance stored under the key "gems", starting from initialGems in the game config's
 * purchasables.
 */
using UnityCore.Model;
using UnityCore.State;

namespace StoryCore.State
{
    public class Gems : BaseCoins
    {
        public Gems()
            : base() { }

        public override string Key
        {
            get { return "gems"; }
        }

        public override long InitialCoins
        {
            get { return UnityCoreConfig.Get<Model.SCGameConfig>().purchasables.initialGems; }
        }
    }
}
