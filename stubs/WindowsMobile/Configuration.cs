// Stand-in for Microsoft.WindowsMobile.Configuration.ConfigurationManager: of a provisioning
// document it carries out the browser favourites (BrowserFavorite), each recorded as
// "favourite", its name and URL in the device log.
using System.Xml;

namespace Microsoft.WindowsMobile.Configuration
{
    public static class ConfigurationManager
    {
        public static XmlDocument ProcessConfiguration(XmlDocument configDoc, bool metabaseQuery)
        {
            foreach (XmlElement favorite in configDoc.SelectNodes("//characteristic[@type='BrowserFavorite']/characteristic"))
            {
                XmlElement url = (XmlElement)favorite.SelectSingleNode("parm[@name='URL']");
                DeviceLog.Write("favourite", favorite.GetAttribute("type"), url.GetAttribute("value"));
            }
            return configDoc;
        }
    }
}
