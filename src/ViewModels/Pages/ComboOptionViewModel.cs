/*
 * Pairs a page's display name with a view-model type; both can be set after construction.
 */
using System;

namespace ZalvoNia.ViewModels.Pages
{
    public class ComboOptionViewModel
    {
        public string PageName { get; set; }
        public Type VMType { get; set; }
        public ComboOptionViewModel(string pageName, Type vmType)
        {
            PageName = pageName;
            VMType = vmType;
        }
    }
}
