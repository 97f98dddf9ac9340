/*
 * Input handler that reports whether it is valid, keeps listeners and is polled through Update.
 */
using UnityCore.Service.Input.Notification;

namespace UnityCore.Service.Input.Handlers
{
	public interface IInputHandler
	{
		bool IsValid { get; }

		void AddListener(IInputListener listener);

		void RemoveListener(IInputListener listener);

		void Update();
	}
}
