/*
 * Per-user element access read from JSON: a list of named elements with access flags and message
 * ids, plus a message list. ElementAccess joins the two by message id to build the view model for
 * one element name.
 */
using System.Collections.Generic;
using System.Linq;
using ZalvoNia.ViewModels;
using Newtonsoft.Json;

namespace ZalvoNia.Models
{
    public class UserElementsApiModel
    {
        [JsonProperty("UserElements")]
        public List<UserElementApiModel> UserElements { get; set; }

        [JsonProperty("Messages")]
        public List<MessageApiModel> Messages { get; set; }

        public UserElementAccessViewModel ElementAccess(string name)
        {
            var userElement = UserElements?.FirstOrDefault(x => x.Name == name);
            // An unknown name, or a null element list, gives no access with an empty message.
            if (userElement == null)
            {
                return new UserElementAccessViewModel
                           {
                       HasAccess =false,
                    MessageText = string.Empty
                           };
            }
            // A missing or null message list leaves MessageText null, not empty as in the
            // unknown-name case above. When duplicates exist, the first match by name and by id
            // wins.
            var message = Messages?.FirstOrDefault(x => x.Id == userElement.MessageId);
            return new UserElementAccessViewModel
                       {
                           HasAccess = userElement.HasAccess,
                           MessageText = message?.Text
                       };
        }
    }

    public class MessageApiModel
    {
        [JsonProperty("Id")]
        public long Id { get; set; }

        [JsonProperty("Text")]
        public string Text { get; set; }
    }

    public class UserElementApiModel
    {
        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("HasAccess")]
        public bool HasAccess { get; set; }

        [JsonProperty("MessageId")]
        public long MessageId { get; set; }
    }
}
