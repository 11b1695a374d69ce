/*
 * Builds an envelope with a success flag, an error list and a typed result; the generic form adds
 * Result and sets Succeed depending on which constructor runs.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ZalvoNia.Models
{
    public class ZalvoNiaResponse
    {
        public bool Succeed { get; set; }
        /// <summary>
        /// Errors stays null on success and is then left out of the JSON.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Errors { get; set; }

        public ZalvoNiaResponse() { }

        public ZalvoNiaResponse(Exception exception)
        {
            // ToString includes the exception type, message and stack trace.
            Errors = new List<string> { exception.ToString() };

            Succeed = false;
        }

    }

    public class ZalvoNiaResponse<T> : ZalvoNiaResponse
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public T Result { get; set; }

        public ZalvoNiaResponse() { }

        public ZalvoNiaResponse(T result)
        {
            Result = result;
            Succeed = true;
        }

        public ZalvoNiaResponse(Exception exception) : base(exception) { }
    }
}
