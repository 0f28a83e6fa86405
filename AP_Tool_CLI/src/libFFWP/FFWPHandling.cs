using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace libFFWP.Image
{
    /// <summary>
    /// Reads the image table of an FFWP firmware package: "FFWP", u16 image count, then per image
    /// 46 bytes (u32 module code, u16 HW version, u32 image offset, u32 image length, 32 bytes
    /// version text padded with 0).
    /// </summary>
    public class FFWPHandling
    {
        private List<cFFWPImage> lImages = new List<cFFWPImage>();

        /// <summary>
        /// Reads the table of the file in place of the last file's; false where it is no FFWP file.
        /// </summary>
        public bool parseFFWP(string strFile)
        {
            lImages = new List<cFFWPImage>();
            try
            {
                byte[] arrFile = File.ReadAllBytes(strFile);
                if (arrFile.Length < 6 || Encoding.ASCII.GetString(arrFile, 0, 4) != "FFWP")
                    return false;
                int iCount = BitConverter.ToUInt16(arrFile, 4);
                for (int iEntry = 6; iCount > 0 && iEntry + 46 <= arrFile.Length; iCount--, iEntry += 46)
                {
                    lImages.Add(new cFFWPImage
                    {
                        pImageMeta = new cFFWPImageMeta
                        {
                            iModuleCode = BitConverter.ToUInt32(arrFile, iEntry),
                            iHWVersion = BitConverter.ToUInt16(arrFile, iEntry + 4),
                            iImageOffset = BitConverter.ToUInt32(arrFile, iEntry + 6)
                        }
                    });
                }
                return iCount == 0;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// The image for the module code and HW version, or null.
        /// </summary>
        public cFFWPImage GetImage(uint iModuleCode, ushort iHWVersion)
        {
            return lImages.Find(pImage => pImage.pImageMeta.iModuleCode == iModuleCode && pImage.pImageMeta.iHWVersion == iHWVersion);
        }
    }
}
