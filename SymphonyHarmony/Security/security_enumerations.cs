/*
 * Lists the client request kinds, numbered from zero in declaration order, starting with
 * StoredProcedure.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using Symphony.Harmony.Types;

namespace Symphony.Harmony.Security
{
    public enum ClientRequestType
    {
        StoredProcedure,
        SelectRequest,
        InsertRequest,
        UpdateRequest,
        DeleteRequest
    }
}
