// Stand-in for the Android members that the Android head calls. There is no device: a toast and a
// permission request are printed on the stand-in phone's screen, and the person allows the request.
using System;
using System.Collections.Generic;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.Content
{
    public class Context
    {
        static readonly HashSet<string> granted = new HashSet<string>();

        public PM.Permission CheckSelfPermission(string permission)
        {
            return granted.Contains(permission) ? PM.Permission.Granted : PM.Permission.Denied;
        }

        protected static void Grant(string permission)
        {
            granted.Add(permission);
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Application : Content.Context
    {
        public static Content.Context Context { get; } = new Application();
    }

    public class Activity : Content.Context
    {
        protected virtual void OnCreate(OS.Bundle savedInstanceState)
        {
        }

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            foreach (var permission in permissions)
            {
                Console.WriteLine("permission asked: " + permission + " (allowed)");
                Grant(permission);
            }
        }

        public void FinishAffinity()
        {
            Console.WriteLine("app closed");
            // Ends the whole process with exit code 0. On Android, FinishAffinity only finishes
            // this activity and the ones below it in its task.
            Environment.Exit(0);
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short,
        Long
    }

    public class Toast
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        public static Toast MakeText(Content.Context context, string text, ToastLength duration)
        {
            // The context and duration are ignored here, whereas Android uses the duration to set
            // how long the toast stays on screen.
            return new Toast(text);
        }

        public void Show()
        {
            Console.WriteLine("toast: " + text);
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Java.Util
{
    public class Locale
    {
        readonly string name;

        public Locale(string language, string country)
        {
            name = language + "_" + country;
        }

        /// <summary>The phone's language; the stand-in phone is set to Spanish (Spain).</summary>
        public static Locale Default { get; set; } = new Locale("es", "ES");

        public override string ToString() => name;
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public void LoadApplication(Application application)
        {
            // Only sets Application.Current. Xamarin.Forms' own method also sets up the main
            // page's renderers, which Phone.Render does instead.
            Application.Current = application;
        }
    }
}

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>The stand-in phone sets up the platform before it launches the activity.</summary>
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
        }
    }
}
