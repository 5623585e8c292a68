// Stands in for the printer-extension host's property bag (IPrinterPropertyBag of the Windows
// print spooler's printer-extension COM server, kept by the spooler per queue, driver or user):
// a dictionary of typed values, optionally kept in a text file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PrinterExtensionComAPI.COMTypes;

namespace PrinterExtensionComAPI.Host
{
    /// <summary>
    /// Values by name; a Get of a missing name throws KeyNotFoundException, a Get of another
    /// type InvalidCastException. A bag loaded from a file writes the file again on every Set.
    /// File: one value a line, "int Name=123", "string Name=text" or "bytes Name=Base64";
    /// empty lines and lines starting with '#' are skipped.
    /// </summary>
    public class PrinterPropertyBag : ISPDPrinterPropertyBag
    {
        private const string TYPE_INT = "int";
        private const string TYPE_STRING = "string";
        private const string TYPE_BYTES = "bytes";

        private readonly object mLock = new object();
        private readonly Dictionary<string, object> mValues = new Dictionary<string, object>(StringComparer.Ordinal);
        private readonly string mFilePath;

        /// <summary>
        /// An empty bag kept in memory only.
        /// </summary>
        public PrinterPropertyBag()
            : this(null)
        {
        }

        private PrinterPropertyBag(string filePath)
        {
            mFilePath = filePath;
        }

        /// <summary>
        /// Reads a bag file; the bag writes it back on every Set.
        /// </summary>
        public static PrinterPropertyBag Load(string filePath)
        {
            PrinterPropertyBag bag = new PrinterPropertyBag(filePath);
            string[] lines = File.ReadAllLines(filePath, Encoding.UTF8);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].TrimStart();
                if (line.TrimEnd().Length == 0 || line[0] == '#')
                {
                    continue;
                }

                int space = line.IndexOf(' ');
                int equal = line.IndexOf('=');
                if (space < 0 || equal < space)
                {
                    throw new FormatException(string.Format("{0}:{1}: expected \"<type> <name>=<value>\"", filePath, i + 1));
                }
                string type = line.Substring(0, space);
                string name = line.Substring(space + 1, equal - space - 1).Trim();
                string text = line.Substring(equal + 1);
                switch (type)
                {
                    case TYPE_INT:
                        bag.mValues[name] = int.Parse(text.Trim(), System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case TYPE_STRING:
                        bag.mValues[name] = text;
                        break;
                    case TYPE_BYTES:
                        bag.mValues[name] = Convert.FromBase64String(text.Trim());
                        break;
                    default:
                        throw new FormatException(string.Format("{0}:{1}: unknown type \"{2}\"", filePath, i + 1, type));
                }
            }
            return bag;
        }

        public int GetInt(string name)
        {
            return Get<int>(name);
        }

        public void SetInt(string name, int value)
        {
            Set(name, value);
        }

        public string GetString(string name)
        {
            return Get<string>(name);
        }

        public void SetString(string name, string value)
        {
            Set(name, value ?? "");
        }

        public byte[] GetBytes(string name)
        {
            return (byte[])Get<byte[]>(name).Clone();
        }

        public void SetBytes(string name, byte[] value)
        {
            Set(name, value == null ? new byte[0] : (byte[])value.Clone());
        }

        private T Get<T>(string name)
        {
            lock (mLock)
            {
                object value;
                if (name == null || !mValues.TryGetValue(name, out value))
                {
                    throw new KeyNotFoundException(string.Format("The property bag holds no \"{0}\".", name));
                }
                if (!(value is T))
                {
                    throw new InvalidCastException(string.Format("\"{0}\" is not of type {1}.", name, typeof(T).Name));
                }
                return (T)value;
            }
        }

        private void Set(string name, object value)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            lock (mLock)
            {
                mValues[name] = value;
                if (mFilePath != null)
                {
                    Save();
                }
            }
        }

        private void Save()
        {
            StringBuilder text = new StringBuilder("# <int|string|bytes> <Name>=<value>, one a line; bytes in Base64\n");
            foreach (KeyValuePair<string, object> pair in mValues.OrderBy(p => p.Key, StringComparer.Ordinal))
            {
                if (pair.Value is int)
                {
                    text.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}={2}\n", TYPE_INT, pair.Key, pair.Value);
                }
                else if (pair.Value is string)
                {
                    text.AppendFormat("{0} {1}={2}\n", TYPE_STRING, pair.Key, pair.Value);
                }
                else
                {
                    text.AppendFormat("{0} {1}={2}\n", TYPE_BYTES, pair.Key, Convert.ToBase64String((byte[])pair.Value));
                }
            }
            File.WriteAllText(mFilePath, text.ToString(), new UTF8Encoding(false));
        }
    }
}
