/*
 * Log entry pairing a file path with a byte buffer; Buffer returns the same array it was given,
 * not a copy.
 */
using System;
namespace BeltaVan
{
    sealed class LogItemBinary : LogItem
    {
        private string filePath;
        private byte[] buffer;

        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        public byte[] Buffer
        {
            get { return buffer; }
            set { buffer = value; }
        }
    }
}
