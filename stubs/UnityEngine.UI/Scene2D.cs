// Stand-in for the Unity engine: the animator (states by name, no animation), 3D text, renderers and 2D
// colliders. They hold their values; nothing is drawn, animated or collided.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Plays nothing: a trigger is only noted, so no state is ever entered.</summary>
	public class Animator : Behaviour
	{
		private readonly List<string> triggers = new List<string>();

		/// <summary>The triggers set so far, in order (for tests and the host).</summary>
		public IList<string> setTriggers
		{
			get { return triggers.AsReadOnly(); }
		}

		public void SetTrigger(string name)
		{
			triggers.Add(name);
		}
	}

	public struct AnimatorStateInfo
	{
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	public sealed class TextMesh : Component
	{
		[SerializeField] private string m_Text = string.Empty;

		public string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}
	}

	public class Renderer : Component
	{
		[SerializeField] private int m_SortingOrder;
		[SerializeField] private string m_SortingLayerName = "Default";

		public int sortingOrder
		{
			get { return m_SortingOrder; }
			set { m_SortingOrder = value; }
		}

		public string sortingLayerName
		{
			get { return m_SortingLayerName; }
			set { m_SortingLayerName = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		[SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);

		public Vector2 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}
	}
}
