/*
 * Two kinds, User and Group; User is 0, the default value.
 */
namespace ZalvoNia.Enums
{
    public enum AssignableType
    {
        User,
        Group
    }
}
