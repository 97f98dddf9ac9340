/*
 * Marks a config class with a default popup type id. Subclasses of the marked class do not inherit
 * the attribute.
 */
using System;

namespace UnityCore.Service.Popup
{
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class DefaultPopupTypeAttribute : Attribute
	{
		public DefaultPopupTypeAttribute(int type)
		{
			Type = type;
		}

		public int Type { get; private set; }
	}
}
