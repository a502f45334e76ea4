// SQL Server stand-in (not SQL Server): a small TDS server that lets the site's unchanged
// System.Data.SqlClient talk to PostgreSQL 15. It accepts any login and hands each statement to
// PostgreSQL through Npgsql, in the database that web.config's Initial Catalog names.
// Usage: dotnet run -- path/to/web.config   (it listens on 127.0.0.1 at the port named there)
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

var setting = Regex.Match(File.ReadAllText(args[0]), @"Data Source=[^,;""]+,(\d+);Initial Catalog=([^;""]+)");
int port = int.Parse(setting.Groups[1].Value);
string database = setting.Groups[2].Value;
var postgres = NpgsqlDataSource.Create($"Host=/var/run/postgresql;Database={database};Username={Environment.UserName}");
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}, PostgreSQL database {database}");
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => new TdsSession(client, postgres, database).Run());
}

class TdsSession(TcpClient client, NpgsqlDataSource postgres, string database)
{
    readonly Stream stream = client.GetStream();
    readonly MemoryStream reply = new();
    BinaryWriter w => field ??= new BinaryWriter(reply, Encoding.Unicode);

    public void Run()
    {
        using (client)
        {
            try
            {
                while (ReadMessage(out byte type, out byte[] data))
                {
                    reply.SetLength(0);
                    if (type == 0x12) Prelogin();
                    else if (type == 0x10) LoginAck();
                    else if (type == 0x01) Execute(Encoding.Unicode.GetString(data[AllHeaders(data)..]), [], false);
                    else if (type == 0x03) Rpc(data);
                    else Done(0xFD, 0x20, 0);
                    Send();
                }
            }
            catch (IOException) { }
        }
    }

    bool ReadMessage(out byte type, out byte[] data)
    {
        var message = new MemoryStream();
        var header = new byte[8];
        type = 0;
        do
        {
            if (!ReadExactly(header)) { data = null; return false; }
            type = header[0];
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            if (!ReadExactly(body)) { data = null; return false; }
            message.Write(body);
        } while ((header[1] & 0x01) == 0);
        data = message.ToArray();
        return true;
    }

    bool ReadExactly(byte[] buffer)
    {
        try { stream.ReadExactly(buffer); return true; }
        catch (EndOfStreamException) { return false; }
    }

    void Send()
    {
        var data = reply.ToArray();
        byte packetId = 1;
        for (int offset = 0; offset < data.Length || offset == 0; offset += 4088)
        {
            int length = Math.Min(4088, data.Length - offset);
            bool last = offset + length >= data.Length;
            stream.Write([0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0]);
            stream.Write(data, offset, length);
            if (last) break;
        }
        stream.Flush();
    }

    static int AllHeaders(byte[] data) => BitConverter.ToInt32(data, 0);

    void Prelogin()
    {
        // Option table: VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS; then their data.
        byte[][] options = [[15, 0, 0x07, 0xD0, 0, 0], [0x02], [0], [], [0]];
        int offset = options.Length * 5 + 1;
        for (int token = 0; token < options.Length; token++)
        {
            w.Write((byte)token);
            w.Write((byte)(offset >> 8)); w.Write((byte)offset);
            w.Write((byte)0); w.Write((byte)options[token].Length);
            offset += options[token].Length;
        }
        w.Write((byte)0xFF);
        foreach (var option in options) w.Write(option);
    }

    /// <summary>
    /// No login field is read, and any user name or password is acknowledged with the Initial
    /// Catalog as the database. SQL Server, by contrast, checks the credentials and answers a bad
    /// login with an error.
    /// </summary>
    void LoginAck()
    {
        EnvChange(1, BVarchar(database), BVarchar("master"));
        EnvChange(7, [5, 0x09, 0x04, 0xD0, 0x00, 0x34], [0]);
        EnvChange(4, BVarchar("4096"), BVarchar("4096"));
        var program = BVarchar("SQL Server stand-in");
        w.Write((byte)0xAD);
        w.Write((ushort)(1 + 4 + program.Length + 4));
        w.Write((byte)0x01);
        w.Write(new byte[] { 0x74, 0, 0, 0x04 });
        w.Write(program);
        w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
        Done(0xFD, 0, 0);
    }

    void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        w.Write((byte)0xE3);
        w.Write((ushort)(1 + newValue.Length + oldValue.Length));
        w.Write(type);
        w.Write(newValue);
        w.Write(oldValue);
    }

    static byte[] BVarchar(string s) => [(byte)s.Length, .. Encoding.Unicode.GetBytes(s)];

    void Done(byte token, ushort status, long count)
    {
        w.Write(token);
        w.Write(status);
        w.Write((ushort)0);
        w.Write(count);
    }

    // sp_executesql: the statement, its declarations, then the named parameters.
    void Rpc(byte[] data)
    {
        var r = new BinaryReader(new MemoryStream(data), Encoding.Unicode);
        r.BaseStream.Position = AllHeaders(data);
        // The procedure's name or id is read past and never checked, so every RPC runs its first
        // parameter as a statement, as sp_executesql would. SQL Server, by contrast, runs the
        // procedure that the RPC names.
        ushort nameLength = r.ReadUInt16();
        if (nameLength == 0xFFFF) r.ReadUInt16();
        else r.ReadBytes(nameLength * 2);
        r.ReadUInt16();
        var values = new List<(string Name, object Value)>();
        while (r.BaseStream.Position < data.Length)
        {
            string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
            r.ReadByte();
            values.Add((name, ReadValue(r)));
        }
        Execute((string)values[0].Value, values.Skip(2).ToList(), true);
        w.Write((byte)0x79);
        w.Write(0);
        Done(0xFE, 0, 0);
    }

    static object ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        if (type == 0xE7)
        {
            r.ReadUInt16();
            r.ReadBytes(5);
            ushort length = r.ReadUInt16();
            return length == 0xFFFF ? DBNull.Value : Encoding.Unicode.GetString(r.ReadBytes(length));
        }
        r.ReadByte();
        byte size = r.ReadByte();
        return (type, size) switch
        {
            (_, 0) => DBNull.Value,
            (0x26, 1) => (int)r.ReadByte(),
            (0x26, 2) => (int)r.ReadInt16(),
            (0x26, 4) => r.ReadInt32(),
            (0x26, 8) => r.ReadInt64(),
            (0x6D, 4) => r.ReadSingle(),
            (0x6D, 8) => r.ReadDouble(),
            (0x68, 1) => r.ReadByte() != 0,
            _ => throw new NotSupportedException($"TDS type 0x{type:X2} is not taken by the stand-in"),
        };
    }

    void Execute(string sql, List<(string Name, object Value)> parameters, bool rpc)
    {
        byte done = rpc ? (byte)0xFF : (byte)0xFD;
        try
        {
            // Statements reach PostgreSQL as they come, so apart from the if exists form below,
            // T-SQL is parsed by PostgreSQL's own grammar rather than as SQL Server would parse
            // it.
            using var connection = postgres.OpenConnection();
            // T-SQL control flow: "if exists(<query>)<statement> else <statement>".
            var ifExists = Regex.Match(sql, @"^\s*if\s+exists\s*\(", RegexOptions.IgnoreCase);
            if (ifExists.Success)
            {
                int close = ifExists.Length, depth = 1;
                for (; depth > 0; close++) depth += sql[close] == '(' ? 1 : sql[close] == ')' ? -1 : 0;
                var branches = Regex.Split(sql[close..], @"\belse\b", RegexOptions.IgnoreCase);
                using var condition = Command($"select exists({sql[ifExists.Length..(close - 1)]})", parameters, connection);
                sql = (bool)condition.ExecuteScalar() ? branches[0] : branches[1];
            }
            using var command = Command(sql, parameters, connection);
            using var reader = command.ExecuteReader();
            long lastDone = -1;
            do
            {
                if (reader.FieldCount == 0) continue;
                long rows = ResultSet(reader);
                lastDone = reply.Position;
                Done(done, 0x10 | 0x01, rows);
            } while (reader.NextResult());
            if (lastDone < 0) Done(done, 0x10, reader.RecordsAffected);
            else reply.GetBuffer()[lastDone + 1] = 0x10;
        }
        catch (Exception e) when (e is NpgsqlException or NotSupportedException or InvalidOperationException)
        {
            Error(e is PostgresException pg ? pg.MessageText : e.Message);
            Done(done, 0x02, 0);
        }
    }

    static NpgsqlCommand Command(string sql, List<(string Name, object Value)> parameters, NpgsqlConnection connection)
    {
        var command = new NpgsqlCommand(sql, connection);
        foreach (var (name, value) in parameters)
        {
            // Strings go as unknown, so PostgreSQL converts them to the column's type as SQL Server converts nvarchar.
            var parameter = new NpgsqlParameter(name.TrimStart('@'), value);
            if (value is string) parameter.NpgsqlDbType = NpgsqlDbType.Unknown;
            command.Parameters.Add(parameter);
        }
        return command;
    }

    long ResultSet(NpgsqlDataReader reader)
    {
        var types = new byte[reader.FieldCount];
        w.Write((byte)0x81);
        w.Write((ushort)reader.FieldCount);
        for (int i = 0; i < reader.FieldCount; i++)
        {
            w.Write(0);
            w.Write((ushort)0x0009);
            var type = reader.GetFieldType(i);
            // Columns other than integers, float, double and decimal go out as nvarchar text, and
            // decimals go out as float. SQL Server sends dates, bits, decimals and the rest in
            // their own TDS types.
            types[i] = type == typeof(int) || type == typeof(short) ? (byte)4 : type == typeof(long) ? (byte)8
                : type == typeof(float) ? (byte)'f' : type == typeof(double) || type == typeof(decimal) ? (byte)'d' : (byte)'s';
            if (types[i] is 4 or 8) w.Write(new byte[] { 0x26, types[i] });
            else if (types[i] == 'f') w.Write(new byte[] { 0x6D, 4 });
            else if (types[i] == 'd') w.Write(new byte[] { 0x6D, 8 });
            else w.Write(new byte[] { 0xE7, 0x40, 0x1F, 0x09, 0x04, 0xD0, 0x00, 0x34 });
            w.Write(BVarchar(reader.GetName(i)));
        }
        long rows = 0;
        for (; reader.Read(); rows++)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < types.Length; i++)
            {
                bool isNull = reader.IsDBNull(i);
                if (types[i] == 's')
                {
                    var bytes = isNull ? null : Encoding.Unicode.GetBytes(Convert.ToString(reader.GetValue(i)));
                    w.Write((ushort)(bytes?.Length ?? 0xFFFF));
                    if (bytes != null) w.Write(bytes);
                }
                else if (isNull) w.Write((byte)0);
                else if (types[i] == 4) { w.Write((byte)4); w.Write(Convert.ToInt32(reader.GetValue(i))); }
                else if (types[i] == 8) { w.Write((byte)8); w.Write(reader.GetInt64(i)); }
                else if (types[i] == 'f') { w.Write((byte)4); w.Write(reader.GetFloat(i)); }
                else { w.Write((byte)8); w.Write(Convert.ToDouble(reader.GetValue(i))); }
            }
        }
        return rows;
    }

    void Error(string message)
    {
        var server = BVarchar("stand-in");
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + server.Length + 1 + 4));
        // Every error carries number 50000, state 1 and class 16, whatever PostgreSQL reported. In
        // SQL Server the error number identifies which error occurred.
        w.Write(50000);
        w.Write((byte)1);
        w.Write((byte)16);
        w.Write((ushort)message.Length);
        w.Write(Encoding.Unicode.GetBytes(message));
        w.Write(server);
        w.Write((byte)0);
        w.Write(1);
    }
}
