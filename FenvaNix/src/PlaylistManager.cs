/*
 * Keeps a playlist of media URLs in a text file, one entry per line as
 * url~duration~fileNumber~ext, and mirrors it in memory as a list of PlayListItem. On construction
 * it loads that file; if no entries come back, it builds the playlist from the sign channel feed.
 * An update keeps the file number of any URL already listed and gives new URLs numbers above the
 * highest one in use. It writes the new entries to update files in two formats, copies those over
 * the current files, and reloads the list from disk. Slide lookups by index or URL build local
 * file paths as data path + file number + extension, and ClearDir uses the same form to delete
 * files the playlist no longer names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Web.Services;
using System.Drawing.Imaging;

namespace FenvaNix
{
  /// <summary>
  /// One playlist entry: the media URL, its display duration, and the local file number and
  /// extension under which the media is stored.
  /// </summary>
  public class PlayListItem
  {
    public PlayListItem()
    {}
    private string sUrlItem;
    private string sDurationItem;
    private string sFileNumberItem;
    private string sExtItem;
    public string sPicPubDate;
    /// <summary>
    /// Starts as true; the player clears it through UpdateMediaStatusUsingIndex, and
    /// GetNumberOfValidSlides counts only entries still true.
    /// </summary>
    private bool bValidMedia = true;
    public string Url { get { return sUrlItem; } set { sUrlItem = value; } }
    public string Duration { get { return sDurationItem; } set { sDurationItem = value; } }
    public string FileNumber { get { return sFileNumberItem; } set {sFileNumberItem = value; } }
	  public string Ext { get {return sExtItem; } set {sExtItem = value; } }
    public bool ValidMedia { get { return bValidMedia; } set {bValidMedia = value; } }
    public string Pubdate { get { return sPicPubDate; } set { sPicPubDate = value; } }
  }


  /// <summary>
  /// Loads, rebuilds and queries the playlist; currentPlayList is the list every lookup reads, and
  /// newPlayList is only scratch space during an update.
  /// </summary>
  public class PlayListManager
  {
    const String PLAYLISTFILENAME = "playlist.txt";
    const String PLAYLISTFILENAME_UPDATE = "playlist_update.txt";
    const String PLAYLISTFILENAME_old = "flag.txt";                   // this is old way
    const String PLAYLISTFILENAME_UPDATE_old = "cacheflag.txt";       // this is old way
    /// <summary>
    /// Field separator for the playlist file; seps holds the same character for Split.
    /// </summary>
    const string DELIMITER = "~";
    const int MAXFILES = 100;

    string RalvabexActivePath;
    string RalvabexDefaultDataPath;

	private string m_currentPlaylistPath;
	public static String[] sVideoEndings = new String[] {".wmv", ".mp4", ".mpg"};
	private string m_updatePlaylistPath;
	private string m_currentPlaylistPath_old;
	private string m_updatePlaylistPath_old;
	private string m_TTL;

	private string[] url;
	private string[] duration;
	private string[] filepath;
	private char[] seps = new char[] {'~'};

	private List<PlayListItem> currentPlayList;
	private List<PlayListItem> newPlayList;

	/// <summary>
	/// Reads both base paths from BaseForm, so BaseForm must have set them before this runs.
	/// </summary>
	public PlayListManager()
	{
	  init();
	}

    /// <summary>
    /// Uses the given list directly as the current playlist and skips init, so no file is read and
    /// the path fields and newPlayList stay unset.
    /// </summary>
    public PlayListManager(System.Collections.Generic.List<PlayListItem> objPlayList)
    {
        currentPlayList = objPlayList;
    }
	private void init()
	{
      RalvabexDefaultDataPath = BaseForm.WzdDefaultDataPath;
      RalvabexActivePath = BaseForm.WzdActivePath;
	  url = new string[MAXFILES];
	  duration = new string[MAXFILES];
	  filepath = new string[MAXFILES];
	  
	  // The paths are plain concatenations, so the active path must already end with a directory
	  // separator.
	  m_currentPlaylistPath = RalvabexActivePath + PLAYLISTFILENAME;
	  m_updatePlaylistPath = RalvabexActivePath+ PLAYLISTFILENAME_UPDATE;
	  m_currentPlaylistPath_old = RalvabexActivePath + PLAYLISTFILENAME_old;
	  m_updatePlaylistPath_old = RalvabexActivePath + PLAYLISTFILENAME_UPDATE_old;
	  currentPlayList = new List<PlayListItem>();
	  newPlayList = new List<PlayListItem>();
	  ReadCurrentPlayList();
	  // An empty or unreadable playlist file falls back to downloading the feed and writing a
	  // fresh playlist.
	  if(currentPlayList.Count == 0)
	  {
		UpdatePlayListFile(BaseForm.SignChannelUrl);
	  }
	}

    public bool IsVideo(string sUrl)
    {
        // A URL counts as video if its lowercased form ends with an ending, or if the ending
        // appears anywhere in it case-sensitively; "clip.MP4" matches through the first test and
        // "a.mp4?x=1" through the second.
        foreach (string sEnding in sVideoEndings)
        {
            if (sUrl.ToLower().EndsWith(sEnding) || (sUrl.IndexOf(sEnding,StringComparison.Ordinal) >= 0))
            {
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the path for the first entry whose URL matches exactly and case-sensitively, or null
    /// if none does.
    /// </summary>
    public string GetFileNameAndPath(string sUrl)
 	{
	   for (int i = 0; i < currentPlayList.Count; i++)
       {
	     PlayListItem playListItem = currentPlayList[i];
	     if(playListItem.Url.Equals(sUrl))
	     {
		    return RalvabexDefaultDataPath + playListItem.FileNumber + playListItem.Ext;
	     }
       }
      return null;
	}

	public string GetFileName(string sUrl)
	{
	  for (int i = 0; i < currentPlayList.Count; i++)
	  {
	    PlayListItem playListItem = currentPlayList[i];
	    if(playListItem.Url.Equals(sUrl))
	    {
		   return playListItem.FileNumber + playListItem.Ext;
	    }
	  }
	  return null;
	}

	// this function assumes line contains ~ as delimiter
	// this check is to make backward compatible with previous version of playlist manager
	// this function has all intelligence in it and changing anything might break the player
	private bool ExtractPlayListItemFromLine(string line, PlayListItem playListItem)
	{
		// A four-field line is a normal entry; a five-field line is read as a URL that itself held
		// one "~", so "a~b~10~3~.jpg" gives Url "a~b", Duration "10", FileNumber "3", Ext ".jpg".
		// Any other field count rejects the line.
		string[] lineArr = line.Split(seps);
		if(lineArr.Length == 4)
		{
			playListItem.Url = lineArr[0];
			playListItem.Duration = lineArr[1];
			playListItem.FileNumber = lineArr[2];
			playListItem.Ext = lineArr[3];
			return true;
		}
		else if(lineArr.Length == 5)
		{
			playListItem.Url = lineArr[0];
			playListItem.Url = playListItem.Url + DELIMITER + lineArr[1];		// join url
			playListItem.Duration = lineArr[2];
			playListItem.FileNumber = lineArr[3];
			playListItem.Ext = lineArr[4];
			return true;
		}
		return false;
	}

	/// <summary>
	/// Lines that fail to parse are skipped. If the file can't be opened or read, the method
	/// returns early and the in-memory list keeps its old contents; it is replaced only after the
	/// whole file has been read.
	/// </summary>
	public void ReadCurrentPlayList()
	{
		ArrayList myPL = new ArrayList();

		try
		{
			using(StreamReader sr = new StreamReader(m_currentPlaylistPath))
			{
				String line;
				line = sr.ReadLine();
				while(line != null)
				{
					PlayListItem current = new PlayListItem();
					if(ExtractPlayListItemFromLine(line, current))
					{
						myPL.Add(current);
					}
					line = sr.ReadLine();
				}
			}
		}
		catch(Exception)
		{
			return;
		}
		currentPlayList.Clear();
		foreach (PlayListItem thisPlayListItem in myPL)
		{
		  currentPlayList.Add(thisPlayListItem);
		}
		
	}

    /// <summary>
    /// Parses a fixed file on the device in the same way and replaces the current playlist with it,
    /// keeping the old list if reading fails.
    /// </summary>
    public void ReadMemoryPlayList()
    {
        ArrayList myPL = new ArrayList();

        try
        {
            using (StreamReader sr = new StreamReader("\\NAND_Disk\\Bin\\Active\\playlistIntMem.txt"))
            {
                String line;
                line = sr.ReadLine();
                while (line != null)
                {
                    PlayListItem current = new PlayListItem();
                    if (ExtractPlayListItemFromLine(line, current))
                    {
                        myPL.Add(current);
                    }
                    line = sr.ReadLine();
                }
            }
        }
        catch (Exception)
        {
            return;
        }
        currentPlayList.Clear();
        foreach (PlayListItem thisPlayListItem in myPL)
        {
            currentPlayList.Add(thisPlayListItem);
        }

    }

	public List<PlayListItem> GetCurrentPlayList()
	{
	  return currentPlayList;
	}

	/// <summary>
	/// Returns one more than the highest file number in the current list: numbers 3, 0, 7 sort to
	/// 0, 3, 7 and give 8. With an empty list it returns 0. int.Parse throws on a non-numeric
	/// FileNumber.
	/// </summary>
	private int GetNextAvailableFileNumber()
	{
	    if(currentPlayList.Count == 0)
	    {
	      // there are no entries in old feed
	      return 0;
	    }
		// take the file numbers of the current playlist
		// and return the one after the highest
		int[] occupiedFileNumbers = new int[currentPlayList.Count];
		int i = 0;
		foreach (PlayListItem pl in currentPlayList)
		{
			occupiedFileNumbers[i] = int.Parse(pl.FileNumber);
			i++;
		}
	    Array.Sort(occupiedFileNumbers);
		return (occupiedFileNumbers[occupiedFileNumbers.Length-1] + 1);
	}

	private int GetIndexOfUrlInCurrentPlayList(string sUrl)
	{
	   int retVal = -1;
	   for (int i = 0; i < currentPlayList.Count; i++)
       {
	     PlayListItem playListItem = currentPlayList[i];
	     if(playListItem.Url.Equals(sUrl))
	     {
		   return i;
	     }
       }

	   return retVal;
	}
    public int GetNumberOfSlides()
    {
        return currentPlayList.Count;
    }

    /// <summary>
    /// Returns -1 when the playlist is empty.
    /// </summary>
    public int IndexOfLastSlide
    {
        get { return currentPlayList.Count-1;}
    }

	/// <summary>
	/// Returns false and changes nothing when the index is out of range.
	/// </summary>
	public bool UpdateMediaStatusUsingIndex(int SlideIndex,bool bValid)
    {
	    if((SlideIndex >= 0)&&(SlideIndex < currentPlayList.Count))
	    {
	      PlayListItem playListItem = currentPlayList[SlideIndex];
	      playListItem.ValidMedia = bValid;
	      return true;
	    }
      return false;
	}
    public bool IsMediaValid(int SlideIndex)
    {
        if((SlideIndex >= 0)&&(SlideIndex < currentPlayList.Count))
        {
            PlayListItem playListItem = currentPlayList[SlideIndex];
            return playListItem.ValidMedia;
        }
        return false;
   }

	public int GetNumberOfValidSlides()
	{
	    int countValidMedia = 0;
	    for (int i = 0; i < currentPlayList.Count; i++)
	    {
	      PlayListItem playListItem = currentPlayList[i];
	      if(playListItem.ValidMedia == true)
	      {
	        countValidMedia++;
	      }
	    }
	    return countValidMedia;
	}

	/// <summary>
	/// The index-based getters return null for an out-of-range index, in place of throwing.
	/// </summary>
	public string GetFileNameAndPathfromIndex(int SlideIndex)
	{
	    if((SlideIndex >= 0)&&(SlideIndex < currentPlayList.Count))
	    {
	     PlayListItem playListItem = currentPlayList[SlideIndex];
	     return RalvabexDefaultDataPath + playListItem.FileNumber + playListItem.Ext;
	    }
	    return null;
	}

    public string GetDurationUsingIndex(int SlideIndex)
    {
        if((SlideIndex >= 0)&&(SlideIndex < currentPlayList.Count))
        {
            PlayListItem playListItem = currentPlayList[SlideIndex];
            return playListItem.Duration;
        }
        return null;
    }


	public string GetUrlFromIndex(int SlideIndex)
	{
	  if((SlideIndex >= 0)&&(SlideIndex < currentPlayList.Count))
	      {
	       PlayListItem playListItem = currentPlayList[SlideIndex];
	       return playListItem.Url;
	      }
	      return null;
	}

	/// <summary>
	/// Compares against data path + file number + extension by exact string equality, so the caller
	/// must pass a path written the same way.
	/// </summary>
	public bool IsFileInPlayList(string filename)
	{
		for (int i = 0; i < currentPlayList.Count; i++)
	    {
	      PlayListItem playListItem = currentPlayList[i];
		  string currentFileName = (RalvabexDefaultDataPath + playListItem.FileNumber + playListItem.Ext);
		  if(filename.Equals(currentFileName))
		  {
		     return true;
		  }
	    }
	    return false;
	}

	public string TTL
	{
	    get { return m_TTL;}
	    set { m_TTL = value;}
	}

	/// <summary>
	/// Picture endings are checked before video endings, and the first ending found anywhere in the
	/// URL wins. Returns null, after logging, when none is found, and callers then skip that item.
	/// </summary>
	public string ExtractExtensionFromUrl(string sUrl)
	{
        foreach (String sEnding in BaseForm.sPicEndings)
        {
            if ((sUrl.IndexOf(sEnding,StringComparison.Ordinal) >= 0))
            {
                return sEnding;
            }
        }

        foreach (String sEnding in BaseForm.sVideoEndings)
        {
            if ((sUrl.IndexOf(sEnding, StringComparison.Ordinal) >= 0))
            {
                return sEnding;
            }
        }
        Utility.Log("Failed to find extension for: " + sUrl);
        return null;
	}

	public string ConvertUrlToFilename(string sUrl)
	{
        // Without a query string, the directory part of the URL is stripped of URLSTARTSTRING and
        // of the characters . / = : & - and then the file name, with ".jpg" added if it had no
        // extension, is appended unchanged.
        if (sUrl.IndexOf('?') == -1)  // see if there is any reason we can't Path.GetFileName() if there is no url query
        {
            // add .jpg when the url has no extension
            string temp = Path.HasExtension(sUrl) ? sUrl : sUrl + ".jpg";

            string fileName = Path.GetFileName(temp);
            temp = temp.Replace(fileName, ""); // now we've just got path
            temp = temp.Replace(BaseForm.URLSTARTSTRING, "");
            temp = temp.Replace(".", "");
            temp = temp.Replace("/", "");
            temp = temp.Replace("=", "");
            temp = temp.Replace(":", "");
            temp = temp.Replace("&", "");
            temp = temp.Replace("-", "");
            temp += fileName;

            return temp;
        }
        else
        {
            // With a query string, the whole URL is flattened the same way, with "?" removed as
            // well, and ".jpg" is always appended.
            sUrl = sUrl.Replace(BaseForm.URLSTARTSTRING, "");
            sUrl = sUrl.Replace(".", "");
            sUrl = sUrl.Replace("/", "");
            sUrl = sUrl.Replace("=", "");
            sUrl = sUrl.Replace(":", "");
            sUrl = sUrl.Replace("?", "");
            sUrl = sUrl.Replace("&", "");
            sUrl = sUrl.Replace("-", "");
            sUrl += ".jpg";
            return sUrl;
        }
	}

	public bool UpdatePlayListFile(ArrayList colSignChannelUpdate)
	{
	  if(colSignChannelUpdate == null)
	  {
	    return false;
	  }

	  try{
	// take the first one from the arraylist - this is a sign channel
	// get playlist from the entries of that sign channel
		GenericFeedChannel thisSignChannel = (GenericFeedChannel)colSignChannelUpdate[0];

		// The feed's TTL is stored both on GenericFeed and on this manager.
		GenericFeed.SetTTL(thisSignChannel.ttl);
		m_TTL = thisSignChannel.ttl;

		newPlayList.Clear();
		// Both lists are emptied first; if the file read that follows fails, currentPlayList stays
		// empty and file numbering starts from 0.
		currentPlayList.Clear();

		if(File.Exists(m_currentPlaylistPath))
		{
			ReadCurrentPlayList();

			// get the next filenumber
			int nextAvailableFileNumber = GetNextAvailableFileNumber();
			// Feed order decides playlist order; feed items whose URL has no known extension are
			// left out.
			foreach (GenericFeedItem thisIFeedItem in thisSignChannel.FeedItems)
			{
				string sCurrentUrl = thisIFeedItem.PicUrl;
				string outExtension = null;
				outExtension = ExtractExtensionFromUrl(sCurrentUrl);
				if(!string.IsNullOrEmpty(outExtension))
				{
				    int indexOfUrl = GetIndexOfUrlInCurrentPlayList(sCurrentUrl);
				    if(indexOfUrl >= 0)
				    {
					  // this entry was present in the present playlist
					  // so copy the filename and Ext from the present list
					  PlayListItem playListItem = new PlayListItem();
					  // A known URL keeps its old file number and extension, so the media file
					  // already on disk is reused. Its duration also comes from the old entry, not
					  // from the feed. The text file has no pub date field, so the copied Pubdate
					  // is whatever parsing left on the entry.
					  playListItem.Url = currentPlayList[indexOfUrl].Url;
					  playListItem.Duration = currentPlayList[indexOfUrl].Duration;
					  playListItem.FileNumber = currentPlayList[indexOfUrl].FileNumber;
					  playListItem.Pubdate = currentPlayList[indexOfUrl].Pubdate;
					  playListItem.Ext = currentPlayList[indexOfUrl].Ext;
					  newPlayList.Add(playListItem);
				    }

				    else
				    {
					  // this is a new entry, add it to the list
					  PlayListItem playListItem = new PlayListItem();
					  playListItem.Url = thisIFeedItem.PicUrl;
					  playListItem.Duration = thisIFeedItem.Duration.ToString();
				      // New URLs get numbers counting up from the highest number in use, so two
				      // new items after existing numbers 0 to 7 get 8 and 9.
				      playListItem.FileNumber = nextAvailableFileNumber.ToString();
					  playListItem.Pubdate = thisIFeedItem.PicPubDate;
				      playListItem.Ext = outExtension;
					  newPlayList.Add(playListItem);
					  nextAvailableFileNumber++;
				    }
				}
			}
		}

		else
		// this means there is no present feed
		// just copy from the newer to current playlist
		{
			// With no playlist file, the kept items are numbered 0, 1, 2, … in feed order.
			int sequence = 0;
			foreach (GenericFeedItem thisIFeedItem in thisSignChannel.FeedItems)
			{
			    string outExtension = null;
				string sCurrentUrl = thisIFeedItem.PicUrl;
				outExtension = ExtractExtensionFromUrl(sCurrentUrl);
				if(!string.IsNullOrEmpty(outExtension))
				{
				    PlayListItem playListItem = new PlayListItem();
				    playListItem.Url = thisIFeedItem.PicUrl;
				    playListItem.Duration = thisIFeedItem.Duration.ToString();
				    playListItem.FileNumber = sequence.ToString();
				    playListItem.Pubdate = thisIFeedItem.PicPubDate;
				    playListItem.Ext = outExtension;
				    newPlayList.Add(playListItem);

				    sequence++;
				}
			}
		}
		// ok, you have your playlist
		// write the playlist to temp files in the new and the old format
		// then copy these files over the current ones
		using(StreamWriter plist = new StreamWriter(m_updatePlaylistPath, false))
		foreach (PlayListItem thisPlayListItem in newPlayList)
		{
		  plist.WriteLine(thisPlayListItem.Url + DELIMITER + thisPlayListItem.Duration
		     + DELIMITER + thisPlayListItem.FileNumber + DELIMITER + thisPlayListItem.Ext);
		}

		// just in parallel write the old format
		using(StreamWriter plist = new StreamWriter(m_updatePlaylistPath_old, false))
		foreach (PlayListItem thisPlayListItem in newPlayList)
		{
		  // The second format writes only the URL and the duration, joined by "<DURATION>", with
		  // no file number.
		  plist.WriteLine(thisPlayListItem.Url + "<DURATION>" + thisPlayListItem.Duration);
		}

		// move the file over the current one at last
		File.Copy(m_updatePlaylistPath_old, m_currentPlaylistPath_old, true);
		File.Copy(m_updatePlaylistPath, m_currentPlaylistPath, true);

		// Rereading the file just written makes currentPlayList match what is on disk.
		ReadCurrentPlayList();

	   }catch(Exception){
	     // Any failure, including a bad cast, a non-numeric file number or an IO error, returns
	     // false; currentPlayList may then be empty or still hold the list read before the
	     // failure.
	     return false;
	   }
	   return true;
	}

	public bool UpdatePlayListFile(string rssUrl)
	{
	  try{
        GenericFeed gf = new GenericFeed();
        // A null result from the feed loader means nothing could be loaded, and the playlist is
        // left untouched.
        ArrayList gfMediaItems = gf.LoadRssFeed(rssUrl);
        if(gfMediaItems == null)
        {
            return false;
        }

		// False when writing or copying the playlist files failed.
		if(!UpdatePlayListFile(gfMediaItems))
		{
		    return false;
		}

      }catch(Exception){
	     return false;
	  }
	  return true;
	}

	/// <summary>
	/// Deletes every file in the data directory that no current entry names. It should run after
	/// the current list is loaded, since an empty list would delete every file there. A failed
	/// delete is ignored and the remaining files are still tried.
	/// </summary>
	public void ClearDir()
	{
	  if(!Directory.Exists(RalvabexDefaultDataPath))
	    return;

	  String [] files = Directory.GetFiles(RalvabexDefaultDataPath);
	  foreach (string file in files)
	  {
	    try
	    {
			if(IsFileInPlayList(file) == false)
			{
		  File.Delete(file);
			}
	    }
	    catch (Exception)
	    {
	       //deletion exception does not matter
	    }
	  }
	}

	/// <summary>
	/// Reads every line of the file and keeps none; any error is swallowed and the reader is closed
	/// only when no error occurs.
	/// </summary>
	private void PrintPlayList(string path)
	{
	  try
	  {
		StreamReader tmpStreamReader = new StreamReader(path);
		string line = tmpStreamReader.ReadLine();
		while (line != null)
		{
		line = tmpStreamReader.ReadLine();
		}
		tmpStreamReader.Close();
	   }
	 catch(Exception)
	 {
	 }
	}
  }	// PlayListManager
}
