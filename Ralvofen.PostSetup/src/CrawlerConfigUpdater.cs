/*
 * Supplies the values ConfigUpdater needs for the crawler config: the PublishingServiceAsmxSoap
 * endpoint gets the base address plus /Services/PublishingService.asmx, and ServerSideFilePath
 * gets the installation folder.
 */
namespace Ralvofen.PostSetup
{
    public class CrawlerConfigUpdater : ConfigUpdater
    {
        protected override string servicePath
        {
            get { return "/Services/PublishingService.asmx"; }
        }
        protected override string endpointName
        {
            get { return "PublishingServiceAsmxSoap"; }
        }

        protected override string[] filePathKeys
        {
            get
            {
                return new string[] { "ServerSideFilePath" };
            }
        }
    }
}
