/*
 * Default settings object. The constructor gives Extensions and MonitoringEmailAddresses empty
 * lists, so callers can add to them without null checks. Every other member keeps its type
 * default: 0 for sizes and delays, false for flags and null for strings.
 */
using System.Collections.Generic;

namespace TorvaFen.Domain
{
    public class GlobalSettings : IGlobalSettings
    {
        public GlobalSettings()
        {
            // A setter can still replace either list, including with null.
            Extensions = new List<string>();
            MonitoringEmailAddresses  = new List<string>();
        }

        public int MaximumFileSize { get; set; }
        public bool MonitoringEnabled { get; set; }
        public List<string> MonitoringEmailAddresses { get; set; }
        public bool LoggingEnabled { get; set; }
        public string LogDirectory { get; set; }
        public bool ShowFilesWithAllExtentions { get; set; }
        public bool ShowOversizedFiles { get; set; }
        /// <summary>
        /// Defaults to Application, the enum member with value 0.
        /// </summary>
        public EmailAddressSource TakeEmailAddressFrom { get; set; }
        public bool UseEmailAddressCustomAttribute { get; set; }
        public string EmailAddressCustomAttribute { get; set; }
        public List<string> Extensions { get; set; }
        public int CrawlerDelayAfterFolder { get; set; }
        public int CrawlerDelayAfterFullRun { get; set; }
        public int MailerDelayAfterSend { get; set; }
        public bool UseDomainFilePermissions { get; set; }
        public bool LogCrawlTimes { get; set; }
        public bool AcceptSslCertificate { get; set; }
    }
}
