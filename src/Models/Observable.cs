/*
 * Six members numbered 1 to 6; default(Observable) is 0, which matches none.
 */
namespace ZalvoNia.Models
{
    public enum Observable
    {
        IndicatorsOfAttack = 1,
        IncidentsOverdue = 2,
        LogAndEventDataCollected = 3,
        NumberAndClassificationOfAlerts = 4,
        MissingPatches = 5,
        Final = 6
    }
}
