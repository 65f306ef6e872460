using MelveLin.Infra.Interfaces;

namespace MelveLin
{
    /// <summary>
    /// Pieces of SQL text written through the context: a quoted literal and a parameter name in the
    /// ":Nome" form the context's commands take (it turns them into "@Nome" for SQL Server).
    /// </summary>
    public static class MelveLinDbContextSqlTexto
    {
        /// <summary>
        /// The value as an SQL string literal, its quotes doubled.
        /// </summary>
        public static string Quote(this IMelveLinDbContext dbContext, string valor)
        {
            return "'" + (valor ?? string.Empty).Replace("'", "''") + "'";
        }

        /// <summary>
        /// The name of a bound parameter as it is written in the command.
        /// </summary>
        public static string ParameterName(this IMelveLinDbContext dbContext, string nome)
        {
            return ":" + nome;
        }
    }
}
