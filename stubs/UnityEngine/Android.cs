// Stand-in for Android's Java bridge (UnityEngine.AndroidJavaObject/AndroidJavaClass): no device here, calls are
// logged and return defaults; the WeChat Pay call (a billing service) therefore answers unpaid: nothing calls back.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log("AndroidJavaObject new " + className + Args(args));
        }

        static string Args(object[] args)
        {
            return "(" + string.Join(", ", args ?? new object[0]) + ")";
        }

        public T GetStatic<T>(string fieldName)
        {
            Debug.Log("AndroidJavaObject " + className + "." + fieldName);
            // Unity reads the Java static field. Here a request for an object gives a new logging
            // proxy named class.field, and any other type gets its default (null, 0 or false).
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(className + "." + fieldName);
            return default(T);
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaObject call " + className + "." + methodName + Args(args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaObject call static " + className + "." + methodName + Args(args));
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
}
