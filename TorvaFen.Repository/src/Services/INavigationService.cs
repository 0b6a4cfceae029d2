/*
 * Declares an obsolete WCF contract for listing one folder and searching by name, with a key and
 * value pair passed alongside each call.
 */
using System.ServiceModel;
using System.ServiceModel.Activation;
using TorvaFen.Domain;

namespace TorvaFen.Repository.Services
{
    [ServiceContract(Namespace = "http://services.vendor.example")]
    [System.Obsolete("Use ASMX services instead.")]
    public interface INavigationService
    {
        [OperationContract]
        FileSystemInfo[] GetDirectoryListing(string path, string key, string value);

        [OperationContract]
        FileSystemInfo[] Search(string query, string key, string value);
    }
}
