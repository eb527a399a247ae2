namespace Brarerio.Web.HttpModule.Compress
{
    /// <summary>
    /// The compression method named by the section's "compressType" attribute.
    /// </summary>
    public enum CompressType
    {
        GZip,
        Deflate
    }
}
