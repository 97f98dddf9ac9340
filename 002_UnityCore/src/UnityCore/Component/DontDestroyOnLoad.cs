/*
 * Keeps its GameObject alive across scene loads from Awake on, until DestroyOnCommand destroys it
 * after the given delay.
 */
using UnityEngine;

namespace UnityCore.Component
{
    public class DontDestroyOnLoad : UnityCoreBehaviour
    {
        public void DestroyOnCommand(float delay)
        {
            Destroy(gameObject, delay);
        }

        protected void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
