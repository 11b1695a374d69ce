/*
 * Unset is 0; Both is 3, numerically Pin plus Password.
 */
namespace ZalvoNia.Enums
{
    public enum AuthType
    {
        Unset = 0,
        Pin = 1,
        Password = 2,
        Both = 3
    }
}
