/*
 * Static helpers that pair WinForms file dialogs with file reads and writes. Saving a picture
 * takes two calls: GetAPictureFilename asks for a path and remembers its folder in
 * IniData.BmpFolder, then WriteAnImageFile saves a bitmap in the format named by the extension.
 * Text files go through ReadATextFile and WriteATextFile, which open a dialog only when no usable
 * name is given and report failure or cancel by returning null. The image and text writers also
 * show a message box when writing fails.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace KnotMaker
{
    public class FileHandler
    {
        public static string GetAPictureFilename(string filename)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            // An empty setting falls back to a Drawings folder beside the executable, which is
            // then created if it is absent.
            if (IniData.BmpFolder == "")
            {
                IniData.BmpFolder = Path.Combine(Application.StartupPath, "Drawings");
            }

            if (!Directory.Exists(IniData.BmpFolder))
            {
                Directory.CreateDirectory(IniData.BmpFolder);
            }

            saveFileDialog.FileName = "";

            if (filename != "" && filename != null)
            {
                // Only the bare name is suggested; the folder comes from InitialDirectory and the
                // extension from the chosen filter.
                saveFileDialog.FileName = Path.GetFileNameWithoutExtension(filename);
            }

            // PNG is listed first, so it is the filter selected by default.
            saveFileDialog.Filter = "PNG files (*.png)|*.png|BMP files (*.bmp)|*.bmp|GIF files (*.gif)|*.gif|JPG files (*.jpg)|*.jpg|TIFF files (*.tiff)|*.tiff";
            saveFileDialog.InitialDirectory = IniData.BmpFolder;
            saveFileDialog.Title = "Enter a filename to save a picture of the current drawing:";

            if (saveFileDialog.ShowDialog() == DialogResult.Cancel)
            {
                // A cancel returns an empty string and leaves the stored folder untouched.
                saveFileDialog.FileName = "";
            }

            if (saveFileDialog.FileName != "" && saveFileDialog.FileName != null)
            {
                // Remembers the chosen folder so the next call opens there.
                IniData.BmpFolder = Path.GetDirectoryName(saveFileDialog.FileName);
            }

            return saveFileDialog.FileName;
        }

        /// <summary>
        /// Returns null on cancel or on any error; on success, filename is updated to the path
        /// actually read.
        /// </summary>
        public static List<string> ReadATextFile(ref string filename, string dialogFilter, string dialogInitialDirectory, string dialogTitle, bool ignoreSemiColonsAndBlankLines)
        {
            List<string> list = new List<string>();
            string line;
            string localFilename;
            OpenFileDialog openFileDialog = new OpenFileDialog();

            try
            {
                localFilename = filename;

                // An empty name opens the dialog, and a cancelled dialog clears filename as well
                // as returning null.
                if (localFilename == "")
                {
                    openFileDialog.Filter = dialogFilter;
                    openFileDialog.InitialDirectory = dialogInitialDirectory;
                    openFileDialog.Title = dialogTitle;
                    
                    if (openFileDialog.ShowDialog() != DialogResult.OK || openFileDialog.FileName == "")
                    {
                        filename = "";
                        return null;
                    }

                    localFilename = openFileDialog.FileName;
                }

                // Read as UTF-8, the encoding WriteATextFile writes; an invalid byte becomes a
                // replacement character, so no read fails on it.
                using (StreamReader streamReader = new StreamReader(localFilename, Encoding.UTF8))
                {
                    while ((line = streamReader.ReadLine()) != null)
                    {
                        if (ignoreSemiColonsAndBlankLines)
                        {
                            // With the flag set, lines whose first non-blank character is ';' and
                            // lines made only of whitespace are dropped; kept lines keep their
                            // original spacing.
                            if (!line.Trim().StartsWith(";") && line.Trim() != "")
                            {
                                list.Add(line);
                            }
                        }
                        else
                        {
                            list.Add(line);
                        }
                    }
                }

                // Set only after the whole file is read, so a read error leaves the caller's
                // filename as it was.
                filename = localFilename;
                return list;
            }
            catch (Exception)
            {
                // Any failure, including a missing file, comes back only as null, with no message
                // shown.
                return null;
            }
        }

        public static void WriteAnImageFile(string filename, Bitmap bitmap)
        {
            ImageFormat imageFormat;
            string extension;

            try
            {
                // An empty name, which GetAPictureFilename returns on cancel, writes nothing.
                if (filename != "")
                {
                    extension = Path.GetExtension(filename);

                    // The match is exact and case-sensitive, so '.PNG' or '.jpeg' fall to the
                    // default and are saved as BMP under that name.
                    switch (extension)
                    {
                        case ".gif": imageFormat = ImageFormat.Gif; break;
                        case ".jpg": imageFormat = ImageFormat.Jpeg; break;
                        case ".png": imageFormat = ImageFormat.Png; break;
                        case ".tiff": imageFormat = ImageFormat.Tiff; break;
                        default: imageFormat = ImageFormat.Bmp; break;
                    }

                    bitmap.Save(filename, imageFormat);
                }
            }
            catch (Exception exception)
            {
                // Errors are shown to the user and not rethrown, so the caller cannot tell whether
                // the save succeeded.
                MessageBox.Show("An error occurred while writing the picture file:\n\n" + exception.Message,
                    "KnotMaker");
            }
        }

        /// <summary>
        /// Returns the path written, or null when the dialog is cancelled or writing fails.
        /// </summary>
        public static string WriteATextFile(string filename, string action, List<string> outputList, string dialogFilter, string dialogInitialDirectory, string dialogTitle)
        {
            string localFilename;
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            StreamWriter streamWriter;

            localFilename = filename;

            // A lone backslash counts as no filename.
            if (localFilename == "\\")
            {
                localFilename = "";
            }

            // With no name, any action is treated as 'saveas' so the user is asked for one; with a
            // name and any other action, the file is written directly.
            if (localFilename == "")
            {
                action = "saveas";
            }

            try
            {
                if (action == "saveas")
                {
                    saveFileDialog.FileName = "";

                    if (localFilename != "" && localFilename != null)
                    {
                        // Unlike the picture dialog, the suggested name keeps its extension.
                        saveFileDialog.FileName = Path.GetFileName(localFilename);
                    }

                    saveFileDialog.Filter = dialogFilter;
                    saveFileDialog.InitialDirectory = dialogInitialDirectory;
                    saveFileDialog.Title = dialogTitle;

                    if (saveFileDialog.ShowDialog() != DialogResult.OK)
                    {
                        return null;
                    }

                    localFilename = saveFileDialog.FileName;
                }

                // A null filename with an action other than 'saveas' skips the write and returns
                // null.
                if (localFilename != null && localFilename != "")
                {
                    // The writer replaces any existing file and writes each entry followed by a
                    // line break.
                    using (streamWriter = new StreamWriter(localFilename))
                    {
                        for (int index = 0; index <= outputList.Count - 1; index++)
                        {
                            streamWriter.WriteLine(outputList[index]);
                        }
                    }
                }

                return localFilename;
            }
            catch (Exception)
            {
                // The message names the file rather than the exception, and null is returned just
                // as on cancel.
                MessageBox.Show("An error occurred while writing this file:\n\n" + localFilename, "KnotMaker");
                return null;
            }
        }
    }
}
