/*
 * Carries a push notification's target page and row, and IsPage tests the page name by exact,
 * case-sensitive string equality.
 */
namespace ZalvoNia.ViewModels
{
    public class PushNotificationViewModel
    {
        public string Page { get; set; }
        public string Row { get; set; }

        public PushNotificationViewModel(string page, string row)
        {
            Page = page;
            Row=row;
        }

        public bool IsPage(string pageName)
        {
            return Page == pageName;
        }
    }
}
