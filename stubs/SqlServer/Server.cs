// Stand-in for SQL Server, not the server: a loopback endpoint speaking just enough of the TDS protocol
// for System.Data.SqlClient (pre-login without encryption, login, SQL batches, sp_executesql with string
// parameters) and handing every statement to one in-memory SQLite database. Every column comes back as text.
// Start: dotnet run --project stubs/SqlServer -- PORT
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

public static class Server
{
    private static readonly SqliteConnection database = new SqliteConnection("Data Source=:memory:");
    // Latin1_General_CI_AS
    private static readonly byte[] collation = { 9, 4, 0xD0, 0, 0x34 };

    public static void Main(string[] args)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Serve(listener);
    }

    public static void Serve(TcpListener listener)
    {
        database.Open();
        while (true)
        {
            NetworkStream stream = listener.AcceptTcpClient().GetStream();
            new Thread(() => Session(stream)) { IsBackground = true }.Start();
        }
    }

    private static void Session(NetworkStream stream)
    {
        try
        {
            while (true)
            {
                MemoryStream request = new MemoryStream();
                byte[] header = new byte[8];
                do
                {
                    stream.ReadExactly(header);
                    byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                    stream.ReadExactly(body);
                    request.Write(body);
                } while ((header[1] & 1) == 0);

                BinaryWriter reply = new BinaryWriter(new MemoryStream());
                // Every login is acknowledged without its name or password ever being read,
                // whereas SQL Server checks them and rejects a login it cannot authenticate.
                if (header[0] == 0x12)
                    // Pre-login: version 15.0, encryption not supported.
                    reply.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 15, 0, 0, 0, 0, 0, 2 });
                else if (header[0] == 0x10)
                {
                    // Collation change, then the login acknowledgement for TDS 7.4.
                    reply.Write(new byte[] { 0xE3, 8, 0, 7, 5 });
                    reply.Write(collation);
                    reply.Write(new byte[] { 0, 0xAD, 20, 0, 1, 0x74, 0, 0, 4, 5 });
                    reply.Write(Encoding.Unicode.GetBytes("Stand"));
                    reply.Write(new byte[] { 15, 0, 0, 0 });
                    Done(reply, 0, 0, 0);
                }
                else
                    Execute(reply, header[0] == 3, request.ToArray());
                byte[] data = ((MemoryStream)reply.BaseStream).ToArray();
                for (int offset = 0; offset < data.Length; offset += 4088)
                {
                    int length = Math.Min(4088, data.Length - offset);
                    stream.Write(new byte[] { 4, (byte)(offset + length == data.Length ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, 1, 0 });
                    stream.Write(data, offset, length);
                }
            }
        }
        catch (IOException)
        {
        }
    }

    private static void Execute(BinaryWriter reply, bool rpc, byte[] request)
    {
        BinaryReader reader = new BinaryReader(new MemoryStream(request), Encoding.Unicode);
        int headersLength = reader.ReadInt32();
        // Statements run as SQLite SQL, so T-SQL that SQLite does not accept fails here even where
        // SQL Server would run it.
        SqliteCommand command = database.CreateCommand();
        if (!rpc)
            command.CommandText = Encoding.Unicode.GetString(request, headersLength, request.Length - headersLength);
        else
            // sp_executesql by id and option flags; then the statement, its declarations and the values.
            reader.BaseStream.Position = headersLength + 6;
        for (int i = 0; rpc && reader.BaseStream.Position < request.Length; i++)
        {
            string name = new string(reader.ReadChars(reader.ReadByte()));
            reader.ReadBytes(9);
            int length = reader.ReadUInt16();
            string value = length == 0xFFFF ? null : Encoding.Unicode.GetString(reader.ReadBytes(length));
            if (i == 0)
                command.CommandText = value;
            else if (i > 1)
                command.Parameters.AddWithValue(name, (object)value ?? DBNull.Value);
        }
        lock (database)
        {
            try
            {
                using SqliteDataReader rows = command.ExecuteReader();
                do
                {
                    if (rows.FieldCount == 0)
                        continue;
                    reply.Write((byte)0x81);
                    reply.Write((short)rows.FieldCount);
                    for (int i = 0; i < rows.FieldCount; i++)
                    {
                        // User type, nullable, nvarchar(4000) with the collation, name.
                        reply.Write(new byte[] { 0, 0, 0, 0, 1, 0, 0xE7, 0x40, 0x1F });
                        reply.Write(collation);
                        reply.Write((byte)rows.GetName(i).Length);
                        reply.Write(Encoding.Unicode.GetBytes(rows.GetName(i)));
                    }
                    int count = 0;
                    for (; rows.Read(); count++)
                    {
                        reply.Write((byte)0xD1);
                        for (int i = 0; i < rows.FieldCount; i++)
                        {
                            if (rows.IsDBNull(i))
                            {
                                reply.Write((ushort)0xFFFF);
                                continue;
                            }
                            byte[] value = Encoding.Unicode.GetBytes(rows.GetString(i));
                            reply.Write((ushort)value.Length);
                            reply.Write(value);
                        }
                    }
                    Done(reply, 0x11, 0xC1, count);
                } while (rows.NextResult());
                Done(reply, rows.RecordsAffected < 0 ? 0 : 0x10, 0, rows.RecordsAffected);
            }
            catch (SqliteException e)
            {
                // Error token: number, state, class 16, message, no server or procedure name, line 1.
                reply.Write((byte)0xAA);
                reply.Write((short)(14 + 2 * e.Message.Length));
                // The error number sent is SQLite's error code rather than a SQL Server error
                // number, and the class is always 16 whatever the failure.
                reply.Write(e.SqliteErrorCode);
                reply.Write(new byte[] { 1, 16 });
                reply.Write((short)e.Message.Length);
                reply.Write(Encoding.Unicode.GetBytes(e.Message));
                reply.Write(new byte[] { 0, 0, 1, 0, 0, 0 });
                Done(reply, 2, 0, 0);
            }
        }
    }

    private static void Done(BinaryWriter reply, int status, int command, long count)
    {
        reply.Write((byte)0xFD);
        reply.Write((short)status);
        reply.Write((short)command);
        reply.Write(count);
    }
}
