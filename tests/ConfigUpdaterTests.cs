/*
 * Runs each config updater on a client config written to a fresh temporary folder, then reloads
 * the file and checks it. Each case gives the updater type, the one endpoint it should repoint and
 * that endpoint's service path. Afterwards ServerSideFilePath must name the folder, the unrelated
 * setting must be kept, and only the matching endpoint may change.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ralvofen.PostSetup;
using Xunit;

namespace Backend.Tests
{
    public class ConfigUpdaterTests
    {
        /// <summary>
        /// All three endpoints start with one old address, so an updater that rewrites more than
        /// its own endpoint fails.
        /// </summary>
        private const string ClientConfig =
            @"<configuration>
                <appSettings>
                  <!-- The folder that the client keeps its files in. -->
                  <add key=""ServerSideFilePath"" value=""C:\old"" />
                  <add key=""Other"" value=""keep"" />
                </appSettings>
                <system.serviceModel>
                  <client>
                    <endpoint name=""PublishingServiceAsmxSoap"" address=""http://old/"" />
                    <endpoint name=""RequestServiceAsmxSoap"" address=""http://old/"" />
                    <endpoint name=""UserServiceAsmxSoap"" address=""http://old/"" />
                  </client>
                </system.serviceModel>
              </configuration>";

        [Theory]
        [InlineData(typeof(CrawlerConfigUpdater), "PublishingServiceAsmxSoap", "/Services/PublishingService.asmx")]
        [InlineData(typeof(MailerConfigUpdater), "RequestServiceAsmxSoap", "/Services/RequestService.asmx")]
        [InlineData(typeof(AdminConfigUpdater), "UserServiceAsmxSoap", "/Services/UserService.asmx")]
        public void Update_WritesFolderAndItsEndpoint_LeavesTheRest(Type updaterType, string endpoint, string servicePath)
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Client.exe.config"), ClientConfig);

            ((ConfigUpdater)Activator.CreateInstance(updaterType)).Update("Client.exe.config", folder, "http://server:8080/");

            XDocument config = XDocument.Load(Path.Combine(folder, "Client.exe.config"));
            // Single throws when a key is missing or repeated, so a dropped or duplicated setting
            // also fails the test.
            Func<string, string> setting = key => config.Descendants("add").Single(a => (string)a.Attribute("key") == key).Attribute("value").Value;
            Assert.Equal(folder, setting("ServerSideFilePath"));
            Assert.Equal("keep", setting("Other"));
            foreach (XElement e in config.Descendants("endpoint"))
            {
                string expected = (string)e.Attribute("name") == endpoint ? "http://server:8080" + servicePath : "http://old/";
                Assert.Equal(expected, (string)e.Attribute("address"));
            }
            Directory.Delete(folder, true);
        }
    }
}
