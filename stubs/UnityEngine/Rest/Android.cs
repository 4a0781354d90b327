// Stands in for UnityEngine.AndroidJavaObject / AndroidJavaClass / AndroidJNI (Unity's Java bridge).
// There is no Android runtime here: every Java call answers the default value of the asked type.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		private readonly string className;

		internal AndroidJavaObject(string className)
		{
			this.className = className;
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return default(ReturnType);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return default(ReturnType);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return default(FieldType);
		}

		public void Dispose()
		{
		}

		public override string ToString()
		{
			return className;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	public static class AndroidJNI
	{
		// JNI_OK: attaching is a no-op without a Java VM.
		public static int AttachCurrentThread()
		{
			return 0;
		}
	}
}
