/*
 * Scene component that adds itself to the blockade service with its inspector-set type when
 * blocking, and removes itself on Unblock or destruction.
 */
namespace UnityCore.Service.Blockade
{
	public class Blocker : UnityCoreBehaviour, IBlockade
	{
		[UnityEngine.SerializeField]
		BlockadeType blockadeType;

		public bool Blocking { get; private set; }
		public BlockadeType BlockadeType { get { return blockadeType; } }

		public void Block()
		{
			GlobalState.Get<IBlockadeService>().Add(this);
			Blocking = true;
		}

		public void Unblock()
		{
			GlobalState.Get<IBlockadeService>().Remove(this);
			Blocking = false;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Removing a blocker that was never added changes nothing in the service and raises no
			// event.
			Unblock();
		}
	} // class Blocker : UnityCoreBehaviour
}  // namespace UnityCore.Service.Blockade
