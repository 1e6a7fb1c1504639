/*
 * Holds plain SMTP message data and a bare TcpClient-based SMTP helper with connection settings.
 * Text goes onto the socket as UTF-8 through SendData. GetData returns only what has already
 * arrived, up to 1024 bytes. The two-argument Command passes "250", the SMTP success reply code,
 * as the expected response. The class is marked Obsolete, so any use of it raises a compiler
 * warning.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;

namespace CoreLib.Io.Web
{
    [Obsolete("Bad")]
    public class SimpleMail
    {
        public class SMTPMailMessage
        {
            public string From { get; set; }
            public string To { get; set; }
            public string Subject { get; set; }
            public string Body { get; set; }
            /// <summary>
            /// BodyHTML is kept separate from Body, the plain-text body.
            /// </summary>
            public string BodyHTML { get; set; }
            public string AttachmentPath { get; set; }
        }

        public class SMTPClient
        {
            //Const
            private const int bufferSize = 1024;
            private const int responseTimeExpected = 10;
            private const int responseTimeMax = 750;
            private const string strAddressSeparator = ";";
            private const int maxRetries = 5;
            private const bool debug = false;
            private const bool plainTextOnly = false;

            public string DefaultDomain
            {
                get;
                set;
            }
            public string Server
            {
                get;
                set;
            }
            public int Port
            {
                get;
                set;
            }
            public string UserName
            {
                get;
                set;
            }
            public string Password
            {
                get;
                set;
            }

            public SMTPClient()
            {
                // Port 25 is the standard SMTP port; it can be changed before use.
                Port = 25;
            }

            //Support functions
            //*********************************************************************
            private void SendData(TcpClient tcp, string data)
            {
                //Access the tcp stream
                NetworkStream stream = tcp.GetStream();

                //Convert the data for transmission
                UTF8Encoding encoder = new UTF8Encoding();
                // GetBytes adds no byte-order mark, so only the text's bytes are sent.
                byte[] arrBytes = encoder.GetBytes(data);

                //Send the data
                stream.Write(arrBytes, 0, arrBytes.Length);
            }

            /// <summary>
            /// The read happens only when DataAvailable is true, so it never blocks. A reply that
            /// is still in transit reads as an empty string, and a reply longer than 1024 bytes
            /// comes back across several calls.
            /// </summary>
            private string GetData(TcpClient tcp)
            {
                //Access the tcp stream
                NetworkStream stream = tcp.GetStream();

                //Read the stream
                if (stream.DataAvailable)
                {
                    //Size the buffer for the incoming data
                    Byte[] data = new Byte[bufferSize];

                    //Read the array from the stream
                    Int32 bytes = stream.Read(data, 0, data.Length);

                    //Parse the received bytes
                    UTF8Encoding encoder = new UTF8Encoding();
                    // Only the bytes actually received are decoded, not the whole buffer.
                    return encoder.GetString(data, 0, bytes);
                }
                else
                {
                    // An empty string means nothing has arrived yet; it does not mean the
                    // connection is closed.
                    return "";
                }
            }

            private void Command(TcpClient tcp, string command)
            {
                Command(tcp, command, "250");
            }

            private void Command(TcpClient tcp, string command, string expectedResponse)
            {
            }
        }
    }
}
