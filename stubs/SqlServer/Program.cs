// SQL Server stand-in: a small TDS server on 127.0.0.1 that hands each SQL batch to PostgreSQL.
//   mono SqlServer.exe [PORT]      (PORT defaults to 14330; PGPORT names PostgreSQL's, 5432)
// Only what DBInstaller's calls need: PRELOGIN is answered with encryption not supported, so the
// login comes in clear; LOGIN7's user, password and database become PostgreSQL's (master is
// PostgreSQL's postgres); a SQL batch runs as one command, answered with DONE, or with ERROR
// carrying PostgreSQL's message then DONE, so that the client raises SqlException.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Npgsql;

namespace SqlServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 14330;
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)).Start();
            }
        }

        private static void Serve(TcpClient client)
        {
            NpgsqlConnection connection = null;
            try
            {
                Stream stream = client.GetStream();
                int type;
                byte[] message;
                while ((message = Read(stream, out type)) != null)
                {
                    if (type == 0x12)
                    {
                        // PRELOGIN: VERSION, ENCRYPTION (2, not supported), INSTOPT, MARS.
                        Send(stream, new byte[] { 0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF,
                            15, 0, 0x07, 0xD0, 0, 0, 0x02, 0x00, 0x00 });
                    }
                    else if (type == 0x10)
                    {
                        string user = LoginString(message, 40, false);
                        string database = LoginString(message, 68, false);
                        NpgsqlConnectionStringBuilder pg = new NpgsqlConnectionStringBuilder();
                        pg.Host = "127.0.0.1";
                        pg.Port = int.Parse(Environment.GetEnvironmentVariable("PGPORT") ?? "5432");
                        pg.Username = user;
                        pg.Password = LoginString(message, 44, true);
                        pg.Database = database == "" || database == "master" ? "postgres" : database;
                        try
                        {
                            connection = new NpgsqlConnection(pg.ConnectionString);
                            connection.Open();
                        }
                        catch (Exception e)
                        {
                            Send(stream, Error(18456, 14, "Login failed for user '" + user + "'. " + e.Message), Done(0x02, 0));
                            return;
                        }
                        // ENVCHANGE database, LOGINACK (TDS 7.4), DONE.
                        Send(stream, Token(0xE3, new byte[] { 1 }, BVarChar(database), BVarChar("")),
                            Token(0xAD, new byte[] { 1, 0x74, 0, 0, 0x04 }, BVarChar("SQL Server stand-in"), new byte[] { 15, 0, 0x07, 0xD0 }),
                            Done(0, 0));
                    }
                    else if (type == 0x01)
                    {
                        // SQL batch: ALL_HEADERS, whose first four bytes give its length, then the text.
                        int headers = BitConverter.ToInt32(message, 0);
                        string sql = Encoding.Unicode.GetString(message, headers, message.Length - headers);
                        try
                        {
                            int rows = new NpgsqlCommand(sql, connection).ExecuteNonQuery();
                            Send(stream, rows < 0 ? Done(0, 0) : Done(0x10, rows));
                        }
                        catch (PostgresException e)
                        {
                            Send(stream, Error(50000, 16, e.MessageText), Done(0x02, 0));
                        }
                    }
                    else if (type == 0x06)
                    {
                        // ATTENTION: DONE with DONE_ATTN.
                        Send(stream, Done(0x20, 0));
                    }
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                if (connection != null)
                {
                    connection.Dispose();
                }
                client.Close();
            }
        }

        /// <summary>
        /// Reads the packets of one message up to the one marked end of message; null when the
        /// client has closed the connection.
        /// </summary>
        private static byte[] Read(Stream stream, out int type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadFully(stream, header))
                {
                    return null;
                }
                type = header[0];
                byte[] data = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFully(stream, data))
                {
                    return null;
                }
                message.Write(data, 0, data.Length);
            }
            while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sends the parts as one tabular result packet, marked end of message.
        /// </summary>
        private static void Send(Stream stream, params byte[][] parts)
        {
            MemoryStream packet = new MemoryStream();
            packet.Write(new byte[8], 0, 8);
            foreach (byte[] part in parts)
            {
                packet.Write(part, 0, part.Length);
            }
            byte[] data = packet.ToArray();
            data[0] = 0x04;
            data[1] = 0x01;
            data[2] = (byte)(data.Length >> 8);
            data[3] = (byte)data.Length;
            data[6] = 1;
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// A string of LOGIN7, whose offset and length in characters stand at at; a password's
        /// bytes are unscrambled (XOR 0xA5, then the two halves of the byte swapped back).
        /// </summary>
        private static string LoginString(byte[] login, int at, bool password)
        {
            int offset = BitConverter.ToUInt16(login, at);
            byte[] text = new byte[BitConverter.ToUInt16(login, at + 2) * 2];
            Array.Copy(login, offset, text, 0, text.Length);
            for (int i = 0; password && i < text.Length; i++)
            {
                int b = text[i] ^ 0xA5;
                text[i] = (byte)((b & 0x0F) << 4 | b >> 4);
            }
            return Encoding.Unicode.GetString(text);
        }

        /// <summary>
        /// A token with a two-byte length before its parts.
        /// </summary>
        private static byte[] Token(byte type, params byte[][] parts)
        {
            MemoryStream token = new MemoryStream();
            token.WriteByte(type);
            token.Write(new byte[2], 0, 2);
            foreach (byte[] part in parts)
            {
                token.Write(part, 0, part.Length);
            }
            byte[] data = token.ToArray();
            data[1] = (byte)(data.Length - 3);
            data[2] = (byte)(data.Length - 3 >> 8);
            return data;
        }

        private static byte[] BVarChar(string text)
        {
            byte[] data = new byte[1 + text.Length * 2];
            data[0] = (byte)text.Length;
            Encoding.Unicode.GetBytes(text, 0, text.Length, data, 1);
            return data;
        }

        private static byte[] Error(int number, byte severity, string text)
        {
            byte[] message = new byte[2 + text.Length * 2];
            BitConverter.GetBytes((ushort)text.Length).CopyTo(message, 0);
            Encoding.Unicode.GetBytes(text, 0, text.Length, message, 2);
            return Token(0xAA, BitConverter.GetBytes(number), new byte[] { 1, severity }, message,
                BVarChar("SQL Server stand-in"), BVarChar(""), BitConverter.GetBytes(1));
        }

        private static byte[] Done(int status, long rows)
        {
            byte[] done = new byte[13];
            done[0] = 0xFD;
            BitConverter.GetBytes((ushort)status).CopyTo(done, 1);
            BitConverter.GetBytes(rows).CopyTo(done, 5);
            return done;
        }
    }
}
