using System.Data;
using Dapper;
using Oracle.ManagedDataAccess.Client;

namespace MelveLin.Infra.Utils
{
    /// <summary>
    /// A long text (JSON, XML, HTML, an image in base64) sent to a CLOB column: Oracle gets an
    /// OracleDbType.Clob parameter, so texts above 4000 characters are not cut or refused, and SQL
    /// Server an nvarchar(max) one. Used as the value of a property of the parameters object
    /// (new { Css = new DbContextClobParameter(css) }); null goes as NULL.
    /// </summary>
    public class DbContextClobParameter : SqlMapper.ICustomQueryParameter
    {
        public DbContextClobParameter(string valor)
        {
            Valor = valor;
        }

        public string Valor { get; }

        public void AddParameter(IDbCommand command, string name)
        {
            IDbDataParameter parametro;
            if (command is OracleCommand)
            {
                parametro = new OracleParameter { OracleDbType = OracleDbType.Clob };
            }
            else
            {
                parametro = command.CreateParameter();
                parametro.DbType = DbType.String;
                parametro.Size = -1;
            }

            parametro.ParameterName = name;
            parametro.Direction = ParameterDirection.Input;
            parametro.Value = (object)Valor ?? DBNull.Value;
            command.Parameters.Add(parametro);
        }

        public override string ToString()
        {
            return Valor;
        }
    }
}
