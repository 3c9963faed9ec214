// Part of the stand-in for Microsoft SQL Server: one client connection. Answers PRELOGIN and LOGIN7, runs SQL
// batches and RPC requests (sp_executesql, procedures by name) on PostgreSQL and sends the results back as TDS.
using System.Collections.Concurrent;
using System.Data;
using System.Globalization;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn;

sealed record ProcInfo(string Kind, string Returns, int Defaults, List<(string Name, string Type, char Category)> Inputs);

sealed class Session
{
    private const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
    private const string ProcQuery = @"
        SELECT p.prokind::text, format_type(p.prorettype, NULL), p.pronargdefaults,
               COALESCE(p.proargnames, '{}'), COALESCE(p.proargmodes::text[], '{}'),
               ARRAY(SELECT format_type(a.t, NULL) FROM unnest(COALESCE(p.proallargtypes, p.proargtypes::oid[])) WITH ORDINALITY a(t, i) ORDER BY a.i),
               ARRAY(SELECT y.typcategory::text FROM unnest(COALESCE(p.proallargtypes, p.proargtypes::oid[])) WITH ORDINALITY a(t, i)
                     JOIN pg_type y ON y.oid = a.t ORDER BY a.i)
        FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace
        WHERE p.proname = $1 AND n.nspname = ANY(current_schemas(false))";

    private static readonly ConcurrentDictionary<string, List<ProcInfo>> _procs = new();
    private static readonly byte[] _prelogin =
    {
        0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF,
        11, 0, 0x0C, 0x38, 0, 0, 0x02, 0x00, 0x00,
    };

    private readonly TcpClient _client;
    private readonly NpgsqlDataSource _dataSource;
    private PacketStream _packets;
    private NpgsqlConnection _pg;
    private int _packetSize = 4096;

    public Session(TcpClient client, NpgsqlDataSource dataSource)
    {
        _client = client;
        _dataSource = dataSource;
    }

    public void Run()
    {
        try
        {
            _packets = new PacketStream(_client.GetStream());
            for (var m = _packets.Read(); m != null; m = _packets.Read())
            {
                var w = new TokenWriter();
                switch (m.Type)
                {
                    // Every PRELOGIN gets this same fixed reply, whatever options the client
                    // sends. SQL Server answers from its own settings and the client's request,
                    // for instance on encryption.
                    case 0x12: w.Bytes(_prelogin); break;
                    case 0x10: Login(w, m.Data); break;
                    case 0x01: Batch(w, m.Data); break;
                    case 0x03: Rpc(w, m.Data); break;
                    // An attention is read only after the previous request has finished, so
                    // nothing is cancelled, whereas SQL Server stops the running request.
                    case 0x06: w.Done(Done, TokenWriter.Attention, 0); break;
                    // SQL Server takes transaction manager and bulk load requests as message types
                    // of their own. Here they end in an error, so client-side transactions and
                    // bulk copy are not available.
                    default:
                        w.ErrorToken("The stand-in for SQL Server does not take TDS messages of type " + m.Type + ".");
                        w.Done(Done, TokenWriter.Error, 0);
                        break;
                }
                _packets.Write(0x04, w.ToArray());
                if (m.Type == 0x10)
                {
                    _packets.PacketSize = _packetSize;
                }
            }
        }
        catch (Exception e)
        {
            if (e is not (IOException or SocketException or ObjectDisposedException))
            {
                Console.Error.WriteLine("SQL Server stand-in: connection dropped: " + e);
            }
        }
        finally
        {
            _pg?.Dispose();
            _client.Dispose();
        }
    }

    private void Login(TokenWriter w, byte[] data)
    {
        // Only the database name is read from LOGIN7. User name and password go unchecked, so any
        // login succeeds while PostgreSQL can be opened, whereas SQL Server authenticates it.
        var r = new RequestReader(data);
        string database = r.LoginString(68);
        try
        {
            Open();
        }
        catch (Exception e)
        {
            w.ErrorToken("Login failed: " + e.Message);
            w.Done(Done, TokenWriter.Error, 0);
            return;
        }
        int requested = BitConverter.ToInt32(data, 8);
        _packetSize = Math.Clamp(requested == 0 ? 4096 : requested, 512, 32767);
        // The requested database is only echoed back, and every query still runs on the one
        // PostgreSQL database of the connection string. SQL Server would switch to it or fail the
        // login.
        w.EnvChange(1, TokenWriter.BVarCharBytes(database.Length > 0 ? database : "master"), TokenWriter.BVarCharBytes("master"));
        w.EnvChange(7, new byte[] { 5 }.Concat(TokenWriter.Collation).ToArray(), new byte[] { 0 });
        w.LoginAck();
        w.EnvChange(4, TokenWriter.BVarCharBytes(_packetSize.ToString(CultureInfo.InvariantCulture)), TokenWriter.BVarCharBytes("4096"));
        w.Done(Done, 0, 0);
    }

    private void Open()
    {
        if (_pg == null || _pg.State != ConnectionState.Open)
        {
            _pg?.Dispose();
            _pg = _dataSource.OpenConnection();
        }
    }

    private void Batch(TokenWriter w, byte[] data)
    {
        var r = new RequestReader(data);
        r.SkipAllHeaders();
        string sql = r.Rest();
        bool ok = Execute(w, sql, () => TSql.Parse(sql), null, Done);
        w.Done(Done, ok ? 0 : TokenWriter.Error, 0);
    }

    private void Rpc(TokenWriter w, byte[] data)
    {
        var r = new RequestReader(data);
        r.SkipAllHeaders();
        int length = r.UShort();
        // Of the procedures SQL Server lets a client name by number, only sp_executesql is known
        // here; any other number becomes sp_unknown and is looked up as a function of that name.
        string name = length == 0xFFFF ? (r.UShort() == 10 ? "sp_executesql" : "sp_unknown") : r.Chars(length);
        name = name.Split('.')[^1].Trim('[', ']').ToLowerInvariant();
        r.UShort();
        var values = new List<(string Name, object Value)>();
        bool ok;
        try
        {
            for (int n = r.AtEnd ? 0x80 : r.Byte(); n is not (0x80 or 0xFF); n = r.AtEnd ? 0x80 : r.Byte())
            {
                string parameter = r.Chars(n);
                r.Byte();
                values.Add((parameter, r.TypedValue()));
            }
            if (name == "sp_executesql")
            {
                string sql = values.Count > 0 ? values[0].Value as string : null;
                var declared = Regex.Matches(values.Count > 1 ? values[1].Value as string ?? "" : "", @"@[\w@#$]+").Select(m => m.Value).ToList();
                var named = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 2; i < values.Count; i++)
                {
                    named[values[i].Name.Length > 0 ? values[i].Name : i - 2 < declared.Count ? declared[i - 2] : "@" + (i - 1)] = values[i].Value;
                }
                ok = Execute(w, sql, () => TSql.Parse(sql ?? ""), named, DoneInProc);
            }
            else
            {
                var call = new ProcCall { Name = name, Args = values.Select(v => ((string)v.Name.TrimStart('@'), v.Value)).ToList() };
                ok = Execute(w, name, () => new List<Statement> { new() { Call = call } }, null, DoneInProc);
            }
        }
        catch (TdsError e)
        {
            w.ErrorToken(e.Message);
            ok = false;
        }
        // The return status is always 0 and no output parameter values follow, whereas SQL Server
        // sends the procedure's RETURN value and its OUTPUT parameters.
        w.Byte(0x79);
        w.Int(0);
        w.Done(DoneProc, ok ? 0 : TokenWriter.Error, 0);
    }

    // Runs each statement; a failure becomes an ERROR token and ends the request.
    private bool Execute(TokenWriter w, string text, Func<List<Statement>> parse, Dictionary<string, object> values, byte done)
    {
        try
        {
            Open();
            foreach (var s in parse())
            {
                if (s.Call != null)
                {
                    Call(w, s.Call, done);
                    continue;
                }
                if (s.Sql == null)
                {
                    w.Done(done, TokenWriter.More, 0);
                    continue;
                }
                using var cmd = new NpgsqlCommand(s.Sql, _pg);
                foreach (string p in s.Params)
                {
                    if (values == null || !values.TryGetValue(p, out var v))
                    {
                        throw new TdsError("Must declare the scalar variable \"" + p + "\".");
                    }
                    cmd.Parameters.Add(Param(v));
                }
                Query(w, cmd, s.Names, done);
            }
            return true;
        }
        catch (Exception e) when (e is not (IOException or SocketException))
        {
            string message = e is PostgresException pe ? pe.MessageText : e.Message;
            Console.Error.WriteLine("SQL Server stand-in: " + message + "\n  in: " + text);
            w.ErrorToken(message);
            return false;
        }
    }

    private static NpgsqlParameter Param(object v) => v switch
    {
        null => new NpgsqlParameter { Value = DBNull.Value, NpgsqlDbType = NpgsqlDbType.Unknown },
        string s => new NpgsqlParameter { Value = s, NpgsqlDbType = NpgsqlDbType.Unknown },
        DateTime d => new NpgsqlParameter { Value = DateTime.SpecifyKind(d, DateTimeKind.Unspecified), NpgsqlDbType = NpgsqlDbType.Timestamp },
        byte b => new NpgsqlParameter { Value = (short)b },
        _ => new NpgsqlParameter { Value = v },
    };

    private static void Query(TokenWriter w, NpgsqlCommand cmd, Dictionary<string, string> names, byte done)
    {
        NpgsqlDataReader first;
        try
        {
            first = cmd.ExecuteReader();
        }
        catch (PostgresException e) when (e.SqlState == "42P08")
        {
            // A parameter of unknown type that PostgreSQL cannot place: send the strings as text.
            foreach (var p in cmd.Parameters.Where(p => p.Value is string or DBNull))
            {
                p.NpgsqlDbType = NpgsqlDbType.Text;
            }
            first = cmd.ExecuteReader();
        }
        using var reader = first;
        bool results = false;
        do
        {
            if (reader.FieldCount > 0)
            {
                ResultSet(w, reader, names, done);
                results = true;
            }
        }
        while (reader.NextResult());
        reader.Close();
        if (!results)
        {
            w.Done(done, TokenWriter.More | (reader.RecordsAffected >= 0 ? TokenWriter.Count : 0), Math.Max(0, reader.RecordsAffected));
        }
    }

    private static void ResultSet(TokenWriter w, NpgsqlDataReader reader, Dictionary<string, string> names, byte done)
    {
        int n = reader.FieldCount;
        var columns = new (string Name, Col Type, int Scale)[n];
        for (int i = 0; i < n; i++)
        {
            string name = reader.GetName(i);
            // PostgreSQL folds unquoted names to lower case, so a lower-case column name is given
            // back the spelling it had in the query, as SQL Server would report it.
            name = name == "?column?" ? "" : name == name.ToLowerInvariant() ? names.GetValueOrDefault(name, name) : name;
            columns[i] = (name, ColType(reader.GetFieldType(i)), 0);
        }
        var rows = new List<object[]>();
        while (reader.Read())
        {
            var row = new object[n];
            for (int i = 0; i < n; i++)
            {
                row[i] = Value(reader, i, columns[i].Type);
            }
            rows.Add(row);
        }
        for (int i = 0; i < n; i++)
        {
            // SQL Server gives a decimal column its declared scale. Here all rows are buffered
            // first, and the scale is the largest among the values, lowered until every value
            // fits.
            if (columns[i].Type == Col.Decimal)
            {
                var values = rows.Select(r => r[i]).OfType<decimal>().ToList();
                int scale = Math.Min(28, values.Select(v => (int)v.Scale).DefaultIfEmpty(0).Max());
                while (scale > 0 && values.Any(v => (double)Math.Abs(v) * Math.Pow(10, scale) >= 7.9e28))
                {
                    scale--;
                }
                columns[i].Scale = scale;
            }
        }
        w.ColMetadata(columns);
        foreach (var row in rows)
        {
            w.Byte(0xD1);
            for (int i = 0; i < n; i++)
            {
                w.Value(columns[i].Type, columns[i].Scale, row[i]);
            }
        }
        w.Done(done, TokenWriter.More | TokenWriter.Count, rows.Count);
    }

    /// <summary>
    /// smallint columns go out as int and unlisted types as nvarchar, so clients see other column
    /// types than SQL Server would report.
    /// </summary>
    private static Col ColType(Type t) =>
        t == typeof(short) || t == typeof(int) ? Col.Int4
        : t == typeof(long) ? Col.Int8
        : t == typeof(bool) ? Col.Bit
        : t == typeof(float) ? Col.Real
        : t == typeof(double) ? Col.Float
        : t == typeof(decimal) ? Col.Decimal
        : t == typeof(DateTime) || t == typeof(DateOnly) || t == typeof(DateTimeOffset) ? Col.DateTime
        : t == typeof(byte[]) ? Col.VarBinary
        : Col.NVarChar;

    private static object Value(NpgsqlDataReader reader, int i, Col type)
    {
        if (reader.IsDBNull(i))
        {
            return null;
        }
        object v;
        try
        {
            v = reader.GetValue(i);
        }
        catch (Exception e) when (type == Col.Decimal && e is OverflowException or InvalidCastException)
        {
            return (decimal)reader.GetDouble(i);
        }
        return v switch
        {
            DateOnly d => d.ToDateTime(TimeOnly.MinValue),
            DateTimeOffset o => o.LocalDateTime,
            DateTime d when d.Kind == DateTimeKind.Utc => d.ToLocalTime(),
            TimeOnly t => t.ToString("HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture),
            _ when type == Col.NVarChar => v as string ?? Convert.ToString(v, CultureInfo.InvariantCulture),
            _ => v,
        };
    }

    // A procedure call: the PostgreSQL function (or procedure) of that name, arguments coerced to its parameter types.
    private void Call(TokenWriter w, ProcCall call, byte done)
    {
        try
        {
            CallFunction(w, call, done);
        }
        catch
        {
            _procs.TryRemove(call.Name, out _);
            throw;
        }
    }

    private void CallFunction(TokenWriter w, ProcCall call, byte done)
    {
        var candidates = _procs.GetOrAdd(call.Name, LookUp);
        int positional = call.Args.TakeWhile(a => a.Name == null).Count();
        bool anyNamed = positional < call.Args.Count;
        var proc = candidates.FirstOrDefault(p => positional <= p.Inputs.Count && (anyNamed || positional >= p.Inputs.Count - p.Defaults))
            ?? candidates.FirstOrDefault() ?? throw new TdsError("Could not find stored procedure '" + call.Name + "'.");
        using var cmd = new NpgsqlCommand { Connection = _pg };
        var args = new List<string>();
        for (int a = 0; a < call.Args.Count; a++)
        {
            var (name, value) = call.Args[a];
            int index = name == null ? a : proc.Inputs.FindIndex(p => Matches(p.Name, name));
            if (index < 0 || index >= proc.Inputs.Count)
            {
                throw new TdsError(name == null
                    ? "Procedure or function " + call.Name + " has too many arguments specified."
                    : "@" + name + " is not a parameter for procedure " + call.Name + ".");
            }
            var input = proc.Inputs[index];
            cmd.Parameters.Add(Param(Coerce(value, input.Category)));
            string arg = input.Category == 'P' ? "$" + cmd.Parameters.Count : "CAST($" + cmd.Parameters.Count + " AS " + input.Type + ")";
            args.Add(name == null ? arg : Quote(input.Name) + " => " + arg);
        }
        string invocation = Quote(call.Name) + "(" + string.Join(", ", args) + ")";
        var none = new Dictionary<string, string>();
        if (proc.Kind == "p")
        {
            cmd.CommandText = "CALL " + invocation;
            Query(w, cmd, none, done);
        }
        else if (proc.Returns == "void")
        {
            cmd.CommandText = "SELECT " + invocation;
            cmd.ExecuteNonQuery();
            w.Done(done, TokenWriter.More, 0);
        }
        else if (proc.Returns == "refcursor")
        {
            using var tx = _pg.BeginTransaction();
            cmd.CommandText = "SELECT * FROM " + invocation;
            var cursors = new List<string>();
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    cursors.Add(reader.GetString(0));
                }
            }
            foreach (string cursor in cursors)
            {
                using var fetch = new NpgsqlCommand("FETCH ALL FROM " + Quote(cursor), _pg, tx);
                Query(w, fetch, none, done);
            }
            tx.Commit();
        }
        else
        {
            cmd.CommandText = "SELECT * FROM " + invocation;
            Query(w, cmd, none, done);
        }
    }

    private List<ProcInfo> LookUp(string name)
    {
        var result = new List<ProcInfo>();
        using var cmd = new NpgsqlCommand(ProcQuery, _pg);
        cmd.Parameters.AddWithValue(name);
        using var reader = cmd.ExecuteReader();
        while (reader.Read())
        {
            var names = reader.GetFieldValue<string[]>(3);
            var modes = reader.GetFieldValue<string[]>(4);
            var types = reader.GetFieldValue<string[]>(5);
            var categories = reader.GetFieldValue<string[]>(6);
            var inputs = new List<(string, string, char)>();
            for (int i = 0; i < types.Length; i++)
            {
                if (modes.Length == 0 || modes[i] is "i" or "b" or "v")
                {
                    inputs.Add((i < names.Length ? names[i] : "", types[i], categories[i][0]));
                }
            }
            result.Add(new ProcInfo(reader.GetString(0), reader.GetString(1), reader.GetInt16(2), inputs));
        }
        return result;
    }

    // @id matches a function parameter named id, p_id or _id.
    private static bool Matches(string parameter, string name) =>
        string.Equals(parameter, name, StringComparison.OrdinalIgnoreCase)
        || string.Equals(parameter, "p_" + name, StringComparison.OrdinalIgnoreCase)
        || string.Equals(parameter, "_" + name, StringComparison.OrdinalIgnoreCase);

    private static string Quote(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

    // T-SQL's implicit conversions of procedure arguments, by the PostgreSQL type category of the parameter.
    private static object Coerce(object v, char category)
    {
        if (v is string s && s.Trim().Length == 0 && category is 'N' or 'D' or 'B')
        {
            return null;
        }
        return category switch
        {
            'B' when v is decimal or int or short or long or byte or double or float => Convert.ToDouble(v) != 0,
            'N' when v is bool b => b ? 1 : 0,
            'S' when v is bool b => b ? "1" : "0",
            'S' when v is DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
            'S' when v is not (string or null) => Convert.ToString(v, CultureInfo.InvariantCulture),
            _ => v,
        };
    }
}
