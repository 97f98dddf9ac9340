using System;
using System.Collections.Generic;

namespace UnityCore.Service.Popup.Config
{
	/// <summary>
	/// Settings of one popup request. Type selects the popup's definition; a config class marked
	/// with DefaultPopupType starts with that type, so it can be enqueued without one.
	/// </summary>
	public class PopupConfig
	{
		public PopupConfig()
		{
			DefaultPopupTypeAttribute defaultType = (DefaultPopupTypeAttribute)Attribute.GetCustomAttribute(GetType(), typeof(DefaultPopupTypeAttribute));
			if (defaultType != null)
			{
				Type = defaultType.Type;
			}
		}

		public int Type { get; set; }

		/// <summary>
		/// Normal unless set; the queue shows High first.
		/// </summary>
		public PopupPriority Priority { get; set; }

		public string title;

		/// <summary>
		/// Run in order by the popup's Affirmative. Null until someone adds actions.
		/// </summary>
		public List<Action> affirmativeActions;

		/// <summary>
		/// Run in order when the popup is closed without Affirmative. Null until someone adds
		/// actions.
		/// </summary>
		public List<Action> closeActions;

		/// <summary>
		/// Called once the config is done with, when its popup closes or the scene changes.
		/// </summary>
		public virtual void Cleanup()
		{
		}
	}
}
