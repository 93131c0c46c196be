using UnifyDTO;

namespace UnifyAccounting
{
    /// <summary>
    /// The extension forms (x.ToStr(), x.ToInt()…) the QBCommon pieces call; each one does what the same-named
    /// UtilityFunctions method does.
    /// </summary>
    public static class ObjectExtensions
    {
        public static string ToStr(this object value)
        {
            return UtilityFunctions.ToStr(value);
        }

        public static int ToInt(this object value)
        {
            return UtilityFunctions.ToInt(value);
        }

        public static double ToDouble(this object value)
        {
            return UtilityFunctions.ToDouble(value);
        }

        public static bool ToBoolean(this object value)
        {
            return UtilityFunctions.ToBoolean(value);
        }
    }
}
