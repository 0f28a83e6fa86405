namespace BrasaTia.Data
{
    /// <summary>
    /// Pairs the ident index of a module (AP index + 0x8000) with the offset of its image inside
    /// the firmware file.
    /// </summary>
    public class FirmwareIdent
    {
        public FirmwareIdent(ushort ident_index, uint image_offset)
        {
            IdentIndex = ident_index;
            ImageOffset = image_offset;
        }

        public ushort IdentIndex { get; set; }

        public uint ImageOffset { get; set; }
    }
}
