/*
 * Init has an empty body, so calling it configures nothing.
 */
namespace ZalvoNia.Helpers
{
    public static class MapperInitializer
    { 
        public static void Init()
        {
        }
    }
}
