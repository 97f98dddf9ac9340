using System.Collections.Generic;
using UnityCore.Utilities;

namespace UnityCore.Service.Initialization
{
	/// <summary>
	/// Initializes registered targets at the end of the frame they register in, once everything
	/// they depend on has been initialized. A target whose dependency is not registered yet waits
	/// for it. Each batch runs all PreInitialize calls, then all Initialize calls, then all
	/// PostInitialize calls, every phase in dependency order.
	/// </summary>
	public class InitializerService : IInitializerService
	{
		private readonly Dictionary<IInitializable, IInitializable[]> pending = new Dictionary<IInitializable, IInitializable[]>();
		private readonly HashSet<IInitializable> initialized = new HashSet<IInitializable>();
		private bool scheduled;

		public void Initialize()
		{
		}

		public void Register(IInitializable target, params IInitializable[] dependencies)
		{
			pending[target] = dependencies;
			if (!scheduled)
			{
				scheduled = true;
				Frame.AtEndOfFrame(InitializeReadyTargets);
			}
		}

		private void InitializeReadyTargets()
		{
			scheduled = false;

			List<IInitializable> batch = new List<IInitializable>();
			bool added;
			do
			{
				added = false;
				foreach (KeyValuePair<IInitializable, IInitializable[]> entry in pending)
				{
					if (!batch.Contains(entry.Key) && DependenciesMet(entry.Value, batch))
					{
						batch.Add(entry.Key);
						added = true;
					}
				}
			} while (added);

			foreach (IInitializable target in batch)
			{
				pending.Remove(target);
				initialized.Add(target);
			}

			batch.ForEach(target => target.PreInitialize());
			batch.ForEach(target => target.Initialize());
			batch.ForEach(target => target.PostInitialize());
		}

		private bool DependenciesMet(IInitializable[] dependencies, List<IInitializable> batch)
		{
			foreach (IInitializable dependency in dependencies)
			{
				if (!initialized.Contains(dependency) && !batch.Contains(dependency))
				{
					return false;
				}
			}

			return true;
		}
	}
}
