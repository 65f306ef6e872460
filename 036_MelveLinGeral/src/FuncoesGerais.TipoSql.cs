/*
 * Turns a value into the text of a SQL literal, chosen by a type name, for splicing into command
 * strings. Every branch except decript and the default maps a null value to the bare keyword null.
 */
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Geral
{
    /// <summary>
    /// Classe destinada a realizar funções gerais
    /// </summary>
    public partial class FuncoesGerais : BaseModulo
    {
		  /// <summary>
        /// Converte um valor para o tipo SQL definido
        /// </summary>
        public string ConverteParaTipoSQL(dynamic valor, string tipo)
        {
            // Read on every call, though only the datetime branch uses it, passing it to
            // CNPUtils.DataHoraPSql.
            string VersaoPostgreSQL = Conexao.BancoDados();
            switch (tipo)
            {
                case ("boolean"):
                    return (valor != null) ? 
                        valor.ToString(): 
                        "null";
                case ("decript"):
                    return "'" + BeltaroUtilsComponentes.Cript(valor) + "'";
                case ("int"):
                    return  (valor != null) ? 
                        valor.ToString():
                        "null";
                        
                case ("datetime"):
                    return (valor != null) ? 
                        CNPUtils.DataHoraPSql(valor, VersaoPostgreSQL) : 
                        "null";
                // Swaps a comma decimal separator for a dot, so 1,5 becomes 1.5.
                case ("double"):
                    return (valor != null) ?
                        valor.ToString().Replace(',', '.') :
                        "null";
                // Embedded quotes are doubled, so O'Neil becomes 'O''Neil'.
                case ("string"):
                case ("char"):
                return (valor != null) ? 
                        "'" + ((string)valor.ToString()).Replace("'", "''") + "'" :
                        "null";
                
                // Unknown type names return a C# null, not the text null.
                default:
                    return null;

            }

        }
	}
}
