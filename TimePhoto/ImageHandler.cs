/*
 * Serves a JPEG from the photo folder, or the thumbnail embedded in its EXIF data when the
 * request's "size" is "thumb". The "img" path must exist, resolve inside the folder and end in
 * ".jpg", or the cleared response goes out with no body. An embedded thumbnail taller than 50
 * pixels is shrunk so its longer side is 50 and re-encoded as JPEG, while a smaller one is sent as
 * stored.
 */
using System;
using System.Web;
using System.Drawing;
using System.IO;

namespace TimePhoto
{
    /// <summary>
    /// This handler serves a JPEG image from the photo folder, or a scaled-down
    /// version of the thumbnail stored in its EXIF data
    /// </summary>
    public class ImageHandler : IHttpHandler
    {
        /// <summary>
        /// Instances of this handler are not reused.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the requested image, or its EXIF thumbnail
        /// when "size" is "thumb".
        /// </summary>
        /// <param name="context">Http Context</param>
        public void ProcessRequest(HttpContext context)
        {
            // Clearing output, content and headers first leaves only the image bytes and the one
            // Content-Type header below in the response.
            context.Response.Clear();
            context.Response.ClearContent ();
            context.Response.ClearHeaders ();
            context.Response.AddHeader ("Content-Type", "image/jpg");

            string File = context.Request ["img"];
            // The folder ends in exactly one separator, so the prefix test below cannot match a
            // sibling folder whose name merely begins with "photos".
            string Folder = System.IO.Path.GetFullPath ("c:\\photos\\").TrimEnd (System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;

            // The requested path is expanded to an absolute path before the prefix test, so a
            // value whose ".." segments lead out of the folder fails the check.
            if (System.IO.File.Exists (File) && System.IO.Path.GetFullPath (File).StartsWith (Folder, StringComparison.Ordinal))
            {
                // The lower-cased comparison lets ".JPG" through as well.
                if (System.IO.Path.GetExtension (File).ToLower () == ".jpg")
                {
                    string type = context.Request ["size"];
                    if (type == "thumb")
                    {
                        TimePhoto.Library.Exif exif = new Library.Exif (File);
                        // With a null default, an image without an embedded thumbnail yields null
                        // and nothing is written.
                        byte[] data = exif.GetProperty (TimePhoto.Library.Exif.TagNames.ThumbnailData, null);

                        if (data != null)
                        {
                            int height = exif.GetPropertyInt16 (TimePhoto.Library.Exif.TagNames.ThumbnailHeight);
                            // The height comes from the EXIF tag, not the decoded bitmap; at 50 or
                            // less the stored bytes are written unchanged.
                            if (height > 50)
                            {
                                using (Bitmap img = (Bitmap)(Bitmap.FromStream (new MemoryStream (data))))
                                {
                                    int ThumbnailSize = 50;
                                    int width, scaledHeight;
                                    // The longer side becomes 50 and the other is scaled with
                                    // integer division: a 160 by 120 thumbnail becomes 50 by 37,
                                    // since 120 * 50 / 160 = 37.5 truncates to 37.
                                    if (img.Height > img.Width)
                                    {
                                        scaledHeight = ThumbnailSize;
                                        width = (img.Width * ThumbnailSize) / img.Height;
                                    }
                                    else
                                    {
                                        width = ThumbnailSize;
                                        scaledHeight = (img.Height * ThumbnailSize) / img.Width;
                                    }

                                    using (MemoryStream ms = new MemoryStream ())
                                    {
                                        using (System.Drawing.Image imgnail = img.GetThumbnailImage (width, scaledHeight, null, IntPtr.Zero))
                                        {
                                            imgnail.Save (ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                                        }
                                        if (ms.CanSeek && ms.Position > 0)
                                            ms.Position = 0;
                                        data = ms.ToArray ();
                                    }
                                }
                            }
                            context.Response.BinaryWrite (data);
                        }
                    }
                    else
                    {
                        // Without "size=thumb" the whole file is sent as read from disk.
                        context.Response.BinaryWrite (System.IO.File.ReadAllBytes (File));
                    }
                }
            }
        }
    }
}
