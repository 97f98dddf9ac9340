/*
 * Runs UnityCore's OverTime mutation with the given duration, or with a duration of 0 while a
 * Loading blockade is active.
 */
using UnityCore;
using UnityCore.Service.Blockade;
using UnityCore.Utilities.Mutation;

namespace StoryCore.Utilities {
    public sealed class Mutate {
        public Mutate() {
            
        }
        
        public static void OverTime(float duration, IMutateOverTime overTimeActions) {
            UnityCore.Utilities.Mutate.OverTime(GetLoadSensitiveTime(duration), overTimeActions);
        }
        
        private static float GetLoadSensitiveTime(float duration) {
            return !GlobalState.Get<IBlockadeService>().IsBlocked(BlockadeType.Loading) ? duration : 0f;
        }
    }
}
