/*
 * Keeps coupon records in NORVINO_PROMO_CUPOM, with the same layout as the card table but a CUPOM
 * column and no used-value column. ManterCupom and RemoverCupom find a row by company, reseller
 * and contact, then call the ID-based insert, update or delete. New rows are written only while
 * BeltaroPromoUtils reports the promotion active for the company, and they receive a generated ID,
 * the next per-contact sequence and a default date and status. Each method forwards its optional
 * transaction to every DbContext call so reads and writes can share it, and AtualizaLogEnvio just
 * hands back SQL text for another caller to execute.
 */
using MelveLin.DTO.Models.BeltaroPromo;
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
    /// Lógica manipulacao de dados da tabela NORVINO_PROMO_CUPOM
    /// </summary>
    public class NorvinoPromoCupomModulo : BaseModulo
    {
        #region Construtor

        public NorvinoPromoCupomModulo() : this(null) { }

        /// <summary>
        /// Construtor da classe
        /// </summary>
        /// <param name="dbContext"></param>
        public NorvinoPromoCupomModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        #endregion

        #region Métodos

        /// <summary>
        /// Obtém a lista de registros da tabela NORVINO_PROMO_CUPOM
        /// </summary>
        public List<NorvinoPromoCupomModel> ObterListaNorvinoPromoCupom(IDbTransaction transaction = null)
        {
            // Aliases map each column onto the NorvinoPromoCupomModel property of the same name; a
            // renamed property needs its alias changed here as well.
            string query = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						SEQUENCIA Sequencia,
						CUPOM Cupom,
						TIPO Tipo,
						DTA_APLICACAO DtaAplicacao,
						DTA_ATUALIZACAO DtaAtualizacao,
						DTA_ENVIO DtaEnvio,
						STATUS Status,
						ID_LOG_INCLUSAO IdLogInclusao,
						ID_LOG_ENVIO IdLogEnvio,
						TRANSACAO Transacao
					FROM NORVINO_PROMO_CUPOM";
            // There is no filter and no bind variable, so the whole table is returned.
            return DbContext.ObterLista<NorvinoPromoCupomModel>(query, new { }, transaction);
        }

        /// <summary>
        /// Obtém um registro da tabela NORVINO_PROMO_CUPOM
        /// </summary>
        public NorvinoPromoCupomModel ObterRegistroNorvinoPromoCupom(NorvinoPromoCupomBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						SEQUENCIA Sequencia,
						CUPOM Cupom,
						TIPO Tipo,
						DTA_APLICACAO DtaAplicacao,
						DTA_ATUALIZACAO DtaAtualizacao,
						DTA_ENVIO DtaEnvio,
						STATUS Status,
						ID_LOG_INCLUSAO IdLogInclusao,
						ID_LOG_ENVIO IdLogEnvio,
						TRANSACAO Transacao
					FROM NORVINO_PROMO_CUPOM 
					WHERE 
						ID = :Id";
            // Only the identifier's Id feeds the :Id bind variable.
            return DbContext.Obter<NorvinoPromoCupomModel>(query, identificadorRegistro, transaction: transaction);
        }

        /// <summary>
        /// Obtém um registro da tabela NORVINO_PROMO_CUPOM
        /// </summary>
        public NorvinoPromoCupomModel ObterRegistroNorvinoPromoCupom(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            string query = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						SEQUENCIA Sequencia,
						CUPOM Cupom,
						TIPO Tipo,
						DTA_APLICACAO DtaAplicacao,
						DTA_ATUALIZACAO DtaAtualizacao,
						DTA_ENVIO DtaEnvio,
						STATUS Status,
						ID_LOG_INCLUSAO IdLogInclusao,
						ID_LOG_ENVIO IdLogEnvio,
						TRANSACAO Transacao
					FROM NORVINO_PROMO_CUPOM 
					WHERE 
						EMPRESA = :empresa
						and REVENDA = :revenda
						and CONTATO = :contato ";
            // This lookup by triple is what ManterCupom and RemoverCupom use to decide which ID to
            // write or delete.
            return DbContext.Obter<NorvinoPromoCupomModel>(query, new { empresa, revenda, contato }, transaction: transaction);
        }

        /// <summary>
        /// Cria ou altera o registro na tabela
        /// </summary>
        public void ManterCupom(NorvinoPromoCupomModel registro, IDbTransaction transaction = null)
        {
            // A null result becomes an empty model with Id 0, which routes the record to the
            // insert below.
            NorvinoPromoCupomModel registroExistente = ObterRegistroNorvinoPromoCupom(registro.Empresa, registro.Revenda, registro.Contato, transaction) ?? new NorvinoPromoCupomModel();
            if (registroExistente.Id > 0)
            {
                // Only the key is taken from the stored row; the record's own Sequencia and other
                // fields are written by the update as supplied.
                AlteraRegistroNorvinoPromoCupom(registro, new NorvinoPromoCupomBaseModel() { Id = registroExistente.Id }, transaction);
                return;
            }
            // The insert's result string is discarded, so an inactive promotion leaves no row and
            // raises nothing here.
            CriaRegistroNorvinoPromoCupom(registro, transaction);
        }

        /// <summary>
        /// Exclui o registro na tabela
        /// </summary>
        public void RemoverCupom(NorvinoPromoCupomModel registro, IDbTransaction transaction = null)
        {
            // Only Empresa, Revenda and Contato of the incoming record are used to locate the row.
            NorvinoPromoCupomModel registroExistente = ObterRegistroNorvinoPromoCupom(registro.Empresa, registro.Revenda, registro.Contato, transaction) ?? new NorvinoPromoCupomModel();
            if (registroExistente.Id > 0)
            {
                // When nothing matches the triple, the call ends without deleting or reporting
                // anything.
                ExcluiRegistroNorvinoPromoCupom(registroExistente.Id, transaction);
            }
        }

        /// <summary>
        /// Cria o registro na tabela
        /// </summary>
        public string CriaRegistroNorvinoPromoCupom(NorvinoPromoCupomModel registro, IDbTransaction transaction = null)
        {
            // An inactive promotion for the company returns an empty string before any ID is drawn
            // or any row is written.
            if (!BeltaroPromoUtils.BeltaroPromoAtivo(registro.Empresa))
            {
                return "";
            }
            // The ID is drawn from the shared numbering helper for column ID of
            // NORVINO_PROMO_CUPOM inside the same transaction, then cast to long.
            registro.Id = (long)new FuncoesGerais(DbContext).BuscaProximoNumeroTran(1, 1, "NORVINO_PROMO_CUPOM", "ID", 1, "", 0, transaction);
            // Example: a contact whose rows hold sequences 1 and 2 gets 3; a contact with no rows
            // gets 1.
            registro.Sequencia = BuscaBrirazoSequencia(registro.Empresa, registro.Revenda, registro.Contato, transaction);
            // An existing application date is kept; only a missing one is stamped with the current
            // local time.
            if (!registro.DtaAplicacao.HasValue)
            {
                registro.DtaAplicacao = DateTime.Now;
            }
            // A null or empty status defaults to "sales".
            if (string.IsNullOrEmpty(registro.Status))
            {
                registro.Status = "sales";
            }

            string query = @"INSERT INTO NORVINO_PROMO_CUPOM (
					ID,
					EMPRESA,
					REVENDA,
					CONTATO,
					SEQUENCIA,
					CUPOM,
					TIPO,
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
					:Cupom,
					:Tipo,
					:DtaAplicacao,
					:DtaAtualizacao,
					:DtaEnvio,
					:Status,
					:IdLogInclusao,
					:IdLogEnvio,
					:Transacao)";
            // A positive affected-row count means the insert succeeded; zero gives the "Nenhum
            // registro foi gravado" message.
            if (DbContext.Execute(query, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Obtém a próxima sequência do cupom
        /// </summary>
        public int BuscaBrirazoSequencia(int empresa, int revenda, long contato,IDbTransaction transaction = null)
        {
            // COALESCE turns the NULL that MAX yields over no rows into 0, so the first coupon for
            // a triple is numbered 1.
            string query = @"SELECT COALESCE(MAX(SEQUENCIA),0) +1 sequencia 
                           FROM NORVINO_PROMO_CUPOM 
					      WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda 
                            AND CONTATO = :contato ";

            // ExecuteScalar reads the single computed value as an int.
            var sequencia = DbContext.ExecuteScalar<int>(query, new { empresa, revenda, contato }, transaction: transaction);

            return sequencia;
        }
        /// <summary>
        /// Altera o registro na tabela NORVINO_PROMO_CUPOM
        /// </summary>
        public string AlteraRegistroNorvinoPromoCupom(NorvinoPromoCupomModel registro, NorvinoPromoCupomBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Exactly one date is stamped per call: the application date when it is missing,
            // otherwise the update date.
            if (!registro.DtaAplicacao.HasValue)
            {
                registro.DtaAplicacao = DateTime.Now;
            }
            else
            {
                registro.DtaAtualizacao = DateTime.Now;
            }
            // This is the same "sales" default as the insert, so an update never writes an empty
            // status.
            if (string.IsNullOrEmpty(registro.Status))
            {
                registro.Status = "sales";
            }

            string query = @"UPDATE NORVINO_PROMO_CUPOM SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						CONTATO = :Contato,
						SEQUENCIA = :Sequencia,
						CUPOM = :Cupom,
						TIPO = :Tipo,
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
                // The update model combines record and identifier, supplying :OriginalId for the
                // WHERE clause and the record's values for each SET column.
                if (DbContext.Execute(query, new NorvinoPromoCupomUpdateModel(registro, identificadorRegistro),transaction) > 0)
                    return "Registro atualizado com sucesso";
                return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                // Failures surface as BeltaroException with code 412 and the inner exception text.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'NORVINO_PROMO_CUPOM'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// Altera o status para inválido, caso o usuario cancele a venda
        /// </summary>
        public string AlteraStatusNorvinoPromoCupom(int empresa, int revenda, long contato, string status, IDbTransaction transaction = null)
        {
            // Every row for the triple is touched, but only its status and update date; the
            // message reports success if at least one row changed.
            string query = @"UPDATE NORVINO_PROMO_CUPOM SET 
							DTA_ATUALIZACAO = :dtaAtualizacao,
							STATUS = :status
						WHERE EMPRESA = :empresa
							AND REVENDA = :revenda
							AND CONTATO = :contato ";
            try
            {
                // dtaAtualizacao is taken from the local clock at the moment of the call.
                if (DbContext.Execute(query, new { dtaAtualizacao = DateTime.Now, empresa, revenda, contato, status },transaction) > 0)
                    return "Registro atualizado com sucesso";
                return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar status na tabela 'NORVINO_PROMO_CUPOM'." + e.ToString(), "", null, 412);
            }
        }
        /// <summary>
        /// Sql de atualização do log de envio
        /// </summary>
        public string AtualizaLogEnvio()
        {
            // Only the text is returned; the caller's parameter object must expose DtaEnvio,
            // Status, IdLogEnvio, Transacao, Empresa, Revenda and Contato, and all rows for that
            // triple are updated.
            return @"UPDATE NORVINO_PROMO_CUPOM SET
						DTA_ENVIO = :DtaEnvio,
						STATUS = :Status,
						ID_LOG_ENVIO = :IdLogEnvio,
						TRANSACAO = :Transacao
					WHERE EMPRESA = :Empresa
						AND REVENDA = :Revenda
						AND CONTATO = :Contato ";
        }
        /// <summary>
        /// Exclui o registro na tabela NORVINO_PROMO_CUPOM
        /// </summary>
        public string ExcluiRegistroNorvinoPromoCupom(long Id, IDbTransaction transaction = null)
        {
            string query = @"DELETE FROM NORVINO_PROMO_CUPOM WHERE ID = :Id";
            try
            {
                // The parameter object is a model with only Id set, used to bind :Id.
                var registroAfetado = DbContext.Execute(query, new NorvinoPromoCupomModel() { Id = Id },transaction);
                if (registroAfetado > 0)
                {
                    // The count is part of the message, for example "1 registro(s) excluído(s) com
                    // sucesso" for one row.
                    return registroAfetado + " registro(s) excluído(s) com sucesso";
                }
                return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                // Deletion failures are rethrown as BeltaroException with code 412, with the
                // database error text appended.
                throw new BeltaroException("Erro ao excluir registro na tabela 'NORVINO_PROMO_CUPOM'." + e.ToString(), null, 412);
            }
        }

        #endregion
    }
}
