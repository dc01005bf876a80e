// Stand-in for the Boo runtime's RuntimeServices (Boo.Lang.Runtime) that UnityScript-converted code
// calls: string addition, UnityScript equality (boxed numbers compared by value) and unboxing.
using System;
using System.Globalization;

namespace Boo.Lang.Runtime {
    public static class RuntimeServices {
        public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
        public static string op_Addition(string lhs, object rhs) { return lhs + rhs; }

        /// <summary>UnityScript ==: null and destroyed objects alike, numbers by value, else Equals.</summary>
        public static bool EqualityOperator(object lhs, object rhs) {
            if (lhs == rhs) return true;
            if (lhs == null) return rhs.Equals(null);
            if (rhs == null) return lhs.Equals(null);
            if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
            return lhs.Equals(rhs);
        }

        public static bool op_Equality(object lhs, object rhs) { return EqualityOperator(lhs, rhs); }

        public static int UnboxInt32(object value) { return ((IConvertible)value).ToInt32(CultureInfo.InvariantCulture); }

        static bool IsNumber(object o) {
            TypeCode code = Type.GetTypeCode(o.GetType());
            return code >= TypeCode.SByte && code <= TypeCode.Decimal;
        }
    }
}
