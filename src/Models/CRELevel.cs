/*
 * Undefined is 0, the default value; Medium to Critical run 1 to 3.
 */
namespace ZalvoNia.Models
{
    public enum CRELevel
    {
        Undefined = 0,
        Medium = 1,
        High = 2,
        Critical = 3
    }
}
