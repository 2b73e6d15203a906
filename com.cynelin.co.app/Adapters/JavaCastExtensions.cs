/*
 * Wraps managed values in a Java object so they can pass through Java-typed APIs, and unwraps them
 * by reading the Value property through reflection.
 */
using Java.Lang;
using System;
using System.Reflection;

namespace com.cynelin.co.app.Adapters
{
    public static class JavaCastExtensions
    {
        public static T Cast<T>(this Java.Lang.Object obj) where T : class
        {
            var propInfo = obj.GetType().GetProperty("Value");
            // Null when obj has no Value property or its value is not a T.
            return propInfo == null ? null : propInfo.GetValue(obj, null) as T;
        }

        public static JavaObject<T> ToJavaObject<T>(this T o)
        {
            return new JavaObject<T>(o);
        }
    }

    public class JavaObject<T> : Java.Lang.Object
    {
        public JavaObject(T obj)
        {
            Value = obj;

        }

        public T Value { get; private set; }
    }


}
