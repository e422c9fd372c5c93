// Stands in for Unity's Android JNI bridge (AndroidJavaObject, AndroidJavaClass): calls go by name to C# stand-ins of the Java classes (namespaces com.*).
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		internal readonly Type _type;
		internal readonly object _obj;

		internal AndroidJavaObject(Type type, object obj) { _type = type; _obj = obj; }

		internal static AndroidJavaObject Wrap(object o) { return o == null ? null : o as AndroidJavaObject ?? new AndroidJavaObject(o.GetType(), o); }

		public void Call(string methodName, params object[] args) { Invoke(_obj, methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return As<T>(Invoke(_obj, methodName, args)); }
		public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Invoke(null, methodName, args)); }
		public T GetStatic<T>(string fieldName)
		{
			var f = _type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
			if (f == null) throw new AndroidJavaException("java.lang.NoSuchFieldError: " + _type.FullName + "." + fieldName);
			return As<T>(f.GetValue(null));
		}

		// A Java method is found by name and argument count; a class may take the calls it does not name in Any(name, args).
		object Invoke(object target, string name, object[] args)
		{
			args = (args ?? new object[0]).Select(Unwrap).ToArray();
			var kind = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			// Unlike Unity's bridge, which picks a Java method by the signature built from the
			// argument types, this takes the first public method with the right name and argument
			// count, so overloads of equal length can't be told apart.
			var m = _type.GetMethods(kind).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
			if (m != null) return m.Invoke(target, args);
			var any = _type.GetMethod("Any", kind);
			if (any == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + _type.FullName + "." + name);
			return any.Invoke(target, new object[] { name, args });
		}

		static object Unwrap(object o) { var j = o as AndroidJavaObject; return j != null ? j._obj : o; }

		static T As<T>(object r)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)Wrap(r);
			return r == null ? default(T) : (T)r;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(Find(className), null) { }

		static Type Find(string className)
		{
			var t = typeof(AndroidJavaClass).Assembly.GetType(className);
			if (t == null) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			return t;
		}
	}

	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}
}
