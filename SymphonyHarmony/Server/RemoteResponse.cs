/*
 * Carries the outcome of a remote method call back as JSON: the call type, any returned data
 * objects, and details of any exception.
 */
using Newtonsoft.Json;
using Symphony.Conductor.Model;
using Symphony.Harmony.Core;
using System;
using System.Collections.Generic;


namespace Symphony.Harmony.Server
{
    public class RemoteResponse
    {
        [JsonProperty]
        internal String MethodCallType;
        [JsonProperty]
        internal Boolean ExceptionOccured;

        [JsonProperty]
        [JsonConverter(typeof(DataObjectCollectionConverter))]
        internal List<DataObjectBase> CollectionObject;

        [JsonProperty]
        internal System.Exception ExceptionDetails;
        [JsonProperty]
        internal String ExceptionName;
        [JsonProperty]
        internal string ClientGUID;

        public RemoteResponse()
        {
            MethodCallType = "NOTKNOWN";
            ExceptionOccured = false;
            CollectionObject = new List<DataObjectBase>();
        }

        public void SetExceptionDetails(System.Exception exp)
        {
            // Only the message is carried over; the original type is kept as text in
            // ExceptionName, and the stack trace and inner exceptions are dropped.
            ExceptionDetails = new System.Exception(exp.Message);
            ExceptionOccured = true;
            ExceptionName = exp.GetType().ToString();
        }
    }
}
