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
            MeshRenderer MyMesh = GetComponent<MeshRenderer>();

            // Objects without a MeshRenderer are left unchanged; the values are applied once, at
            // Start.
            if (MyMesh)
            {
                MyMesh.sortingLayerName = SortingLayerName;
                MyMesh.sortingOrder = SortingOrder;
            }
        }
    }
}
