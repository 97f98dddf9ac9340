namespace Ink.Runtime {
	/// <summary>
	/// Simple Void type for declarative purposes that C# doesn't have.
	/// </summary>
	internal class Void {
	}
}
