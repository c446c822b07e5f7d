/*
 * Builds playlist items for one display region from a parsed SMIL body and downloads their media
 * into the apps folder. CreatePlaylist walks each sequence's images and videos and gives each kept
 * item the next value of Parent.filecount as its file number. GetFileNameAndPathfromIndex later
 * joins that number and the extension into a local path. Pictures are fetched by DownloadPicture1
 * with a size query chosen by FrameType. Videos are fetched by DownloadVideo, which reports
 * progress and outcome through Parent.m_downpercent and Parent.m_Status. Connectivity is read once
 * in the constructor, so DownloadPicture1 does not see later changes.
 */
using System;
using System.Threading;
using System.Net;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Collections;

using System.Drawing;
using System.Drawing.Imaging;

namespace FenvaNix {
	public class SMILPlaylistMang {	

		private const string SMILPLAYLISTFILENAME = "smilplaylist.txt";
		private const string SMILPLAYLISTFILENAME_UPDATE = "smilplaylist_update.txt";

		private const string SMILPLAYLISTFILENAME_old = "smilflag.txt";
		private const string SMILPLAYLISTFILENAME_UPDATE_old = "smilcacheflag.txt";
		private const string DELIMITER = "~";
		public Smil Parent;
		public Smil.Smilbody body;
		public List<SMILPlayListItem> CurrentPlayList;
		public List<SMILPlayListItem> NewPlayList;
		private string WzdActivePath;
		private string WzdDefaultDataPath;
		private string m_currentPlaylistPath;
		private string m_updatePlaylistPath;
		private string m_currentPlaylistPath_old;
		private string m_updatePlaylistPath_old;
		private string m_TTL;
		public ArrayList col = new ArrayList();
		public int index;
		private bool m_InternetConnected = false;
		protected Graphics m_bkgdG = null;
		/// <summary>
		/// Holds the single character of DELIMITER in the char-array form that String.Split takes.
		/// </summary>
		private char[] seps = new char[] { DELIMITER[0] };
		private object locker = new object();
		private bool m_exiting = false;
		/// <summary>
		/// Both values are in milliseconds. min (60000) is the picture download timeout.
		/// </summary>
		const int sec = 1000;
		const int min = 1000 * 60;
		private bool m_InterruptDownload = false;
		public string m_FrameType = string.Empty;

		public SMILPlaylistMang(Smil objSmil, Smil.Smilbody obj) {

			body = obj;
			Parent = objSmil;
			// This is a snapshot taken at construction. DownloadPicture1 refuses to download when
			// it was false, even if the connection comes up later.
			m_InternetConnected = objSmil.Myparent.IsInternetConnected;
			WzdActivePath = Parent.Apps_Folder;
			WzdDefaultDataPath = BaseForm.WzdDefaultDataPath;
			// Plain concatenation, so Apps_Folder must end with a directory separator. For
			// example, "C:\apps\" gives "C:\apps\smilplaylist.txt".
			m_currentPlaylistPath = WzdActivePath + SMILPLAYLISTFILENAME;
			m_updatePlaylistPath = WzdActivePath + SMILPLAYLISTFILENAME_UPDATE;
			m_currentPlaylistPath_old = WzdActivePath + SMILPLAYLISTFILENAME_old;
			m_updatePlaylistPath_old = WzdActivePath + SMILPLAYLISTFILENAME_UPDATE_old;
			CurrentPlayList = new List<SMILPlayListItem>();
			NewPlayList = new List<SMILPlayListItem>();
		}

		/// <summary>
		/// Clears both lists first, so each call replaces the previous playlist. Parent.filecount
		/// is not reset, so file numbers keep rising across calls. Any exception is swallowed,
		/// which can leave the lists partly filled.
		/// </summary>
		public void CreatePlaylist(string region) {
			try {
				NewPlayList.Clear();
				CurrentPlayList.Clear();

                // Nothing is added unless a body exists with seqflag set. Within each sequence,
                // iflag gates its images and vflag gates its videos.
                if ((null != body) && (body.seqflag))
                {
                    foreach (Smil.Smilseq sseq in body.smilseq)
                    {
                        if (sseq.iflag)
                        {
                            string Extension;
                            foreach (Smil.Smilimg simg in sseq.smilimg)
                            {
                                // Images in the requested region are kept. An image in another
                                // region is still kept when Apps_Type is "reservit", so for that
                                // app type the region filter has no effect on images.
                                if (simg.region == region)
                                {
                                    Extension = ExtractExtensionFromUrl(simg.url);
                                    // URLs with no recognised extension are skipped and do not use
                                    // up a file number.
                                    if (!string.IsNullOrEmpty(Extension))
                                    {

                                        SMILPlayListItem item = new SMILPlayListItem();

                                        item.Url = simg.url;
                                        item.Duration = simg.duration.ToString();
                                        item.FileNumber = Parent.filecount.ToString();
                                        item.Ext = Extension;
                                        item.type = simg.type;
                                        NewPlayList.Add(item);
                                        // The same object goes into both lists, so a later change
                                        // to an item, such as setting Local, shows in both.
                                        CurrentPlayList.Add(item);
                                        // If filecount is 5, this item gets FileNumber "5" and the
                                        // next kept item gets "6".
                                        Parent.filecount = Parent.filecount + 1;
                                    }
                                }
                                else if (Parent.Apps_Type == "reservit")
                                {
                                    string Extension1 = ExtractExtensionFromUrl(simg.url);
                                    if (!string.IsNullOrEmpty(Extension1))
                                    {

                                        SMILPlayListItem item = new SMILPlayListItem();

                                        item.Url = simg.url;
                                        item.Duration = simg.duration.ToString();
                                        item.FileNumber = Parent.filecount.ToString();
                                        item.Ext = Extension1;
                                        item.type = simg.type;
                                        NewPlayList.Add(item);
                                        CurrentPlayList.Add(item);
                                        Parent.filecount = Parent.filecount + 1;
                                    }
                                }
                            }
                        }
                        if (sseq.vflag)
                        {
                            foreach (Smil.Smilvid svid in sseq.smilvid)
                            {
                                if (svid.region == region)
                                {
                                    string Extension = ExtractExtensionFromUrl(svid.url);
                                    if (!string.IsNullOrEmpty(Extension))
                                    {

                                        // Video items never get a Duration, so it stays null.
                                        SMILPlayListItem item = new SMILPlayListItem();

                                        item.Url = svid.url;
                                        item.FileNumber = Parent.filecount.ToString();
                                        item.Ext = Extension;
                                        item.type = svid.type;
                                        NewPlayList.Add(item);
                                        CurrentPlayList.Add(item);
                                        Parent.filecount = Parent.filecount + 1;
                                    }
                                }
                            }
                        }
                    }
                }
			}
			catch (Exception) {
			}
		}

		/// <summary>
		/// Matches an ending anywhere in the URL, not only at its end. The search is ordinal and
		/// case-sensitive, picture endings are tried before video endings, and the first match in
		/// list order wins. A null URL throws from IndexOf; inside CreatePlaylist that exception is
		/// swallowed.
		/// </summary>
		public string ExtractExtensionFromUrl(string sUrl) {
			foreach (string s in BaseForm.sPicEndings) {
				if (sUrl.IndexOf(s, StringComparison.Ordinal) >= 0) {
					return s;
				}
			}

			foreach (string s in BaseForm.sVideoEndings) {
				if (sUrl.IndexOf(s, StringComparison.Ordinal) >= 0) {
					return s;
				}
			}
			Utility.Log("Failed to find extension for: " + sUrl);
			return null;
		}

		private void tLog(string s) {
			Utility.Log(DateTime.Now + " " + s);
		}

		/// <summary>
		/// Detected once and cached in m_FrameType. The marker files in WzdBinPath are checked in a
		/// fixed order, the first one present decides, and "IN5743" is the fallback. m_FrameType is
		/// public, so setting it to a non-empty value bypasses detection.
		/// </summary>
		public string FrameType {
			get {
				if (string.IsNullOrEmpty(m_FrameType)) {
					string path = BaseForm.WzdBinPath;
					if (File.Exists(path + BaseForm.WzdMF8104File)) {
						m_FrameType = BaseForm.DSMF8104;
					}
					else if (File.Exists(path + BaseForm.WzdMF8115File)) {
						m_FrameType = BaseForm.DSMF8115;
					}
					else if (File.Exists(path + BaseForm.WzdSP2200File)) {
						m_FrameType = BaseForm.DSSP2200;
					}
					else {
						m_FrameType = "IN5743";
					}
				}
				return m_FrameType;
			}
		}

		/// <summary>
		/// Returns null for an index out of range. Otherwise, for example, FileNumber "7" with Ext
		/// ".png" gives Apps_Folder + "7.png".
		/// </summary>
		public string GetFileNameAndPathfromIndex(int SlideIndex, List<SMILPlayListItem> CurrentList) {
			if (SlideIndex >= 0 && SlideIndex < CurrentList.Count) {
				return Parent.Apps_Folder + CurrentList[SlideIndex].FileNumber + CurrentList[SlideIndex].Ext;
			}
			else {
				return null;
			}
		}

		public string DownloadPicture1(SMILMain par, string sUrl, string localpath) {

			if (!m_InternetConnected) {
				Parent.SetStatusMessage(string.Empty);
				return null;
			}
			Parent.SetStatusMessage("Downloading Slide");

			WebResponse response = null;
			Stream ReceiveStream = null;
			string url = sUrl;
			string connector = "?";
			try {
				if (url.IndexOf('?') != -1) {
					connector = "&";
				}

				if (FrameType == BaseForm.DSMF8104) {
                    url = url + connector + "format=JPEG,width=800,height=600";
				}
				else if (FrameType == BaseForm.DSMF8115) {
                    url = url + connector + "format=JPEG,width=1024,height=768";
				}
				else if (FrameType == BaseForm.DSSP2200) {
                    url = url + connector + "format=JPEG,width=1366,height=768";
				}
				else {
                    url = url + connector + "format=JPEG,width=800,height=600";
				}

				Uri uri = new Uri(url);
				WebRequest request = WebRequest.CreateDefault(uri);
				request.ContentType = "text/plain";
				request.Timeout = min;
				response = request.GetResponse();
				ReceiveStream = response.GetResponseStream();
				int ContentLength;
				// A response with no Content-Length reports -1 and is treated as a failed
				// download.
				if ((response.ContentLength) > 0) {

					ContentLength = (int)response.ContentLength;
					par.smilmessage.DownStat.Text = "Downloading Slides";
					par.smilmessage.Refresh();
					par.smilmessage.Invalidate();
					string sPath = DownloadPicture1(ReceiveStream, ContentLength, sUrl, localpath);

					//if the downloaded resource is empty, then delete it
					if (string.IsNullOrEmpty(sPath)) {
						if (File.Exists(localpath)) {
							File.Delete(localpath);
							tLog("Bad picture deleted");
						}
						return null;
					}
					// All is good
					return sPath;
				}
				else {
					return null;
				}
			}
			catch (Exception ex) {
				Utility.Log(ex.ToString());
				return null;
			}
			finally {
				if (ReceiveStream != null)
					ReceiveStream.Close();
				if (response != null)
					response.Close();
				if (!m_exiting)
					Parent.SetStatusMessage(string.Empty);
			}
		}

		/// <summary>
		/// Reads in chunks until ContentLength bytes have arrived or the stream ends. The file is
		/// created only on the first non-empty read, so an empty body leaves no file, and
		/// FileMode.Create overwrites any earlier file. Any positive byte count returns localpath,
		/// including a body shorter than ContentLength.
		/// </summary>
		private string DownloadPicture1(Stream ReceiveStream, int ContentLength, string sUrl, string localpath) {

			try {
				if (ContentLength <= 0) {
					return null;
				}

				// The buffer is capped at 512000 bytes. For 200000 bytes it is 200000 and one read
				// can suffice. For 2,000,000 bytes it is 512000, and each read asks for at most
				// the bytes still left.
				Byte[] ByteArr = new Byte[Math.Min(ContentLength, 512000)];
				int BytesDownloaded = 0;
				int BytesLeft = ContentLength;
				FileStream fileStream = null;

				try {
					while (BytesLeft > 0) {
						int BytesRead = ReceiveStream.Read(ByteArr, 0, Math.Min(ByteArr.Length, BytesLeft));
						if (BytesRead == 0) {
							break;
						}
						if (fileStream == null) {
							fileStream = new FileStream(localpath, FileMode.Create);
						}
						fileStream.Write(ByteArr, 0, BytesRead);
						BytesDownloaded += BytesRead;
						BytesLeft -= BytesRead;
					}
				}
				finally {
					if (fileStream != null) {
						fileStream.Close();
					}
				}

				if (BytesDownloaded <= 0) {
					return null;
				}

				return localpath;
			}
            catch (Exception ex)
            {
                Utility.Log(ex.ToString());
            }
            return null;
        }

		/// <summary>
		/// Sends the same resized request as DownloadPicture1 with a 10 s timeout, then closes it
		/// without reading the body. Returns the reported Content-Length (-1 when absent), or 0 on
		/// any error. Unlike DownloadPicture1, it does not check m_InternetConnected.
		/// </summary>
		public long FilesizeImg(string sUrl) {

			WebResponse response = null;
			Stream ReceiveStream = null;

			string url = sUrl;
			string connector = "?";
			long fileSize = 0;
			try {

				if (url.IndexOf('?') != -1) {
					connector = "&";
				}

				if (FrameType == BaseForm.DSMF8104) {
                    url = url + connector + "format=JPEG,width=800,height=600";
				}
				else if (FrameType == BaseForm.DSMF8115) {
                    url = url + connector + "format=JPEG,width=1024,height=768";
				}
				else if (FrameType == BaseForm.DSSP2200) {
                    url = url + connector + "format=JPEG,width=1366,height=768";
				}
				else {
                    url = url + connector + "format=JPEG,width=800,height=600";
				}

				Uri uri = new Uri(url);
				WebRequest request = WebRequest.CreateDefault(uri);
				request.ContentType = "text/plain";
				request.Timeout = 10000;
				response = request.GetResponse();
				ReceiveStream = response.GetResponseStream();
				fileSize = response.ContentLength;
			}
			catch (Exception ex) {
				Utility.Log(ex.ToString());
				return 0;
			}
			finally {
				if (ReceiveStream != null)
					ReceiveStream.Close();
				if (response != null)
					response.Close();
				if (!m_exiting)
					Parent.SetStatusMessage(string.Empty);
			}
			return fileSize;
		}

		/// <summary>
		/// Requests the URL unchanged, with no size query and the default timeout. Any exception
		/// propagates to the caller.
		/// </summary>
		public long Filesize(string sUrl) {
			HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(sUrl);
			using (HttpWebResponse myHttpWebResponse = (HttpWebResponse)myHttpWebRequest.GetResponse()) {
				return myHttpWebResponse.ContentLength;
			}
		}

		/// <summary>
		/// Returns true when the local file's length equals the server's Content-Length, which
		/// means the file is complete. Throws if the file is missing or the request fails.
		/// </summary>
		public bool IsDownloadComplete(SMILMain par, string sUrl, string sPath) {
			// Uses the unmodified URL, matching the request DownloadVideo makes for the same sUrl.
			long serverSize = Filesize(sUrl);
			FileInfo oFileInfo = new FileInfo(sPath);
			long localSize = oFileInfo.Length;
			if (serverSize - localSize != 0) {
				return false;
			}
			else {
				return true;
			}
		}

		/// <summary>
		/// Streams a video to sPath in chunks of up to 512000 bytes, flushing each chunk and
		/// updating progress and the UI. Only a SUCCESS status returns sPath. On a non-positive
		/// Content-Length it returns null without touching m_Status, so the finally block acts on
		/// whatever status was left from before.
		/// </summary>
		public string DownloadVideo(SMILMain par, string sUrl, string sPath) {

			BinaryReader BReader = null;
			Stream ReceiveStream = null;
			WebResponse response = null;
			FileStream fileStreamM = null;
			BinaryWriter wrt = null;
			Byte[] ByteArr = null;
			int TotalBytesDownloaded = 0;

			try {

				Uri uri = new Uri(sUrl);
				WebRequest request = WebRequest.CreateDefault(uri);
				request.ContentType = "text/plain";
				request.Timeout = 30000;
				response = request.GetResponse();
				ReceiveStream = response.GetResponseStream();
				int ContentLength;
				if ((response.ContentLength) <= 0) {
					return null;
				}
				ContentLength = (int)response.ContentLength;
				tLog("video size " + ContentLength);
				tLog("Storage path " + sPath);
				BReader = new BinaryReader(ReceiveStream, System.Text.Encoding.ASCII);
				fileStreamM = new FileStream(sPath, FileMode.Create);
				wrt = new BinaryWriter(fileStreamM);

				int readbytes = 512000;
				if (ContentLength < readbytes) { readbytes = ContentLength; }
				ByteArr = new byte[readbytes];
				Parent.SetStatusMessage("Downloading Video");
				Parent.m_Status = Smil.DownloadVideoStatus.DOWNLOADING;
				Parent.m_downpercent = 0.0;
				// Cleared before the loop. The loop, the outcome checks and the finally block all
				// read this flag.
				m_InterruptDownload = false;

				// The loop ends when every byte has arrived, when an interrupt is flagged, or when
				// the previous read came back empty.
				while (TotalBytesDownloaded < ContentLength && !m_InterruptDownload && ByteArr.Length > 0) {

					// ReadBytes returns fewer than readbytes bytes only at the end of the stream.
					ByteArr = BReader.ReadBytes(readbytes);

					wrt.Write(ByteArr);

					wrt.Flush();

                    // Adds the bytes read; an empty read means the stream ended early and stops
                    // the loop.
                    TotalBytesDownloaded += ByteArr.Length;
                       
					if (m_InterruptDownload) {
						Utility.Log("Video Download Interrupted ");
						break;
					}
					// For example, 1,024,000 of 2,048,000 bytes gives 50.0. The text then reads
					// "Downloading video 2of5(50%)", with no spaces around "of".
					double p = ((double)TotalBytesDownloaded / (double)ContentLength) * 100;
					Parent.m_downpercent = p;
					string sProgress = "Downloading video " + par.filedowncount.ToString() + "of" + par.Parent.filecount.ToString() + "(" + Math.Min(100, (int)(p)) + "%)";
					tLog(sProgress);
                        
					par.smilmessage.DownStat.Text = sProgress;
					par.smilmessage.Refresh();
					par.smilmessage.Invalidate();
					// Pumps pending window messages so the form repaints and responds between
					// chunks, since this loop runs on the calling thread.
					Application.DoEvents();
				}//end while

				// A short stream without an interrupt counts as FAIL. An interrupt takes
				// precedence over a short count, and a full count counts as SUCCESS.
				if (TotalBytesDownloaded < ContentLength && !m_InterruptDownload) {
					tLog("BytesDownloaded<ContentLength");
					Parent.m_Status = Smil.DownloadVideoStatus.FAIL;
				}
				else if (m_InterruptDownload) {
					Parent.m_Status = Smil.DownloadVideoStatus.DOWNLOAD_INTERRUPT;
				}
				else {
					Parent.m_Status = Smil.DownloadVideoStatus.SUCCESS;
				}
			}
			catch (Exception ex) {
				tLog("DownloadVideo Error: " + ex.Message);
				Parent.m_Status = Smil.DownloadVideoStatus.FAIL;
			}
			finally {
				tLog("Finally of DownloadVideo");
				//Dont lose access to the network stream by closing it
				//if the file has not been downloaded fully.

				if (!m_InterruptDownload) {
					if (BReader != null)
						BReader.Close();
				}
				if (wrt != null)
					wrt.Close();
				if (fileStreamM != null)
					fileStreamM.Close();

				if (!m_InterruptDownload) {
					if (ReceiveStream != null)
						ReceiveStream.Close();
					if (response != null)
						response.Close();
				}

				// Both outcomes leave an incomplete file, which is deleted so a size comparison
				// cannot mistake it for a finished download.
				if ((Parent.m_Status == Smil.DownloadVideoStatus.DOWNLOAD_INTERRUPT) || (Parent.m_Status == Smil.DownloadVideoStatus.FAIL)) {
					tLog("Deleting bad video " + sPath);
					//if video has been Interrupted or failed to download, delete the bad file
					//so that it does not appear the right size.
					if (!string.IsNullOrEmpty(sPath)) {
						if (File.Exists(sPath)) {
							File.Delete(sPath);
							tLog("Bad video deleted");
						}
					}
				}
				else if (Parent.m_Status == Smil.DownloadVideoStatus.NODISKSPACE) {
					tLog("Disk is full");
				}
				else {
					tLog("DownloadVideo Done");
					Parent.SetStatusMessage(string.Empty);
				}
			}

			if (Parent.m_Status == Smil.DownloadVideoStatus.SUCCESS) {
				return sPath;
			}

			return null;
		}

	}
}
