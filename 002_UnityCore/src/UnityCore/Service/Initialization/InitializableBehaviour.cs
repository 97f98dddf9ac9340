/*
 * Component that registers itself with the initializer service on Start, with no dependencies
 * unless a subclass calls RegisterForInitialization. The three phase methods are empty hooks for
 * subclasses.
 */
using UnityEngine;

namespace UnityCore.Service.Initialization {
  public class InitializableBehaviour : UnityCoreBehaviour, IInitializable {

    public InitializableBehaviour () { }

    public virtual void Start () {
      RegisterForInitialization ();
    }

    public virtual void PreInitialize () { }
    public virtual void Initialize () { }
    public virtual void PostInitialize () { }

    protected void RegisterForInitialization (params IInitializable[] dependencies) {
      GlobalState.Get <IInitializerService>().Register(this, dependencies);
    }

    private void Awake () { }
  }
}
