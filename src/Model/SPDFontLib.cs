using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace SyvaVel.Model
{
    /// <summary>
    /// The maker's font library: lists the installed TrueType/OpenType fonts with their family name and PostScript name,
    /// read from the 'name' table of each font file (collections included).
    /// </summary>
    public static class SPDFontLib
    {
        /// <summary>
        /// Guards freeing and replacing mFontList, so two concurrent calls never free the same
        /// block.
        /// </summary>
        private static readonly object mLock = new object();
        /// <summary>
        /// This is the block last handed out by GetFontList. Any later call frees it, so a caller
        /// must copy the string before the next call.
        /// </summary>
        private static IntPtr mFontList = IntPtr.Zero;

        private const ushort NAME_ID_FAMILY = 1;
        private const ushort NAME_ID_POSTSCRIPT = 6;
        private const ushort PLATFORM_MACINTOSH = 1;
        private const ushort PLATFORM_WINDOWS = 3;
        private const ushort LANGUAGE_EN_US = 0x0409;

        /// <summary>
        /// Returns the installed fonts as one "family\npostScriptName%%" entry per face, sorted by family, as a
        /// null-terminated wide string the library keeps until the next call. The callers pass false for flag; what true
        /// would change is not visible, so it changes nothing.
        /// </summary>
        public static unsafe char* GetFontList(bool flag)
        {
            Log.TRACE("SPDFontLib", MethodBase.GetCurrentMethod().Name, "START");
            StringBuilder list = new StringBuilder();
            try
            {
                // Ordered by family, then by PostScript name. A face found twice, for example in
                // both the system and the user folder, is kept once.
                SortedSet<Tuple<string, string>> faces = new SortedSet<Tuple<string, string>>();
                foreach (string file in GetFontFiles())
                {
                    try
                    {
                        // A truncated or malformed file throws from the byte reads. It is logged
                        // and skipped, so one bad file never empties the list.
                        foreach (Tuple<string, string> face in ReadFontNames(File.ReadAllBytes(file)))
                        {
                            faces.Add(face);
                        }
                    }
                    catch (Exception e)
                    {
                        Log.WARNING("SPDFontLib", MethodBase.GetCurrentMethod().Name, "Skip {0}: {1}", file, e.Message);
                    }
                }
                foreach (Tuple<string, string> face in faces)
                {
                    // For example, the faces ("Sample", "Sample-Bold") and ("Sample",
                    // "Sample-Italic") give "Sample\nSample-Bold%%Sample\nSample-Italic%%".
                    list.Append(face.Item1).Append('\n').Append(face.Item2).Append("%%");
                }
            }
            catch (Exception e)
            {
                Log.FATAL("SPDFontLib", MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.ToString());
            }

            lock (mLock)
            {
                if (mFontList != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(mFontList);
                }
                // If the scan failed, whatever was appended is still returned, possibly an empty
                // string and never a null pointer. StringToHGlobalUni adds the terminating null.
                mFontList = Marshal.StringToHGlobalUni(list.ToString());
                Log.TRACE("SPDFontLib", MethodBase.GetCurrentMethod().Name, "END");
                return (char*)mFontList;
            }
        }

        /// <summary>
        /// Font files of the system and user font folders (Windows), or of the usual font folders elsewhere.
        /// </summary>
        private static IEnumerable<string> GetFontFiles()
        {
            List<string> folders = new List<string>
            {
                Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Microsoft", "Windows", "Fonts")
            };
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                folders.Add("/usr/share/fonts");
                folders.Add("/usr/local/share/fonts");
                folders.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "fonts"));
            }
            // Compared against the lower-cased extension, so ".TTF" also matches.
            string[] extensions = { ".ttf", ".otf", ".ttc", ".otc" };
            return folders.Where(f => f != "" && Directory.Exists(f)).Distinct()
                .SelectMany(f => Directory.EnumerateFiles(f, "*", SearchOption.AllDirectories))
                .Where(f => extensions.Contains(Path.GetExtension(f).ToLowerInvariant()));
        }

        /// <summary>
        /// The (family, PostScript name) of each face of a font file; a collection ('ttcf') has several.
        /// </summary>
        private static IEnumerable<Tuple<string, string>> ReadFontNames(byte[] font)
        {
            List<uint> offsets = new List<uint>();
            // Collection header: the tag at 0, the face count at 8, then one 4-byte offset per
            // face from 12. For example, the third face's table directory offset is read at 20.
            if (ReadUInt32(font, 0) == 0x74746366) // 'ttcf'
            {
                uint count = ReadUInt32(font, 8);
                for (uint i = 0; i < count; i++)
                {
                    offsets.Add(ReadUInt32(font, 12 + (int)i * 4));
                }
            }
            else
            {
                offsets.Add(0);
            }

            List<Tuple<string, string>> faces = new List<Tuple<string, string>>();
            foreach (uint offset in offsets)
            {
                // The table count is at +4 of the directory. Table records follow at +12, 16 bytes
                // each: tag, checksum, offset (+8), length.
                int tableCount = ReadUInt16(font, (int)offset + 4);
                for (int t = 0; t < tableCount; t++)
                {
                    int record = (int)offset + 12 + t * 16;
                    if (ReadUInt32(font, record) == 0x6E616D65) // 'name'
                    {
                        // Table offsets count from the start of the file, in collections as well.
                        int table = (int)ReadUInt32(font, record + 8);
                        string family = ReadName(font, table, NAME_ID_FAMILY);
                        string psName = ReadName(font, table, NAME_ID_POSTSCRIPT);
                        if (!string.IsNullOrEmpty(family) && !string.IsNullOrEmpty(psName))
                        {
                            faces.Add(Tuple.Create(family, psName));
                        }
                        // Only the first 'name' table is read. A face lacking either name is left
                        // out.
                        break;
                    }
                }
            }
            return faces;
        }

        /// <summary>
        /// One name of a 'name' table: the Windows record in the user's language, else US English, else any Windows
        /// record, else a Macintosh Roman record.
        /// </summary>
        private static string ReadName(byte[] font, int table, ushort nameId)
        {
            // Name table header: count at +2, string storage offset at +4. Records start at +6, 12
            // bytes each: platform, encoding, language, name ID, length, offset.
            int count = ReadUInt16(font, table + 2);
            int strings = table + ReadUInt16(font, table + 4);
            int userLanguage = CultureInfo.CurrentUICulture.LCID;
            string best = null;
            int bestRank = int.MaxValue;
            for (int i = 0; i < count; i++)
            {
                int record = table + 6 + i * 12;
                ushort platform = ReadUInt16(font, record);
                ushort language = ReadUInt16(font, record + 4);
                if (ReadUInt16(font, record + 6) != nameId)
                {
                    continue;
                }
                int rank;
                if (platform == PLATFORM_WINDOWS)
                {
                    // A lower rank wins. On equal rank the first record found is kept, because the
                    // test is strict.
                    rank = (language == userLanguage) ? 0 : (language == LANGUAGE_EN_US) ? 1 : 2;
                }
                else if (platform == PLATFORM_MACINTOSH && ReadUInt16(font, record + 2) == 0)
                {
                    rank = 3;
                }
                else
                {
                    continue;
                }
                if (rank < bestRank)
                {
                    int length = ReadUInt16(font, record + 8);
                    int start = strings + ReadUInt16(font, record + 10);
                    // The length is in bytes and Windows names are UTF-16 big-endian, so 12 bytes
                    // give 6 characters. Mac Roman bytes above 0x7F decode as '?'.
                    best = (platform == PLATFORM_WINDOWS) ? Encoding.BigEndianUnicode.GetString(font, start, length)
                                                          : Encoding.ASCII.GetString(font, start, length);
                    bestRank = rank;
                }
            }
            return best;
        }

        private static ushort ReadUInt16(byte[] data, int offset)
        {
            // OpenType fields are big-endian. An offset past the end throws
            // IndexOutOfRangeException.
            return (ushort)((data[offset] << 8) | data[offset + 1]);
        }

        private static uint ReadUInt32(byte[] data, int offset)
        {
            return ((uint)ReadUInt16(data, offset) << 16) | ReadUInt16(data, offset + 2);
        }
    }
}
