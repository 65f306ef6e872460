/*
 * Reads and writes rows of OFI_IND_REF_NF_TRANSF through the DbContext inherited from BaseModulo,
 * binding named parameters from anonymous objects or models whose property names match the
 * placeholders. Both read methods build on one shared column list, whose aliases match the model
 * property names so rows map onto OfiIndRefNfTransfModel. Insert and delete return a Portuguese
 * status message whether or not a row was affected. Update instead throws when nothing matched.
 * Any database error is rethrown as a BeltaroException with code 412 that carries the original
 * message text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulos
{
    /// <summary>
    /// Transfer-invoice defaults of the industrialisation transactions (OFI_IND_REF_NF_TRANSF),
    /// keyed by company, store, transaction type and invoice transaction type. Rows hang off
    /// OFI_IND_REF by TIPO_TRANSACAO (see OfiIndRefModulo.OfiIndRefPossuiVinculoComOfiIndRefNfTransf).
    /// </summary>
    public class OfiIndRefNfTransfModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with null, so BaseModulo alone decides what DbContext
        /// becomes when no context is supplied.
        /// </summary>
        public OfiIndRefNfTransfModulo() : this(null)
        {
        }

        public OfiIndRefNfTransfModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Each column is aliased to its model property name, which is what lets ObterLista and
        /// Obter fill the model. The string ends in a space, and callers append their where clause
        /// directly after it.
        /// </summary>
        private const string Colunas = @"select EMPRESA Empresa,
                                                REVENDA Revenda,
                                                TIPO_TRANSACAO TipoTransacao,
                                                TIPO_TRANSACAO_NF TipoTransacaoNf,
                                                CONDICAO_PAGTO CondicaoPagto,
                                                VIA_TRANSPORTE ViaTransporte,
                                                MODELO_NF ModeloNf,
                                                SERIE Serie,
                                                CFO_VEI CfoVei,
                                                IMPRIME_NF ImprimeNf
                                           from OFI_IND_REF_NF_TRANSF ";

        /// <summary>
        /// All transfer-invoice settings of the store; with tipoTransacao, only those of that
        /// transaction type. Ordered by transaction type and invoice transaction type.
        /// </summary>
        public List<OfiIndRefNfTransfModel> ObterListaOfiIndRefNfTransf(int empresa, int revenda, string tipoTransacao = null, IDbTransaction transaction = null)
        {
            // Company and store are always required. All further filtering and the ordering are
            // appended to this text in sequence.
            var commandText = Colunas + @"
                                          where EMPRESA = :empresa
                                            and REVENDA = :revenda ";

            // IsNullOrEmpty treats an empty string like null, so tipoTransacao "" also returns
            // every transaction type of the store rather than matching a blank type.
            if (!string.IsNullOrEmpty(tipoTransacao))
            {
                commandText += " and TIPO_TRANSACAO = :tipoTransacao ";
            }

            // The order clause has to be appended after the optional filter, because SQL requires
            // where conditions to come before order by.
            commandText += " order by TIPO_TRANSACAO, TIPO_TRANSACAO_NF";

            // tipoTransacao is placed in the parameter object even when the filter was skipped.
            // The SQL only references it when the extra condition was appended. This is the one
            // read method that forwards the caller's transaction.
            return DbContext.ObterLista<OfiIndRefNfTransfModel>(commandText, new { empresa, revenda, tipoTransacao }, transaction);
        }

        /// <summary>
        /// The setting with the given four-part key, or null.
        /// </summary>
        public OfiIndRefNfTransfModel ObterRegistroOfiIndRefNfTransf(OfiIndRefNfTransfBaseModel identificadorRegistro)
        {
            var commandText = Colunas + @"
                                          where EMPRESA = :Empresa
                                            and REVENDA = :Revenda
                                            and TIPO_TRANSACAO = :TipoTransacao
                                            and TIPO_TRANSACAO_NF = :TipoTransacaoNf ";

            // All four key parts are bound by name from identificadorRegistro, so the anonymous
            // member names must match the :Empresa-style placeholders. No transaction argument is
            // passed here.
            return DbContext.Obter<OfiIndRefNfTransfModel>(commandText, new
            {
                identificadorRegistro.Empresa,
                identificadorRegistro.Revenda,
                identificadorRegistro.TipoTransacao,
                identificadorRegistro.TipoTransacaoNf
            });
        }

        /// <summary>
        /// Inserts a setting. A duplicate key is reported as "Registro já inserido!" (412).
        /// </summary>
        public string CriaRegistroOfiIndRefNfTransf(OfiIndRefNfTransfModel registro)
        {
            var commandText = @" insert into OFI_IND_REF_NF_TRANSF (EMPRESA,
                                                                    REVENDA,
                                                                    TIPO_TRANSACAO,
                                                                    TIPO_TRANSACAO_NF,
                                                                    CONDICAO_PAGTO,
                                                                    VIA_TRANSPORTE,
                                                                    MODELO_NF,
                                                                    SERIE,
                                                                    CFO_VEI,
                                                                    IMPRIME_NF)
                                                            values (:Empresa,
                                                                    :Revenda,
                                                                    :TipoTransacao,
                                                                    :TipoTransacaoNf,
                                                                    :CondicaoPagto,
                                                                    :ViaTransporte,
                                                                    :ModeloNf,
                                                                    :Serie,
                                                                    :CfoVei,
                                                                    :ImprimeNf) ";
            try
            {
                // The model itself is the parameter object. Each placeholder above must have a
                // property of the same name on OfiIndRefNfTransfModel.
                var linhasAfetadas = DbContext.Execute(commandText, registro);
                if (linhasAfetadas > 0)
                {
                    return "Registro gravado com sucesso";
                }
                // A statement that completes but affects no rows is reported through this message,
                // not an exception.
                return "Nenhum registro foi gravado";
            }
            catch (Exception e)
            {
                // A duplicate is recognised only by text. The message is upper-cased, so "primary
                // key" and "Duplicate Key" both match. Any other failure keeps its raw message
                // appended to the generic text. Both outcomes carry 412.
                if (e.Message.ToUpper().Contains("PRIMARY KEY") || e.Message.ToUpper().Contains("DUPLICATE KEY"))
                {
                    throw new BeltaroException("Registro já inserido!", null, 412);
                }
                throw new BeltaroException("Erro ao gravar registro na tabela 'OFI_IND_REF_NF_TRANSF'. " + e.Message, null, 412);
            }
        }

        /// <summary>
        /// Updates the setting found by identificadorRegistro; the key columns are set too, so the
        /// key itself can be changed in the same statement.
        /// </summary>
        public string AlteraRegistroOfiIndRefNfTransf(OfiIndRefNfTransfModel registro, OfiIndRefNfTransfBaseModel identificadorRegistro)
        {
            var commandText = @" update OFI_IND_REF_NF_TRANSF
                                    set EMPRESA = :Empresa,
                                        REVENDA = :Revenda,
                                        TIPO_TRANSACAO = :TipoTransacao,
                                        TIPO_TRANSACAO_NF = :TipoTransacaoNf,
                                        CONDICAO_PAGTO = :CondicaoPagto,
                                        VIA_TRANSPORTE = :ViaTransporte,
                                        MODELO_NF = :ModeloNf,
                                        SERIE = :Serie,
                                        CFO_VEI = :CfoVei,
                                        IMPRIME_NF = :ImprimeNf
                                  where EMPRESA = :OriginalEmpresa
                                    and REVENDA = :OriginalRevenda
                                    and TIPO_TRANSACAO = :OriginalTipoTransacao
                                    and TIPO_TRANSACAO_NF = :OriginalTipoTransacaoNf ";
            try
            {
                // OfiIndRefNfTransfUpdateModel has to supply the new values under the plain names
                // and the current key under the Original* names. For example, renaming
                // TipoTransacaoNf binds the new value to :TipoTransacaoNf and the stored one to
                // :OriginalTipoTransacaoNf.
                var linhasAfetadas = DbContext.Execute(commandText, new OfiIndRefNfTransfUpdateModel(registro, identificadorRegistro));
                if (linhasAfetadas > 0)
                {
                    return "Registro atualizado com sucesso!";
                }
            }
            catch (Exception e)
            {
                // Only failures of Execute land here. The no-rows case falls through the try and
                // is handled below.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_IND_REF_NF_TRANSF'. " + e.Message, null, 412);
            }

            // Reached when the where clause matched nothing, for instance because
            // identificadorRegistro names a key that no longer exists. Unlike insert and delete,
            // this case is thrown with 412 instead of returned as a message.
            throw new BeltaroException("Nenhum registro foi atualizado!", null, 412);
        }

        /// <summary>
        /// Deletes the setting with the given key and reports how many rows went.
        /// </summary>
        public string ExcluiRegistroOfiIndRefNfTransf(int empresa, int revenda, string tipoTransacao, string tipoTransacaoNf)
        {
            var commandText = @" delete from OFI_IND_REF_NF_TRANSF
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and TIPO_TRANSACAO = :tipoTransacao
                                    and TIPO_TRANSACAO_NF = :tipoTransacaoNf ";
            try
            {
                // All four key columns are bound, so only rows matching the full key are removed.
                var linhasAfetadas = DbContext.Execute(commandText, new { empresa, revenda, tipoTransacao, tipoTransacaoNf });
                if (linhasAfetadas > 0)
                {
                    // The message includes the affected count. One deleted row gives "1
                    // registro(s) excluído(s) com sucesso".
                    return linhasAfetadas.ToString() + " registro(s) excluído(s) com sucesso";
                }
                // A missing key is not an error here; the caller receives this message instead.
                return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                // Any database failure, such as a rejected delete, surfaces as 412 with the
                // original message appended.
                throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_IND_REF_NF_TRANSF'. " + e.Message, null, 412);
            }
        }
    }
}
