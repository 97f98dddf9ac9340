/*
 * A Unity component that follows one Observable at a time: setting Target unsubscribes from the
 * old one, subscribes to the new one and runs UpdateFromTarget at once; destruction unsubscribes.
 */
namespace UnityCore.Model
{
    public abstract class Observer : UnityCoreBehaviour
    {
        protected Observable target;

        public Observable Target
        {
            get
            {
                return target;
            }
            set
            {
                // A new delegate from the same method and instance compares equal, so this removes
                // the one added earlier.
                if (target != null) target.RemoveListener(UpdateFromTarget);
                target = value;
                if (target != null)
                {
                    target.AddListener(UpdateFromTarget);
                    UpdateFromTarget(target);
                }
            }
        }

        protected abstract void UpdateFromTarget(Observable target);

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (target != null) target.RemoveListener(UpdateFromTarget);
        }
    }
}
