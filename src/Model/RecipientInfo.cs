/*
 * Holds one recipient certificate entry for display. It carries the serial number and issuer both
 * as strings and as unmanaged byte pointers with their lengths, plus owner, permission bits,
 * status with an image, and the expiry as a DateTime and as display text.
 */
using System;

using System.Windows.Media.Imaging;

namespace SyvaVel.Model
{
    unsafe public class RecipientInfo
    {
        public string SerialNo { get; set; }
        /// <summary>
        /// The class never allocates or frees these buffers; each pointer means something only
        /// together with its matching size property.
        /// </summary>
        public byte* SerialNoByte { get; set; }
        public int SerialNoByteSize { get; set; }
        public string Name { get; set; }
        public string Issuer { get; set; }
        public byte* IssuerByte { get; set; }
        public int IssuerByteSize { get; set; }
        public short OwnerFlag { get; set; }
        public string OwnerString { get; set; }
        public uint Permission { get; set; }
        public short Status { get; set; }
        public object StatusImage { get; set; }
        public DateTime Expires { get; set; }
        public string ExpiresDisplay { get; set; }
    }
}
