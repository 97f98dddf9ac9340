/*
 * Once global state is ready, registers this object's transform in the transform service under its
 * serialized usage index, unless that index is already taken. On destroy it asks the service to
 * unregister, which in TransformRegistry removes the entry only if it still holds this transform.
 */
using UnityEngine;

namespace UnityCore.Service.Transform
{
    public class RegisteredTransform : UnityCoreBehaviour
    {
        [SerializeField] private int usage;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GlobalState.Get<ITransformService>().Unregister(transform, usage);
        }

        private void Start()
        {
            WhenGlobalStateIsReady(() =>
            {
                ITransformService transformService = GlobalState.Get<ITransformService>();
                if (transformService.Get(usage) == null)
                {
                    transformService.Register(transform, usage);
                }
            });
        }
    }
}
