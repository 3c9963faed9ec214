// Part of the stand-in for Microsoft SQL Server: the TDS 7.4 wire format (packets, response tokens,
// request values) as far as System.Data.SqlClient uses it.
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

/// <summary>
/// Joins TDS packets into a Message until a packet's end-of-message status bit is set, parses
/// LOGIN7 fields and RPC parameters out of a request body with RequestReader, and builds response
/// tokens with TokenWriter. PacketStream.Write then splits those tokens into packets of PacketSize.
/// </summary>
sealed record Message(byte Type, byte Status, byte[] Data);

// Reads whole messages from TDS packets and writes messages split into packets of the negotiated size.
sealed class PacketStream
{
    private readonly Stream _stream;
    private byte _packetId;

    public PacketStream(Stream stream)
    {
        _stream = stream;
    }

    public int PacketSize { get; set; } = 4096;

    public Message Read()
    {
        var header = new byte[8];
        var data = new MemoryStream();
        byte type = 0, status = 0;
        for (bool first = true; ; first = false)
        {
            if (!ReadExactly(header))
            {
                return null;
            }
            var body = new byte[((header[2] << 8) | header[3]) - 8];
            if (!ReadExactly(body))
            {
                return null;
            }
            if (first)
            {
                type = header[0];
                status = header[1];
            }
            data.Write(body);
            if ((header[1] & 0x01) != 0)
            {
                return new Message(type, status, data.ToArray());
            }
        }
    }

    private bool ReadExactly(byte[] buffer)
    {
        try
        {
            _stream.ReadExactly(buffer);
            return true;
        }
        catch (EndOfStreamException)
        {
            return false;
        }
    }

    public void Write(byte type, byte[] data)
    {
        int max = PacketSize - 8, offset = 0;
        do
        {
            int n = Math.Min(max, data.Length - offset);
            bool last = offset + n >= data.Length;
            var packet = new byte[n + 8];
            packet[0] = type;
            packet[1] = (byte)(last ? 0x01 : 0x00);
            packet[2] = (byte)((n + 8) >> 8);
            packet[3] = (byte)(n + 8);
            // Header bytes 4–5 (SPID) and 7 stay zero in this stub, while SQL Server puts the
            // session's SPID in each response packet.
            packet[6] = ++_packetId;
            Array.Copy(data, offset, packet, 8, n);
            _stream.Write(packet);
            offset += n;
        }
        while (offset < data.Length);
        _stream.Flush();
    }
}

enum Col { Int4, Int8, Bit, Real, Float, Decimal, DateTime, NVarChar, VarBinary }

// Builds a response message out of tokens.
sealed class TokenWriter
{
    public const ushort More = 0x01, Error = 0x02, Count = 0x10, Attention = 0x20;
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    private readonly MemoryStream _buffer = new();

    public byte[] ToArray() => _buffer.ToArray();

    public void Byte(int b) => _buffer.WriteByte((byte)b);

    public void UShort(int v) => _buffer.Write(BitConverter.GetBytes((ushort)v));

    public void Int(int v) => _buffer.Write(BitConverter.GetBytes(v));

    public void Long(long v) => _buffer.Write(BitConverter.GetBytes(v));

    public void Bytes(byte[] b) => _buffer.Write(b);

    public void BVarChar(string s)
    {
        s = s.Length > 255 ? s[..255] : s;
        Byte(s.Length);
        Bytes(Encoding.Unicode.GetBytes(s));
    }

    public void UsVarChar(string s)
    {
        s = s.Length > 32000 ? s[..32000] : s;
        UShort(s.Length);
        Bytes(Encoding.Unicode.GetBytes(s));
    }

    public void Done(byte token, int status, long rows)
    {
        Byte(token);
        UShort(status);
        UShort(0);
        Long(rows);
    }

    public void EnvChange(int type, byte[] newValue, byte[] oldValue)
    {
        Byte(0xE3);
        UShort(1 + newValue.Length + oldValue.Length);
        Byte(type);
        Bytes(newValue);
        Bytes(oldValue);
    }

    public static byte[] BVarCharBytes(string s) => new[] { (byte)s.Length }.Concat(Encoding.Unicode.GetBytes(s)).ToArray();

    public void LoginAck()
    {
        var name = BVarCharBytes("Microsoft SQL Server");
        Byte(0xAD);
        UShort(1 + 4 + name.Length + 4);
        Byte(1);
        Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        Bytes(name);
        Bytes(new byte[] { 11, 0, 0x0C, 0x38 });
    }

    public void ErrorToken(string message)
    {
        var body = new TokenWriter();
        body.Int(50000);
        body.Byte(1);
        body.Byte(16);
        body.UsVarChar(message);
        body.BVarChar("TALDAREN");
        body.BVarChar("");
        body.Int(1);
        var bytes = body.ToArray();
        Byte(0xAA);
        UShort(bytes.Length);
        Bytes(bytes);
    }

    public void ColMetadata(IReadOnlyList<(string Name, Col Type, int Scale)> columns)
    {
        Byte(0x81);
        UShort(columns.Count);
        foreach (var (name, type, scale) in columns)
        {
            // Every column gets user type 0 and the nullable flag. SQL Server sets these flags for
            // each column, for example clearing nullable on NOT NULL columns.
            Int(0);
            UShort(0x0001);
            switch (type)
            {
                case Col.Int4: Bytes(new byte[] { 0x26, 4 }); break;
                case Col.Int8: Bytes(new byte[] { 0x26, 8 }); break;
                case Col.Bit: Bytes(new byte[] { 0x68, 1 }); break;
                case Col.Real: Bytes(new byte[] { 0x6D, 4 }); break;
                case Col.Float: Bytes(new byte[] { 0x6D, 8 }); break;
                // Decimal is always sent as precision 38, DateTime as datetime2(7), and strings as
                // nvarchar(max) with one fixed collation. SQL Server describes each column by its
                // declared type, length, precision and collation.
                case Col.Decimal: Bytes(new byte[] { 0x6A, 17, 38, (byte)scale }); break;
                case Col.DateTime: Bytes(new byte[] { 0x2A, 7 }); break;
                case Col.NVarChar: Bytes(new byte[] { 0xE7, 0xFF, 0xFF }); Bytes(Collation); break;
                case Col.VarBinary: Bytes(new byte[] { 0xA5, 0xFF, 0xFF }); break;
            }
            BVarChar(name);
        }
    }

    public void Value(Col type, int scale, object v)
    {
        if (v == null)
        {
            if (type is Col.NVarChar or Col.VarBinary)
            {
                Long(-1);
            }
            else
            {
                Byte(0);
            }
            return;
        }
        switch (type)
        {
            case Col.Int4: Byte(4); Int(System.Convert.ToInt32(v)); break;
            case Col.Int8: Byte(8); Long((long)v); break;
            case Col.Bit: Byte(1); Byte((bool)v ? 1 : 0); break;
            case Col.Real: Byte(4); Bytes(BitConverter.GetBytes((float)v)); break;
            case Col.Float: Byte(8); Bytes(BitConverter.GetBytes((double)v)); break;
            case Col.Decimal: DecimalValue((decimal)v, scale); break;
            case Col.DateTime:
                var d = (DateTime)v;
                Byte(8);
                Bytes(BitConverter.GetBytes(d.TimeOfDay.Ticks)[..5]);
                Bytes(BitConverter.GetBytes((d.Date - DateTime.MinValue).Days)[..3]);
                break;
            case Col.NVarChar: Plp(Encoding.Unicode.GetBytes((string)v)); break;
            case Col.VarBinary: Plp((byte[])v); break;
        }
    }

    private void DecimalValue(decimal d, int scale)
    {
        d = Math.Round(d, scale);
        var bits = decimal.GetBits(d);
        var magnitude = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
        magnitude *= BigInteger.Pow(10, scale - ((bits[3] >> 16) & 0xFF));
        var bytes = new byte[16];
        magnitude.ToByteArray(isUnsigned: true).CopyTo(bytes, 0);
        Byte(17);
        Byte(d < 0 ? 0 : 1);
        Bytes(bytes);
    }

    private void Plp(byte[] data)
    {
        Long(data.Length);
        if (data.Length > 0)
        {
            Int(data.Length);
            Bytes(data);
        }
        Int(0);
    }
}

// Reads the body of a request: LOGIN7 fields, RPC names and typed parameter values.
sealed class RequestReader
{
    private static readonly Encoding _ansi;
    private readonly byte[] _data;

    static RequestReader()
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        _ansi = Encoding.GetEncoding(1252);
    }

    public RequestReader(byte[] data, int position = 0)
    {
        _data = data;
        Position = position;
    }

    public int Position { get; set; }

    public bool AtEnd => Position >= _data.Length;

    public byte Byte() => _data[Position++];

    public ushort UShort() => (ushort)(_data[Position++] | (_data[Position++] << 8));

    public int Int()
    {
        Position += 4;
        return BitConverter.ToInt32(_data, Position - 4);
    }

    public byte[] Bytes(int n)
    {
        Position += n;
        return _data[(Position - n)..Position];
    }

    public string Chars(int n) => Encoding.Unicode.GetString(Bytes(2 * n));

    public void SkipAllHeaders() => Position += BitConverter.ToInt32(_data, Position);

    public string Rest() => Encoding.Unicode.GetString(_data, Position, _data.Length - Position);

    // A LOGIN7 string given by its offset/length pair at the given position.
    public string LoginString(int at) => Encoding.Unicode.GetString(_data, BitConverter.ToUInt16(_data, at), 2 * BitConverter.ToUInt16(_data, at + 2));

    // TYPE_INFO followed by the value, as a .NET value (null for NULL); SqlClient sends the nullable types (INTN, ...).
    public object TypedValue()
    {
        byte type = Byte();
        switch (type)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                Byte();
                int len = Byte();
                return len == 0 ? null : Fixed(type, len);
            case 0x6A: case 0x6C:
                Byte();
                Byte();
                int scale = Byte(), n = Byte();
                return n == 0 ? null : Numeric(scale, n);
            case 0x28: case 0x29: case 0x2A: case 0x2B:
                int fraction = type == 0x28 ? 0 : Byte(), size = Byte();
                return size == 0 ? null : NewDateTime(type, fraction, size);
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                ushort max = UShort();
                if (type is not (0xA5 or 0xAD))
                {
                    // The collation is skipped, so non-Unicode strings are always decoded as code
                    // page 1252. SQL Server uses the code page of the collation sent here.
                    Position += 5;
                }
                byte[] raw = max == 0xFFFF ? PlpBytes() : Sized(UShort(), 0xFFFF);
                return raw == null ? null : type is 0xA5 or 0xAD ? raw : type is 0xE7 or 0xEF ? Encoding.Unicode.GetString(raw) : _ansi.GetString(raw);
            case 0x23: case 0x63: case 0x22:
                Int();
                if (type != 0x22)
                {
                    Position += 5;
                }
                byte[] text = Sized(Int(), -1);
                return text == null ? null : type == 0x22 ? text : type == 0x63 ? Encoding.Unicode.GetString(text) : _ansi.GetString(text);
            default:
                throw new TdsError("The stand-in for SQL Server does not take parameters of TDS type 0x" + type.ToString("X2") + ".");
        }
    }

    private byte[] Sized(int length, int nullLength) => length == nullLength ? null : Bytes(length);

    private byte[] PlpBytes()
    {
        long total = BitConverter.ToInt64(Bytes(8));
        if (total == -1)
        {
            return null;
        }
        var data = new MemoryStream();
        for (int chunk = Int(); chunk != 0; chunk = Int())
        {
            data.Write(Bytes(chunk));
        }
        return data.ToArray();
    }

    private object Fixed(byte type, int len)
    {
        switch (type)
        {
            case 0x26:
                return len == 1 ? Byte() : len == 2 ? (short)UShort() : len == 4 ? (object)Int() : BitConverter.ToInt64(Bytes(8));
            case 0x68:
                return Byte() != 0;
            case 0x6D:
                return len == 4 ? (object)BitConverter.ToSingle(Bytes(4)) : BitConverter.ToDouble(Bytes(8));
            case 0x6E:
                long money = len == 4 ? Int() : ((long)Int() << 32) | (uint)Int();
                return money / 10000m;
            case 0x24:
                return new Guid(Bytes(16));
            default:
                return OldDateTime(len);
        }
    }

    private DateTime OldDateTime(int len)
    {
        if (len == 4)
        {
            int days = UShort(), minutes = UShort();
            return new DateTime(1900, 1, 1).AddDays(days).AddMinutes(minutes);
        }
        int day = Int(), ticks = Int();
        return new DateTime(1900, 1, 1).AddDays(day).AddMilliseconds(Math.Round(ticks * 10 / 3.0));
    }

    private decimal Numeric(int scale, int n)
    {
        bool positive = Byte() == 1;
        var magnitude = new BigInteger(Bytes(n - 1), isUnsigned: true);
        var value = (decimal)magnitude / (decimal)BigInteger.Pow(10, scale);
        return positive ? value : -value;
    }

    private object NewDateTime(byte type, int scale, int size)
    {
        long time = 0;
        if (type != 0x28)
        {
            int timeBytes = scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
            var b = new byte[8];
            Bytes(timeBytes).CopyTo(b, 0);
            time = BitConverter.ToInt64(b) * (long)Math.Pow(10, 7 - scale);
        }
        if (type == 0x29)
        {
            return new TimeSpan(time);
        }
        var d = Bytes(3);
        var result = DateTime.MinValue.AddDays(d[0] | (d[1] << 8) | (d[2] << 16)).AddTicks(time);
        if (type == 0x2B)
        {
            // A datetimeoffset comes back as a DateTime at its own offset, and the offset is lost.
            // SQL Server keeps the offset with the value.
            return new DateTimeOffset(result, TimeSpan.Zero).ToOffset(TimeSpan.FromMinutes((short)UShort())).DateTime;
        }
        return result;
    }
}
