/*
 * Unset is the zero default; Low to Critical take 1 to 4.
 */
namespace ZalvoNia.Enums
{
    public enum ThreatAlertLevelEnum
    {
        Unset = 0,
        Low = 1,
        Medium = 2,
        High = 3,
        Critical = 4
    }
}
