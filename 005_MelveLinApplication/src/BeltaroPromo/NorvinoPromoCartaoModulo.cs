/*
 * Stores and maintains card records in NORVINO_PROMO_CARTAO, one logical entry per company,
 * reseller and contact triple, each row also carrying a generated ID and a per-contact sequence.
 * ManterCartao and RemoverCartao look a row up by that triple and then call the ID-based create,
 * update or delete methods. Creation is skipped when BeltaroPromoUtils reports the promotion
 * inactive for the company; otherwise it draws a new ID and sequence and fills in a default date
 * and status before inserting. Every method forwards its optional transaction to each DbContext
 * call, so a lookup and the write that follows can share one transaction, while AtualizaLogEnvio
 * only returns SQL text for a caller to run.
 */
using MelveLin.DTO.Models.BeltaroPromo.Motor;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Geral;

namespace MelveLin.Application.BeltaroPromo
{
    /// <summary>
    /// Lógica manipulacao de dados da tabela NORVINO_PROMO_CARTAO
    /// </summary>
    public class NorvinoPromoCartaoModulo : BaseModulo
    {
        #region Construtor

        public NorvinoPromoCartaoModulo() : this(null) { }

        /// <summary>
        /// Construtor da classe
        /// </summary>
        /// <param name="dbContext"></param>
        public NorvinoPromoCartaoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        #endregion

        #region Métodos

        /// <summary>
        /// Obtém a lista de registros da tabela NORVINO_PROMO_CARTAO
        /// </summary>
        public List<NorvinoPromoCartaoModel> ObterListaNorvinoPromoCartao(IDbTransaction transaction = null)
        {
            // Each column is aliased to the model's property name, which is how rows are mapped
            // onto NorvinoPromoCartaoModel; renaming a property means renaming its alias here too.
            string query = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						SEQUENCIA Sequencia,
						CARTAO Cartao,
						TIPO Tipo,
						VAL_UTILIZADO ValUtilizado,
						DTA_APLICACAO DtaAplicacao,
						DTA_ATUALIZACAO DtaAtualizacao,
						DTA_ENVIO DtaEnvio,
						STATUS Status,
						ID_LOG_INCLUSAO IdLogInclusao,
						ID_LOG_ENVIO IdLogEnvio,
						TRANSACAO Transacao
					FROM NORVINO_PROMO_CARTAO";
            // The query has no bind variables, so an empty anonymous object is passed and every
            // row of the table is returned.
            return DbContext.ObterLista<NorvinoPromoCartaoModel>(query, new { }, transaction);
        }

        /// <summary>
        /// Obtém um registro da tabela NORVINO_PROMO_CARTAO
        /// </summary>
        public NorvinoPromoCartaoModel ObterRegistroNorvinoPromoCartao(NorvinoPromoCartaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						SEQUENCIA Sequencia,
						CARTAO Cartao,
						TIPO Tipo,
						VAL_UTILIZADO ValUtilizado,
						DTA_APLICACAO DtaAplicacao,
						DTA_ATUALIZACAO DtaAtualizacao,
						DTA_ENVIO DtaEnvio,
						STATUS Status,
						ID_LOG_INCLUSAO IdLogInclusao,
						ID_LOG_ENVIO IdLogEnvio,
						TRANSACAO Transacao
					FROM NORVINO_PROMO_CARTAO 
					WHERE 
						ID = :Id";
            // The identifier's Id property supplies the :Id bind variable; the other lookup in
            // this class searches by the company, reseller and contact triple instead.
            return DbContext.Obter<NorvinoPromoCartaoModel>(query, identificadorRegistro, transaction: transaction);
        }

        /// <summary>
        /// Obtém um registro da tabela NORVINO_PROMO_CARTAO
        /// </summary>
        public NorvinoPromoCartaoModel ObterRegistroNorvinoPromoCartao(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            string query = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						SEQUENCIA Sequencia,
						CARTAO Cartao,
						TIPO Tipo,
						VAL_UTILIZADO ValUtilizado,
						DTA_APLICACAO DtaAplicacao,
						DTA_ATUALIZACAO DtaAtualizacao,
						DTA_ENVIO DtaEnvio,
						STATUS Status,
						ID_LOG_INCLUSAO IdLogInclusao,
						ID_LOG_ENVIO IdLogEnvio,
						TRANSACAO Transacao
					FROM NORVINO_PROMO_CARTAO 
					WHERE 
						EMPRESA = :empresa
						and REVENDA = :revenda
						and CONTATO = :contato ";
            // The anonymous object's member names match the lower-case bind variables :empresa,
            // :revenda and :contato.
            return DbContext.Obter<NorvinoPromoCartaoModel>(query, new { empresa, revenda, contato }, transaction: transaction);
        }

        /// <summary>
        /// Cria ou altera o registro na tabela
        /// </summary>
        public void ManterCartao(NorvinoPromoCartaoModel registro, IDbTransaction transaction = null)
        {
            // A missing row comes back as null and is replaced by an empty model whose Id is 0, so
            // the test below sends the record down the insert path.
            NorvinoPromoCartaoModel registroExistente = ObterRegistroNorvinoPromoCartao(registro.Empresa, registro.Revenda, registro.Contato, transaction) ?? new NorvinoPromoCartaoModel();
            if (registroExistente.Id > 0)
            {
                // The existing row's Id is passed as the key, so any Id already set on the
                // incoming record is not used to pick the row.
                // The stored sequence is kept, so the per-contact numbering is not replaced.
                registro.Sequencia = registroExistente.Sequencia;
                AlteraRegistroNorvinoPromoCartao(registro, new NorvinoPromoCartaoBaseModel() { Id = registroExistente.Id }, transaction);
                return;
            }
            // The insert assigns its own ID and sequence, overwriting any values the record
            // already held for those fields; its result string is discarded here, including the
            // empty string returned when the promotion is inactive.
            CriaRegistroNorvinoPromoCartao(registro, transaction);
        }

        /// <summary>
        /// Exclui o registro na tabela
        /// </summary>
        public void RemoverCartao(NorvinoPromoCartaoModel registro, IDbTransaction transaction = null)
        {
            // Same lookup as ManterCartao: the incoming record only has to carry Empresa, Revenda
            // and Contato.
            NorvinoPromoCartaoModel registroExistente = ObterRegistroNorvinoPromoCartao(registro.Empresa, registro.Revenda, registro.Contato, transaction) ?? new NorvinoPromoCartaoModel();
            if (registroExistente.Id > 0)
            {
                // Deletion goes by the stored row's ID; when no row matches the triple nothing is
                // deleted and no error is raised.
                ExcluiRegistroNorvinoPromoCartao(registroExistente.Id, transaction);
            }
        }

        /// <summary>
        /// Cria o registro na tabela
        /// </summary>
        public string CriaRegistroNorvinoPromoCartao(NorvinoPromoCartaoModel registro, IDbTransaction transaction = null)
        {
            // Nothing is inserted and no ID is drawn when the promotion is inactive for the
            // record's company; callers get an empty string instead of a status message.
            if (!BeltaroPromoUtils.BeltaroPromoAtivo(registro.Empresa))
            {
                return "";
            }
            // The new ID comes from the shared numbering helper for column ID of
            // NORVINO_PROMO_CARTAO, inside the caller's transaction, and is cast to long.
            registro.Id = (long)new FuncoesGerais(DbContext).BuscaProximoNumeroTran(1, 1, "NORVINO_PROMO_CARTAO", "ID", 1, "", 0, transaction);
            // The sequence is computed before the insert, so the new row takes the next number
            // after those already stored for its contact.
            registro.Sequencia = BuscaBrirazoSequencia(registro.Empresa, registro.Revenda, registro.Contato, transaction);
            // A caller-supplied application date is kept; only a missing one is set to the current
            // local time.
            if (!registro.DtaAplicacao.HasValue)
            {
                registro.DtaAplicacao = DateTime.Now;
            }
            if (string.IsNullOrEmpty(registro.Status))
            {
                registro.Status = "sales";
            }

            string query = @"INSERT INTO NORVINO_PROMO_CARTAO (
					ID,
					EMPRESA,
					REVENDA,
					CONTATO,
					SEQUENCIA,
					CARTAO,
					TIPO,
					VAL_UTILIZADO,
					DTA_APLICACAO,
					DTA_ATUALIZACAO,
					DTA_ENVIO,
					STATUS,
					ID_LOG_INCLUSAO,
					ID_LOG_ENVIO,
					TRANSACAO)
					VALUES (
					:Id,
					:Empresa,
					:Revenda,
					:Contato,
					:Sequencia,
					:Cartao,
					:Tipo,
					:ValUtilizado,
					:DtaAplicacao,
					:DtaAtualizacao,
					:DtaEnvio,
					:Status,
					:IdLogInclusao,
					:IdLogEnvio,
					:Transacao)";
            // Execute returns the affected row count; any count above zero yields the success
            // message.
            if (DbContext.Execute(query, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Obtém a próxima sequência do cartão
        /// </summary>
        public int BuscaBrirazoSequencia(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Example: stored sequences 1 and 3 for the triple give 4; with no rows MAX is null,
            // COALESCE turns it into 0 and the result is 1.
            string query = @"SELECT COALESCE(MAX(SEQUENCIA),0) +1 sequencia 
                           FROM NORVINO_PROMO_CARTAO 
					      WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda 
                            AND CONTATO = :contato ";

            var sequencia = DbContext.ExecuteScalar<int>(query, new { empresa, revenda, contato }, transaction: transaction);

            return sequencia;
        }
        /// <summary>
        /// Altera o registro na tabela NORVINO_PROMO_CARTAO
        /// </summary>
        public string AlteraRegistroNorvinoPromoCartao(NorvinoPromoCartaoModel registro, NorvinoPromoCartaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // A record without an application date gets one now and keeps DtaAtualizacao as
            // supplied; a record that already has one gets DtaAtualizacao set to now instead, so
            // only one of the two dates is stamped per call.
            if (!registro.DtaAplicacao.HasValue)
            {
                registro.DtaAplicacao = DateTime.Now;
            }
            else
            {
                registro.DtaAtualizacao = DateTime.Now;
            }
            // A null or empty status falls back to "sales", the same default the insert uses.
            if (string.IsNullOrEmpty(registro.Status))
            {
                registro.Status = "sales";
            }

            string query = @"UPDATE NORVINO_PROMO_CARTAO SET
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						CONTATO = :Contato,
						SEQUENCIA = :Sequencia,
						CARTAO = :Cartao,
						TIPO = :Tipo,
						VAL_UTILIZADO = :ValUtilizado,
						DTA_APLICACAO = :DtaAplicacao,
						DTA_ATUALIZACAO = :DtaAtualizacao,
						DTA_ENVIO = :DtaEnvio,
						STATUS = :Status,
						ID_LOG_INCLUSAO = :IdLogInclusao,
						ID_LOG_ENVIO = :IdLogEnvio,
						TRANSACAO = :Transacao
					WHERE
						ID = :OriginalId";
            try
            {
                // The update model is built from both the record and the identifier; it has to
                // supply :OriginalId, which picks the row, along with every value in the SET list.
                if (DbContext.Execute(query, new NorvinoPromoCartaoUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                // Any failure is rethrown as BeltaroException with code 412, with the database
                // error text appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'NORVINO_PROMO_CARTAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// Altera o status para inválido, caso o usuario cancele a venda
        /// </summary>
        public string AlteraStatusNorvinoPromoCartao(int empresa, int revenda, long contato, string status, IDbTransaction transaction = null)
        {
            // Status and update date change on every row matching the triple rather than on a
            // single ID, and the other columns are left untouched.
            string query = @"UPDATE NORVINO_PROMO_CARTAO SET 
							DTA_ATUALIZACAO = :dtaAtualizacao,
							STATUS = :status
						WHERE EMPRESA = :empresa
							AND REVENDA = :revenda
							AND CONTATO = :contato ";
            try
            {
                if (DbContext.Execute(query, new { dtaAtualizacao = DateTime.Now, empresa, revenda, contato, status }, transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar status na tabela 'NORVINO_PROMO_CARTAO'." + e.ToString(), "", null, 412);
            }
        }
        /// <summary>
        /// Sql de atualização do log de envio
        /// </summary>
        public string AtualizaLogEnvio()
        {
            // The SQL is only returned, never executed here; whoever runs it must bind DtaEnvio,
            // Status, IdLogEnvio, Transacao, Empresa, Revenda and Contato, and it updates every
            // row for that triple.
            return @"UPDATE NORVINO_PROMO_CARTAO SET
						DTA_ENVIO = :DtaEnvio,
						STATUS = :Status,
						ID_LOG_ENVIO = :IdLogEnvio,
						TRANSACAO = :Transacao
					WHERE EMPRESA = :Empresa
						AND REVENDA = :Revenda
						AND CONTATO = :Contato ";
        }
        /// <summary>
        /// Exclui o registro na tabela NORVINO_PROMO_CARTAO
        /// </summary>
        public string ExcluiRegistroNorvinoPromoCartao(long Id, IDbTransaction transaction = null)
        {
            string query = @"DELETE FROM NORVINO_PROMO_CARTAO WHERE ID = :Id";
            try
            {
                // A model with only Id set serves as the parameter object for :Id.
                var registroAfetado = DbContext.Execute(query, new NorvinoPromoCartaoModel() { Id = Id }, transaction);
                if (registroAfetado > 0)
                {
                    // The message includes the count, for example "1 registro(s) excluído(s) com
                    // sucesso" for one deleted row.
                    return registroAfetado + " registro(s) excluído(s) com sucesso";
                }
                return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'NORVINO_PROMO_CARTAO'." + e.ToString(), null, 412);
            }
        }

        #endregion
    }
}
