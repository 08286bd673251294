/*
 * Lists the two image encodings a caller can choose between: PNG and JPEG.
 */
namespace DraveTo.Forms.CustomControls
{
    public enum ImageFormatType
    {
        Png,
        Jpg
    }
}
