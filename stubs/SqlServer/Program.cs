// Stand-in for SQL Server, which can't be had here: speaks just the TDS that the page's System.Data.SqlClient
// sends (prelogin without encryption, login, SQL batch, RPC of a named procedure or of sp_executesql) and hands
// each call to MariaDB through MySqlConnector. Settings: TDS_PORT (1433) and MARIADB (its connection string).
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MySqlConnector;

// Accepts connections on the loopback address only and serves each one on its own task, running
// each call on MariaDB.
var port = int.Parse(Environment.GetEnvironmentVariable("TDS_PORT") ?? "1433");
var mariadb = Environment.GetEnvironmentVariable("MARIADB") ?? "Server=127.0.0.1;User ID=lims;Password=lims;Database=lims";
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}");
while (true)
{
    var client = listener.AcceptTcpClient();
    _ = Task.Run(() => { using (client) new Session(client.GetStream(), mariadb).Run(); });
}

class Session(Stream stream, string mariadb)
{
    static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34];
    readonly MemoryStream reply = new();
    MySqlConnection? db;

    public void Run()
    {
        try
        {
            while (Read(out var type) is { } message)
            {
                var r = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
                if (type == 0x12) Prelogin();
                else if (type == 0x10) Login();
                else if (type == 0x01) Batch(r);
                else if (type == 0x03) Rpc(r);
                else continue;
                Send();
            }
        }
        catch (IOException) { }
        finally { db?.Dispose(); }
    }

    byte[]? Read(out byte type)
    {
        var message = new MemoryStream();
        var header = new byte[8];
        type = 0;
        do
        {
            if (!Fill(header)) return null;
            type = header[0];
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            if (!Fill(body)) return null;
            message.Write(body);
        } while ((header[1] & 1) == 0);
        return message.ToArray();
    }

    bool Fill(byte[] buffer)
    {
        for (int n = 0, got; n < buffer.Length; n += got)
            if ((got = stream.Read(buffer, n, buffer.Length - n)) == 0) return false;
        return true;
    }

    void Send()
    {
        var data = reply.ToArray();
        reply.SetLength(0);
        int at = 0;
        byte packet = 1;
        do
        {
            int n = Math.Min(4088, data.Length - at);
            stream.Write([0x04, (byte)(at + n == data.Length ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, packet++, 0]);
            stream.Write(data, at, n);
            at += n;
        } while (at < data.Length);
    }

    void Prelogin() => reply.Write([0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 11, 0, 0, 0, 0, 0, 0x02]);

    void Login()
    {
        // The credentials in the login message are never read, so any login succeeds, unlike SQL
        // Server, which checks them.
        db = new MySqlConnection(mariadb);
        db.Open();
        var ack = new MemoryStream();
        ack.Write([0x01, 0x74, 0x00, 0x00, 0x04]);
        BVarChar(ack, "Microsoft SQL Server");
        ack.Write([11, 0, 0, 0]);
        Token(0xAD, ack.ToArray());
        Token(0xE3, [0x07, 5, .. Collation, 0]);
        Done(0xFD, 0, 0);
    }

    void Token(byte token, byte[] data)
    {
        reply.WriteByte(token);
        reply.Write(BitConverter.GetBytes((ushort)data.Length));
        reply.Write(data);
    }

    static void BVarChar(Stream s, string text)
    {
        s.WriteByte((byte)text.Length);
        s.Write(Encoding.Unicode.GetBytes(text));
    }

    void Done(byte token, ushort status, long rows)
    {
        reply.WriteByte(token);
        reply.Write(BitConverter.GetBytes(status));
        reply.Write([0xC1, 0]);
        reply.Write(BitConverter.GetBytes(rows));
    }

    static void SkipHeaders(BinaryReader r) => r.BaseStream.Position = r.ReadUInt32();

    void Batch(BinaryReader r)
    {
        SkipHeaders(r);
        Execute(new MySqlCommand(new string(r.ReadChars((int)(r.BaseStream.Length - r.BaseStream.Position) / 2)), db), false);
    }

    void Rpc(BinaryReader r)
    {
        SkipHeaders(r);
        int length = r.ReadUInt16();
        var procedure = length == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "") : new string(r.ReadChars(length));
        r.ReadUInt16();
        var parameters = new List<MySqlParameter>();
        while (r.BaseStream.Position < r.BaseStream.Length)
        {
            var name = new string(r.ReadChars(r.ReadByte()));
            var output = (r.ReadByte() & 1) == 1;
            parameters.Add(new MySqlParameter(name, ReadValue(r)) { Direction = output ? ParameterDirection.InputOutput : ParameterDirection.Input });
        }
        var command = new MySqlCommand(procedure, db) { CommandType = CommandType.StoredProcedure };
        if (procedure == "sp_executesql")
        {
            command = new MySqlCommand((string)parameters[0].Value!, db);
            parameters.RemoveRange(0, 2);
        }
        command.Parameters.AddRange(parameters.ToArray());
        Execute(command, true);
    }

    static object ReadValue(BinaryReader r)
    {
        switch (r.ReadByte())
        {
            case 0x26:
                r.ReadByte();
                return r.ReadByte() switch { 1 => r.ReadByte(), 2 => r.ReadInt16(), 4 => r.ReadInt32(), 8 => r.ReadInt64(), _ => DBNull.Value };
            case 0x6F:
                r.ReadByte();
                if (r.ReadByte() == 0) return DBNull.Value;
                return new DateTime(1900, 1, 1).AddDays(r.ReadInt32()).AddMilliseconds(r.ReadUInt32() * 10 / 3.0);
            case 0xE7:
                r.ReadBytes(7);
                int length = r.ReadUInt16();
                return length == 0xFFFF ? DBNull.Value : Encoding.Unicode.GetString(r.ReadBytes(length));
            default:
                throw new NotSupportedException("TDS type not handled by the stand-in");
        }
    }

    void Execute(MySqlCommand command, bool rpc)
    {
        byte more = rpc ? (byte)0xFF : (byte)0xFD, last = rpc ? (byte)0xFE : (byte)0xFD;
        try
        {
            using (var reader = command.ExecuteReader())
                do
                {
                    if (reader.FieldCount == 0) continue;
                    reply.WriteByte(0x81);
                    reply.Write(BitConverter.GetBytes((ushort)reader.FieldCount));
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        reply.Write([0, 0, 0, 0, 1, 0]);
                        NVarCharType();
                        BVarChar(reply, reader.GetName(i));
                    }
                    long rows = 0;
                    for (; reader.Read(); rows++)
                    {
                        reply.WriteByte(0xD1);
                        for (int i = 0; i < reader.FieldCount; i++) NVarChar(reader.GetValue(i));
                    }
                    Done(more, 0x11, rows);
                } while (reader.NextResult());
            ushort ordinal = 0;
            foreach (MySqlParameter p in command.Parameters)
                if (p.Direction != ParameterDirection.Input)
                {
                    reply.WriteByte(0xAC);
                    reply.Write(BitConverter.GetBytes(ordinal++));
                    BVarChar(reply, p.ParameterName.StartsWith('@') ? p.ParameterName : "@" + p.ParameterName);
                    reply.Write([1, 0, 0, 0, 0, 0, 0]);
                    NVarCharType();
                    NVarChar(p.Value);
                }
            Done(last, 0, 0);
        }
        catch (MySqlException e)
        {
            var error = new MemoryStream();
            // Every MariaDB error is reported with one fixed error number and severity, while SQL
            // Server gives each error its own number.
            error.Write(BitConverter.GetBytes(50000));
            error.Write([1, 16]);
            error.Write(BitConverter.GetBytes((ushort)e.Message.Length));
            error.Write(Encoding.Unicode.GetBytes(e.Message));
            BVarChar(error, "");
            BVarChar(error, "");
            error.Write(BitConverter.GetBytes(1));
            Token(0xAA, error.ToArray());
            Done(last, 2, 0);
        }
    }

    void NVarCharType()
    {
        reply.Write([0xE7, 0x40, 0x1F]);
        reply.Write(Collation);
    }

    void NVarChar(object? value)
    {
        if (value is null or DBNull) { reply.Write([0xFF, 0xFF]); return; }
        // Every column and output value is sent as nvarchar text in invariant culture, whereas SQL
        // Server sends each column in its own type.
        var bytes = Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)!);
        reply.Write(BitConverter.GetBytes((ushort)bytes.Length));
        reply.Write(bytes);
    }
}
