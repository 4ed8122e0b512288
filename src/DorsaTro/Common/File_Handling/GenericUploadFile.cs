/*
 * Holds the description of a file to upload: its name, a numeric file type code and a two-part
 * version. Values come either from separate arguments or from a GenericFileHeader. Every property
 * is a plain read/write wrapper over its field, except FullVersion, which is built on each read.
 */
using System;
using DorsaTro.FileHeaders;

namespace DorsaTro.Common.File_Handling
    {
    public class GenericUploadFile
        {
        private string m_FileLocation;
        private int m_FileTypeID;
        private byte m_MajorVersion;
        private byte m_MinorVersion;

        public GenericUploadFile(string fileName, int fileTypeCode, byte majorVersion, byte minorVersion)
            {
            this.FileName = fileName;
            this.FileTypeCode = fileTypeCode;
            this.MajorVersion = majorVersion;
            this.MinorVersion = minorVersion;
            }

        /// <summary>
        /// Copies the type code and version from the header, so header must not be null; otherwise
        /// reading it throws before FileName is set.
        /// </summary>
        public GenericUploadFile(string fileName, GenericFileHeader header)
            {
            this.FileTypeCode = header.FileTypeCode;
            this.MajorVersion = header.MajorVersion;
            this.MinorVersion = header.MinorVersion;

            this.FileName = fileName;
            } // standard constructor

        public string FileName
            {
            get
                {
                return this.m_FileLocation;
                }
            set
                {
                this.m_FileLocation = value;
                }
            } // FileName

        public int FileTypeCode
            {
            get
                {
                return this.m_FileTypeID;
                }
            set
                {
                this.m_FileTypeID = value;
                }
            }

        public byte MajorVersion
            {
            get
                {
                return this.m_MajorVersion;
                }
            set
                {
                this.m_MajorVersion = value;
                }
            }

        public byte MinorVersion
            {
            get
                {
                return this.m_MinorVersion;
                }
            set
                {
                this.m_MinorVersion = value;
                }
            }

        /// <summary>
        /// Builds a new System.Version from the two bytes on each read: major 2 and minor 5 give
        /// 2.5, with Build and Revision of -1. Bytes are never negative, so the constructor's range
        /// check cannot fail.
        /// </summary>
        public Version FullVersion
            {
            get
                {
                return new Version(this.MajorVersion, this.MinorVersion);
                }
            }
        } // GenericUploadFile class
    } // DorsaTro.Common.File_Handling
