/*
 * Keeps application settings in one XML file, held in memory in the shared static setXMLDoc that
 * every reader and writer here uses. initSettings must run first: it writes a default file if none
 * exists and then loads it. Plain settings are attributes on child elements of the root settings
 * element. Wi-Fi passwords are Essid elements with Name and Password attributes, under the element
 * named by BaseForm.WzdWifiSettings. Each change edits the in-memory document and then rewrites
 * the whole file, and failures are reported as false or null results.
 */
using System;
using System.IO;
using System.Xml;
using OpenNETCF.WindowsCE;
namespace FenvaNix
{
    class XmlSSettings
    {
        
        /// <summary>
        /// Empty until initSettings loads the file; until then, lookups return null and edits
        /// return false.
        /// </summary>
        public static XmlDocument setXMLDoc = new XmlDocument();
        /// <summary>
        /// Taken by updateSetting around its edit and file write.
        /// </summary>
        static Object writeLock = new Object();
        public const string ESSID_NAME = "Name";
        public const string ESSID_PASSWORD = "Password";
        public const string ESSID = "Essid";

        /// <summary>
        /// Writes a declaration, the root settings element and one app-settings element holding the
        /// starting values. Exceptions are swallowed, so a failed write only shows when
        /// initSettings then cannot load the file.
        /// </summary>
        public static void createDefaultSettingsFile()
        {
            try
            {

                XmlDocument xdoc = new XmlDocument();

                XmlDeclaration xdec = xdoc.CreateXmlDeclaration("1.0", "utf-8", null);

                // DocumentElement is still null here, so InsertBefore appends the declaration as
                // the first child, ahead of the root added below.
                xdoc.InsertBefore(xdec, xdoc.DocumentElement);

                XmlElement settings = xdoc.CreateElement(BaseForm.WzdSettings);

                XmlElement appsettings = xdoc.CreateElement(BaseForm.WzdAppSettings);

                appsettings.SetAttribute(BaseForm.WzdAppSettings_LastState, BaseForm.WzdAppSettings_SignHome);
                appsettings.SetAttribute(BaseForm.WzdAppSettings_LoggingStatus, "true");
                appsettings.SetAttribute(BaseForm.WzdAppSettings_LoggingFileNumber, "0");
                appsettings.SetAttribute(BaseForm.WzdAppSettings_PowerStatus, "True");
                appsettings.SetAttribute(BaseForm.WzdAppSettings_SleepTime, "15:48:13");
                appsettings.SetAttribute(BaseForm.WzdAppSettings_WakeTime, "15:51:13");
                appsettings.SetAttribute(BaseForm.WzdAppSettings_SleepAMPM, "AM");
                appsettings.SetAttribute(BaseForm.WzdAppSettings_WakeAMPM, "AM");
                appsettings.SetAttribute(BaseForm.WzdAppSettings_SlideIndex, "0");
                appsettings.SetAttribute(BaseForm.WzdAppSettings_TimeZone, "");
                appsettings.SetAttribute(BaseForm.WzdAppSettings_DaylighttimeSaving, "true");
                appsettings.SetAttribute(BaseForm.WzdAppSettings_AutoUpdationTime, "true");
                appsettings.SetAttribute(BaseForm.WzdAppSettings_RSSURL, BaseForm.EVRALIXSampleRssURL);
                settings.AppendChild(appsettings);
                xdoc.AppendChild(settings);
                // Creates or overwrites the settings file; Close flushes the written content to
                // disk.
                XmlWriter writer = XmlWriter.Create(BaseForm.SettingsFile);
                xdoc.WriteContentTo(writer);
                writer.Close();

            }
            catch (Exception e)
            {
            }



        }


        /// <summary>
        /// Creates the default file only when none exists, so an existing file is never reset.
        /// Returns false if loading throws.
        /// </summary>
        public static Boolean initSettings()
        {


            if (!File.Exists(BaseForm.SettingsFile))
            {
                createDefaultSettingsFile();
            }
            try
            {
                setXMLDoc.Load(BaseForm.SettingsFile);

            }
            catch (Exception e)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Scans every child of the root settings element that is named param, and the last one
        /// carrying the attribute wins. For two such children holding "0" and then "2", the result
        /// is "2". Returns null if nothing matches.
        /// </summary>
        public static string readSetting(String param, String attribute)
        {

            try
            {
                XmlNodeList nodes = setXMLDoc.GetElementsByTagName(BaseForm.WzdSettings);
                String Value = null;

                foreach (XmlNode node in nodes)
                {

                    XmlNodeList cNodes = node.ChildNodes;

                    foreach (XmlNode cNode in cNodes)
                    {
                        if (cNode.Name.Equals(param))
                        {
                            XmlAttributeCollection attributes = cNode.Attributes;
                            XmlNode paramnode = attributes.GetNamedItem(attribute);
                            if (paramnode != null)
                            {
                                Value = paramnode.Value.ToString();

                            }
                        }
                    }

                }
                return Value;

            }
            catch (Exception e)
            {

            }

            return null;

        }

        /// <summary>
        /// Sets the attribute on the root child named param, creating that child when it is
        /// missing, then rewrites the file. If the document has no root settings element, snode is
        /// null, the append throws and the method returns false.
        /// </summary>
        public static Boolean updateSetting(String param, String attribute, String value)
        {
            lock (writeLock)
            {
                try
                {

                    // The relative XPath starts at the document node, so it selects the root
                    // element and then its direct child named param.
                    XmlElement node = setXMLDoc.SelectSingleNode(BaseForm.WzdSettings + "/" +
                                                                              param.ToString()) as XmlElement;

                    if (node != null)
                    {
                        node.SetAttribute(attribute, value); ;

                    }
                    else
                    {
                        XmlElement snode = setXMLDoc.SelectSingleNode(BaseForm.WzdSettings) as XmlElement;
                        XmlElement cnode = setXMLDoc.CreateElement(param);
                        cnode.SetAttribute(attribute, value);
                        snode.AppendChild(cnode);

                    }
                    XmlWriter writer = XmlWriter.Create(BaseForm.SettingsFile);
                    setXMLDoc.WriteContentTo(writer);
                    writer.Close();

                }
                catch (Exception e)
                {
                    return false;
                }
            }

            return true;

        }

        /// <summary>
        /// Returns false only when the param element is missing or something throws. Removing an
        /// attribute that is not there changes nothing but still rewrites the file and returns
        /// true.
        /// </summary>
        public static Boolean deleteSetting(String param, String attribute)
        {

            try
            {
                XmlElement node = setXMLDoc.SelectSingleNode(BaseForm.WzdSettings + "/" +
                                                                              param.ToString()) as XmlElement;

                if (node != null)
                {
                    node.RemoveAttribute(attribute); ;
                    XmlWriter writer = XmlWriter.Create(BaseForm.SettingsFile);
                    setXMLDoc.WriteContentTo(writer);
                    writer.Close();

                }
                else
                {
                    return false;
                }

            }
            catch (Exception e)
            {
                return false;

            }
            return true;

        }


        /// <summary>
        /// Only the first Essid whose Name matches exactly, case-sensitive, is considered. If that
        /// entry has no Password, the result is null even when a later entry with the same name has
        /// one. A missing match, a null name or any exception also gives null.
        /// </summary>
        public static String getEssid(String essidName)
        {
            try
            {
                
                XmlNodeList nodelist = setXMLDoc.SelectNodes(BaseForm.WzdSettings+ "/" +
                                                            BaseForm.WzdWifiSettings + "/" +
                                                            ESSID);
                
                foreach (XmlNode node in nodelist)
                {
                    XmlAttributeCollection attributes = node.Attributes;
                    XmlNode namenode = attributes.GetNamedItem(ESSID_NAME);
                    if (namenode != null && namenode.Value.Equals(essidName.ToString()))
                    {
                        XmlNode passnode = attributes.GetNamedItem(ESSID_PASSWORD);
                        if (passnode != null)
                        {
                            return (passnode.Value.ToString());
                        }
                        return null;
                    }
                }
                return null;

            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Overwrites the Password of the first entry with a matching Name, or appends a new entry,
        /// and rewrites the file either way. A null name or password throws and gives false.
        /// </summary>
        public static Boolean setEssid(String essidName, String essidPassword)
        {
            Boolean entered = false;
            try
            {

                XmlNodeList nodelist = setXMLDoc.SelectNodes(BaseForm.WzdSettings + "/" +
                                                 BaseForm.WzdWifiSettings + "/" +
                                                 ESSID);
                foreach (XmlNode node in nodelist)
                {
                    XmlAttributeCollection attributes = node.Attributes;
                    XmlNode namenode = attributes.GetNamedItem(ESSID_NAME);
                    if (namenode != null && namenode.Value.Equals(essidName.ToString()))
                    {
                        XmlElement xmlnode = node as XmlElement;
                        xmlnode.SetAttribute(ESSID_PASSWORD, essidPassword.ToString());
                        entered = true;
                        break;
                    }
                }

                if (entered == false)
                {
                    
                    // The default file creates no WifiSettings element; the first name saved
                    // adds it.
                    XmlElement enode = setXMLDoc.SelectSingleNode(BaseForm.WzdSettings+"/"+BaseForm.WzdWifiSettings) as XmlElement;
                    if (enode == null)
                        enode = setXMLDoc.SelectSingleNode(BaseForm.WzdSettings).AppendChild(setXMLDoc.CreateElement(BaseForm.WzdWifiSettings)) as XmlElement;
                    XmlElement cnode = setXMLDoc.CreateElement(ESSID);
                    cnode.SetAttribute(ESSID_NAME, essidName.ToString());
                    cnode.SetAttribute(ESSID_PASSWORD, essidPassword.ToString());
                    enode.AppendChild(cnode);
                }

                XmlWriter writer = XmlWriter.Create(BaseForm.SettingsFile);
                setXMLDoc.WriteContentTo(writer);
                writer.Close();
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Removes only the first entry with a matching Name, so duplicates need one call each.
        /// </summary>
        public static Boolean deleteEssid(String essidName)
        {
            try
            {
                XmlNodeList nodelist = setXMLDoc.SelectNodes(BaseForm.WzdSettings + "/" +
                                                  BaseForm.WzdWifiSettings + "/" +
                                                  ESSID);
                foreach (XmlNode node in nodelist)
                {
                    XmlAttributeCollection attributes = node.Attributes;
                    XmlNode namenode = attributes.GetNamedItem(ESSID_NAME);
                    if (namenode != null && namenode.Value.Equals(essidName.ToString()))
                    {
                        XmlNode parentNode = node.ParentNode;
                        // The method returns right after this removal, so the node list is not
                        // iterated further once changed.
                        parentNode.RemoveChild(node);
                        XmlWriter writer = XmlWriter.Create(BaseForm.SettingsFile);
                        setXMLDoc.WriteContentTo(writer);
                        writer.Close();

                        return true;

                    }
                }
                return false;
            }
            catch (Exception e)
            {
                return false;

            }
        }


    
    }
}
