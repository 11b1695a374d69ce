/*
 * Numbers three directions from 1, so default(CREArrow), which is 0, matches no member.
 */
namespace ZalvoNia.Models
{
    public enum CREArrow
    {
        Upward = 1,
        Unchanged = 2,
        Downward = 3
    }
}
