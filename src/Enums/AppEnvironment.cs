/*
 * Chooses which hosts, path prefix and keys AppSettings returns.
 */
namespace ZalvoNia.Enums
{
    public enum AppEnvironment
    {
        Development,
        Production
    }
}
