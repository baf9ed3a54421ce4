// Stand-in for UnityEngine.WWWForm (url-encoded or multipart bodies) and UnityWebRequest's URL escaping.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<string> m_Names = new List<string>();
        private readonly List<byte[]> m_Values = new List<byte[]>();
        private readonly List<string> m_FileNames = new List<string>();
        private readonly List<string> m_Types = new List<string>();
        private readonly string m_Boundary = "----Boundary" + Guid.NewGuid().ToString("N");
        private bool m_ContainsFiles;

        public void AddField(string fieldName, string value)
        {
            m_Names.Add(fieldName);
            // A null value is stored as an empty string here, whereas Unity's WWWForm throws when
            // it encodes a null string.
            m_Values.Add(Encoding.UTF8.GetBytes(value ?? string.Empty));
            m_FileNames.Add(null);
            m_Types.Add("text/plain; charset=\"utf-8\"");
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_ContainsFiles = true;
            m_Names.Add(fieldName);
            m_Values.Add(contents ?? new byte[0]);
            m_FileNames.Add(fileName ?? fieldName + ".dat");
            m_Types.Add(mimeType ?? "application/octet-stream");
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = m_ContainsFiles ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
                return h;
            }
        }

        // url-encoded fields, or a multipart body when binary data was added.
        public byte[] data
        {
            get
            {
                MemoryStream body = new MemoryStream();
                if (!m_ContainsFiles)
                {
                    for (int i = 0; i < m_Names.Count; i++)
                    {
                        // Uri.EscapeDataString writes a space as %20, whereas Unity's url-encoded
                        // form body writes it as '+'.
                        string pair = (i > 0 ? "&" : "") + Uri.EscapeDataString(m_Names[i]) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(m_Values[i]));
                        byte[] bytes = Encoding.UTF8.GetBytes(pair);
                        body.Write(bytes, 0, bytes.Length);
                    }
                    return body.ToArray();
                }
                for (int i = 0; i < m_Names.Count; i++)
                {
                    StringBuilder head = new StringBuilder();
                    head.Append("--").Append(m_Boundary).Append("\r\n");
                    head.Append("Content-Type: ").Append(m_Types[i]).Append("\r\n");
                    head.Append("Content-disposition: form-data; name=\"").Append(m_Names[i]).Append('"');
                    if (m_FileNames[i] != null)
                    {
                        head.Append("; filename=\"").Append(m_FileNames[i]).Append('"');
                    }
                    head.Append("\r\n\r\n");
                    Write(body, head.ToString());
                    body.Write(m_Values[i], 0, m_Values[i].Length);
                    Write(body, "\r\n");
                }
                Write(body, "--" + m_Boundary + "--\r\n");
                return body.ToArray();
            }
        }

        private static void Write(Stream s, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            s.Write(bytes, 0, bytes.Length);
        }
    }
}

namespace UnityEngine.Networking
{
    public static class UnityWebRequest
    {
        public static string UnEscapeURL(string s)
        {
            return s == null ? null : System.Web.HttpUtility.UrlDecode(s, Encoding.UTF8);
        }
    }
}
