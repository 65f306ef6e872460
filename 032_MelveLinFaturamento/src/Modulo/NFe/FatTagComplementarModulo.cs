/*
 * Lookup helpers that check whether a given code exists in a reference table, each returning a
 * column read back from the matching row. Groups, discount groups, categories and payment
 * conditions are scoped by empresa. Banks and origins are scoped by empresa and revenda.
 * Transaction types, marcas and GER_PARAM_CORINGA values are not scoped. Each helper takes an
 * optional DbTransaction so the read can run inside the caller's open transaction. Numeric lookups
 * use ObterScalar and most string lookups use Obter.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Faturamento.Modulo.NFe
{
    public class FatTagComplementarModulo : BaseModulo
    {
        #region Verifica NumeroGrupo
        /// <summary>
        /// Returns the PEC_GRUPO code when the group exists for that marca and empresa. A null
        /// grupo binds as SQL NULL, which never equals a column value, so no row can match.
        /// </summary>
        public int ValidaGrupo(int empresa, int? grupo, string marca, System.Data.Common.DbTransaction transaction = null)
        {
            const string query = @"SELECT PG.GRUPO 
                         FROM PEC_GRUPO PG 
				        WHERE PG.GRUPO   = :grupo 
				          AND PG.MARCA   = :marca
                          AND PG.EMPRESA = :empresa";

            return DbContext.ObterScalar<int>(query, new { empresa, grupo, marca }, transaction);
        }
        #endregion

        #region Verifica Grupo de Desconto
        /// <summary>
        /// Returns GRUPO_DESCONTO for the empresa. It is read with ObterScalar&lt;string&gt;,
        /// unlike the other string lookups.
        /// </summary>
        public string ValidaGrupoDesconto(int empresa, string grupoDesc, System.Data.Common.DbTransaction transaction = null)
        {
            const string query = @"SELECT PGD.GRUPO_DESCONTO
                          FROM PEC_GRUPO_DESCONTO PGD 
				         WHERE PGD.GRUPO_DESCONTO = :grupoDesc
				           AND PGD.EMPRESA = :empresa";

            return DbContext.ObterScalar<string>(query, new { empresa, grupoDesc }, transaction);
        }
        #endregion

        #region VerificaTipoTransacao
        /// <summary>
        /// Lookup of the transaction type, not scoped by empresa.
        /// </summary>
        public string ValidaTipoTransacao(string tipotransacao, System.Data.Common.DbTransaction transaction = null)
        {
            const string query = @"SELECT FTT.TIPO_TRANSACAO
				        FROM FAT_TIPO_TRANSACAO FTT
				        WHERE FTT.TIPO_TRANSACAO = :tipotransacao";
            return DbContext.Obter<string>(query, new { tipotransacao }, transaction);
        }
        #endregion

        #region VerificaMarca
        public string ValidaMarca(string nomeMarca, System.Data.Common.DbTransaction transaction = null)
        {
            const string query = @"SELECT GM.MARCA
				        FROM GER_MARCA GM
				        WHERE GM.MARCA = :nomeMarca";
            return DbContext.Obter<string>(query, new { nomeMarca }, transaction); ;
        }
        #endregion

        #region VerificaCategoria

        /// <summary>
        /// Same null rule as ValidaGrupo: a null CategoriaPeca never matches.
        /// </summary>
        public int ValidaCategoria(int empresa, int? CategoriaPeca, System.Data.Common.DbTransaction transaction = null)
        {
            const string query = @"SELECT PC.CATEGORIA
				        FROM PEC_CATEGORIA PC
				        WHERE PC.CATEGORIA = :CategoriaPeca
                          AND PC.EMPRESA = :empresa";
            return DbContext.ObterScalar<int>(query, new { empresa, CategoriaPeca }, transaction);
        }
        #endregion

        #region VerificaCondicaoPagamento
        /// <summary>
        /// A null CondicaoPag matches nothing. The alias FTP here stands for
        /// FAT_CONDICAO_PAGAMENTO.
        /// </summary>
        public int ValidaCondicaoPagamento(int empresa, int? CondicaoPag, System.Data.Common.DbTransaction transaction = null)
        {
            const string query = @"SELECT FTP.CONDICAO
				        FROM FAT_CONDICAO_PAGAMENTO FTP
				        WHERE FTP.CONDICAO = :CondicaoPag
                          AND FTP.EMPRESA = :empresa";

            return DbContext.ObterScalar<int>(query, new { empresa, CondicaoPag }, transaction);
        }
        #endregion

        #region VerificaBanco
        /// <summary>
        /// The bank code must exist for both empresa and revenda.
        /// </summary>
        public int ValidaBanco(int empresa, int revenda, int? codBanco, System.Data.Common.DbTransaction transaction = null)
        {
            const string query = @"SELECT FB.BANCO
				        FROM FIN_BANCO FB
				        WHERE FB.BANCO = :codBanco
                          AND FB.EMPRESA = :empresa
                          AND FB.REVENDA= :revenda";
            return DbContext.ObterScalar<int>(query, new { empresa, revenda, codBanco }, transaction);
        }
        #endregion

        #region VerificaOrigem
        /// <summary>
        /// Origin lookup with the same empresa and revenda scope as ValidaBanco.
        /// </summary>
        public int ValidaOrigem(int empresa, int revenda, int? codOrigem, System.Data.Common.DbTransaction transaction = null)
        {
            const string query = @"SELECT FO.ORIGEM
				        FROM FIN_ORIGEM FO
				        WHERE FO.ORIGEM  = :codOrigem
                          AND FO.EMPRESA = :empresa
                          AND FO.REVENDA = :revenda";

            return DbContext.ObterScalar<int>(query, new { empresa, revenda, codOrigem }, transaction);
        }
        #endregion
        #region VerificaTipoModalidade
        /// <summary>
        /// Shares its filter with ValidaTipoTransacao but returns the UTILIZA_DESPESAS column of
        /// the transaction type, not the code.
        /// </summary>
        public string ValidaTipoModalidade(string tipotransacao, System.Data.Common.DbTransaction transaction = null)
        {
            const string query = @"SELECT FTT.UTILIZA_DESPESAS
				        FROM FAT_TIPO_TRANSACAO FTT
				        WHERE FTT.TIPO_TRANSACAO = :tipotransacao";

            return DbContext.Obter<string>(query, new { tipotransacao }, transaction);
        }
        #endregion
        #region VerificaGeraLogBelrorix

        /// <summary>
        /// Reads the VALOR stored under a parameter name in GER_PARAM_CORINGA; interpreting that
        /// value is left to the caller.
        /// </summary>
        public string VerificaGravarLogBelrorix(string parametro, DbTransaction transaction = null)
        {
            const string query = @"select GPC.VALOR from 
                        GER_PARAM_CORINGA GPC
                        where GPC.PARAMETRO = :parametro";

            return DbContext.Obter<string>(query, new { parametro }, transaction);
        }

        #endregion
    }
}
