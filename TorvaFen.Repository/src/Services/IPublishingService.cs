/*
 * Declares an obsolete WCF contract whose one operation takes a user name and a list of file and
 * folder entries.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using TorvaFen.Domain;

namespace TorvaFen.Repository.Services
{
    [ServiceContract(Namespace = "http://services.vendor.example")]
    [System.Obsolete("Use ASMX services instead.")]
    public interface IPublishingService
    {
        [OperationContract]
        void PublishPath(string user, IList<FileSystemInfo> info);
    }
}
