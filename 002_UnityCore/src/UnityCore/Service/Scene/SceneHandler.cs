using System;
using System.Collections;
using System.Collections.Generic;
using UnityCore.Event;
using UnityCore.Service.Blockade;
using UnityCore.Service.Event;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityCore.Service.Scene
{
	/// <summary>
	/// Loads one scene at a time. A transition waits while scene changes are blocked, then holds a
	/// SceneChange blockade of its own from OnStartLoading until OnFinishedLoading, so a second
	/// transition waits for the first.
	/// </summary>
	public abstract class SceneHandler : ISceneService, IBlockade
	{
		private readonly List<IEnumerator> loadCoroutines = new List<IEnumerator>();

		private string loadingScene;
		private bool transitionAllowed;

		public event Action OnStartLoading;
		public event Action OnSceneReady;
		public event Action OnFinishedLoading;

		public BlockadeType BlockadeType { get { return BlockadeType.SceneChange; } }

		/// <summary>
		/// The scene that TransitionToReturnSceneEvent goes to.
		/// </summary>
		public string ReturnScene { get; set; }

		/// <summary>
		/// The scene that was active when the last transition started.
		/// </summary>
		public string PreviousScene { get; private set; }

		/// <summary>
		/// From 0 when loading starts to 1 when the scene is loaded; each RunAtLoad coroutine and
		/// the scene itself count as one equal step.
		/// </summary>
		public float Progress { get; private set; }

		public void Initialize()
		{
			SceneManager.sceneLoaded += OnSceneLoaded;
			GlobalState.Get<IEventService>().Persistent.AddEventHandler<TransitionToReturnSceneEvent>(OnTransitionToReturnScene);
		}

		/// <summary>
		/// The current scene becomes the return scene.
		/// </summary>
		public virtual void Reset()
		{
			ReturnScene = SceneManager.GetActiveScene().name;
		}

		public void TransitionToScene(string sceneName)
		{
			TransitionToScene(sceneName, true);
		}

		public virtual void TransitionToScene(string sceneName, bool startImmediately)
		{
			GlobalState.RunCoroutine(Transition(sceneName, startImmediately));
		}

		public void AllowTransition()
		{
			transitionAllowed = true;
		}

		/// <summary>
		/// Coroutines queued while a load runs its coroutines wait for the next transition.
		/// </summary>
		public void RunAtLoad(IEnumerator coroutine)
		{
			loadCoroutines.Add(coroutine);
		}

		/// <summary>
		/// Runs until the scene is activated; OnSceneLoaded finishes the transition, since the
		/// coroutine's host may not survive the load.
		/// </summary>
		private IEnumerator Transition(string sceneName, bool startImmediately)
		{
			IBlockadeService blockade = GlobalState.Get<IBlockadeService>();
			while (blockade.IsBlocked(BlockadeType.SceneChange))
			{
				yield return null;
			}

			blockade.Add(this);
			PreviousScene = SceneManager.GetActiveScene().name;
			loadingScene = sceneName;
			transitionAllowed = startImmediately;
			Progress = 0;
			if (OnStartLoading != null)
			{
				OnStartLoading();
			}

			List<IEnumerator> coroutines = new List<IEnumerator>(loadCoroutines);
			loadCoroutines.Clear();
			float steps = coroutines.Count + 1;
			for (int i = 0; i < coroutines.Count; i++)
			{
				yield return coroutines[i];
				Progress = (i + 1) / steps;
			}

			// The scene loads in the background but is activated only once the transition is
			// allowed; Unity holds its progress at 0.9 until then.
			AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
			operation.allowSceneActivation = false;
			while (operation.progress < 0.9f)
			{
				Progress = (coroutines.Count + operation.progress) / steps;
				yield return null;
			}

			if (OnSceneReady != null)
			{
				OnSceneReady();
			}

			while (!transitionAllowed)
			{
				yield return null;
			}

			operation.allowSceneActivation = true;
		}

		private void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
		{
			if (scene.name == loadingScene)
			{
				loadingScene = null;
				Progress = 1;
				GlobalState.Get<IBlockadeService>().Remove(this);
				if (OnFinishedLoading != null)
				{
					OnFinishedLoading();
				}
			}
		}

		private void OnTransitionToReturnScene(TransitionToReturnSceneEvent gameEvent)
		{
			TransitionToScene(ReturnScene);
		}
	}
}
