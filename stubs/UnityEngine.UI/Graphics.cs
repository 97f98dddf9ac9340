// Stand-in for the Unity engine's UI: graphics (Graphic, Image, Text). They hold their values and draw
// nothing; there is no text layout, so a text is one line.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_Color = new Color(1f, 1f, 1f, 1f);

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private float m_FillAmount = 1f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		/// <summary>Kept between 0 and 1, as in Unity.</summary>
		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = System.Math.Clamp(value, 0f, 1f); }
		}
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] private string m_Text = string.Empty;
		[SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public TextAnchor alignment
		{
			get { return m_Alignment; }
			set { m_Alignment = value; }
		}

		public TextGenerator cachedTextGeneratorForLayout
		{
			get { return new TextGenerator(); }
		}
	}
}

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public struct UILineInfo
	{
		public int startCharIdx;
	}

	/// <summary>Nothing is laid out, so every text is a single line starting at its first character.</summary>
	public sealed class TextGenerator
	{
		public UILineInfo[] GetLinesArray()
		{
			return new[] { new UILineInfo { startCharIdx = 0 } };
		}
	}
}
