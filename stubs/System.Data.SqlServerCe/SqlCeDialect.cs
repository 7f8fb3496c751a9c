// Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe): turns the SQL Server dialect that the program
// and Entity Framework write (TOP, "insert t", "delete t", N'..', @@ROWCOUNT, scope_identity()) into SQLite's.
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.SqlServerCe
{
    internal static class SqlCeDialect
    {
        private static readonly Regex s_top = new Regex(@"\bSELECT\s+TOP\s*\(?\s*(\d+)\s*\)?\s", RegexOptions.IgnoreCase);

        internal static string ToSQLite(string sql)
        {
            if (string.IsNullOrEmpty(sql))
                return sql;
            sql = Regex.Replace(sql, @"^(\s*)insert\s+(?!into\b)", "$1INSERT INTO ", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            sql = Regex.Replace(sql, @"^(\s*)delete\s+(?!from\b)", "$1DELETE FROM ", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            sql = Regex.Replace(sql, @"@@ROWCOUNT", "changes()", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"scope_identity\(\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"(?<![\w\]'])N'", "'");
            // The SELECT that reads back a generated key follows an INSERT or UPDATE as a statement of its own.
            if (Regex.IsMatch(sql, @"^\s*(INSERT|UPDATE)\b", RegexOptions.IgnoreCase))
                sql = Regex.Replace(sql, @"\r?\n(?=SELECT\b)", ";\n", RegexOptions.IgnoreCase);
            return MoveTopToLimit(sql);
        }

        /// <summary>"SELECT TOP (n) ..." becomes "SELECT ... LIMIT n", the LIMIT closing the same (sub)query.</summary>
        private static string MoveTopToLimit(string sql)
        {
            Match match = s_top.Match(sql);
            while (match.Success)
            {
                string count = match.Groups[1].Value;
                var builder = new StringBuilder(sql);
                builder.Remove(match.Index, match.Length);
                builder.Insert(match.Index, "SELECT ");
                int end = EndOfQuery(builder.ToString(), match.Index + 7);
                builder.Insert(end, " LIMIT " + count);
                sql = builder.ToString();
                match = s_top.Match(sql);
            }
            return sql;
        }

        private static int EndOfQuery(string sql, int start)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = start; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'')
                    quoted = !quoted;
                if (quoted)
                    continue;
                if (c == '(')
                    depth++;
                else if (c == ')')
                {
                    if (depth == 0)
                        return i;
                    depth--;
                }
                else if (c == ';' && depth == 0)
                    return i;
            }
            int trimmed = sql.Length;
            while (trimmed > start && char.IsWhiteSpace(sql[trimmed - 1]))
                trimmed--;
            return trimmed;
        }
    }
}
