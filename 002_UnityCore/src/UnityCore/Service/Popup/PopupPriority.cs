/*
 * Popup priority levels as integers: High is -10, Normal 0 and Low 10, so High has the smallest
 * value and Low the largest.
 */
namespace UnityCore.Service.Popup
{
	using UnitySelectables = UnityEngine.UI.Selectable;
	using UnityButton = UnityEngine.UI.Button;
	using UnityToggle = UnityEngine.UI.Toggle;
	using UnityToggleGroup = UnityEngine.UI.ToggleGroup;
	using UnityContentSizeFitter = UnityEngine.UI.ContentSizeFitter;
	using UnityLabel = UnityEngine.UI.Text;
	using UnityScrollRect = UnityEngine.UI.ScrollRect;
	using UnityInput = UnityEngine.UI.InputField;
	using UnityScrollbar = UnityEngine.UI.Scrollbar;
	using UnityHorizontalOrVerticalLayoutGroup = UnityEngine.UI.HorizontalOrVerticalLayoutGroup;
	using UnityGridLayoutGroup = UnityEngine.UI.GridLayoutGroup;
	using UnityLayoutElement = UnityEngine.UI.LayoutElement;
	using UnityImage = UnityEngine.UI.Image;

	/// <summary>
	/// Sorting by ascending value puts High first and Low last; the steps of ten leave room for
	/// levels in between.
	/// </summary>
	public enum PopupPriority
    {
        Normal = 0,
        Low = 10,
        High = -10
    }
}
