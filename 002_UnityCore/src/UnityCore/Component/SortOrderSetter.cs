/*
 * On Start, applies the serialized sorting layer and order to this GameObject's MeshRenderer and
 * does nothing if there is none; the layer defaults to Default.
 */
using UnityEngine;

namespace UnityCore.Component
{
    public class SortOrderSetter : UnityCoreBehaviour
    {
        [SerializeField]
        private int SortingOrder;

        [SerializeField]
        private string SortingLayerName = "Default";

        private void Start()
        {
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();

            if (meshRenderer)
            {
                meshRenderer.sortingLayerName = SortingLayerName;
                meshRenderer.sortingOrder = SortingOrder;
            }
        }
    }
}
