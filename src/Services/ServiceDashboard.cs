using ZalvoNia.Model;

namespace ZalvoNia.Services
{
    public static class ServiceDashboard
    {
        internal static Dashboard dd = new Dashboard();

        public static Dashboard GetData()
        {
            return dd;
        }

        public static void SetData(Dashboard newData)
        {
            dd = newData;
        }
    }
}
