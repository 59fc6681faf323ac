// Stand-in for the Android OS behind Unity's AndroidJavaObject: intents and the current activity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>An Intent keeps its action, type, package and extras; the activity keeps the intents it started.</summary>
	public class AndroidJavaObject : IDisposable
	{
		static readonly AndroidJavaObject activity = new AndroidJavaObject("android.app.Activity");
		public readonly string className;
		public readonly object[] args;
		public string action, type, package;
		public readonly Dictionary<string, object> extras = new Dictionary<string, object>();

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			this.args = args;
		}

		/// <summary>
		/// Unlike Unity, which returns the Java method's result, this stub records the call and
		/// returns the object itself.
		/// </summary>
		public T Call<T>(string methodName, params object[] args)
		{
			Call(methodName, args);
			return (T)(object)this;
		}

		public void Call(string methodName, params object[] args)
		{
			switch (methodName)
			{
				case "setAction": action = (string)args[0]; break;
				case "setType": type = (string)args[0]; break;
				case "setPackage": package = (string)args[0]; break;
				case "putExtra": extras[(string)args[0]] = args[1]; break;
				case "startActivity": Host.startedIntents.Add((AndroidJavaObject)args[0]); break;
			}
		}

		/// <summary>Intent.createChooser and Uri.fromFile.</summary>
		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (methodName == "fromFile") return (T)(object)new AndroidJavaObject("android.net.Uri", ((AndroidJavaObject)args[0]).args[0]);
			var chooser = new AndroidJavaObject("android.content.Intent") { action = "android.intent.action.CHOOSER" };
			chooser.extras["android.intent.extra.INTENT"] = args[0];
			return (T)(object)chooser;
		}

		/// <summary>
		/// Any field name gives the same shared activity object, while Unity reads the named static
		/// field.
		/// </summary>
		public T GetStatic<T>(string fieldName) { return (T)(object)activity; }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
