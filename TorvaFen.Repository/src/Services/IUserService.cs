/*
 * Declares an obsolete WCF contract to add a user from a user name and password and to log in,
 * returning a KeyValuePair.
 */
using System;
using System.ServiceModel;

namespace TorvaFen.Repository.Services
{
    [ServiceContract(Namespace = "http://services.vendor.example")]
    [System.Obsolete("Use ASMX services instead.")]
    public interface IUserService
    {
        [OperationContract]
        void AddUser(string username, string password);
        [OperationContract]
        KeyValuePair Login(string username, string password);
    }
}
