/*
 * Reads a picture embedded in this assembly under a caller-given name and returns it as a new
 * Bitmap.
 */
using System.Drawing;
using System.IO;
using System.Reflection;

namespace Background640480
{
    public class Background
    {
        public Background()
        {

        }

        public Bitmap CreateBitmap(string strBitmap)
        {
            Assembly myAssembly;
            Stream myStream;
            Bitmap myBitMap;

            myAssembly = Assembly.GetExecutingAssembly();
            // Callers pass only the tail of the resource name, so "Sky.bmp" is looked up as
            // "Background640480.Sky.bmp".
            myStream = myAssembly.GetManifestResourceStream("Background640480."+strBitmap);
            // A bitmap reads its stream as long as it lives; the copy needs it no more.
            using (Bitmap img = new Bitmap(myStream))
                myBitMap = new Bitmap(img);
            myStream.Close();

            return myBitMap;
        }

    }
}
