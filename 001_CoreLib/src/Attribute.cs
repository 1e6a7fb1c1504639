/*
 * Helpers that read attributes by reflection: one reads an attribute from the field behind an enum
 * value, and one checks an object's runtime type for MarkedAttribute.
 */
using System;
using System.Linq;
using System.Reflection;

namespace CoreLib
{
    public static class AttributeEx
    {
        public static ATTR GetEnumAttribute<ATTR, ENUM>(ENUM item)
            where ENUM : struct where ATTR : Attribute
        {
            // The field is found by the value's name, so a value with no named member of ENUM
            // gives no field to read.
            var info = typeof (ENUM).GetField(item.ToString());
            var attribute = (ATTR)Attribute.GetCustomAttribute(info, typeof (ATTR));
           
            return attribute;
        }

        public static bool HasMarkedAttribute(this object item)
        {
            return Attribute.GetCustomAttribute(item.GetType(), typeof(MarkedAttribute)) != null;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class MarkedAttribute : Attribute
    {
        public MarkedAttribute()
        {
        }
    }
}
