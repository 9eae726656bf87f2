// Stand-in for Unity's Java bridge (AndroidJavaClass, AndroidJavaObject, AndroidJavaProxy,
// AndroidJavaRunnable) as the game drives Android's AlertDialog: a device stand-in that knows the
// activity, the dialog builder and the dialog. Showing the dialog prints its message and buttons;
// the host presses a button with PressDialogButton, which calls the button's listener as Android does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        static AndroidJavaObject shownDialog;

        static AndroidJavaObject() => Engine.onReset.Add(() => shownDialog = null);

        readonly string className;
        /// <summary>The builder's settings (setMessage, setPositiveButton, ...), shared with the dialog it creates.</summary>
        Dictionary<string, object[]> settings = new Dictionary<string, object[]>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
            throw new InvalidOperationException($"{className}.{fieldName} is not known to the device stand-in");
        }

        public void Call(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "runOnUiThread":
                    ((AndroidJavaRunnable)args[0])();
                    break;
                case "show":
                    shownDialog = this;
                    Engine.output($"[dialog] {Setting("setMessage", 0)} [yes: {Setting("setPositiveButton", 0)}] [no: {Setting("setNegativeButton", 0)}]");
                    break;
                default:
                    throw new InvalidOperationException($"{className}.{methodName} is not known to the device stand-in");
            }
        }

        /// <summary>The builder's calls: each set... call keeps its arguments and returns the builder; create returns the dialog.</summary>
        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "create") return (T)(object)new AndroidJavaObject("android.app.AlertDialog") { settings = settings };
            if (!methodName.StartsWith("set")) throw new InvalidOperationException($"{className}.{methodName} is not known to the device stand-in");
            settings[methodName] = args;
            return (T)(object)this;
        }

        object Setting(string name, int index) => settings.TryGetValue(name, out object[] a) ? a[index] : null;

        /// <summary>
        /// Presses the shown dialog's positive (yes) or negative (no) button: the dialog closes and the
        /// button's listener gets onClick(dialog, -1 or -2). False when no dialog is shown.
        /// </summary>
        public static bool PressDialogButton(bool positive)
        {
            AndroidJavaObject dialog = shownDialog;
            if (dialog == null) return false;
            shownDialog = null;
            object listener = dialog.Setting(positive ? "setPositiveButton" : "setNegativeButton", 1);
            listener?.GetType().GetMethod("onClick")?.Invoke(listener, new object[] { dialog, positive ? -1 : -2 });
            return true;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>A C# object standing for a Java interface; Android calls its methods by name.</summary>
    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface) { }
    }
}
