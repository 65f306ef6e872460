/*
 * Reads, inserts, updates and deletes rows of FAT_ENQUADRAMENTO_IPI, each identified by company,
 * resale, transaction type and taxation code, and writes an audit entry through FuncoesGerais
 * after every change. Every query reuses one shared column list whose aliases match the model's
 * property names, so rows map straight onto FatEnquadramentoIPIModel. Update and delete first read
 * the current row so the audit entry can hold the old values, then run the statement, then log it.
 * Listing goes through Conexao.GetInstance(), while the single-row reads and the writes go through
 * DbContext.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.Faturamento.Modulo
{
    public class FatEnquadramentoIPIModulo : BaseModulo
    {
        /// <summary>
        /// Shared helper used only to write the audit entry at the end of each insert, update and
        /// delete.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        #region GET
        /// <summary>
        /// Returns every row for one company and resale, sorted by transaction type and then by
        /// taxation code; both integers are written directly into the SQL text rather than bound.
        /// </summary>
        public List<FatEnquadramentoIPIModel> GetFatEnquadramentoIPI(int Empresa, int Revenda)
        {
            var sql = $"{GetSelectString()} where EMPRESA = {Empresa}\n" +
                      $"                                   and REVENDA = {Revenda}\n" +
                      $"                                   order by TIPO_TRANSACAO, CODIGO_TRIBUTACAO";
            return Conexao.GetInstance().ObterLista<FatEnquadramentoIPIModel>(sql, false);
        }
        /// <summary>
        /// Each alias matches a property of FatEnquadramentoIPIModel so the mapper can fill it by
        /// name; the trailing space lets callers append a where clause directly after the table
        /// name.
        /// </summary>
        static string GetSelectString()
        {
            return @"select 
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        TIPO_TRANSACAO as TipoTransacao,
                        CODIGO_TRIBUTACAO as CodigoTributacao,
                        CST_IPI as CstIpi,
                        ENQUADRAMENTO_IPI as EnquadramentoIpi,
                        CLIENTE as Cliente
                     from FAT_ENQUADRAMENTO_IPI ";
        }
        #endregion

        #region POST
        /// <summary>
        /// Each :name placeholder is bound to the model property of the same name; the model is
        /// logged as both old and new data because there is no earlier row.
        /// </summary>
        public void PostFatEnquadramentoIPI(FatEnquadramentoIPIModel model)
        {
            var sql = $@"insert into FAT_ENQUADRAMENTO_IPI 
                                    (EMPRESA, 
                                     REVENDA, 
                                     TIPO_TRANSACAO, 
                                     CODIGO_TRIBUTACAO, 
                                     CST_IPI, 
                                     ENQUADRAMENTO_IPI, 
                                     CLIENTE)
                                values
                                        (:Empresa, 
                                         :Revenda, 
                                         :TipoTransacao, 
                                         :CodigoTributacao, 
                                         :CstIpi, 
                                         :EnquadramentoIpi, 
                                         :Cliente)";
            DbContext.Execute(sql, model);
            // The log key joins the four key fields with dashes, so company 1, resale 2, type "V",
            // code 10 gives "1-2-V-10"; if the insert throws, this line is not reached and nothing
            // is logged.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "FAT_ENQUADRAMENTO_IPI",
                                             $"{model.Empresa}-{model.Revenda}-{model.TipoTransacao}-{model.CodigoTributacao}", model, model);
        }

        #endregion

        #region PUT
        /// <summary>
        /// TipoTransacao and CodigoTributacao are the key the row has now, while the model carries
        /// the new values, so this call can also move a row to a different key.
        /// </summary>
        public void PutFatEnquadramentoIPI(FatEnquadramentoIPIModel model, string TipoTransacao, int CodigoTributacao)
        {
            // The old row is read by its current key before the update, since afterwards it would
            // be found only under the new key.
            var dadosAnterior = DbContext.Obter<FatEnquadramentoIPIModel>(
                GetSelectString() + $" where EMPRESA = :Empresa\n" +
                                    $"                                                                                                 and REVENDA = :Revenda\n" +
                                    $"                                                                                                 and TIPO_TRANSACAO = :TipoTransacao\n" +
                                    $"                                                                                                 and CODIGO_TRIBUTACAO = :CodigoTributacao",
                new
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    TipoTransacao = TipoTransacao,
                    CodigoTributacao = CodigoTributacao
                }
            );

            // The new key values go in the SET clause and the old ones in the WHERE clause. The
            // old type is bound as :TipoTransacaoAnterior because :TipoTransacao already holds the
            // new type. Changing ("V", 10) to ("C", 12) therefore matches the row with type 'V'
            // and code 10 and writes 'C' and 12.
            string sql = $@"update FAT_ENQUADRAMENTO_IPI set
                                    TIPO_TRANSACAO = :TipoTransacao,
                                    CODIGO_TRIBUTACAO = :CodigoTributacao,
                                    CST_IPI = :CstIpi,
                                    ENQUADRAMENTO_IPI = :EnquadramentoIpi,
                                    CLIENTE = :Cliente
                                where
                                    EMPRESA = {model.Empresa} and
                                    REVENDA = {model.Revenda} and
                                    TIPO_TRANSACAO = :TipoTransacaoAnterior and
                                    CODIGO_TRIBUTACAO = {CodigoTributacao}";
            // Company, resale and the old code are already in the SQL text, so the anonymous
            // object binds only the new values and the old type.
            DbContext.Execute(sql, new
            {
                model.TipoTransacao,
                model.CodigoTributacao,
                model.CstIpi,
                model.EnquadramentoIpi,
                model.Cliente,
                TipoTransacaoAnterior = TipoTransacao
            });
            // Action "A"; the key string is built from the model's new values, so in the example
            // above the entry is logged under "1-2-C-12" with the old row as the earlier data.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "FAT_ENQUADRAMENTO_IPI",
                                             $"{model.Empresa}-{model.Revenda}-{model.TipoTransacao}-{model.CodigoTributacao}",
                                             dadosAnterior, model);
        }
        #endregion

        #region DELETE
        public void DeleteFatEnquadramentoIPI(int Empresa, int Revenda, string TipoTransacao, int CodigoTributacao)
        {
            // The row is read before deletion because it can no longer be read once the delete has
            // run.
            var dadosAnterior = DbContext.Obter<FatEnquadramentoIPIModel>(
                GetSelectString() + $" where EMPRESA = :Empresa\n" +
                                    $"                                                                                                 and REVENDA = :Revenda\n" +
                                    $"                                                                                                 and TIPO_TRANSACAO = :TipoTransacao\n" +
                                    $"                                                                                                 and CODIGO_TRIBUTACAO = :CodigoTributacao",
                new
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    TipoTransacao = TipoTransacao,
                    CodigoTributacao = CodigoTributacao
                }
            );

            // Only the transaction type, a string, is bound as a parameter; the three integer key
            // parts are written into the text.
            string sql = $@"delete from FAT_ENQUADRAMENTO_IPI 
                                where
                                    EMPRESA = {Empresa} and
                                    REVENDA = {Revenda} and
                                    TIPO_TRANSACAO = :TipoTransacao and
                                    CODIGO_TRIBUTACAO = {CodigoTributacao}";
            DbContext.Execute(sql, new { TipoTransacao });
            // Action "E"; the deleted row is passed as both old and new data because nothing
            // remains after the delete.
            _funcoesGerais.GravaLogAlteracao(Empresa, Revenda, "E", "FAT_ENQUADRAMENTO_IPI",
                                             $"{Empresa}-{Revenda}-{TipoTransacao}-{CodigoTributacao}",
                                             dadosAnterior, dadosAnterior);
        }
        #endregion

        #region OUTRAS FUNÇÕES
        /// <summary>
        /// Verifica se já existe os dados no banco
        /// </summary>
        public bool VerificaBanco(int Empresa, int Revenda, string TipoTransacao, int CodigoTributacao)
        {
            // Looks up a row by its full key only to test whether it exists; the returned fields
            // are not used.
            var sql = $"{GetSelectString()} where EMPRESA = {Empresa} and \n" +
                      $"                                                       REVENDA = {Revenda} and\n" +
                      $"                                                       TIPO_TRANSACAO = :TipoTransacao and \n" +
                      $"                                                       CODIGO_TRIBUTACAO = {CodigoTributacao}";
            // True when a row comes back and false when Obter returns null.
            return DbContext.Obter<FatEnquadramentoIPIModel>(sql, new { TipoTransacao }) != null ? true : false;
        }

        /// <summary>
        /// Verifica se existe enquadramento de IPI
        /// </summary>
        public bool EnquadramentoIpi(int empresa, int revenda, string tipoTransacao, int codigoTribut, int codCliente)
        {
            // Unlike VerificaBanco, all four key values are bound as parameters; the client code
            // does not filter the query and is checked only after the row is read.
            string sql = $"{GetSelectString()} where EMPRESA = :empresa\n" +
                         $"                                   and REVENDA = :revenda\n" +
                         $"                                   and TIPO_TRANSACAO = :tipoTransacao\n" +
                         $"                                   and CODIGO_TRIBUTACAO = :codigoTribut\n" +
                         $"                                   order by TIPO_TRANSACAO, CODIGO_TRIBUTACAO";


            // With a stored Cliente of 500, a call with codCliente 500 returns true and a call
            // with 501 returns false.
            var retorno = DbContext.Obter<FatEnquadramentoIPIModel>(sql, new
            {
                empresa,
                revenda,
                tipoTransacao,
                codigoTribut
            });

            // With no row for the key there is nothing to compare against, so the result is false
            // whatever client is passed.
            if (retorno == null) return false;

            // An entry with a Cliente of zero or less names no customer, so the result is false,
            // as in FuncoesGerais.EnquadramentoIPI.
            if (retorno.Cliente > 0)
            {
                // An entry with a positive Cliente reports true only when the customer passed in
                // is the one it names; any other customer gets false, exactly as when no entry
                // exists.
                return retorno.Cliente == codCliente;
            }

            return false;
        }

        #endregion
    }
}
