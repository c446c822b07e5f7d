/*
 * Plays a list of audio file paths on a background thread, using one of two back ends chosen by
 * SignHome.IsPXA(). On PXA the thread polls the native player in Constants every two seconds and
 * starts another file whenever it reports stopped, in sequential, random or previous order.
 * Otherwise it launches DSIAudioPlayer.exe once per file and waits until that player's window
 * disappears. Callers reset the list with InitializePlayList, add paths with AddMediaToPlayList
 * and then call Play; Stop clears the shared flags and joins the thread. AudioRandomEx supplies
 * the fixed zigzag order of indices used in random mode.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using FenvaNix;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace FenvaNix
{
    /// <summary>
    /// Description: This Class handles all operations pertaining to media playback on playlists.
    /// </summary>
    public class PlayList
    {
        #region Variables
        public delegate void InvokeDelegate();
        public enum PlaybackStatus
        {
            PLAY_INIT = 0,
            PLAY_STOP = 1,
            PLAY_PAUSE = 2,
            PLAY_RUNNING = 3
        };

        /// <summary>
        /// Cleared by Stop and by the thread itself when it ends; the PXA loop runs only while it
        /// is true.
        /// </summary>
        public bool m_bRunning;	// true if lister thread is running

        /// <summary>
        /// When true, playback errors and the end of the list are not posted to the parent as Error
        /// or PlayMusicDone.
        /// </summary>
        private bool m_bBackgroundMusic;
        /// <summary>
        /// Index of the file GetNextMusic will return next, so it is one past the file now playing;
        /// in random mode it only counts how many files have been picked.
        /// </summary>
        private int m_MusicIndex;
        private ArrayList m_PlayList;	// keep track of files to play
        private SignHome objParent;
        private String m_FileName;
        /// <summary>
        /// External player process on the non-PXA path; null until PlayAudio creates it, and
        /// OSDform checks it before calling Stop.
        /// </summary>
        public Process ceProcess;
        /// <summary>
        /// Set by Play and cleared by Stop or when the thread finishes; while it is true a second
        /// Play call does nothing.
        /// </summary>
        public bool m_AudioStarted;
        private AudioRandomEx m_rand = new AudioRandomEx();
        private Thread m_PlayThread;	// the last PlayAudio thread; Stop waits for it to end
        private int m_PlayBackCount;

        /*to know the skip direction to get appropitate file*/
        private Direction m_SkipDirection = Direction.AUTO;
        /// <summary>
        /// On the non-PXA path, true while the current external player is taken to be running; Stop
        /// clears it to break the one-second polling loop.
        /// </summary>
        private bool m_AudioPlaying = true;
        #endregion


        /*********************************************************************
         Description: PlayList.
        *********************************************************************/
        public PlayList(SignHome obj)
        {
            m_PlayList = new ArrayList();
            objParent = obj;
            // The native COM layer is set up only on PXA; Dispose releases it.
            if (SignHome.IsPXA())
            {
                Constants.InitCom();
            }
        }
        /*********************************************************************
         Description: enum
        *********************************************************************/
        enum Direction
        {
            NEXT,
            PREVIOUS,
            AUTO
        }
        /*********************************************************************
         Description: PlayStatus property to get status of the Media element.
        *********************************************************************/
        public PlaybackStatus PlayStatus
        {
            get
            {
                // The native status integer is cast directly: values 0 to 3 map to the named
                // members, any other value passes through as an unnamed PlaybackStatus.
                return (PlaybackStatus)Constants.IsPlaying();
            }
        }

        /********************************************************************
         Description: Stop is used to stop all media elements from playing.
        ********************************************************************/
        public void Stop()
        {
            // On PXA the flags are cleared before Constants.Stop so the polling loop exits at its
            // next check; Join then waits for the thread, which can take up to its two-second
            // sleep.
            if(SignHome.IsPXA())
            {
            	m_bRunning = false;
                m_AudioStarted = false;
                Constants.Stop();
                if (m_PlayThread != null)
                    m_PlayThread.Join();
                return;
            }
            // The non-PXA path acts only when an external player process exists. It sends the stop
            // message and clears both loop flags so PlayAudio leaves its polling and file loops,
            // then waits for that thread.
            if (ceProcess != null)
            {
                Utility.SendMessageToEVRALIXAudiPlayer(Utility.ID_AUDIO_PLAYER_STOP);
                ceProcess.Dispose();
                m_AudioStarted = false;
                m_AudioPlaying = false;
                m_bRunning = false;
                m_PlayThread.Join();
            }
        }

        /********************************************************************
         Description: Pause is used to pause all media elements from playing.
        ********************************************************************/
        public void Pause()
        {
            if(SignHome.IsPXA())
            {
                Constants.Pause();
                return;
            }
            Utility.SendMessageToEVRALIXAudiPlayer(Utility.ID_AUDIO_PLAYER_PAUSE);
        }

        /********************************************************************
         Description: This method initializes playlist.
        ********************************************************************/
        public void InitializePlayList(bool bBackgroundMusic)
        {
            // Stopping first means no playback thread is still reading m_PlayList while it is
            // cleared.
            Stop(); // Stop any existing playlist
            m_PlayList.Clear();
            m_MusicIndex = 0;
            m_bBackgroundMusic = bBackgroundMusic;
        }

        /********************************************************************
         Description: AddMediaToPlayList adds media element to playlist.
        ********************************************************************/
        public void AddMediaToPlayList(String sMedia)
        {
            m_PlayList.Add(sMedia);
        }

        /********************************************************************
         Description: Play first checks if list count is greater than 0 in
                      order to start playing media element
        ********************************************************************/
        public void Play()
        {
            // While m_AudioStarted is set a second call is ignored, so only one playback thread is
            // started at a time.
            if (m_AudioStarted || m_PlayList.Count == 0)
            {
                return;
            }
                
            m_bRunning = true;
            m_AudioStarted = true;
            m_AudioPlaying = true;
            if (m_PlayList.Count > 0)
            {
                // The shuffle is sized to the highest valid index, Count - 1. An empty list has
                // returned above, so it starts no thread and sets no running flag.
                m_rand.Reset(m_PlayList.Count - 1);
                Thread pl = new Thread(this.PlayAudio);
                m_PlayThread = pl;
                pl.Name = "PlayAudio";
                pl.Priority = ThreadPriority.AboveNormal;
                pl.Start();
                
                Utility.Log("Thread started PlayAudio");
            }
        }

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int FindWindow(string strClassName, string strwindowName);

        /// <summary>
        /// Looks up a top-level window with the DSIAudioPlayer class name; a positive handle means
        /// the external player is still open, which the non-PXA loop treats as still playing.
        /// </summary>
        private bool IsDSIPlayerPlaying()
        {
            int hWnd = -1;
            hWnd = FindWindow("DSIAudioPlayer", null);
            if (hWnd > 0)
            {
                return true;
            }
            return false;
        }
        /********************************************************************
         Description: Plays all the media elements that are added to the playlist
        ********************************************************************/
        private void PlayAudio()
        {
            if(!SignHome.IsPXA())
            {
                // One Process object is reused for every file; only Arguments changes between
                // starts.
                ceProcess = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = BaseForm.WzdBinPath + "DSIAudioPlayer.exe";
                m_FileName = GetNextMusic();
                // Each pass plays one file to completion. The player is started with the path as
                // its argument and given a second to open its window. It is then checked once a
                // second until the window is gone or Stop clears m_AudioPlaying.
                while (m_AudioStarted && !String.IsNullOrEmpty(m_FileName))
                {
                	m_AudioPlaying = true;
                    try
                    {
                        startInfo.Arguments = m_FileName;
                        ceProcess.StartInfo = startInfo;
                        ceProcess.Start();
                        Thread.Sleep(1000);
                        while (m_AudioPlaying)
                        {
                            Thread.Sleep(1000);
                        
                            m_AudioPlaying = IsDSIPlayerPlaying();
                            Application.DoEvents();
                        }

                    }
                    catch (Exception ex)
                    {
                        Utility.Log("Audio player failed: " + ex.Message);
                        // When a start fails, m_AudioStarted is cleared so the loop condition ends
                        // the loop after this pass.
                        m_AudioStarted = false;
                        continue;
                    }
                    // The index is wrapped here before GetNextMusic, so the external player
                    // repeats the list for as long as m_AudioStarted stays true.
                    if (m_MusicIndex >= m_PlayList.Count)
                    {
                        m_MusicIndex = 0;
                    }
                    m_FileName = GetNextMusic();

                }
                // On exit the process object is disposed and both flags are cleared, so Play can
                // start a new thread afterwards.
                ceProcess.Dispose();
                m_AudioStarted = false;
                m_bRunning = false;
                return;
            }
            while (m_bRunning)
            {
                // PXA loop, one check every two seconds. A native playback error ends the thread;
                // for foreground music only, Error is posted to the parent with BeginInvoke so it
                // runs on the parent's UI thread.
                if ((!m_bBackgroundMusic) && Constants.MediaPlaybackError())
                {
                    objParent.BeginInvoke(new InvokeDelegate(Error));
                    m_bRunning = false;
                    break;
                }


                if (Constants.IsPlaying() == (int)PlaybackStatus.PLAY_INIT)
                {
                    Utility.Log("Initializing " + m_FileName);
                }
                else if (Constants.IsPlaying() == (int)PlaybackStatus.PLAY_STOP)
                {
                    // A new file is chosen only when the native player reports stopped. AUTO
                    // follows the playback mode setting, while NEXT and PREVIOUS apply to one
                    // choice and then fall back to AUTO.
                    if (m_SkipDirection == Direction.AUTO)
                    {
                        if (BaseForm.MusicPlayBackMode == BaseForm.RANDOM)
                        {
                            m_FileName = GetRandomMusic();
                        }
                        else
                        {
                            m_FileName = GetNextMusic();
                        }

                    }
                    else if (m_SkipDirection == Direction.NEXT)
                    {
                        m_FileName = GetNextMusic();
                        m_SkipDirection = Direction.AUTO;
                    }
                    else
                    {
                        m_FileName = GetPrevMusic();
                        m_SkipDirection = Direction.AUTO;
                    }
                    // An empty name means the list is used up. With repeat on, the index restarts
                    // at 0 and the first file plays again through GetNextMusic, even in random
                    // mode. Otherwise the thread ends and, for foreground music, PlayMusicDone is
                    // posted.
                    if (String.IsNullOrEmpty(m_FileName))
                    {
                        if (IsMusicRepeat())
                        {
                            m_MusicIndex = 0;
                            m_FileName = GetNextMusic();
                        }
                        else
                        {
                            m_bRunning = false;
                            if (!m_bBackgroundMusic)
                            {
                                objParent.BeginInvoke(new InvokeDelegate(PlayMusicDone));
                            }
                            break;
                        }
                    }

                    // A missing file ends playback rather than moving on to the next entry.
                    if (!File.Exists(m_FileName))
                    {
                        Utility.Log("Can't find " + m_FileName);
                        if (!m_bBackgroundMusic)
                        {
                            objParent.BeginInvoke(new InvokeDelegate(PlayMusicDone));
                        }
                        
                        m_bRunning = false;
                        break;
                    }
                    Utility.Log("Start playing " + m_FileName);
                    Constants.Play(m_FileName);
                }
                else if (Constants.IsPlaying() == (int)PlaybackStatus.PLAY_RUNNING)
                {
                    Utility.Log("Playing " + m_FileName);
                }
                else
                {
                   
                    Utility.Log(" (PlaybackStatus)Constants.IsPlaying() = " + Constants.IsPlaying().ToString() );
                }
                Thread.Sleep(2000);
            }
            // Clearing m_AudioStarted lets a later Play call start a fresh thread.
            m_AudioStarted = false;
        }

        /********************************************************************
         Description: Dispose
        ********************************************************************/
        public void Dispose()
        {
            Utility.Log("Flashmusic Disposing");
            // Stop runs before ReleaseCom so the native player and the thread are finished before
            // the COM layer is released.
            Stop();
            Constants.ReleaseCom();
            Utility.Log("Flashmusic Disposed");
        }

        /********************************************************************
         Description: Logs that music playback is done
        ********************************************************************/
        private void PlayMusicDone()
        {
            Utility.Log("PlayMusicDone");
        }

        /********************************************************************
         Description: Logs an unsupported file format
        ********************************************************************/
        private void Error()
        {
            Utility.Log("Unsupported File Format");
        }

        /********************************************************************
         Description: calls get nextmusic
        ********************************************************************/
        private String GetNextMusic()
        {
            // Returns the file at m_MusicIndex and advances it, or String.Empty once the index
            // reaches Count. Example: with 3 files and index 1 it returns the second file and
            // leaves the index at 2.
            if (m_MusicIndex >= m_PlayList.Count)
            {
                Utility.Log("End of playlist");
                return String.Empty;
            }
            return (String)m_PlayList[m_MusicIndex++];
        }

        /********************************************************************
         Description: random music
        ********************************************************************/
        private String GetRandomMusic()
        {
            // The end test treats m_MusicIndex as a pick counter, so one pass yields Count picks,
            // the length of one AudioRandomEx cycle. The path itself comes from m_rand.Next();
            // with 5 files, Reset(4) gives indices 4, 0, 3, 1, 2.
            if (m_MusicIndex >= m_PlayList.Count)
            {
                Utility.Log("End of playlist");
                return String.Empty;
            }
            m_MusicIndex++;
            Utility.Log("Random music count " + m_PlayList.Count);
            int I=m_rand.Next();
            Utility.Log("Random music # " +I);
            return (String)m_PlayList[I];
        }


        /********************************************************************
         Description: prev music
        ********************************************************************/
        private String GetPrevMusic()
        {
            // m_MusicIndex is one past the current file, so stepping back two places lands on the
            // previous file and the post-increment restores the one-past rule. Example: while
            // index 2 plays (m_MusicIndex 3) it returns file 1 and leaves 2. From the first file
            // (m_MusicIndex 1 or 0) it wraps to the last file and leaves m_MusicIndex at Count.
            if (m_MusicIndex > 1)
            {   m_MusicIndex--;
                if(m_MusicIndex>0)
                    m_MusicIndex--;
            }
            else
            {
                m_MusicIndex = m_PlayList.Count - 1;
            }
                
            return (String)m_PlayList[m_MusicIndex++];
        }

        private bool IsMusicRepeat()
        {
            // BaseForm.MusicRepeat is read each time the list runs out, so a change takes effect
            // at the next end of list.
            if(BaseForm.MusicRepeat == BaseForm.YES)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Produces indices 0 to m_MaxCount in a fixed zigzag that alternates between the top and
    /// bottom of the range and closes in on the middle. One cycle is m_MaxCount + 1 calls, after
    /// which it starts over.
    /// </summary>
    public class AudioRandomEx
    {
        private int m_MaxCount;
        private bool m_Forward;
        private int m_Diff;
        private int m_CurrentCount;

        public AudioRandomEx()
        {
        }

        /// <summary>
        /// Count is the highest index, not the number of items; setting m_Diff to 0 makes the next
        /// call to Next start a fresh cycle at the top index.
        /// </summary>
        public void Reset(int Count)
        {
            m_MaxCount = Count;
            m_Diff = 0;
        }

        private int CheckRange()
        {
            // Any value outside 0 to m_MaxCount falls back to index 0.
            if (m_CurrentCount > m_MaxCount || m_CurrentCount < 0)
            {
                return 0;
            }
            return m_CurrentCount;
        }

        public int Next()
        {
            // Cycle start: returns the top index and arms the zigzag with a step of m_MaxCount,
            // going down first. Trace for m_MaxCount 4: 4, then 4-4=0, 0+3=3, 3-2=1, and with the
            // step at 1 the middle 4/2=2; the step is then 0 and the cycle restarts.
            if (m_Diff == 0)
            {
                m_Forward = false;
                m_Diff = m_MaxCount;
                m_CurrentCount = m_MaxCount;
                return CheckRange();
            }
            if (m_Diff == 1)
            {
                // The last value of a cycle is the middle index; lowering m_Diff to 0 makes the
                // following call restart at the top.
                m_CurrentCount = m_MaxCount / 2;
                m_Diff--;
                return CheckRange();
            }
            if (m_Forward)
            {
                m_CurrentCount += m_Diff;
            }
            else
            {
                m_CurrentCount -= m_Diff;
            }
            m_Forward = !m_Forward;
            m_Diff--;
            return CheckRange();
        }
    }
}
