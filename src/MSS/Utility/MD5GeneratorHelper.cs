/*
 * Builds a Guid fingerprint from a sequence of values. Each Add call appends the value's binary
 * form to an in-memory buffer, and GetMD5 hashes everything buffered so far. The call order
 * changes the result, and GetMD5 leaves the buffer intact, so later Adds extend the same input.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.IO;

namespace MSS.Utility
{
    class MD5GeneratorHelper : IDisposable
    {
        MemoryStream memoryStream;
        BinaryWriter binaryWriter;

        public MD5GeneratorHelper()
        {
            this.memoryStream = new System.IO.MemoryStream();
            this.binaryWriter = new BinaryWriter(this.memoryStream);
        }

        public void Dispose()
        {
            this.memoryStream.Close();
            this.binaryWriter.Close();
        }

        public Guid GetMD5()
        {
            MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();

            byte[] md5 = md5Provider.ComputeHash(this.memoryStream.ToArray());
            md5Provider.Clear();   
            
            // MD5 yields exactly 16 bytes, the length the Guid(byte[]) constructor requires.
            return new Guid(md5);
        }


        public void Add(byte[] value)
        {
            this.binaryWriter.Write(value);
        }

        public void Add(string value)
        {
            // BinaryWriter writes a length prefix before the string, so "ab" then "c" hashes
            // differently from "a" then "bc".
            this.binaryWriter.Write(value);
        }

        public void Add(Guid value)
        {
            this.binaryWriter.Write(value.ToByteArray());
        }

        public void Add(int value)
        {
            this.binaryWriter.Write(value);
        }

        public void Add(float value)
        {
            this.binaryWriter.Write(value);
        }

        public void Add(long value)
        {
            this.binaryWriter.Write(value);
        }

        public void Add(System.IO.Stream value)
        {
            const int BUFFER_SIZE = 1024;

            byte[] buffer = new byte[1024];
            long valueStreamPosition = value.Position;

            // Rewinds so the whole stream is hashed whatever its current position; this requires a
            // seekable stream, and the caller's position is put back afterwards.
            value.Position = 0;

            int count;
            while ((count = value.Read(buffer, 0, BUFFER_SIZE)) != 0)
            {
                this.binaryWriter.Write(buffer, 0, count);
            }

            value.Position = valueStreamPosition;
        }
    }
}
