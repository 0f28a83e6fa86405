namespace libFFWP.Image
{
    /// <summary>
    /// One image of an FFWP firmware package.
    /// </summary>
    public class cFFWPImage
    {
        public cFFWPImageMeta pImageMeta;
    }

    /// <summary>
    /// The image's entry in the package's table.
    /// </summary>
    public class cFFWPImageMeta
    {
        public uint iModuleCode;
        public ushort iHWVersion;
        public uint iImageOffset;
    }
}
