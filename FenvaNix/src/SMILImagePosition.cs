/*
 * Shows one image file inside a SMIL media region. The constructor loads it through
 * FileToImageConvert, which decodes with the imaging factory, sizes it according to the parent's
 * Apps_Type and pads it with CenterPicture to the region size for the inherited picture box.
 * Dispose releases the COM objects, the image and the timer.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using OpenNETCF;
using OpenNETCF.Windows.Forms;
using OpenNETCF.Drawing;
using OpenNETCF.Drawing.Imaging;

namespace FenvaNix
{
	public class SMILImagePosition : SMILMedia
	{
		/// <summary>
		/// GetImgSize subtracts this from both sides, so scaled images end one pixel smaller than
		/// the fitted size.
		/// </summary>
		protected static int ScreenAdjust = 1;
		
		private string filePath;
		
		public Graphics new_g;
		public Bitmap background_bmp;
		public IImage iImage = null;
		public IBitmapImage ibi = null;
		public string mediaid;
		public ImageInfo imgInfo;
	
		public Smil parent;
		public OpenNETCF.Drawing.Imaging.IImagingFactory iFactory = new OpenNETCF.Drawing.Imaging.ImagingFactoryClass();

		public SMILImagePosition(Smil objSmil,SMILRegionOptions options) : base(objSmil, options, options.width, options.height, options.top, options.left, options.uri)
		{
			
			filePath = options.uri;

			mediaid = options.mediaid;
			parent = objSmil;
			// A missing file leaves the picture box with no image.
			if(File.Exists(filePath)==false)
			{
				return;
			}
		
			
			try
			{
				this.pbximage.SizeMode = PictureBoxSizeMode.Normal;
				pbximage.Image = FileToImageConvert(filePath,options.width,options.height);
				pbximage.Size = new Size(width,height);
				pbximage.Location = new Point(0,0);
				pbximage.BackColor = Color.Black;
				this.Invalidate();

			}
			catch (Exception)
			{
				return;
			}
		}

		public override void RenderMedia()
		{
		
			base.RenderMedia();

		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				try
				{
					if (iFactory!= null)
					{
						if (System.Runtime.InteropServices.Marshal.IsComObject(iFactory)) System.Runtime.InteropServices.Marshal.ReleaseComObject(iFactory);
						iFactory = null;
					}

					if (iImage != null)
					{
						if (System.Runtime.InteropServices.Marshal.IsComObject(iImage)) System.Runtime.InteropServices.Marshal.ReleaseComObject(iImage);
						iImage = null;
					}
					// The picture box is removed from the controls before disposal; pbximage.Image
					// is null when the file was missing or loading failed.
					this.Controls.Remove(pbximage);
					if (pbximage.Image != null)
						pbximage.Image.Dispose();
					pbximage.Dispose();
					pbximage = null;
					
					filePath = null;
					
					new_g = null;
					background_bmp = null;
					iImage = null;
					ibi = null;
					iFactory = null;
					mediaid = null;

					timer.Dispose();
					timer = null;

				}
				catch (Exception)
				{
				}
			}
			// GC.Collect runs whether or not disposing is true, before the base disposes.
			GC.Collect();
			
			base.Dispose( disposing );
		}

		/// <summary>
		/// Fits Width x Height inside swidth x sheight and keeps the aspect ratio without
		/// enlarging; e.g. 800x600 into 240x320 takes the smaller ratio 0.3 and returns 240x180,
		/// truncating fractions.
		/// </summary>
		public static Size GetImgSizeEx(int Width,int Height,int swidth,int sheight)
		{
			
			if((Width <= swidth) && (Height <= sheight))
			{
				return new Size(Width,Height);
				
			}
			double Cwratio = (double)swidth/(double)Width;
			double Chratio = (double)sheight/(double)Height;
             
			double Com= Math.Min(Cwratio,Chratio);
             
			double setHeight = Height*Com;
			double setWidth = Width*Com;
			
			return new Size((int)setWidth,(int)setHeight);
		}
		
		/// <summary>
		/// For example, 240x180 becomes 239x179, and an image that already fits also shrinks by one
		/// pixel.
		/// </summary>
		public static Size GetImgSize(int Width,int Height,int swidth,int sheight)
		{
			Size ImgSz = GetImgSizeEx(Width,Height,swidth,sheight);
			return new Size(ImgSz.Width-ScreenAdjust,ImgSz.Height-ScreenAdjust);
		}
		 
		 /// <summary>
		 /// "signcontrol" decodes at native size, "reservit" scales down first, and any other
		 /// Apps_Type or any exception yields null. The finally block releases ibi on every path,
		 /// while iImage is kept until Dispose.
		 /// </summary>
		 public Bitmap FileToImageConvert(string sPath,int width,int height)
		 {
			 try
			 {
				 if(parent.Apps_Type == "signcontrol")
				 {
				
					iFactory.CreateImageFromFile(sPath,out iImage);
					iImage.GetImageInfo(out imgInfo);
					iFactory.CreateBitmapFromImage(iImage,imgInfo.Width,imgInfo.Height,System.Drawing.Imaging.PixelFormat.Format24bppRgb,InterpolationHint.InterpolationHintBicubic,out ibi);
					return CenterPicture(ImageUtils.IBitmapImageToBitmap(ibi),width,height);
				 }
				 if(parent.Apps_Type == "reservit")
				 {
					
					iFactory.CreateImageFromFile(sPath,out iImage);
					iImage.GetImageInfo(out imgInfo);
					System.Drawing.Size newSize = GetImgSize((int)imgInfo.Width,(int)imgInfo.Height,width,height);
					iFactory.CreateBitmapFromImage(iImage,(uint)newSize.Width,(uint)newSize.Height,System.Drawing.Imaging.PixelFormat.Format24bppRgb,InterpolationHint.InterpolationHintBicubic,out ibi);
					return CenterPicture(ImageUtils.IBitmapImageToBitmap(ibi),width,height);
				 }
				return null;
			 }
			 catch(Exception e)
			 {
				 return null;
			 }
			 finally
			 {
				 if(ibi != null)
				 {
					 if (System.Runtime.InteropServices.Marshal.IsComObject(ibi)) System.Runtime.InteropServices.Marshal.ReleaseComObject(ibi);
					 ibi = null;
				 }
			 }
		 }
		 
		 /// <summary>
		 /// When the sizes differ, draws the image centred into a new width x height bitmap and
		 /// disposes the original; e.g. 239x179 in 240x320 lands at (0, 70), and a larger image
		 /// gets negative offsets and is cropped around its centre.
		 /// </summary>
		 public Bitmap CenterPicture(Bitmap objOriginal,int width,int height)
		{
			
			if (objOriginal == null)
				return null;

			try
			{
				
				
				if ((objOriginal.Width == width)&&(objOriginal.Height == height))
				{
					return objOriginal;
				}
				
				background_bmp = new Bitmap(width, height);
				new_g = Graphics.FromImage(background_bmp);

				int x = (width - objOriginal.Width) / 2;
				int y = (height - objOriginal.Height) / 2;
				new_g.DrawImage(objOriginal, x, y);
				new_g.Dispose();
				objOriginal.Dispose();

				return background_bmp;

			}
			catch (Exception e)
			{
				return null;
			}
		}
	}
}
