/*
 * Plain data shapes for the level response. The result wraps one chart model holding current and
 * previous risk levels, an arrow, and a list of pie slices. Each slice carries an optional value
 * and threshold, a description and its Observable. The parameterless constructor leaves all four
 * unset, and the other fills them in order.
 */
using System.Collections.Generic;

namespace ZalvoNia.Models
{
    public class ISREVM
    {
        public DailyChartVm result { get; set; }
    }

    public class DailyChartVm
    {
        public CRELevel RiskLevel { get; set; }
        public CRELevel RiskLevelPrevious { get; set; }
        public List<PieChartVM> Observables { get; set; }
        public CREArrow Arrow { get; set; }
    }

    public class PieChartVM
    {
        public double? Value { get; set; }
        public double? ThresholdViolation { get; set; }
        public string Description { get; set; }
        public Observable Observable { get; set; }

        public PieChartVM() { }

        public PieChartVM(double? value, double? thresholdViolation, string description, Observable observable)
        {
            Value = value;
            ThresholdViolation = thresholdViolation;
            Description = description;
            Observable = observable;
        }
    }
}
