/*
 * Declares a single read-write IsValid flag that implementers expose.
 */
namespace ZalvoNia.Interfaces.Services
{
    public interface IValidity
    {
        bool IsValid { get; set; }
    }
}
