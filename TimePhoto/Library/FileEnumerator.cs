/*
 * Builds a flat list of the ".jpg" files under a root folder, pairing each file with an Exif
 * object, optionally walking subfolders depth-first.
 */
using System.IO;
using System.Collections.Generic;

namespace TimePhoto.Library
{
    public class EXIFImage
    {
        public System.IO.FileInfo FileInfo;
        public Exif Exif;
    }
    public class FileEnumerator
    {
        /// <summary>
        /// Yields an empty list when no file matches; each folder's own files come before those of
        /// its subfolders.
        /// </summary>
        public static List<EXIFImage> Files(string Root, bool Recurse)
        {
            List<EXIFImage> files = new List<EXIFImage> ();
            LoadFilesFromFolder (files, Root, Recurse);
            return files;
        }

        static void LoadFilesFromFolder(List<EXIFImage> f, string Folder, bool Recurse)
        {
            DirectoryInfo dir = new DirectoryInfo (Folder);

            foreach (FileInfo file in dir.GetFiles ("*.jpg"))
                f.Add (LoadImage (file));

            if (Recurse)
            {
                foreach (DirectoryInfo subdir in dir.GetDirectories ())
                {
                    // The same list is passed down, so every level appends to one shared result.
                    LoadFilesFromFolder (f, subdir.FullName, Recurse);
                }
            }
        }

        static EXIFImage LoadImage(FileInfo file)
        {
            EXIFImage eimage = new EXIFImage ();
            eimage.FileInfo = file;
            // An Exif object is built from the full path as each file is listed, before the list
            // is returned.
            eimage.Exif = new TimePhoto.Library.Exif (file.FullName);
            return eimage;
        }

    }
}
