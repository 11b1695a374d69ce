/*
 * Region name and url, bound by matching lowercase property names.
 */
namespace ZalvoNia.Models
{
    public class RegionApiModel
    {
        public string name { get; set; }
        public string url { get; set; }
    }
}
