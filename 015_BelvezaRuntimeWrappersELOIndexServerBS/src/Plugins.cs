/*
 * Results of the server plugin functions: a registered function answers with a JSON object such as
 * {"responseCode":"Error","exceptionText":"..."}. Property names are matched without regard to case.
 */
using System;
using Newtonsoft.Json;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    public static class Plugins
    {
        public enum ResponseCode
        {
            OK,
            Error
        }

        public class SimpleResult
        {
            public ResponseCode ResponseCode { get; set; }
            public string ExceptionText { get; set; }
            public string Message { get; set; }

            /// <summary>
            /// Reads a function's answer. An empty answer counts as OK. With throwOnError an Error
            /// answer throws its exception text; with throwOnInvalidJson an answer that is not such a
            /// JSON object throws, otherwise it gives an Error result that names the problem.
            /// </summary>
            public static SimpleResult FromJson(string json, bool throwOnError, bool throwOnInvalidJson)
            {
                SimpleResult res;
                if (string.IsNullOrWhiteSpace(json))
                {
                    res = new SimpleResult { ResponseCode = ResponseCode.OK };
                }
                else
                {
                    try
                    {
                        res = JsonConvert.DeserializeObject<SimpleResult>(json);
                        if (res == null)
                            throw new JsonSerializationException("Empty result object");
                    }
                    catch (JsonException ex)
                    {
                        if (throwOnInvalidJson)
                            throw;
                        res = new SimpleResult { ResponseCode = ResponseCode.Error, ExceptionText = "Invalid function result: " + ex.Message, Message = json };
                    }
                }

                if (throwOnError && res.ResponseCode == ResponseCode.Error)
                    throw new Exception(res.ExceptionText);
                return res;
            }
        }
    }
}
