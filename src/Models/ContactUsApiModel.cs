/*
 * Holds a single message string from a contact response.
 */
using System;

namespace ZalvoNia.Models
{
    public class ContactUsApiModel
    {
        public String Message { get; set; }
    }
}
