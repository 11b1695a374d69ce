/*
 * Explore is 0, so an unassigned UserType field reads as Explore.
 */
namespace ZalvoNia.Enums
{
    public enum UserType
    {
        Explore = 0,
        Registered = 1,
        Customer = 2
    }
}
