/*
 * Carries a contact form's sender email, subject and body text.
 */
using System;

namespace ZalvoNia.Models
{
    public class ContactUsBM
    {
        public String Email { get; set; }

        public String Subject { get; set; }

        public String Text { get; set; }
    }
}
