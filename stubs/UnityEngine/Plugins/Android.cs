// Stand-in for Unity's AndroidJNI and AndroidJavaObject: compiled only, they reach no Java (the platform is WindowsEditor).
using System;

namespace UnityEngine
{
	public static class AndroidJNI
	{
		public static IntPtr FindClass(string name)
		{
			return IntPtr.Zero;
		}

		public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig)
		{
			return IntPtr.Zero;
		}

		public static int GetStaticIntField(IntPtr clazz, IntPtr fieldID)
		{
			return 0;
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public void Dispose()
		{
		}
	}
}
