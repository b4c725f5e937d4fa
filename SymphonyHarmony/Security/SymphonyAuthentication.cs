/*
 * Declares two string-returning checks. The first takes credentials, an auth token and a client
 * Guid; the second takes that Guid with the request kind, the request name, the field definitions
 * and a data area.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Collections.Generic;
using Symphony.Harmony.Types;

namespace Symphony.Harmony.Security
{
    /// <summary>
    /// Interface for validating users and client requests
    /// made to the Symphony data service.
    /// </summary>
    public interface ISymphonyAuthentication
    {
        string ValidateUser(
            [System.Runtime.InteropServices.In]string username,
            [System.Runtime.InteropServices.In]string password,
            [System.Runtime.InteropServices.In]string authToken,
            [System.Runtime.InteropServices.In]Guid clientToken);

        /// <summary>
        /// The requestType values come from ClientRequestType: stored procedure, select, insert,
        /// update and delete.
        /// </summary>
        string ValidateRequest(
            [System.Runtime.InteropServices.In]Guid clientToken,
            [System.Runtime.InteropServices.In]ClientRequestType requestType,
            [System.Runtime.InteropServices.In]string requestName,
            [System.Runtime.InteropServices.In]List<FieldDataDefinition> fieldList,
            [System.Runtime.InteropServices.In]string dataArea);
    }
}
