/*
 * Contract for application-wide options, with the same members GlobalSettings implements. It
 * covers the size limit, monitoring recipients, logging, extension filters, email-address lookup,
 * crawler and mailer delays, and SSL acceptance.
 */
using System.Collections.Generic;

namespace TorvaFen.Domain
{
    public interface IGlobalSettings
    {
        int MaximumFileSize { get; set; }
        bool MonitoringEnabled { get; set; }
        /// <summary>
        /// List members have setters, so an implementation may be handed a replaced or null list.
        /// </summary>
        List<string> MonitoringEmailAddresses { get; set; }
        bool LoggingEnabled { get; set; }
        string LogDirectory { get; set; }
        bool ShowFilesWithAllExtentions { get; set; }
        bool ShowOversizedFiles { get; set; }
        EmailAddressSource TakeEmailAddressFrom { get; set; }
        bool UseEmailAddressCustomAttribute { get; set; }
        string EmailAddressCustomAttribute { get; set; }
        List<string> Extensions { get; set; }
        int CrawlerDelayAfterFolder { get; set; }
        int CrawlerDelayAfterFullRun { get; set; }
        int MailerDelayAfterSend { get; set; }
        bool UseDomainFilePermissions { get; set; }
        bool LogCrawlTimes { get; set; }
        bool AcceptSslCertificate { get; set; }
    }
}
