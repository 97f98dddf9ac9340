/*
 * MonoBehaviour that logs a message for a fulfilled product ID. One ID is recognised, and any
 * other ID gets a logged fallback message. The empty AddComponentMenu keeps it out of the
 * component menu.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace UnityEngine.Purchasing {
    [AddComponentMenu("")]
    public class DemoInventory : MonoBehaviour {
        public void Fulfill(string productId) 
        {
            switch(productId)
            {
                case "100.gold.coins":
                    Debug.Log("You Got Money!");
                    break;
                default:
                    Debug.Log(string.Format("Unrecognized productId \"{0}\"", productId));
                    break;
            }
        }
    }
}
