/*
 * Runs 1 to 4, so a default value of 0 names no member.
 */
namespace ZalvoNia.Enums
{
    public enum Severity
    {
        Informative = 1,
        Medium = 2,
        High = 3,
        Critical = 4
    }
}
