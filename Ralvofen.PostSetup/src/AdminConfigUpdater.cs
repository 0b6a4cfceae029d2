/*
 * Supplies the values ConfigUpdater needs for the admin config: the UserServiceAsmxSoap endpoint
 * gets the base address plus /Services/UserService.asmx, and ServerSideFilePath gets the
 * installation folder.
 */
namespace Ralvofen.PostSetup
{
    public class AdminConfigUpdater : ConfigUpdater
    {
        protected override string servicePath
        {
            get { return "/Services/UserService.asmx"; }
        }
        protected override string endpointName
        {
            get { return "UserServiceAsmxSoap"; }
        }

        protected override string[] filePathKeys
        {
            get 
            {
                return new string[]{ "ServerSideFilePath" }; 
            }
        }


    }
}
