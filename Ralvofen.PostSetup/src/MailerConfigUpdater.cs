/*
 * Supplies the values ConfigUpdater needs for the mailer config: the RequestServiceAsmxSoap
 * endpoint gets the base address plus /Services/RequestService.asmx, and ServerSideFilePath gets
 * the installation folder.
 */
namespace Ralvofen.PostSetup
{
    public class MailerConfigUpdater : ConfigUpdater
    {
        protected override string servicePath
        {
            get { return "/Services/RequestService.asmx"; }
        }
        protected override string endpointName
        {
            get { return "RequestServiceAsmxSoap"; }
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
