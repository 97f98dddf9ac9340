// Stand-in for the Unity engine's Android bridge (AndroidJavaObject, AndroidJavaClass). There is no Java
// side: every call is recorded in AndroidJavaObject.calls and does nothing else.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		/// <summary>One recorded call on the bridge: the Java class, the method ("&lt;init&gt;" for a constructor) and its arguments.</summary>
		public class Record
		{
			public Record(string className, string methodName, object[] args)
			{
				this.className = className;
				this.methodName = methodName;
				this.args = args;
			}

			public string className { get; private set; }
			public string methodName { get; private set; }
			public object[] args { get; private set; }
		}

		/// <summary>Every construction and call so far, in order (for tests and the host).</summary>
		public static readonly List<Record> calls = new List<Record>();

		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			calls.Add(new Record(className, "<init>", args));
		}

		public void Call(string methodName, params object[] args)
		{
			calls.Add(new Record(className, methodName, args));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}

		public void CallStatic(string methodName, params object[] args)
		{
			calls.Add(new Record(className, methodName, args));
		}
	}
}
