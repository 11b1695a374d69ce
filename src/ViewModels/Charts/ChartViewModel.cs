/*
 * Abstract chart entry pairing a Type with a numeric Count.
 */
using System;
namespace ZalvoNia.ViewModels.Charts
{
    public abstract class ChartViewModel
    {
        public string Type { get; set; }
        public double Count { get; set; }
        public string Label
        {
            // Built on each read; for example, Type "High" with Count 3 gives "High (3)".
            get =>
                string.Format("{0} ({1})", Type, Count);
        }

        protected ChartViewModel()
        {
        }
    }
}
