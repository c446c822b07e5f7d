/*
 * In-process video on boards that play videos inside the slide show (not PXA, which hands videos
 * to its external player): VideoPlay steers the media engine's current video, VideoForm is the
 * window the video shows in.
 */
using System.Windows.Forms;

namespace FenvaNix
{
    public class VideoPlay
    {
        /// <summary>
        /// Pauses or resumes the video.
        /// </summary>
        public void Play()
        {
            Constants.Pause();
        }

        /// <summary>
        /// Leaves the video for the slide before.
        /// </summary>
        public void Left()
        {
            Constants.Stop();
        }

        /// <summary>
        /// Leaves the video for the next slide.
        /// </summary>
        public void Right()
        {
            Constants.Stop();
        }

        public void CleanUp()
        {
            Constants.Stop();
        }
    }

    public class VideoForm : Form
    {
        private SlideShowForm m_SlideShowForm;

        public VideoForm(SlideShowForm slideShowForm)
        {
            m_SlideShowForm = slideShowForm;
            this.FormBorderStyle = FormBorderStyle.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Bounds = new System.Drawing.Rectangle(0, 0, BaseForm.m_ScreenWidth, BaseForm.m_ScreenHeight);
        }

        /// <summary>
        /// Stops the video shown here.
        /// </summary>
        public void CleanUp()
        {
            Constants.Stop();
        }
    }
}
