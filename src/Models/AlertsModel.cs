/*
 * Holds one alert value at a point in time, with two separate counts.
 */
using System;

namespace ZalvoNia.Models
{
    public class AlertsModel
    {
        public DateTime DateTime {get; set;}
        public Double Value { get; set; }
        public Double CountSiem { get; set; }
        public Double CountMSS { get; set; }
        public AlertsModel(){}

        /// <summary>
        /// Leaves CountSiem and CountMSS at zero.
        /// </summary>
        public AlertsModel(DateTime dateTime, Double value)
        {
            DateTime = dateTime;
            Value = value;
        }
    }
}
