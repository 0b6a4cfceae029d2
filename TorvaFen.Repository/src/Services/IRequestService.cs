/*
 * Declares an obsolete WCF contract that returns a list of Request records and adds one, with an
 * extra key and value pair.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using TorvaFen.Domain;

namespace TorvaFen.Repository.Services
{
    [ServiceContract(Namespace = "http://services.vendor.example")]
    [System.Obsolete("Use ASMX services instead.")]
    public interface IRequestService
    {
        [OperationContract]
        IList<Request> GetRequests();

        [OperationContract]
        void AddRequest(Request request, string key, string value);
    }
}
