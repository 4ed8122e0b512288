/*
 * Compresses a stream in two stages and reverses them. ShrinkFile runs nrv2e, which replaces
 * back-to-back repeats of phrase table entries with one- or two-byte tokens and wraps all other
 * bytes in counted literal runs. It then runs nrv2b, which recodes that output as 4-bit nibbles
 * ranked by byte frequency. The result is framed with a length, a method number, a CRC and zero
 * padding. ExpandFile checks that frame and runs unnrv2b then nrv2d. Every stage shares the static
 * 1 MiB buffers and the static nibble cursor tops/topsm, so calls must not overlap.
 */
using System;
using System.IO;


using DorsaTro.Common.Utils;


namespace DorsaTro.Comms
{
    public class FileCompression
    {
        /// <summary>
        /// Phrase dictionary shared by nrv2e and nrv2d: tokens store only an index into it, so both
        /// sides need the same entries in the same order. Only indexes below 8 can use the one-byte
        /// token, and the two-byte token holds the index in 6 bits.
        /// </summary>
        static byte[][] phrase = new byte[][]
        {
            new byte[] { 32, 0 },
            new byte[] { 0, 1 },
            new byte[] { 0, 2 },
            new byte[] { 0, 3 },
            new byte[] { 0 },
            new byte[] { 32 },
            new byte[] { 255 },
            new byte[] { 1, 0 },
            // "Digital Input"
            new byte[] { 68, 0, 105, 0, 103, 0, 105, 0, 116, 0, 97, 0, 108, 0, 32, 0, 73, 0, 110, 0, 112, 0, 117, 0, 116, 0 },
            // "Flexible Sensor "
            new byte[] { 70, 0, 108, 0, 101, 0, 120, 0, 105, 0, 98, 0, 108, 0, 101, 0, 32, 0, 83, 0, 101, 0, 110, 0, 115, 0, 111, 0, 114, 0, 32, 0 },
            // "High"
            new byte[] { 72, 0, 105, 0, 103, 0, 104, 0 },
            // "Low"
            new byte[] { 76, 0, 111, 0, 119, 0 },
            // "Maintenance alarm"
            new byte[] { 77, 0, 97, 0, 105, 0, 110, 0, 116, 0, 101, 0, 110, 0, 97, 0, 110, 0, 99, 0, 101, 0, 32, 0, 97, 0, 108, 0, 97, 0, 114, 0, 109, 0 },
            // "2130 ID"
            new byte[] { 50, 0, 49, 0, 51, 0, 48, 0, 32, 0, 73, 0, 68, 0 }
        };
        // Buffers for input (uncompressed) file and compressed file respectively
        static byte[] bigin = new byte[1048576], bigout = new byte[1048576];
        // Temporary buffer
        static byte[] bigtemp = new byte[1048576];
        // Source buffer...
        byte[] srcbuffer;

        // ... and the destination buffer
        byte[] destbuffer;

        // The temp buffer will be here
        byte[] tempbuffer;

        // Here's what we do for the tree symbols
        const int nsym = 256;

        /// <summary>
        /// Row 0 holds a byte value and row 1 its count in the current input; nrv2b sorts the
        /// columns so that column 0 is the most frequent byte.
        /// </summary>
        static int[,] tree = new int[2, nsym];

        /// <summary>
        /// Byte position in the nibble buffer being written by addtree or read by gettree; nrv2b
        /// and unnrv2b reset it before use.
        /// </summary>
        static UInt32 tops = 0;

        /// <summary>
        /// True when the low nibble at tops is filled and the next nibble goes into the high half
        /// of the same byte.
        /// </summary>
        static bool topsm = false;

        /// <summary>
        /// Running totals of repeats encoded per phrase index (ritc) and over all phrases (nst),
        /// added to by nrv2e on every call.
        /// </summary>
        static int[] ritc = new int[100];
        static int nst = 0;

        /// <summary>
        /// Handles only method 1; any other nb returns 0 with destfs left empty. The frame is a
        /// UInt32 packed length, a UInt16 nb, the packed bytes and a UInt16 CRC, then zero padding,
        /// and the padded length is returned. Any exception, including a source longer than the 1
        /// MiB buffers, gives 0.
        /// </summary>
        public static int ShrinkFile(Stream srcfs, int nb, out Stream destfs)
        {
            int ret = 0;

            destfs = new MemoryStream();

            if (nb == 1)
            {
                try
                {
                    UInt32 o = 0;
                    int n = (int)srcfs.Length;
                    srcfs.Position = 0;
                    srcfs.Read(bigin, 0, n);
                    o = nrv2e(bigin, n, bigout);
                    if (o != 0)
                    {
                        o = nrv2b(bigout, o, bigtemp);
                    }
                    if (o != 0)
                    {
                        BinaryWriter bw = new BinaryWriter(destfs);
                        bw.Write(o);
                        bw.Write((UInt16)nb);
                        bw.Write(bigtemp, 0, (int)o);
                        // CRCMaker.CalculateCRC is given destfs after the header and packed data
                        // are written, and its result is placed after them, ahead of the padding.
                        UInt16 crc = CRCMaker.CalculateCRC(destfs);
                        bw.Write(crc);

                        int c;
                        int nsize = (int)destfs.Length;
                        // Pads to the next 128-byte multiple: a 300-byte frame gives bs = 128 - 44
                        // = 84 zeros, for 384 bytes in all. An exact multiple gives bs = 128,
                        // which the check skips.
                        int bs = 128 - nsize % 128;
                        if (bs < 128)
                            for (c = 0; c < bs; c++)
                                bw.Write((byte)0);
                        ret = (int)destfs.Length;
                    }
                }
                catch (Exception)
                {
                    ret = 0;
                }
            }

            return ret;
        }


        /// <summary>
        /// Reads the ShrinkFile frame up to the stored CRC and never reads the padding. The CRC
        /// that CRCMaker computes over srcfs at that point must equal the stored one, and the
        /// method must be 1. Otherwise, or on any exception, 0 is returned with destfs empty. On
        /// success it returns the restored length.
        /// </summary>
        public static int ExpandFile(Stream srcfs, int nb, out Stream destfs)
        {
            int ret = 0;
            destfs = new MemoryStream();
            if (nb == 1)
            {
                try
                {
                    BinaryReader br = new BinaryReader(srcfs);
                    srcfs.Position = 0;
                    UInt32 old = br.ReadUInt32();
                    UInt16 mver = br.ReadUInt16();
                    br.Read(bigin, 0, (int)old);
                    UInt16 scrc = CRCMaker.CalculateCRC(srcfs);
                    UInt16 rcrc = br.ReadUInt16();
                    if (scrc == rcrc && mver == 1)
                    {
                        UInt32 n = unnrv2b(bigin, old, bigtemp);
                        // nrv2d returns 0 when the stream does not end in its 255 marker, so bad
                        // data writes nothing and gives a 0 result.
                        n = nrv2d(bigtemp, n, bigout);
                        (new BinaryWriter(destfs)).Write(bigout, 0, (int)n);
                        ret = (int)destfs.Length;
                    }
                }
                catch (Exception)
                {
                    ret = 0;
                }
            }

            return ret;
        }

        /// <summary>
        /// Scans src once. pn and lph track the entry being matched and how many of its bytes
        /// match, ph counts completed back-to-back repeats, and phst marks where the repeats start.
        /// lit is where to resume if an attempt fails, ck is the next table index to try, and si is
        /// the first byte not yet written.
        /// </summary>
        static UInt32
        nrv2e(byte[] src, int src_len, byte[] dst)
        {
            int nphrase = phrase.Length;

            byte ch = 0;
            int ck = 0;
            int pn = 0;
            int lph = 0;
            int idx = 0;
            int ph = 0;
            int a = 0;
            int lit = 0;
            int phst = 0;
            int si = 0;
            UInt32 op = 0;
            bool done = false;
            bool wrmph = false;
            int littmp = 0;
            while (!done)
            {
                ch = src[a];
                // With no match under way, look for an entry whose first byte equals ch, starting
                // at ck so that entries already rejected at this position are skipped.
                if (lph == 0 && ph == 0)
                {
                    for (idx = ck; idx < nphrase; idx++)
                    {
                        if (ch == phrase[idx][0])
                            break;
                    }

                    if (idx < nphrase)
                    {
                        pn = idx;
                        lph = 1;
                        phst = a;
                        lit = a;
                    }
                    else
                        ck = 0;

                }
                else if (phrase[pn][lph] == ch)
                {
                    // The byte continues the entry. When ph > 0 and lph is 0, this also begins a
                    // further repeat.
                    lph++;
                }
                else
                {
                    // On a mismatch after at least one full repeat, the run is kept only if its
                    // bytes exceed its token size: 1 byte when ph <= 8 and pn < 8, else 2.
                    // Otherwise it is dropped, its bytes stay pending as literals, and scanning
                    // resumes at lit.
                    lph = 0;
                    if (ph > 0)
                    {
                        int len = ph * phrase[pn].Length;
                        if (ph <= 8 && pn < 8)
                            littmp = 1;
                        else
                            littmp = 2;
                        if (len > littmp)
                        {
                            wrmph = true;
                            a = lit - 1;
                        }
                        else
                        {
                            ph = 0;
                            ck = 0;
                            lph = 0;
                            a = lit - 1;
                        }
                    }
                    else
                    {
                        // A partial match failed, so the next table entry is tried from the same
                        // start byte: a backs up to lit - 1, and the a++ below returns it to lit.
                        // Once every entry has been tried, it steps past that byte with ck reset
                        // to 0.
                        ck++;
                        if (ck < nphrase)
                            a = lit - 1;
                        else
                        {
                            a = lit;
                            ck = 0;
                        }
                    }
                }

                // A full entry matched, so one repeat is counted and lit moves past it; a later
                // failure then backs up only to the end of the last complete repeat. ph is capped
                // at 256 because the long token stores ph - 1 in one byte.
                if (lph != 0 && lph == phrase[pn].Length)
                {
                    ph++;
                    if (ph == 256)
                        wrmph = true;
                    lph = 0;
                    lit = a + 1;
                }

                a++;
                if (a == src_len)
                {
                    wrmph = true;
                    done = true;
                }

                // Caps a pending literal run at 128 bytes, the most that its count byte a - si - 1
                // (at most 127) can express.
                if (ph == 0 && a - si >= 128)
                    wrmph = true;

                if (wrmph)
                {
                    wrmph = false;
                    ck = 0;
                    // Phrase flush: any literal bytes between si and phst go first, then the
                    // token, then si and a jump past all the repeats. Example: four repeats of a
                    // 2-byte entry at index 3 cost one byte, 128 + (3 << 3) + 3 = 155. Twenty
                    // repeats of entry 9 need the two bytes 201 and 19.
                    if (ph > 0)
                    {
                        if (si < phst)
                        {
                            dst[op++] = (byte)(phst - si - 1);
                            while (si < phst)
                                dst[op++] = src[si++];
                        }
                        if (ph <= 8 && pn < 8)
                        {
                            dst[op++] = (byte)(128 + ((ph - 1) << 3) + pn);
                        }
                        else
                        {
                            dst[op++] = (byte)(192 + pn);
                            dst[op++] = (byte)(ph - 1);
                        }
                        si = phst + (ph * phrase[pn].Length);
                        a = si; // skip over phrase
                        ritc[pn] += ph;
                        nst += ph;
                        // reset all phrase stuff
                        ph = 0;
                        lph = 0;
                    }
                    else
                    {
                        // Literal flush of a - si bytes. Setting lit to a keeps a later failed
                        // match from backing up over bytes already written.
                        dst[op++] = (byte)(a - si - 1);
                        while (si < a)
                            dst[op++] = src[si++];
                        lit = a;
                        lph = 0;
                    }
                }
            }

            // Writes whatever tail of src the loop left pending, then the 255 end marker that
            // nrv2d requires.
            if (si < src_len)
            {
                dst[op++] = (byte)(src_len - si - 1);
                while (si < src_len)
                    dst[op++] = src[si++];
            }
            dst[op++] = 255;
            return op;
        }

        /// <summary>
        /// Replays nrv2e tokens. A byte below 128 copies the next ch + 1 bytes. One with bit 6
        /// clear repeats entry ch &amp; 7 ((ch &gt;&gt; 3) &amp; 7) + 1 times, so 155 gives entry 3
        /// four times. One with bit 6 set repeats entry ch &amp; 63 the next byte + 1 times. The
        /// last byte is not parsed and must be 255, or 0 is returned.
        /// </summary>
        static UInt32
        nrv2d(byte[] src, long src_len, byte[] dst)
        {

            UInt32 op = 0;
            int pos = 0;
            byte ch = 0;
            int phl = 0;
            int phn = 0;
            int ph = 0;
            int phi = 0;
            while (pos < src_len - 1)
            {
                ch = src[pos++];
                if (ch > 127)
                {
                    if ((ch & 64) == 0)
                    {
                        phn = ch & 7;
                        phl = ((ch >> 3) & 7) + 1;
                    }
                    else
                    {
                        phn = ch & 63;
                        phl = src[pos++] + 1;
                    }
                    for (ph = 0; ph < phl; ph++)
                        for (phi = 0; phi < phrase[phn].Length; phi++)
                            dst[op++] = phrase[phn][phi];
                }
                else
                {
                    phl = (ch & 127) + 1;
                    for (ph = 0; ph < phl; ph++)
                        dst[op++] = src[pos++];
                }
            }

            if (src[pos] == 255)
                return op;
            else
                return 0;
        }

        /// <summary>
        /// Writes the 30 most frequent byte values as a header, then codes each input byte as
        /// nibbles. Rank c below 15 becomes c, and rank 15 to 29 becomes 15 then c - 15. Any other
        /// byte becomes 15, 15, its low nibble, then its high nibble. Example: rank 20 gives 15, 5,
        /// and an unranked 0xA7 gives 15, 15, 7, 10. Returns the packed length in bytes.
        /// </summary>
        static UInt32
            nrv2b(byte[] inp, UInt32 isize, byte[] outp)
        {
            UInt32 i;
            int c, w;
            int x, y = 0;
            byte t;

            tops = 0;
            topsm = false;

            // Initialize the symbol table
            for (i = 0; i < nsym; i++)
            {
                tree[0, i] = (int)i;
                tree[1, i] = 0;
            }

            // Get the frequency of occurence for each symbol in 'inp'
            for (i = 0; i < isize; i++)
                tree[1, (int)inp[i]]++;

            // Order symbols by descreasing frequency of occurance
            for (i = 0; i < nsym - 1; i++)
            {
                // Selection sort: the first column with the highest remaining count is swapped
                // into position i. The strict > keeps the lowest index among equal counts and
                // never picks a zero count.
                x = 0;
                for (c = (int)i; c < nsym; c++)
                {
                    if (tree[1, c] > x)
                    {
                        x = tree[1, c];
                        y = c;
                    }
                }

                if (y != i)
                {
                    w = tree[0, y];
                    x = tree[1, y];
                    tree[0, y] = tree[0, i];
                    tree[1, y] = tree[1, i];
                    tree[0, i] = w;
                    tree[1, i] = x;
                }

            }

            // Record the table for unpacking in the temp buffer
            for (i = 0; i < 30; i++)
                outp[(int)tops++] = (byte)tree[0, i];

            // Pack into the output buffer symbol by symbol.
            for (i = 0; i < isize; i++)
            {
                // Linear search of the 30 ranked entries; c ends at 30 when the byte is unranked
                // and must be written raw.
                t = inp[i];
                for (c = 0; c < 30; c++)
                    if (t == tree[0, c])
                        break;

                if (c < 15)
                    addtree(outp, (byte)c);
                else if (c < 30)
                {
                    addtree(outp, 15);
                    addtree(outp, (byte)(c - 15));
                }
                else
                {
                    addtree(outp, 15);
                    addtree(outp, 15);
                    addtree(outp, (byte)(t & 0x0f));
                    addtree(outp, (byte)(t >> 4));

                }
            }

            // Trailer
            if (topsm)
                addtree(outp, 15);

            // A half-filled last byte was completed with a 15 nibble. unnrv2b reads it, finds tops
            // at the end and emits nothing, so tops is the full byte count.
            return tops;
        }



        // Add onto the end of the out put buffer
        static void
            addtree(byte[] outp, byte tr)
        {
            // The low half fills first: that write assigns the whole byte, clearing old buffer
            // contents. The second write ORs into the high half and only then advances tops.
            if (topsm)
            {
                outp[(int)tops] |= (byte)((tr << 4) & 0xF0);
                tops++;
                topsm = false;
            }
            else
            {
                outp[(int)tops] = (byte)(tr & 0x0F);
                topsm = true;
            }
        }

        // Unpack a buffer packed by nrv2b
        static UInt32
            unnrv2b(byte[] temp, long isize, byte[] outp)
        {
            UInt32 i;
            int gl0, tmp0, tmp1;
            UInt32 outnsize = 0;
            byte[] sortsym = new byte[30];

            // Mirrors nrv2b: the first 30 bytes are the ranking table, and nibble reading starts
            // at tops = 30. Each tops < isize check before a continuation nibble stops at the end,
            // which is how the padding 15 is dropped. Returns the restored byte count.
            tops = 30;
            topsm = false;

            for (i = 0; i < 30; i++)
                sortsym[i] = temp[i];

            while (tops < isize)
            {
                gl0 = gettree(temp);
                if (gl0 < 15)
                {
                    outp[(int)outnsize++] = sortsym[gl0];
                }
                else if (tops < isize)
                {
                    gl0 = gettree(temp);
                    if (gl0 < 15)
                    {
                        outp[(int)outnsize++] = sortsym[gl0 + 15];
                    }
                    else if (tops < isize)
                    {
                        tmp0 = gettree(temp);
                        tmp1 = gettree(temp);
                        outp[(int)outnsize++] = (byte)(tmp0 + (tmp1 << 4));

                    }
                }
            }
            return outnsize;
        }

        // Read the next nibble from the buffer
        static int gettree(byte[] temp)
        {
            // Returns the low nibble first, then the high nibble of the same byte, and advances
            // tops only after the high one, matching the order addtree writes in.
            int ret = 0;
            if (topsm)
            {
                ret = ((temp[(int)tops] >> 4) & 0xf);
                tops++;
                topsm = false;
            }
            else
            {
                ret = temp[(int)tops] & 0x0F;
                topsm = true;
            }
            return ret;
        }


        /// <summary>
        /// Allocates three 1 MiB buffers for each instance.
        /// </summary>
        public FileCompression()
        {
            srcbuffer = new byte[1048576];
            destbuffer = new byte[1048576];
            tempbuffer = new byte[1048576];
        }
    }
}
