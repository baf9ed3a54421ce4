// Stand-in for the app's web server: the files it makes (placeholder PNG, MP4 with an mvhd duration, silent WAV) and the speech-scoring service.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.Json;

namespace MelneraServer
{
    public static class Media
    {
        // A light grey 8 x 8 PNG (rows of filter byte 0 and RGB pixels).
        public static byte[] Png()
        {
            const int size = 8;
            byte[] raw = new byte[size * (size * 3 + 1)];
            for (int i = 0; i < raw.Length; i++)
            {
                raw[i] = i % (size * 3 + 1) == 0 ? (byte)0 : (byte)0xC0;
            }
            MemoryStream idat = new MemoryStream();
            using (ZLibStream z = new ZLibStream(idat, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] ihdr = new byte[13];
            WriteBE(ihdr, 0, size);
            WriteBE(ihdr, 4, size);
            ihdr[8] = 8;
            ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", idat.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // ftyp + moov holding only an mvhd box: timescale 1000, duration in ms.
        public static byte[] Mp4(int seconds)
        {
            // Unlike a real MP4, the file has no track boxes, so it carries no picture or sound.
            // Only the duration in the movie header can be read from it.
            byte[] b = new byte[24 + 8 + 108];
            WriteBE(b, 0, 24);
            Encoding.ASCII.GetBytes("ftypisom").CopyTo(b, 4);
            WriteBE(b, 12, 0x200);
            Encoding.ASCII.GetBytes("isommp41").CopyTo(b, 16);
            WriteBE(b, 24, 8 + 108);
            Encoding.ASCII.GetBytes("moov").CopyTo(b, 28);
            int m = 32;
            WriteBE(b, m, 108);
            Encoding.ASCII.GetBytes("mvhd").CopyTo(b, m + 4);
            WriteBE(b, m + 20, 1000);
            WriteBE(b, m + 24, seconds * 1000);
            WriteBE(b, m + 28, 0x10000);
            b[m + 32] = 1;
            int[] matrix = { 0x10000, 0, 0, 0, 0x10000, 0, 0, 0, 0x40000000 };
            for (int i = 0; i < 9; i++)
            {
                WriteBE(b, m + 44 + i * 4, matrix[i]);
            }
            WriteBE(b, m + 104, 2);
            return b;
        }

        // Half a second of silence, 16 kHz mono PCM16.
        public static byte[] SilentWav()
        {
            byte[] b = new byte[44 + 16000];
            Encoding.ASCII.GetBytes("RIFF").CopyTo(b, 0);
            BitConverter.GetBytes(b.Length - 8).CopyTo(b, 4);
            Encoding.ASCII.GetBytes("WAVEfmt ").CopyTo(b, 8);
            BitConverter.GetBytes(16).CopyTo(b, 16);
            BitConverter.GetBytes((short)1).CopyTo(b, 20);
            BitConverter.GetBytes((short)1).CopyTo(b, 22);
            BitConverter.GetBytes(16000).CopyTo(b, 24);
            BitConverter.GetBytes(32000).CopyTo(b, 28);
            BitConverter.GetBytes((short)2).CopyTo(b, 32);
            BitConverter.GetBytes((short)16).CopyTo(b, 34);
            Encoding.ASCII.GetBytes("data").CopyTo(b, 36);
            BitConverter.GetBytes(16000).CopyTo(b, 40);
            return b;
        }

        // Scores PCM16 mono audio (or a WAV file): silence 0, else growing with voiced time and loudness, capped at 100.
        public static object Score(string audioBase64, string text, string paramBase64, int sid)
        {
            string category = "read_sentence";
            byte[] pcm;
            try
            {
                using (JsonDocument p = JsonDocument.Parse(Convert.FromBase64String(paramBase64 ?? "")))
                {
                    if (p.RootElement.TryGetProperty("category", out JsonElement c))
                    {
                        category = c.GetString();
                    }
                }
                pcm = Convert.FromBase64String(audioBase64 ?? "");
            }
            catch (Exception e) when (e is FormatException || e is JsonException)
            {
                return new { code = "10106", desc = "invalid parameter", sid = "ise" + sid, data = (object)null };
            }
            int start = 0, rate = 16000;
            if (pcm.Length > 44 && Encoding.ASCII.GetString(pcm, 0, 4) == "RIFF")
            {
                rate = BitConverter.ToInt32(pcm, 24);
                start = 12;
                while (start + 8 <= pcm.Length && Encoding.ASCII.GetString(pcm, start, 4) != "data")
                {
                    start += 8 + Math.Max(0, BitConverter.ToInt32(pcm, start + 4));
                }
                start += 8;
            }
            int voiced = 0;
            double sum = 0;
            for (int i = start; i + 1 < pcm.Length; i += 2)
            {
                int s = BitConverter.ToInt16(pcm, i);
                if (Math.Abs(s) > 500)
                {
                    voiced++;
                    sum += (double)s * s;
                }
            }
            double rms = voiced == 0 ? 0 : Math.Sqrt(sum / voiced);
            // Unlike a pronunciation-scoring service, this never compares the audio with the text;
            // only loudness and voiced length count. For example, one second at 16 kHz with every
            // sample at amplitude 1000 gives voiced = 16000. That scores 16000 * 40 / 16000 + 1000
            // / 200 = 40 + 5 = 45.
            double score = Math.Round(Math.Min(100, voiced * 40.0 / rate + rms / 200), 1);
            string content = (text ?? "").Replace("[content]", "").Replace("[word]", "").Trim();
            string except = voiced == 0 ? "28673" : "0";
            int end = (pcm.Length - start) / 2 * 100 / rate;
            object paper;
            if (category == "read_word")
            {
                paper = new { read_word = new { lan = "en", type = "study", version = "stand-in", rec_paper = new { read_word = new { beg_pos = 0, end_pos = end, content, except_info = except, is_rejected = false, total_score = score } } } };
            }
            else
            {
                int words = content.Split(' ', StringSplitOptions.RemoveEmptyEntries).Length;
                paper = new { read_sentence = new { lan = "en", type = "study", version = "stand-in", rec_paper = new { read_chapter = new { beg_pos = 0, end_pos = end, content, except_info = except, is_rejected = false, word_count = words, total_score = score } } } };
            }
            return new { code = "0", desc = "success", sid = "ise" + sid, data = paper };
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteBE(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type).CopyTo(head, 4);
            s.Write(head);
            s.Write(data);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            byte[] tail = new byte[4];
            WriteBE(tail, 0, (int)~crc);
            s.Write(tail);
        }

        private static void WriteBE(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }
    }
}
