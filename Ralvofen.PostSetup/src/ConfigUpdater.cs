/*
 * Rewrites an application's XML config file in place. Update loads the file from the installation
 * folder, sets the listed appSettings values to that folder, points one named client endpoint at
 * the base address plus a service path, then saves over the same file. Subclasses supply only that
 * path, the endpoint name and the setting keys.
 */
using System;
using System.Linq;
using System.Xml;
using System.IO;

namespace Ralvofen.PostSetup
{
    public abstract class ConfigUpdater
    {
        /// <summary>
        /// Set only by Update, so the two private steps always work on the freshly loaded file.
        /// </summary>
        protected XmlDocument doc;
        protected abstract string servicePath { get; }
        protected abstract string endpointName { get; }
        protected abstract string[] filePathKeys { get; }

        public void Update(string configPath, string installationFolder, string webServicesAddress)
        {
            this.doc = new XmlDocument();
            this.doc.Load(Path.Combine(installationFolder, configPath));

            this.UpdateSettingsFilePaths(installationFolder);
            this.UpdateServiceReference(webServicesAddress);

            doc.Save(Path.Combine(installationFolder, configPath));
        }

        private void UpdateSettingsFilePaths(string installationFolder)
        {
            XmlNode appSettings = this.doc.DocumentElement.GetElementsByTagName("appSettings")[0];

            foreach (XmlNode node in appSettings.ChildNodes)
            {
                // Only the first appSettings element is read, and every add entry whose key is
                // listed is changed; other nodes, such as comments, are skipped.
                if (node.Name == "add" && filePathKeys.Contains(node.Attributes["key"].Value))
                {
                    node.Attributes["value"].Value = installationFolder;
                }
            }
        }

        private void UpdateServiceReference(string webServicesAddress)
        {
            XmlNode client = this.doc.DocumentElement.GetElementsByTagName("client")[0];

            foreach (XmlNode node in client.ChildNodes)
            {
                if (node.Name == "endpoint" && node.Attributes["name"].Value == endpointName)
                {
                    node.Attributes["address"].Value = webServicesAddress.TrimEnd('/') + servicePath;
                }
            }
        }
    }
}
