/*
 * Reads single settings from CHR_PARAMETROS for one company and dealer, each method selecting one
 * column as a scalar.
 */
using MelveLin.DTO.Models.Fabrica.Obvavex;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Fabrica.Chrysler.Modulo
{
    public class ChrParametroModulo : BaseModulo
    {
        public ChrParametroModulo(IMelveLinDbContext dbContext = null) : base(dbContext) { }

        /// <summary>
        /// True only when the column is exactly "S"; null, empty, "N" or lower-case "s" all give
        /// false.
        /// </summary>
        public bool UtilizaSalesForceChr(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            var comandoSql = @"SELECT UTILIZA_SALES_FORCE
                                FROM CHR_PARAMETROS
                                WHERE EMPRESA = :Empresa
                                  AND REVENDA = :Revenda";

            var utilizaSalesforce = DbContext.ExecuteScalar<string>(comandoSql, new { Empresa, Revenda }, transaction);
            return !string.IsNullOrEmpty(utilizaSalesforce) && utilizaSalesforce.Equals("S");
        }

        /// <summary>
        /// Returns the stored column text as is, without turning it into a flag.
        /// </summary>
        public string BloqueioSalesForce(int empresa, int revenda)
        {
            var comandoSql = @"SELECT BLOQUEIO_SALES_FORCE
                                FROM CHR_PARAMETROS
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda";

            return DbContext.ExecuteScalar<string>(comandoSql, new { empresa, revenda });
        }

        public string RetornaNumeroDN(int empresa, int revenda)
        {
            var comandoSql = @"SELECT NUMERO_DN
                                FROM CHR_PARAMETROS
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda ";
            return DbContext.ExecuteScalar<string>(comandoSql, new { empresa, revenda });
        }

        /// <summary>
        /// tipo picks the column name, which is concatenated into the SQL because a column name
        /// cannot be a bind parameter. "PECA" selects TRANSACAO_PECAS_MVP and "SERVICO" selects
        /// TRANSACAO_SERVICOS_MVP. The comparison is case-sensitive, and the only text ever placed
        /// into the SQL this way is one of these two fixed names.
        /// </summary>
        public string ObterTransacaoMVP(int empresa, int revenda, string tipo = "PECA") 
        {
            string campo = string.Empty;

            if (tipo == "PECA")
                campo = "TRANSACAO_PECAS_MVP";

            if (tipo == "SERVICO")
                campo = "TRANSACAO_SERVICOS_MVP";

            var comandoSql = @"Select " + campo + @" from CHR_PARAMETROS
                              where EMPRESA = :empresa
                                and REVENDA = :revenda";

            // Uses ObterScalar, whereas the other reads in this class use ExecuteScalar.
            return DbContext.ObterScalar<string>(comandoSql, new { empresa, revenda });
        }
    }
}
