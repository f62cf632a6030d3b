// Stand-in for Unity's Java bridge on Android (UnityEngine): a pretend device that answers the display-metrics calls
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Knows the activity -> window manager -> display chain and fills a DisplayMetrics from Screen.width/height
	// and Dpi, so a display measures pixels / Dpi inches. Off Android there is no Java VM, and making one throws.
	public class AndroidJavaObject
	{
		// Host side: the stand-in device's dots per inch.
		public static float Dpi = 160f;
		static AndroidJavaObject() { Engine.Resetting += () => Dpi = 160f; }

		readonly string className;
		readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		public AndroidJavaObject(string className, params object[] args)
		{
			if (Application.platform != RuntimePlatform.Android) throw new Exception("JNI: no Java VM on " + Application.platform);
			this.className = className;
		}

		public T Get<T>(string fieldName)
		{
			object v;
			if (!fields.TryGetValue(fieldName, out v)) throw new Exception("No field " + fieldName + " in " + className);
			return (T)Convert.ChangeType(v, typeof(T));
		}

		public T Call<T>(string methodName, params object[] args)
		{
			if (methodName == "getWindowManager") return (T)(object)new AndroidJavaObject("android.view.WindowManager");
			if (methodName == "getDefaultDisplay") return (T)(object)new AndroidJavaObject("android.view.Display");
			throw new Exception("No method " + methodName + " in " + className);
		}

		public void Call(string methodName, params object[] args)
		{
			if (methodName != "getMetrics") throw new Exception("No method " + methodName + " in " + className);
			Dictionary<string, object> m = ((AndroidJavaObject)args[0]).fields;
			m["widthPixels"] = Screen.width;
			m["heightPixels"] = Screen.height;
			m["densityDpi"] = (int)Dpi;
			m["density"] = Dpi / 160f;
			m["scaledDensity"] = Dpi / 160f;
			m["xdpi"] = Dpi;
			m["ydpi"] = Dpi;
		}

		public T GetStatic<T>(string fieldName)
		{
			if (fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
			throw new Exception("No static field " + fieldName + " in " + className);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
