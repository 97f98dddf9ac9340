/*
 * Asset, created from the UC/PopupDefinition menu, that maps a popup type id to its prefab,
 * display sound and two flags. PopupManager reads RequiresConnectivity to ping before it creates
 * the popup, and reads Toast to skip the overlay.
 */
using System;
using UnityCore.Model;
using UnityEngine;

namespace UnityCore.Service.Popup
{
	[CreateAssetMenu(menuName = "UC/PopupDefinition")]
	public class PopupDefinition : ScriptableObject, IGameObjectDefinition<int>
	{
		[SerializeField]
		private int type = default(int);

		[SerializeField]
		private GameObject prefab = default(GameObject);

		[SerializeField]
		private AudioClip displaySound = default(AudioClip);

		[SerializeField]
		private bool requiresConnectivity = default(bool);

		[SerializeField]
		private bool toast = default(bool);

		public int Type { get { return type; } }

		public GameObject Prefab { get { return prefab; } }

		public AudioClip DisplaySound { get {return displaySound; } }

		public bool RequiresConnectivity { get { return requiresConnectivity; } }

		public bool Toast { get { return toast; } }
	}
}
