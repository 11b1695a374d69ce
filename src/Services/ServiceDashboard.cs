/*
 * Holds one shared Dashboard in a static field that any code can read or replace.
 */
using ZalvoNia.Model;

namespace ZalvoNia.Services
{
    public static class ServiceDashboard
    {
        internal static Dashboard _data = new Dashboard();

        public static Dashboard GetData()
        {
            return _data;
        }

        public static void SetData(Dashboard newData)
        {
            _data = newData;
        }
    }
}
