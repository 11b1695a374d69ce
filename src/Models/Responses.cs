/*
 * Result wrappers that carry either data or a list of errors. Response holds IsSuccessful and
 * Errors, and Response<T> adds Data. RefitResponse<T> is built from a Refit ApiResponse: it keeps
 * the content, turns its error into a single error entry, and exposes the HTTP status of the first
 * ApiException in the list. ResponseError pairs a key with a message and keeps the exception out
 * of JSON output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;
using Refit;

namespace ZalvoNia.Models
{
    public class Response
    {
        public Response()
        {
        }

        public Response(Exception exception)
        {
            Errors = new List<ResponseError> { new ResponseError("Message", exception) };

            IsSuccessful = false;
        }

        public Response(ResponseError error)
        {
            Errors = new List<ResponseError> { error };

            IsSuccessful = false;
        }

        public Response(IEnumerable<ResponseError> errors)
        {
            Errors = new List<ResponseError>(errors);

            // Success depends only on the list being empty, so passing no errors yields a
            // successful response. A null sequence throws from the List constructor.
            IsSuccessful = !Errors.Any();
        }

        /// <summary>
        /// Left out of JSON when null, as after the parameterless or data constructors.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<ResponseError> Errors { get; set; }

        public bool IsSuccessful { get; set; } = true;
    }

    public class Response<T> : Response
    {
        public Response()
        {
        }

        public Response(T data)
        {
            Data = data;

            IsSuccessful = true;
        }

        public Response(Exception exception) : base(exception)
        {
        }

        public Response(IEnumerable<ResponseError> errors) : base(errors)
        {
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public T Data { get; set; }
    }

    public class RefitResponse<T> : Response<T>
    {
        public RefitResponse(Exception exception) : base(exception)
        {
        }

        /// <summary>
        /// Data is stored even when an error is present. A non-null exception replaces Errors with
        /// one "Message" entry and marks the response unsuccessful.
        /// </summary>
        public RefitResponse(T data, ApiExceptionBase exception)
            : base(data)
        {
            if (exception != null)
            {
                Errors = new List<ResponseError> { new ResponseError("Message", exception) };
            }

            IsSuccessful = exception == null;
        }

        public RefitResponse(ApiResponse<T> apiResponse)
            : this(apiResponse.Content, apiResponse.Error)
        {
        }

        /// <summary>
        /// Null Errors reads as OK. Otherwise this gives the status of the first ApiException in
        /// the list, or null when none is an ApiException, as for a response built from a plain
        /// Exception.
        /// </summary>
        public HttpStatusCode? StatusCode =>
            Errors != null
                ? (Errors?.FirstOrDefault(x => x.Exception is ApiException)?.Exception as ApiException)?.StatusCode
                : HttpStatusCode.OK;
    }

    public class ResponseError
    {
        public string Key { get; set; }

        public string Value { get; set; }

        [JsonIgnore]
        public Exception Exception { get; set; }

        public ResponseError()
        {
        }

        public ResponseError(string key, Exception exception)
        {
            Key = key;
            // A null exception leaves Value null instead of throwing.
            Value = exception != null ? exception.Message : null;
            Exception = exception;
        }

        public ResponseError(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public ResponseError(string key, string value, Exception exception)
        {
            Key = key;
            Value = value;
            Exception = exception;
        }
    }
}
