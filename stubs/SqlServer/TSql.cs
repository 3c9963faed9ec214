// Part of the stand-in for Microsoft SQL Server: reads T-SQL as tokens, splits batches into statements,
// recognises procedure calls written without EXEC and rewrites the rest for PostgreSQL 15.
using System.Globalization;
using System.Text;

namespace SqlServerStandIn;

enum Kind { Space, Comment, Word, Quoted, Bracket, Str, Num, Param, Sym }

sealed record Token(Kind Kind, string Text)
{
    public bool Significant => Kind != Kind.Space && Kind != Kind.Comment;

    public bool Is(string word) => Kind == Kind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);

    public bool IsSym(string s) => Kind == Kind.Sym && Text == s;

    // The name a bracketed or quoted identifier stands for, the unquoted text of a string, else the text itself.
    public string Name => Kind switch
    {
        Kind.Bracket => Text[1..^1].Replace("]]", "]"),
        Kind.Quoted => Text[1..^1].Replace("\"\"", "\""),
        Kind.Str => Text[1..^1].Replace("''", "'"),
        _ => Text,
    };
}

// One statement of a batch: SQL for PostgreSQL, or a procedure call, or nothing to do (Sql and Call both null).
sealed class Statement
{
    public string Sql;
    public ProcCall Call;
    public Dictionary<string, string> Names = new();
    public List<string> Params = new();
}

sealed class ProcCall
{
    public string Name;
    public List<(string Name, object Value)> Args = new();
}

sealed class TdsError : Exception
{
    public TdsError(string message) : base(message)
    {
    }
}

static class TSql
{
    private static readonly HashSet<string> _keywords = new(StringComparer.OrdinalIgnoreCase)
    {
        "SELECT", "INSERT", "UPDATE", "DELETE", "WITH", "MERGE", "CREATE", "ALTER", "DROP", "TRUNCATE", "GRANT",
        "REVOKE", "BEGIN", "COMMIT", "ROLLBACK", "SAVE", "SET", "DECLARE", "IF", "WHILE", "PRINT", "RETURN", "USE",
        "VALUES", "TABLE", "SHOW", "EXPLAIN", "CALL", "DO", "START", "END", "LOCK", "COPY", "COMMENT", "VACUUM",
        "ANALYZE", "FETCH", "CLOSE", "MOVE", "RESET", "SAVEPOINT", "RELEASE", "PREPARE", "DEALLOCATE", "LISTEN",
        "NOTIFY", "UNLISTEN", "DISCARD", "REFRESH", "REINDEX", "CLUSTER", "CHECKPOINT", "ABORT",
    };

    private static readonly Dictionary<string, string> _types = new(StringComparer.OrdinalIgnoreCase)
    {
        ["nvarchar"] = "varchar", ["nchar"] = "char", ["ntext"] = "text", ["datetime"] = "timestamp",
        ["smalldatetime"] = "timestamp", ["datetime2"] = "timestamp", ["bit"] = "boolean", ["tinyint"] = "smallint",
        ["money"] = "numeric", ["uniqueidentifier"] = "uuid",
    };

    private static readonly Dictionary<string, string> _styles = new()
    {
        ["101"] = "MM/DD/YYYY", ["103"] = "DD/MM/YYYY", ["104"] = "DD.MM.YYYY", ["105"] = "DD-MM-YYYY",
        ["106"] = "DD Mon YYYY", ["107"] = "Mon DD, YYYY", ["108"] = "HH24:MI:SS", ["111"] = "YYYY/MM/DD",
        ["112"] = "YYYYMMDD", ["120"] = "YYYY-MM-DD HH24:MI:SS", ["121"] = "YYYY-MM-DD HH24:MI:SS.MS", ["23"] = "YYYY-MM-DD",
    };

    public static List<Token> Tokenize(string s)
    {
        var list = new List<Token>();
        int i = 0;
        while (i < s.Length)
        {
            char c = s[i];
            int start = i;
            Kind kind;
            if (char.IsWhiteSpace(c))
            {
                while (i < s.Length && char.IsWhiteSpace(s[i]))
                {
                    i++;
                }
                kind = Kind.Space;
            }
            else if (c == '-' && At(s, i + 1) == '-')
            {
                while (i < s.Length && s[i] != '\n')
                {
                    i++;
                }
                kind = Kind.Comment;
            }
            else if (c == '/' && At(s, i + 1) == '*')
            {
                int end = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                i = end < 0 ? s.Length : end + 2;
                kind = Kind.Comment;
            }
            else if (c == '\'' || c == '"' || c == '[')
            {
                char close = c == '[' ? ']' : c;
                i++;
                while (i < s.Length && !(s[i] == close && At(s, i + 1) != close))
                {
                    i += s[i] == close ? 2 : 1;
                }
                i = Math.Min(i + 1, s.Length);
                kind = c == '\'' ? Kind.Str : c == '"' ? Kind.Quoted : Kind.Bracket;
            }
            else if (char.IsDigit(c) || (c == '.' && char.IsDigit(At(s, i + 1))))
            {
                while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.'))
                {
                    i++;
                }
                if ((At(s, i) == 'e' || At(s, i) == 'E') && (char.IsDigit(At(s, i + 1)) || ((At(s, i + 1) == '-' || At(s, i + 1) == '+') && char.IsDigit(At(s, i + 2)))))
                {
                    i += 2;
                    while (i < s.Length && char.IsDigit(s[i]))
                    {
                        i++;
                    }
                }
                kind = Kind.Num;
            }
            else if (c == '@' || char.IsLetter(c) || c == '_' || c == '#')
            {
                i++;
                while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$' || s[i] == '@'))
                {
                    i++;
                }
                kind = c == '@' ? Kind.Param : Kind.Word;
            }
            else
            {
                string two = i + 1 < s.Length ? s.Substring(i, 2) : "";
                i += two is "<>" or "!=" or "<=" or ">=" or "||" or "::" or "=>" ? 2 : 1;
                kind = Kind.Sym;
            }
            list.Add(new Token(kind, s[start..i]));
        }
        return list;
    }

    private static char At(string s, int i) => i < s.Length ? s[i] : '\0';

    // Splits a batch at semicolons and classifies each statement.
    public static List<Statement> Parse(string batch)
    {
        var result = new List<Statement>();
        var current = new List<Token>();
        // Statements are split only at semicolons. SQL Server also tells apart statements written
        // one after another without them, which here reach PostgreSQL as one statement.
        foreach (var t in Tokenize(batch).Append(new Token(Kind.Sym, ";")))
        {
            if (!t.IsSym(";"))
            {
                current.Add(t);
                continue;
            }
            var sig = current.Where(x => x.Significant).ToList();
            if (sig.Count > 0)
            {
                result.Add(Classify(current, sig));
            }
            current = new List<Token>();
        }
        return result;
    }

    private static Statement Classify(List<Token> tokens, List<Token> sig)
    {
        var first = sig[0];
        if (first.Is("EXEC") || first.Is("EXECUTE"))
        {
            return new Statement { Call = ParseCall(sig, 1) };
        }
        // A leading word that is not a keyword makes a procedure call in any statement of the
        // batch, whereas SQL Server lets EXEC be left out only in the first statement.
        if ((first.Kind == Kind.Word && !_keywords.Contains(first.Text)) || first.Kind == Kind.Bracket)
        {
            return new Statement { Call = ParseCall(sig, 0) };
        }
        // SET options such as NOCOUNT are dropped without effect, so row counts are still sent.
        if (first.Is("SET") && sig.Count == 3 && (sig[2].Is("ON") || sig[2].Is("OFF")))
        {
            return new Statement();
        }
        var statement = new Statement();
        statement.Sql = Rewrite(tokens, statement);
        return statement;
    }

    // `name arg, @named = arg, ...`: the T-SQL procedure call; the arguments become .NET values.
    private static ProcCall ParseCall(List<Token> sig, int i)
    {
        if (i >= sig.Count)
        {
            throw new TdsError("Incorrect syntax near 'EXEC'.");
        }
        var call = new ProcCall { Name = sig[i++].Name };
        while (i + 1 < sig.Count && sig[i].IsSym("."))
        {
            call.Name = sig[i + 1].Name;
            i += 2;
        }
        call.Name = call.Name.ToLowerInvariant();
        while (i < sig.Count)
        {
            string name = null;
            if (sig[i].Kind == Kind.Param && i + 1 < sig.Count && sig[i + 1].IsSym("="))
            {
                name = sig[i].Text[1..];
                i += 2;
            }
            var value = new List<Token>();
            int depth = 0;
            for (; i < sig.Count && !(depth == 0 && sig[i].IsSym(",")); i++)
            {
                depth += sig[i].IsSym("(") ? 1 : sig[i].IsSym(")") ? -1 : 0;
                value.Add(sig[i]);
            }
            i++;
            // OUTPUT is dropped, so the argument is passed as input only and no value comes back.
            if (value.Count > 1 && (value[^1].Is("OUTPUT") || value[^1].Is("OUT")))
            {
                value.RemoveAt(value.Count - 1);
            }
            call.Args.Add((name, Literal(value)));
        }
        return call;
    }

    private static object Literal(List<Token> v)
    {
        if (v.Count == 2 && v[0].Is("N") && v[1].Kind == Kind.Str)
        {
            v.RemoveAt(0);
        }
        if (v.Count == 1 && v[0].Kind == Kind.Num && decimal.TryParse(v[0].Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d))
        {
            return d;
        }
        if (v.Count == 2 && (v[0].IsSym("-") || v[0].IsSym("+")) && v[1].Kind == Kind.Num
            && decimal.TryParse(v[1].Text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
        {
            return v[0].Text == "-" ? -d : d;
        }
        if (v.Count == 1 && v[0].Is("NULL"))
        {
            return null;
        }
        if (v.Count == 1 && v[0].Kind is Kind.Str or Kind.Word or Kind.Bracket or Kind.Quoted)
        {
            return v[0].Name;
        }
        // Only a single literal or name is taken as an argument; a variable, which SQL Server
        // accepts, ends here in a syntax error.
        throw new TdsError("Incorrect syntax near '" + string.Concat(v.Select(x => x.Text)) + "'.");
    }

    // Token-level rewrites of one statement; notes the spelling of each name (by its lower case) and the @parameters.
    private static string Rewrite(List<Token> t, Statement statement)
    {
        var names = statement.Names;
        var bracketed = new HashSet<string>();
        var replace = new Dictionary<int, (int End, string Text)>();
        var before = new Dictionary<int, string>();
        var sb = new StringBuilder();
        for (int i = 0; i < t.Count; i++)
        {
            if (before.TryGetValue(i, out var pre))
            {
                sb.Append(pre);
            }
            if (replace.TryGetValue(i, out var r))
            {
                sb.Append(r.Text);
                i = r.End;
                continue;
            }
            var tok = t[i];
            int n = Next(t, i);
            var next = n < t.Count ? t[n] : null;
            string upper = tok.Text.ToUpperInvariant();
            if ((tok.Kind == Kind.Word || tok.Kind == Kind.Bracket) && tok.Name.Equals("dbo", StringComparison.OrdinalIgnoreCase)
                && next != null && next.IsSym("."))
            {
                i = n;
            }
            else if (tok.Kind == Kind.Bracket)
            {
                string lower = tok.Name.ToLowerInvariant();
                if (bracketed.Add(lower))
                {
                    names[lower] = tok.Name;
                }
                sb.Append('"').Append(lower.Replace("\"", "\"\"")).Append('"');
                if (i + 1 < t.Count && t[i + 1].Kind is Kind.Word or Kind.Num or Kind.Bracket or Kind.Quoted or Kind.Str)
                {
                    sb.Append(' ');
                }
            }
            else if (tok.Kind == Kind.Param && !tok.Text.StartsWith("@@"))
            {
                int k = statement.Params.FindIndex(p => p.Equals(tok.Text, StringComparison.OrdinalIgnoreCase));
                if (k < 0)
                {
                    statement.Params.Add(tok.Text);
                    k = statement.Params.Count - 1;
                }
                sb.Append('$').Append(k + 1);
            }
            else if (tok.Kind != Kind.Word)
            {
                sb.Append(tok.Text);
            }
            else if (upper == "N" && i + 1 < t.Count && t[i + 1].Kind == Kind.Str)
            {
                // N'...': PostgreSQL strings are Unicode already.
            }
            else if (upper == "TOP" && Top(t, n, before, out int end))
            {
                i = end;
            }
            else if (upper == "LIKE")
            {
                // ILIKE ignores case always, whereas in SQL Server that depends on the collation.
                sb.Append("ILIKE");
            }
            else if (upper == "DELETE" && !(next != null && next.Is("FROM")))
            {
                sb.Append("DELETE FROM");
            }
            else if (upper == "CONVERT" && next != null && next.IsSym("(") && Convert(t, n, replace, out string head, out int skipTo))
            {
                sb.Append(head);
                i = skipTo;
            }
            else
            {
                if (upper is "DATEPART" or "DATEDIFF" or "DATEADD" or "DATENAME" && next != null && next.IsSym("("))
                {
                    DateFunction(t, n, upper, replace);
                }
                names.TryAdd(tok.Text.ToLowerInvariant(), tok.Text);
                sb.Append(tok.Text);
            }
        }
        if (before.TryGetValue(t.Count, out var tail))
        {
            sb.Append(tail);
        }
        return sb.ToString();
    }

    private static int Next(List<Token> t, int i)
    {
        do
        {
            i++;
        }
        while (i < t.Count && !t[i].Significant);
        return i;
    }

    // TOP n / TOP (n): LIMIT n at the end of the (sub)query.
    private static bool Top(List<Token> t, int n, Dictionary<int, string> before, out int end)
    {
        end = n;
        string count;
        // Only a numeric TOP is rewritten; TOP with a variable stays in the text as it is and
        // reaches PostgreSQL unchanged.
        if (n < t.Count && t[n].Kind == Kind.Num)
        {
            count = t[n].Text;
        }
        else if (n < t.Count && t[n].IsSym("(") && Next(t, n) < t.Count && t[Next(t, n)].Kind == Kind.Num
            && Next(t, Next(t, n)) < t.Count && t[Next(t, Next(t, n))].IsSym(")"))
        {
            count = t[Next(t, n)].Text;
            end = Next(t, Next(t, n));
        }
        else
        {
            return false;
        }
        int at = t.Count, depth = 0;
        for (int j = end + 1; j < t.Count && at == t.Count; j++)
        {
            if (t[j].IsSym("("))
            {
                depth++;
            }
            else if (t[j].IsSym(")") && depth-- == 0)
            {
                at = j;
            }
            else if (depth == 0 && (t[j].Is("UNION") || t[j].Is("EXCEPT") || t[j].Is("INTERSECT")))
            {
                at = j;
            }
        }
        before[at] = before.GetValueOrDefault(at) + " LIMIT " + count + " ";
        return true;
    }

    // The top-level arguments of the parenthesis at open, as token index ranges; close is its closing parenthesis.
    private static List<(int From, int To)> Args(List<Token> t, int open, out int close)
    {
        var args = new List<(int, int)>();
        int depth = 0, from = open + 1;
        for (int k = open; k < t.Count; k++)
        {
            if (t[k].IsSym("("))
            {
                depth++;
            }
            else if (t[k].IsSym(")") && --depth == 0)
            {
                args.Add((from, k - 1));
                close = k;
                return args;
            }
            else if (t[k].IsSym(",") && depth == 1)
            {
                args.Add((from, k - 1));
                from = k + 1;
            }
        }
        close = -1;
        return args;
    }

    private static List<int> Sig(List<Token> t, (int From, int To) range) =>
        Enumerable.Range(range.From, Math.Max(0, range.To - range.From + 1)).Where(k => t[k].Significant).ToList();

    // DATEPART(yy, ...) -> datepart('yy', ...); an integer date argument of DATEDIFF/DATEADD counts days from 1900-01-01.
    private static void DateFunction(List<Token> t, int open, string function, Dictionary<int, (int, string)> replace)
    {
        var args = Args(t, open, out int close);
        if (close < 0 || args.Count < 2)
        {
            return;
        }
        var part = Sig(t, args[0]);
        if (part.Count == 1 && t[part[0]].Kind is Kind.Word or Kind.Bracket or Kind.Quoted)
        {
            replace[part[0]] = (part[0], "'" + t[part[0]].Name.ToLowerInvariant() + "'");
        }
        for (int a = function == "DATEDIFF" ? 1 : function == "DATEADD" ? 2 : args.Count; a < args.Count; a++)
        {
            var s = Sig(t, args[a]);
            var text = string.Concat(s.Select(k => t[k].Text));
            if (s.Count > 0 && s.Count <= 2 && t[s[^1]].Kind == Kind.Num && (s.Count == 1 || t[s[0]].IsSym("-") || t[s[0]].IsSym("+"))
                && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double days))
            {
                var date = new DateTime(1900, 1, 1).AddDays(days);
                replace[s[0]] = (s[^1], "'" + date.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'::timestamp");
            }
        }
    }

    // CONVERT(type, expr[, style]) -> CAST(expr AS type), or CAST(to_char(expr, 'format') AS type) for a date style.
    private static bool Convert(List<Token> t, int open, Dictionary<int, (int, string)> replace, out string head, out int skipTo)
    {
        var args = Args(t, open, out int close);
        head = null;
        skipTo = 0;
        if (close < 0 || args.Count < 2 || args.Count > 3)
        {
            return false;
        }
        var type = string.Concat(Sig(t, args[0]).Select(k => t[k].Text)).ToLowerInvariant();
        int paren = type.IndexOf('(');
        string baseType = paren < 0 ? type : type[..paren];
        type = (_types.GetValueOrDefault(baseType) ?? baseType) + (paren < 0 ? "" : type[paren..]).Replace("(max)", "");
        string format = null;
        if (args.Count == 3)
        {
            var style = string.Concat(Sig(t, args[2]).Select(k => t[k].Text));
            // A style not in the table is ignored and the value is cast without it, where SQL
            // Server applies each style it defines and rejects an unknown one.
            format = _styles.GetValueOrDefault(style);
            replace[args[1].To + 1] = (args[2].To, format == null ? "" : ", '" + format + "')");
        }
        replace[close] = (close, " AS " + type + ")");
        head = format == null ? "CAST(" : "CAST(to_char(";
        skipTo = args[1].From - 1;
        return true;
    }
}
