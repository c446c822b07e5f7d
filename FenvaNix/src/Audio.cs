/*
 * Starts playback of the parent SignHome's audio items. It reads the parent's collection of
 * FlashInfo entries and stops any music the parent reports as running or initializing. It then
 * collects each entry's Path into a new list and hands that list to the parent's PlayMusic. The
 * constructor runs this only when the parent's play_music flag is set, and the background-music
 * setting decides the second PlayMusic argument.
 */
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Threading;

namespace FenvaNix
{
    public class Audio : BaseForm
    {
        private MediaType m_MediaType = MediaType.Audio;
        private ActionType m_ActionType;
        public ArrayList m_AudioObjectCollection;
        public SignHome myparent;

        public Audio(SignHome obj)
        {
            myparent = obj;
            if (myparent.play_music == true)
            { ExecuteAction(); }
        }

        public void ExecuteAction()
        {
            if (m_MediaType == MediaType.Audio)
            {

                if (m_ActionType == ActionType.PLAY)
                {
                    m_AudioObjectCollection = myparent.m_AudioObjectCollection;
                    // A missing or empty collection only logs and returns, before any stop, so
                    // music already playing is left untouched.
                    if (m_AudioObjectCollection == null || m_AudioObjectCollection.Count == 0)
                    { NoFileError(); return; }

                    if (myparent.IsMusicPlaying == PlayList.PlaybackStatus.PLAY_RUNNING || myparent.IsMusicPlaying == PlayList.PlaybackStatus.PLAY_INIT)
                    {
                        myparent.StopMusic();
                        Thread.Sleep(3000);
                    }
                    ArrayList m_FileList = new ArrayList();
                    foreach (FlashInfo fo in m_AudioObjectCollection)
                    { m_FileList.Add(fo.Path); Utility.Log("Playing " + fo.Path); }
                    ClearMusicList();
                    // Only a setting value of exactly "1" selects background mode; any other value
                    // passes false.
                    if (XmlSSettings.readSetting(WzdAppSettings, WzdAppSettings_Background_Music) == "1")
                        myparent.PlayMusic(m_FileList, true);
                    else
                    {
                        myparent.PlayMusic(m_FileList, false);
                    }
                }
            }
        }
        private void NoFileError()
        {
            Utility.Log("No Files in Disk");
        }

        private void ClearMusicList()
        {
            // The music list file under the active path is removed before each new playback; when
            // it does not exist nothing happens.
            if (File.Exists(WzdActivePath + WzdMusicList))
                File.Delete(WzdActivePath + WzdMusicList);
        }

    }
}
