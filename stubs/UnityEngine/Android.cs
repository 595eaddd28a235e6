// Stand-in for the Unity engine's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI).
// This is not Unity and there is no Android: each call is recorded (class, method, arguments) and answers the default value,
// or a stand-in AndroidJavaObject where one is asked for, so chains of calls go on. The ad SDK (Omotenashi) is not rebuilt either:
// once it was initialized, it answers the install id it keeps on the device.
using System;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;
		const string OmotenashiSdk = "jp.dortedor.omotenashi.unity.OmotenashiUnity";
		static bool omotenashiInitialized;

		public AndroidJavaObject(string className, params object[] args) : this(className, "<init>", args) { }
		AndroidJavaObject(string className, string method, object[] args) { this.className = className; Record(method, args); }
		protected AndroidJavaObject(string className, bool isClass) { this.className = className; }

		void Record(string method, object[] args)
		{
			if (className == OmotenashiSdk && method == "initialize") omotenashiInitialized = true;
			StandIn.AndroidCalls.Add(className + "." + method + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a == null ? "null" : a.ToString())) + ")");
		}
		T Answer<T>(string method, object[] args)
		{
			Record(method, args);
			if (className == OmotenashiSdk && method == "getInstallIdLocal" && omotenashiInitialized)
				return (T)(object)("install-" + SystemInfo.deviceUniqueIdentifier);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + method, true) : default(T);
		}

		public void Call(string methodName, params object[] args) { Record(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
		public T Get<T>(string fieldName) { return Answer<T>(fieldName, null); }
		public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, null); }
		public void Dispose() { }
		public override string ToString() { return className; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
		public static int PushLocalFrame(int capacity) { return 0; }
		public static IntPtr PopLocalFrame(IntPtr ptr) { return IntPtr.Zero; }
	}
}
