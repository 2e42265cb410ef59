// Stand-in for IIS's Microsoft.Web.Administration: pools go in <server>.applicationHost.config.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public class ServerManager : IDisposable
    {
        String path;
        public ApplicationPoolCollection ApplicationPools;

        public ServerManager(String serverName = "localhost")
        {
            path = serverName + ".applicationHost.config";
            ApplicationPools = new ApplicationPoolCollection { element = File.Exists(path) ? XElement.Load(path) : new XElement("applicationPools") };
        }

        /// <summary>
        /// In this stub the server name only picks a local file to load and save, unlike the
        /// library, which opens that server's IIS configuration.
        /// </summary>
        public static ServerManager OpenRemote(String serverName)
        {
            return new ServerManager(serverName);
        }

        public void CommitChanges()
        {
            ApplicationPools.element.Save(path);
        }

        public void Dispose()
        {
        }
    }

    public class ApplicationPoolCollection : ConfigurationElement
    {
        public new ConfigurationElement this[String name]
        {
            get
            {
                return element.Elements("add").Where(add => (String)add.Attribute("name") == name).Select(add => new ConfigurationElement { element = add }).FirstOrDefault();
            }
        }

        public ConfigurationElement Add(String name)
        {
            element.Add(new XElement("add", new XAttribute("name", name)));
            return this[name];
        }

        public void Remove(ConfigurationElement pool)
        {
            pool.element.Remove();
        }
    }

    public class ConfigurationElement
    {
        internal XElement element;

        public Object this[String attributeName]
        {
            // This stub stores any attribute name as value.ToString(), unlike the library, which
            // rejects names the IIS schema does not define.
            set
            {
                element.SetAttributeValue(attributeName, value?.ToString());
            }
        }

        public ConfigurationElement GetChildElement(String elementName)
        {
            if (element.Element(elementName) == null)
            {
                Add(CreateElement(elementName));
            }
            return new ConfigurationElement { element = element.Element(elementName) };
        }

        public ConfigurationElement GetCollection(String collectionName)
        {
            return GetChildElement(collectionName);
        }

        public ConfigurationElement CreateElement(String elementName)
        {
            return new ConfigurationElement { element = new XElement(elementName) };
        }

        public void Add(ConfigurationElement child)
        {
            element.Add(child.element);
        }
    }
}
