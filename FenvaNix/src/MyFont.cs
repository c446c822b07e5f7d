/*
 * Wraps a face name, height and style and turns them into a System.Drawing.Font through an
 * anti-aliased LogFont. Callers keep one MyFont and read Font whenever they need a font object.
 */
using OpenNETCF.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace FenvaNix
{
    public class MyFont
    {
        private string _FontType = "";

        private int _FontHeight = 0;
        //普通，粗体，斜体
        private System.Drawing.FontStyle _FontStyle = System.Drawing.FontStyle.Regular;

        /// <summary>
        /// 初始化新字体
        /// </summary>
        /// <param name="FontType">字体类型</param>
        /// <param name="FontHeight">字体大小</param>
        /// <param name="FontStyle">字体样式，例如斜体，粗体等</param>
        public MyFont(string FontType, int FontHeight, System.Drawing.FontStyle FontStyle)
        {
            _FontType = FontType;
            _FontHeight = FontHeight;
            _FontStyle = FontStyle;
        }

        /// <summary>
        /// 用于返回.Net的字体
        /// </summary>
        public System.Drawing.Font Font
        {
            get
            {
                LogFont logFont = new LogFont();
                logFont.FaceName = _FontType;
                logFont.Height = _FontHeight;
                logFont.Quality = LogFontQuality.AntiAliased;

                // Only one style is mapped, because the style is compared by equality. A combined
                // value such as Bold | Italic matches no branch and gives a font with default
                // weight and no italic.
                if (_FontStyle == System.Drawing.FontStyle.Bold)
                    logFont.Weight = LogFontWeight.Bold;
                else if (_FontStyle == System.Drawing.FontStyle.Italic)
                    logFont.Italic = 1;
                else if (_FontStyle == System.Drawing.FontStyle.Strikeout)
                    logFont.StrikeOut = 1;
                else if (_FontStyle == System.Drawing.FontStyle.Underline)
                    logFont.Underline = 1;

                // Each read of Font builds a new font object from the stored fields.
                return System.Drawing.Font.FromLogFont(logFont);
            }
        }

    }
}
