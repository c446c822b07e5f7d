// Stand-in for the enums of OpenNETCF.Drawing.Imaging (the CE imaging API): the interpolation
// asked of CreateBitmapFromImage, the decoder's init flag and the property tag ids.
namespace OpenNETCF.Drawing.Imaging
{
    public enum InterpolationHint
    {
        InterpolationHintDefault = 0,
        InterpolationHintBicubic = 4,
    }

    public enum DecoderInitFlag
    {
        DecoderInitFlagBuiltIn1st = 2,
    }

    /// <summary>Property tag ids, the same numbers as the EXIF/GDI+ property ids.</summary>
    public enum ImageTag
    {
        TAG_THUMBNAIL_DATA = 0x501B,
    }
}
