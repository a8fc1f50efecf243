using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;

namespace TimePhoto.Library
{
    /// <summary>
    /// Reads the EXIF tags of a JPEG through System.Drawing. Values are read in the
    /// byte order of the file's EXIF block, which is how libgdiplus hands them on.
    /// </summary>
    public class Exif
    {
        /// <summary>
        /// The GDI+ ids of the tags that are read.
        /// </summary>
        public enum TagNames
        {
            ImageDescription = 0x010E,
            EquipMake = 0x010F,
            EquipModel = 0x0110,
            Orientation = 0x0112,
            XResolution = 0x011A,
            YResolution = 0x011B,
            SoftwareUsed = 0x0131,
            DateTime = 0x0132,
            ImageTitle = 0x0320,
            Copyright = 0x8298,
            ExifExposureTime = 0x829A,
            ExifFNumber = 0x829D,
            ExifExposureProg = 0x8822,
            ExifISOSpeed = 0x8827,
            ExifDTOrig = 0x9003,
            ExifDTDigitized = 0x9004,
            ExifSubjectDist = 0x9206,
            ExifMeteringMode = 0x9207,
            ExifLightSource = 0x9208,
            ExifFlash = 0x9209,
            ExifFocalLength = 0x920A,
            ExifUserComment = 0x9286,
            ThumbnailData = 0x501B,
            ThumbnailHeight = 0x5021
        }

        Dictionary<int, byte[]> properties = new Dictionary<int, byte[]> ();
        bool bigEndian;
        public int Width;
        public int Height;

        public Exif(string fileName)
        {
            // The byte order is read off the EXIF block near the start of the file.
            byte[] start = new byte[65536];
            int length;
            using (FileStream stream = File.OpenRead (fileName))
                length = stream.Read (start, 0, start.Length);
            string head = Encoding.ASCII.GetString (start, 0, length);
            int exif = head.IndexOf ("Exif\0\0");
            bigEndian = exif >= 0 && exif + 6 < head.Length && head[exif + 6] == 'M';
            // libgdiplus gives the tags of an image read from a file, not of one read from a stream.
            using (Image img = Image.FromFile (fileName))
            {
                Width = img.Width;
                Height = img.Height;
                // The first of two tags with one id is the main image's, the second the thumbnail's.
                foreach (PropertyItem item in img.PropertyItems)
                    if (!properties.ContainsKey (item.Id))
                        properties.Add (item.Id, item.Value);
            }
        }

        /// <summary>
        /// The tag's raw bytes, or defaultValue when the photo lacks it.
        /// </summary>
        public byte[] GetProperty(TagNames tag, byte[] defaultValue)
        {
            byte[] value;
            return properties.TryGetValue ((int)tag, out value) ? value : defaultValue;
        }

        /// <summary>
        /// The tag's 16-bit value, 0 when absent. The thumbnail's height is read off the
        /// thumbnail itself when there is no tag for it.
        /// </summary>
        public short GetPropertyInt16(TagNames tag)
        {
            byte[] value = GetProperty (tag, null);
            if (value == null && tag == TagNames.ThumbnailHeight && GetProperty (TagNames.ThumbnailData, null) != null)
            {
                using (Image thumb = Image.FromStream (new MemoryStream (GetProperty (TagNames.ThumbnailData, null))))
                    return (short)thumb.Height;
            }
            return value == null ? (short)0 : (short)ToUInt (value, 0, 2);
        }

        uint ToUInt(byte[] value, int offset, int size)
        {
            uint result = 0;
            for (int i = 0; i < size; i++)
                result = (result << 8) | value[bigEndian ? offset + i : offset + size - 1 - i];
            return result;
        }

        string GetString(TagNames tag)
        {
            byte[] value = GetProperty (tag, null);
            return value == null ? null : Encoding.UTF8.GetString (value).TrimEnd ('\0', ' ');
        }

        DateTime GetDate(TagNames tag)
        {
            DateTime dt;
            if (DateTime.TryParseExact (GetString (tag), "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                return dt;
            return DateTime.MinValue;
        }

        /// <summary>
        /// A rational tag as a number, or with format "{0}/{1}" as a fraction; null when absent.
        /// </summary>
        string GetRational(TagNames tag, string format)
        {
            byte[] value = GetProperty (tag, null);
            if (value == null)
                return null;
            uint numerator = ToUInt (value, 0, 4), denominator = ToUInt (value, 4, 4);
            return string.Format (CultureInfo.InvariantCulture, format, numerator, denominator, (double)numerator / denominator);
        }

        public DateTime DateTimeLastModified { get { return GetDate (TagNames.DateTime); } }
        public DateTime DateTimeOriginal { get { return GetDate (TagNames.ExifDTOrig); } }
        public DateTime DateTimeDigitized { get { return GetDate (TagNames.ExifDTDigitized); } }
        public string Copyright { get { return GetString (TagNames.Copyright); } }
        public string Description { get { return GetString (TagNames.ImageDescription); } }
        public string EquipmentMaker { get { return GetString (TagNames.EquipMake); } }
        public string EquipmentModel { get { return GetString (TagNames.EquipModel); } }
        public string Software { get { return GetString (TagNames.SoftwareUsed); } }
        public string Title { get { return GetString (TagNames.ImageTitle); } }
        public string ExposureTime { get { return GetRational (TagNames.ExifExposureTime, "{0}/{1}"); } }
        public string FocalLength { get { return GetRational (TagNames.ExifFocalLength, "{2:0.##}"); } }
        public string Aperture { get { return GetRational (TagNames.ExifFNumber, "{2:0.##}"); } }
        public string ResolutionX { get { return GetRational (TagNames.XResolution, "{2:0.##}"); } }
        public string ResolutionY { get { return GetRational (TagNames.YResolution, "{2:0.##}"); } }
        public string SubjectDistance { get { return GetRational (TagNames.ExifSubjectDist, "{2:0.##}"); } }
        public string ISO { get { return GetProperty (TagNames.ExifISOSpeed, null) == null ? null : GetPropertyInt16 (TagNames.ExifISOSpeed).ToString (); } }
        public short ExposureMeteringMode { get { return GetPropertyInt16 (TagNames.ExifMeteringMode); } }
        public short ExposureProgram { get { return GetPropertyInt16 (TagNames.ExifExposureProg); } }
        public short FlashMode { get { return GetPropertyInt16 (TagNames.ExifFlash); } }
        public short LightSource { get { return GetPropertyInt16 (TagNames.ExifLightSource); } }
        public short Orientation { get { return GetPropertyInt16 (TagNames.Orientation); } }

        /// <summary>
        /// The photo's UserComment without its 8-byte character code; null when absent.
        /// </summary>
        public string UserComment
        {
            get
            {
                byte[] value = GetProperty (TagNames.ExifUserComment, null);
                return value == null || value.Length < 8 ? null : Encoding.UTF8.GetString (value, 8, value.Length - 8).TrimEnd ('\0', ' ');
            }
        }
    }
}
