/*
 * Classifies DesignCode values into families through extension methods: two methods report whether
 * a code is one of the five ACI editions, and the third reports whether it is one of the three CSA
 * editions. Each is a self-contained switch with no shared state, so calls can come in any order.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;

namespace Conversions
{
    internal static class DesignCodeExtensions
    {
        public static bool IsAciDesignCode(this DesignCode designCode)
        {
            // Any value not listed in the cases falls through to false.
            switch (designCode)
            {
                case DesignCode.ACI02:
                case DesignCode.ACI05:
                case DesignCode.ACI08:
                case DesignCode.ACI11:
                case DesignCode.ACI14:
                    return true;
            }
            return false;
        }

        public static bool IsAciDesignCodeAlt(this DesignCode designCode)
        {
            switch (designCode)
            {
                case DesignCode.ACI02:
                case DesignCode.ACI05:
                case DesignCode.ACI08:
                case DesignCode.ACI11:
                case DesignCode.ACI14:
                    return true;
            }
            return false;
        }

        public static bool IsCsaDesignCode(this DesignCode designCode)
        {
            switch (designCode)
            {
                case DesignCode.CSA94:
                case DesignCode.CSA04:
                case DesignCode.CSA14: return true;
            }
            return false;
        }
    }
}
