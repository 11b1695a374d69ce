/*
 * Two read-only device flags, IsNotched and IsCompromised, behind an interface.
 */
namespace ZalvoNia.Interfaces
{
    public interface IPlatformInfo
    {
        bool IsNotched { get; }

        bool IsCompromised { get; }
    }
}
