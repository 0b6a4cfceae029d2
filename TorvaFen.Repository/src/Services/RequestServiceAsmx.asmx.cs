/*
 * Queues path requests for users and hands them out in batches. AddRequest checks the caller
 * through UserKeyMapping and the Users table, then stores the path and user encrypted, with a
 * request time. GetRequests later reads up to a configured number of unsent requests and returns
 * them decrypted through MapDataToRequest. It also stamps them as sent, so later calls skip them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Configuration;
using TorvaFen.Domain;
using TorvaFen.Repository.Data;

namespace TorvaFen.Repository.Services
{
    [WebService(Namespace = "http://services.torvafen.example")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.Web.Script.Services.ScriptService]
    [System.ComponentModel.ToolboxItem(false)]
    public class RequestServiceAsmx : System.Web.Services.WebService
    {

        [WebMethod]
        public TorvaFen.Domain.Request[] GetRequests()
        {
            using (Context db = new Context())
            {
                // A missing BatchSize setting converts to 0, and Take(0) then returns no requests.
                int batchSize = Convert.ToInt32(ConfigurationManager.AppSettings["TorvaFen.Repository.Services.RequestService.BatchSize"]);
                var requestData = (from r in db.Requests
                          where r.DateSent == null
                          select r).Take(batchSize).ToList();

                IList<TorvaFen.Domain.Request> requests = MapDataToRequest(requestData);

                // Mapping happens before the stamp, and the stamps are saved only after the whole
                // batch is read. With 120 unsent rows and a batch size of 50, this call sends 50
                // and leaves 70 for later calls.
                requestData.ForEach(r => r.DateSent = DateTime.Now);
                db.SubmitChanges();

                return requests.ToArray();
            }
        }

        [WebMethod]
        public string AddRequest(string path, string user, string key, string value)
        {
            try
            {
                using (Context db = new Context())
                {
                    UserKeyMapping mapping = new UserKeyMapping();
                    string username = mapping.GetUsernameFromKey(key, value);
                    Encryption encryption = new Encryption();
                    // The username found from the key must exist in Users and equal the encrypted
                    // form of the user argument. Failing either check returns "User not found" and
                    // writes nothing.
                    if (!db.Users.Any(u => u.Username == username) || username != encryption.Encrypt(user))
                    {
                        return "User not found";
                    }

                    Repository.Data.Request request = new Repository.Data.Request
                    {
                        Path = encryption.Encrypt(path),
                        User = encryption.Encrypt(user),
                        DateRequested = DateTime.Now
                    };
                    db.Requests.InsertOnSubmit(request);
                    db.SubmitChanges();

                    return "Success";
                }
            }
            catch (Exception e)
            {
                // Any failure, including one from the database, comes back to the caller as the
                // exception text rather than as a fault.
                return e.ToString();
            }
        }

        private IList<TorvaFen.Domain.Request> MapDataToRequest(IEnumerable<Repository.Data.Request> requestData)
        {
            Encryption encryption = new Encryption();
            List<TorvaFen.Domain.Request> requests = new List<TorvaFen.Domain.Request>();
            foreach (Repository.Data.Request r in requestData)
            {
                // Only Path and User are copied back, decrypted; the request and sent dates are
                // not copied.
                var request = new TorvaFen.Domain.Request
                {
                    Path = encryption.Decrypt(r.Path),
                    User = encryption.Decrypt(r.User)
                };
                requests.Add(request);
            }
            return requests;
        }
    }
}
