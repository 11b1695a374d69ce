/*
 * Notification aimed at a page and row. A null row becomes "0" and a null message or title becomes
 * empty, while page is kept as given for IsPage's exact string comparison.
 */
namespace ZalvoNia.Models
{
    public class NotificationModel
    {
        public NotificationModel(string page, string row, string message, string title)
        {
            Page = page;
            Row = row ?? "0";
            Message = message ?? "";
            Title = title ?? "";
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string Page { get; set; }

        public string Row { get; set; }

        public bool IsPage(string pageName) => Page == pageName;
    }
}
