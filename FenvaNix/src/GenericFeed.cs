/*
 * Parses RSS-style XML feeds into channel and item objects, and holds a time-to-live string shared
 * by every instance. LoadRssFeed loads a document from a path or URL, walks each "channel"
 * element, and copies known child elements into a GenericFeedChannel. It builds a GenericFeedItem
 * from each "item" that carries media content. LoadRssFeed_lastpublished returns the text of the
 * first "pd" element instead. Both loaders return null on any exception, and Parse turns attribute
 * strings into int or bool values with fixed fallbacks.
 */
using System;
using System.Collections;

using System.Xml ;

namespace FenvaNix
{
    internal class GenericFeed
    {
        public  enum CONNECTIONSTATUS
        {
            FAIL,
            SUCCESS,
            UNREGISTERED,
        }

        public GenericFeed()
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Static, so every GenericFeed instance and SetTTL share one value.
        /// </summary>
        private static string m_TTL = string.Empty;
        public static string TTL
        {
            
            // Reading the value clears the change flag, so the flag reports a change only until
            // the next read.
            get
            {
                if( m_bHasChanged )
                    m_bHasChanged = !m_bHasChanged;

                return m_TTL;
            }
            set
            {
                // Only a different string marks a change; assigning the current value leaves both
                // the value and the flag untouched.
                if (value != m_TTL)
                {
                    m_bHasChanged = true;
                    m_TTL = value;
                    if (!string.IsNullOrEmpty(m_TTL) && m_TTL == "-1")
                        return;
                }
            }
        }

        public static void SetTTL(string sTTL)
        {
            TTL = sTTL;
        }

        /// <summary>
        /// Starts true, so the value counts as changed until TTL is first read.
        /// </summary>
        private static bool m_bHasChanged = true;

        private enum ObjectType { INT32, BOOL };

        /// <summary>
        /// Returns a boxed int or bool that callers unbox with a matching cast; null is reached
        /// only for an ObjectType outside the two handled cases.
        /// </summary>
        private object Parse(ObjectType obj, string Param)
        {
            switch (obj)
            {
                case ObjectType.INT32:
                    // An empty or missing attribute arrives here as an empty string and yields -1.
                    if (string.IsNullOrEmpty(Param))
                        return -1;

                    try
                    {
                        // int.Parse throws on text such as "abc" or on overflow such as
                        // "99999999999"; the catch turns both into -1, while "12" gives 12.
                        return int.Parse(Param);
                    }
                    catch { return -1; }

                case ObjectType.BOOL:
                    if (string.IsNullOrEmpty(Param))
                        return false;

                    // Case-insensitive, so "TRUE" gives true, but "yes", "1" or "" give false.
                    if (Param.ToLower() == "true")
                        return true;
                    else
                        return false;

            }

            return null;
        }

       /// <summary>
       /// Returns the inner text of the first "pd" element found anywhere in the document, or null
       /// if there is none or loading fails.
       /// </summary>
       public string  LoadRssFeed_lastpublished(string rssUrl)
        {
            try
            {
                
                XmlDocument xRssDoc = new XmlDocument();
                // With no resolver, external resources referenced by the document, such as a DTD,
                // are not fetched.
                xRssDoc.XmlResolver = null;
                xRssDoc.Load(rssUrl);

                if (xRssDoc.HasChildNodes)
                {
                    XmlNodeList channelNodeList = xRssDoc.GetElementsByTagName("pd");

                    foreach (XmlNode channelNode in channelNodeList)
                    {
                        
                        // Returns on the first match, so any later "pd" elements are ignored.
                        return channelNode.InnerText;

                        
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }



        /// <summary>
        /// Returns one GenericFeedChannel per non-empty "channel" element, an empty list if there
        /// are none, or null if loading or parsing throws.
        /// </summary>
        public ArrayList LoadRssFeed(string rssUrl)
        {
            ArrayList arrFeeds = new ArrayList();

            try
            {
                XmlDocument xRssDoc = new XmlDocument();
                xRssDoc.XmlResolver = null;
                xRssDoc.Load(rssUrl);

                if (xRssDoc.HasChildNodes)
                {
                    XmlNodeList channelNodeList = xRssDoc.GetElementsByTagName("channel");

                    foreach (XmlNode channelNode in channelNodeList)
                    {
                        // A channel element with no children is skipped and adds nothing to the
                        // result.
                        if (channelNode.HasChildNodes)
                        {
                            GenericFeedChannel oChannel = new GenericFeedChannel();

                            foreach (XmlNode item in channelNode)
                            {
                                // Text counts as a child node, so an empty element such as
                                // <title/> is skipped and leaves its field unset.
                                if (item.HasChildNodes)
                                {
                                    // Names are matched with their prefix, so the "frameuserinfo:"
                                    // and "media:" cases only match feeds that use those exact
                                    // prefixes.
                                    switch (item.Name)
                                    {
                                        case "title":
                                            oChannel.Title = item.InnerText;
                                            break;
                                        case "link":
                                            oChannel.Link = item.InnerText;
                                            break;
                                        case "description":
                                            oChannel.Description = item.InnerText;
                                            break;
                                        case "ttl":
                                            oChannel.ttl = item.InnerText;
                                            break;
                                        case "frameuserinfo:firstname":
                                            oChannel.firstname = item.InnerText;
                                            break;
                                        case "frameuserinfo:lastname":
                                            oChannel.lastname = item.InnerText;
                                            break;
                                        case "frameuserinfo:username":
                                            oChannel.username = item.InnerText;
                                            break;
                                        case "frameuserinfo:unregistered":
                                            // Only the text "true", in any case, marks the channel
                                            // unregistered.
                                            oChannel.Unregistered = (bool)Parse(ObjectType.BOOL, item.InnerText);
                                            break;
                                        case "item":
                                            GenericFeedItem oItem = new GenericFeedItem();

                                            // An item is kept only if it has a media:content
                                            // child; items with just a title or thumbnail are
                                            // dropped.
                                            bool bAdd = false;
                                            foreach (XmlNode child in item.ChildNodes)
                                            {
                                                switch (child.Name)
                                                {
                                                    case "title":
                                                        oItem.PicTitle = child.InnerText;
                                                        break;
                                                    case "link":
                                                        oItem.PicLink = child.InnerText;
                                                        break;
                                                    case "category":
                                                        oItem.PicCategory = child.InnerText;
                                                        break;
                                                    case "description":
                                                        oItem.PicDesc = child.InnerText;
                                                        break;
                                                    case "pubDate":
                                                        oItem.PicPubDate = child.InnerText;
                                                        break;
                                                    case "guid":
                                                        oItem.PicGuid = child.InnerText;

                                                        XmlElement oGuidElement = (System.Xml.XmlElement)child;

                                                        // A missing isPermaLink attribute gives an empty
                                                        // string, which Parse turns into false.
                                                        oItem.IsPermaLink = (bool)Parse(ObjectType.BOOL, oGuidElement.GetAttribute("isPermaLink"));
                                                        break;
                                                    case "media:content":
                                                        XmlElement oContentElement = (System.Xml.XmlElement)child;

                                                        oItem.MediaType = oContentElement.GetAttribute("type");
                                                       
                                                        oItem.PicUrl = oContentElement.GetAttribute("url");


                                                        // A missing or non-numeric height, width or duration
                                                        // attribute becomes -1.
                                                        oItem.PicHeight = (int)Parse(ObjectType.INT32, oContentElement.GetAttribute("height"));
                                                        oItem.PicWidth = (int)Parse(ObjectType.INT32, oContentElement.GetAttribute("width"));
                                                        // If a media:duration element also appears,
                                                        // whichever of the two comes later in the item sets
                                                        // the final Duration.
                                                        oItem.Duration = (int)Parse(ObjectType.INT32, oContentElement.GetAttribute("duration"));


                                                        bAdd = true;
                                                        break;
                                                    case "media:thumbnail":
                                                        XmlElement oThumbElement = (System.Xml.XmlElement)child;

                                                        oItem.ThumbUrl = oThumbElement.GetAttribute("url");
                                                        oItem.ThumbHeight = (int)Parse(ObjectType.INT32, oThumbElement.GetAttribute("height"));
                                                        oItem.ThumbWidth = (int)Parse(ObjectType.INT32, oThumbElement.GetAttribute("width"));
                                                        break;
                                                    case "media:duration":
                                                        try
                                                        {
                                                            oItem.Duration = !string.IsNullOrEmpty(child.InnerText) ? (int)Parse(ObjectType.INT32, child.InnerText) : -1;
                                                            // A zero duration is mapped to -1, so -1 stands for
                                                            // no usable duration; for example "0" and "abc" both
                                                            // end as -1.
                                                            oItem.Duration = oItem.Duration == 0 ? -1 : oItem.Duration;
                                                        }
                                                        catch { oItem.Duration = -1; }
                                                        break;
                                                }

                                            }

                                            if (bAdd)
                                                oChannel.FeedItems.Add(oItem);
                                            break;
                                    }
                                }
                            }

                            // The channel is added even when none of its items qualified, leaving
                            // FeedItems empty.
                            arrFeeds.Add(oChannel);
                        }
                    }
                }

                return arrFeeds;
            }
            
            catch (Exception )
            {
                // Channels parsed before the failure are discarded, so callers must tell null
                // apart from an empty list.
                return null;
            }
        }
        
    }
}
