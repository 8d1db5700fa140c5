// Stands in for the UnityScript runtime's Boo.Lang.Runtime.RuntimeServices (the Boo.Lang package is not served):
// the dynamic equality and coercion that code converted from UnityScript calls.
using System;
using System.Reflection;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        /// <summary>Null-safe equality: numbers compare by value, engine objects by their own equality
        /// (a destroyed one equals null), everything else by Equals.</summary>
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs == null && rhs == null) return true;
            if (lhs == null) return rhs.Equals(null);
            if (rhs == null) return lhs.Equals(null);
            if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
            return lhs.Equals(rhs);
        }

        static bool IsNumber(object o)
        {
            TypeCode c = Type.GetTypeCode(o.GetType());
            return c >= TypeCode.SByte && c <= TypeCode.Decimal && !(o is Enum);
        }

        /// <summary>Arrays are equal when both are null, or when they hold equal items in the same order.</summary>
        public static bool op_Equality(Array lhs, Array rhs)
        {
            if (lhs == null || rhs == null) return lhs == rhs;
            if (lhs.Length != rhs.Length) return false;
            for (int i = 0; i < lhs.Length; i++) if (!EqualityOperator(lhs.GetValue(i), rhs.GetValue(i))) return false;
            return true;
        }

        /// <summary>The value itself when it already has the type, else the type's conversion operator;
        /// throws InvalidCastException when there is none.</summary>
        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            foreach (Type t in new[] { value.GetType(), toType })
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                    if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == toType
                        && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                        return m.Invoke(null, new[] { value });
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(toType)) return Convert.ChangeType(value, toType);
            throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType);
        }
    }
}
