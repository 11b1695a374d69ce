/*
 * Pairs an incident id with the user name to assign it to.
 */
using System;

namespace ZalvoNia.Models
{
    public class AssignIncidentBM
    {
        public long IncidentId { get; set; }
        public String AssignToUser { get; set; }
    }
}
