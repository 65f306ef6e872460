/*
 * Reads and writes sca_reserva_credito rows, each identified by EMPRESA, REVENDA and CONTATO.
 * Reads alias the columns to the model's property names so DbContext can fill the models. Writes
 * bind named parameters from a model and take an optional transaction so a caller can group them
 * with other work. Update and delete wrap database errors in BeltaroException with status 412;
 * insert lets them rise unchanged.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.ScaClienteCws;
using MelveLin.DTO.Models.ScaReservaCredito;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaReservaCreditoModulo : BaseModulo
    {
        #region Construtores

        public ScaReservaCreditoModulo() : this(null)
        { }

        public ScaReservaCreditoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        { }
        #endregion

        #region Consultas

        /// <summary>
        /// Returns every reservation of the company and dealer, whatever its SITUACAO.
        /// </summary>
        public List<ScaReservaCreditoModel> ObterListaScaReservaCredito(int empresa, int revenda, System.Data.IDbTransaction transaction = default)
        {
            var query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						DATA_AGENDAMENTO DataAgendamento,
						DATA_RESERVA DataReserva,
						DATA_CONFIRMACAO DataConfirmacao,
						SITUACAO Situacao
					FROM sca_reserva_credito
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            return DbContext.ObterLista<ScaReservaCreditoModel>(query, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// The identifier model supplies :Empresa, :Revenda and :Contato, so only its key
        /// properties matter here.
        /// </summary>
        public ScaReservaCreditoModel ObterRegistroScaReservaCredito(ScaReservaCreditoBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = default)
        {
            var query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						DATA_AGENDAMENTO DataAgendamento,
						DATA_RESERVA DataReserva,
						DATA_CONFIRMACAO DataConfirmacao,
						SITUACAO Situacao
					FROM sca_reserva_credito 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CONTATO = :Contato";

            return DbContext.Obter<ScaReservaCreditoModel>(query, identificadorRegistro, transaction);
        }
        #endregion
        #region Commands

        public string CriaRegistroScaReservaCredito(ScaReservaCreditoModel registro, System.Data.IDbTransaction transaction = default)
        {
            // The whole record, dates and SITUACAO included, is bound by name from the model's
            // properties.
            var query = @"INSERT INTO sca_reserva_credito (
					EMPRESA,
					REVENDA,
					CONTATO,
					DATA_AGENDAMENTO,
					DATA_RESERVA,
					DATA_CONFIRMACAO,
					SITUACAO)
					VALUES (
					:Empresa,
					:Revenda,
					:Contato,
					:DataAgendamento,
					:DataReserva,
					:DataConfirmacao,
					:Situacao)";
            // This method has no try/catch, so any database error reaches the caller as raised.
            if (DbContext.Execute(query, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        public string AlteraRegistroScaReservaCredito(ScaReservaCreditoModel registro, ScaReservaCreditoBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = default)
        {
            // The key columns are in the SET list and the WHERE clause uses the Original* values.
            // A changed key therefore moves the row: original contact 100 with a new Contato of
            // 200 rewrites that row as contact 200.
            var query = @"UPDATE sca_reserva_credito SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						CONTATO = :Contato,
						DATA_AGENDAMENTO = :DataAgendamento,
						DATA_RESERVA = :DataReserva,
						DATA_CONFIRMACAO = :DataConfirmacao,
						SITUACAO = :Situacao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND CONTATO = :OriginalContato";
            try
            {
                // ScaReservaCreditoUpdateModel combines the new values and the original key into
                // one parameter object, so both sets of names can bind in the same statement.
                var updateModel = new ScaReservaCreditoUpdateModel(registro, identificadorRegistro);
                if (DbContext.Execute(query, updateModel, transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException(
                    "Erro ao atualizar registro na tabela 'sca_reserva_credito'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(),
                    httpStatusCode: 412);
            }
        }

        public string ExcluiRegistroScaReservaCredito(int Empresa, int Revenda, long Contato, System.Data.IDbTransaction transaction = default)
        {
            var query = @"DELETE FROM sca_reserva_credito WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CONTATO = :Contato";
            try
            {
                // Only the key properties are filled, because the DELETE binds only :Empresa,
                // :Revenda and :Contato.
                var qtdRegistrosAfetados = DbContext.Execute(query, new ScaReservaCreditoModel() { Empresa = Empresa, Revenda = Revenda, Contato = Contato }, transaction);
                if (qtdRegistrosAfetados > 0)
                {
                    // The message reports how many rows were removed, for example "1 registro(s)
                    // excluído(s) com sucesso".
                    return $"{qtdRegistrosAfetados.ToString()} registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException(
                    "Erro ao excluir registro na tabela 'sca_reserva_credito'." + e.ToString(),
                    httpStatusCode: 412);
            }
        }
        #endregion
    }

}
