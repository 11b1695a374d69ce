/*
 * Fills @Model.-prefixed placeholders in a message with the string values of a model's public
 * properties.
 */
using System;
using ZalvoNia.Extensions;
using System.Reflection;

namespace ZalvoNia.Helpers
{
    public static class TemplateRenderer
    {
        /// <summary>
        /// Replaces the model's property placeholders in the message with their values.
        /// <para></para>
        /// 
        /// Example is @Model.MyPasswordPolicy.rest of property name
        /// </summary>
        public static string Render(string message, object model)
        {
            // Each property name, prefixed with @Model., is replaced by the value's ToString, or
            // by empty text when the value is null. For example, Count = 3 turns "Min
            // @Model.Count" into "Min 3". model must be non-null.
            var dict = model.GetProperties();
            foreach (var d in dict)
            {
                message = message.Replace("@Model." + d.Key, d.Value?.ToString() ?? string.Empty);
            }

            return message;
        }
    }
}
