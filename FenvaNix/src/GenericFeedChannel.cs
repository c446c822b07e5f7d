/*
 * One channel of a media RSS feed and its items, as GenericFeed reads them: the channel's
 * title, link, description, ttl (minutes between updates) and account fields, and per item the
 * picture's texts, its media:content (url, type, size, duration) and its thumbnail.
 */
using System.Collections;

namespace FenvaNix
{
    public class GenericFeedChannel
    {
        public string Title;
        public string Link;
        public string Description;
        /// <summary>
        /// Minutes between updates; a feed without ttl is fetched again at the 2-minute minimum.
        /// </summary>
        public string ttl = "0";
        public string firstname;
        public string lastname;
        public string username;
        public bool Unregistered;
        /// <summary>
        /// The GenericFeedItems of the channel.
        /// </summary>
        public ArrayList FeedItems = new ArrayList();
    }

    public class GenericFeedItem
    {
        public string PicTitle;
        public string PicLink;
        public string PicCategory;
        public string PicDesc;
        public string PicPubDate;
        public string PicGuid;
        public bool IsPermaLink;
        public string MediaType;
        public string PicUrl;
        public int PicHeight;
        public int PicWidth;
        /// <summary>
        /// Seconds the item is shown; -1 when the feed gives none.
        /// </summary>
        public int Duration;
        public string ThumbUrl;
        public int ThumbHeight;
        public int ThumbWidth;
    }
}
