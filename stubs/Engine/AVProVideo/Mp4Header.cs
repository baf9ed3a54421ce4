// Stand-in for the AVPro decoder's metadata read: the duration (mvhd) and the frame size (tkhd) of an MP4 file.
using System.Text;

namespace RenderHeads.Media.AVProVideo
{
    internal sealed class Mp4Header
    {
        public long DurationMs = -1;
        public int Width;
        public int Height;

        // Walks the boxes, descending into moov and trak; returns null when no mvhd box is found.
        public static Mp4Header Read(byte[] data)
        {
            Mp4Header header = new Mp4Header();
            header.ReadBoxes(data, 0, data.Length);
            return header.DurationMs < 0 ? null : header;
        }

        private void ReadBoxes(byte[] data, long start, long end)
        {
            long offset = start;
            while (offset + 8 <= end)
            {
                long size = ReadUInt(data, offset, 4);
                string type = Encoding.ASCII.GetString(data, (int)offset + 4, 4);
                int headerSize = 8;
                if (size == 1 && offset + 16 <= end)
                {
                    size = ReadUInt(data, offset + 8, 8);
                    headerSize = 16;
                }
                else if (size == 0)
                {
                    size = end - offset;
                }
                if (size < headerSize || offset + size > end)
                {
                    return;
                }
                long body = offset + headerSize;
                if (type == "moov" || type == "trak")
                {
                    ReadBoxes(data, body, offset + size);
                }
                else if (type == "mvhd")
                {
                    bool wide = data[body] == 1;
                    long timescale = ReadUInt(data, body + (wide ? 20 : 12), 4);
                    long duration = ReadUInt(data, body + (wide ? 24 : 16), wide ? 8 : 4);
                    DurationMs = timescale > 0 ? duration * 1000 / timescale : 0;
                }
                else if (type == "tkhd" && Width == 0)
                {
                    // Width and height are the box's last 8 bytes, 16.16 fixed point.
                    Width = (int)(ReadUInt(data, offset + size - 8, 4) >> 16);
                    Height = (int)(ReadUInt(data, offset + size - 4, 4) >> 16);
                }
                offset += size;
            }
        }

        private static long ReadUInt(byte[] data, long offset, int count)
        {
            long value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | data[offset + i];
            }
            return value;
        }
    }
}
