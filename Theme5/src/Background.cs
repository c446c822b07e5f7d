/*
 * Implements the host's background interface: it returns a fixed theme name and colours, and
 * builds bitmaps from images embedded in this assembly.
 */
using System.Drawing;
  
namespace Theme5
{
public class Background:MyInterface.IBackground
{
	public System.Drawing.Bitmap CreateBitmap(string strBitmap)
	{
		System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
		// The theme's namespace is put before the given name, so "logo.bmp" looks up
		// "Theme5.logo.bmp".
		System.IO.Stream strm = asm.GetManifestResourceStream("Theme5." + strBitmap);
		System.Drawing.Bitmap bmp;
		// A bitmap reads its stream as long as it lives; the copy needs it no more.
		using (System.Drawing.Bitmap img = new System.Drawing.Bitmap(strm))
			bmp = new System.Drawing.Bitmap(img);
		strm.Close();
		return bmp;
	 }

    public string FriendlyName() {
      return "Midnight";
    }
    
    public Color MenuColor() {
      return Color.White;
    }
    
    public Color BackgroundColor() {
      return Color.Gray;
    }


}

}
