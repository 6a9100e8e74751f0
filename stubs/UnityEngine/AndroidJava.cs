// Stand-in for the Unity engine's Android Java bridge (AndroidJavaClass, AndroidJavaObject): a Java class or object is
// a name with the values set on it; the calls the game makes keep what was asked and answer as the device would:
// the activity's package manager knows the packages listed in env UNITY_INSTALLED_PACKAGES (comma separated),
// starting a share chooser prints its subject and text, and the install-referrer receiver sends back env
// UNITY_INSTALL_REFERRER (empty when unset) to the named GameObject on a later frame, as UnitySendMessage does.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIns;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string ClassName;
        private readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        /// <summary>
        /// The constructor arguments are dropped and only the class name is kept, whereas Unity's
        /// AndroidJavaObject passes them to the Java constructor it calls.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            ClassName = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            if (ClassName == "android.content.Intent")
            {
                switch (fieldName)
                {
                    case "ACTION_SEND": return (T)(object)"android.intent.action.SEND";
                    case "EXTRA_SUBJECT": return (T)(object)"android.intent.extra.SUBJECT";
                    case "EXTRA_TEXT": return (T)(object)"android.intent.extra.TEXT";
                }
            }
            // An unknown field or method throws a plain Exception carrying the Java error name,
            // where Unity throws AndroidJavaException.
            throw new Exception("java.lang.NoSuchFieldError: " + ClassName + "." + fieldName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (ClassName == "android.content.Intent" && methodName == "createChooser")
            {
                var chooser = new AndroidJavaObject("android.content.Intent");
                chooser.Values["action"] = "android.intent.action.CHOOSER";
                chooser.Values["android.intent.extra.INTENT"] = args[0];
                chooser.Values["android.intent.extra.TITLE"] = args[1];
                return (T)(object)chooser;
            }
            throw new Exception("java.lang.NoSuchMethodError: " + ClassName + "." + methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            if (ClassName.EndsWith(".InstallReferrerReceiver") && methodName == "getReferrerString")
            {
                var objectName = (string)args[0];
                var method = (string)args[1];
                var referrer = Environment.GetEnvironmentVariable("UNITY_INSTALL_REFERRER") ?? "";
                SdkRunner.Post(() =>
                {
                    var target = GameObject.Find(objectName);
                    if (target != null)
                        target.SendMessage(method, referrer, SendMessageOptions.RequireReceiver);
                });
                return;
            }
            throw new Exception("java.lang.NoSuchMethodError: " + ClassName + "." + methodName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            switch (ClassName + "." + methodName)
            {
                case "android.app.Activity.getPackageManager":
                    return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
                case "android.content.pm.PackageManager.getLaunchIntentForPackage":
                    var installed = (Environment.GetEnvironmentVariable("UNITY_INSTALLED_PACKAGES") ?? "").Split(',').Select(p => p.Trim());
                    if (!installed.Contains((string)args[0]))
                        return default(T);
                    var launch = new AndroidJavaObject("android.content.Intent");
                    launch.Values["package"] = args[0];
                    return (T)(object)launch;
                case "android.content.Intent.setAction":
                    Values["action"] = args[0];
                    return (T)(object)this;
                case "android.content.Intent.setType":
                    Values["type"] = args[0];
                    return (T)(object)this;
                case "android.content.Intent.putExtra":
                    Values[(string)args[0]] = args[1];
                    return (T)(object)this;
            }
            throw new Exception("java.lang.NoSuchMethodError: " + ClassName + "." + methodName);
        }

        public void Call(string methodName, params object[] args)
        {
            // No activity is started. The chooser's inner intent is stored under startedActivity
            // and its subject and text are printed, where Unity would hand the intent to Android.
            if (ClassName == "android.app.Activity" && methodName == "startActivity")
            {
                var intent = (AndroidJavaObject)args[0];
                object inner;
                if (intent.Values.TryGetValue("android.intent.extra.INTENT", out inner))
                    intent = (AndroidJavaObject)inner;
                object subject, text;
                intent.Values.TryGetValue("android.intent.extra.SUBJECT", out subject);
                intent.Values.TryGetValue("android.intent.extra.TEXT", out text);
                Values["startedActivity"] = intent;
                Console.WriteLine("[Share] " + subject + ": " + text);
                return;
            }
            throw new Exception("java.lang.NoSuchMethodError: " + ClassName + "." + methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
