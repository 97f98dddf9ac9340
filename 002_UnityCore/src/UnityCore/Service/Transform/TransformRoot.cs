namespace UnityCore.Service.Transform
{
	/// <summary>
	/// Usage indices of the root transforms registered with the transform service.
	/// </summary>
	public enum TransformRoot
	{
		/// <summary>
		/// The app's root, which lives across scenes.
		/// </summary>
		APP
	}
}
