/*
 * Plain data holders with public fields and no logic, describing a file or folder entry, an album
 * and a single media item.
 */
using System;
using OpenNETCF.Windows.Forms;
using System.IO;

namespace FenvaNix
{
	public class FlashInfo
	{
		public string			Path;
		public bool				IsFolder;
		public MediaType		mType;
		public MediaType		fType;
		public string			Name;
		public int				ChildCount;
		public string Tag		= null;
		public DateTime			FileDate;

		public FlashInfo()
		{
		}
	}

	/// <summary>
	/// NumPicture, NumAudio and NumVideo are unsigned counts per album.
	/// </summary>
	public class AlbumInfo
	{
		public string			Path;
		public string			Name;
		public StorageType		Location;
		public bool				IsSelected;
		public DateTime			WriteTime;
		public uint				NumPicture;
		public uint				NumAudio;
		public uint				NumVideo;

		public AlbumInfo()
		{
		}
	}

	public class MediaInfo
	{
		public string			Path;
		public string			Name;
		public StorageType		Location;
		public bool				IsSelected;
		public DateTime			WriteTime;
		public MediaType		mType;

		public MediaInfo()
		{
		}
	}
}
