/*
 * Reads and maintains FAT_CLIENTE_ALERTA, the alert messages kept per client and identified by
 * CLIENTE plus SEQUENCIA. ObterLista builds its WHERE clause from two optional filters and
 * compares the stored dates with today's date. ObterListaMensagensAtendimento returns only the
 * message text for alerts that have started. The remaining methods read all rows of a client, or
 * insert, update and delete one row, and can run in a caller's transaction.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.Faturamento.Modulo
{
    public class FatClienteAlertaModulo : BaseModulo
    {
        /// <summary>
        /// The parameterless constructor passes a null context to BaseModulo.
        /// </summary>
        public FatClienteAlertaModulo() : this(null) { }
        public FatClienteAlertaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// With both filters on, a row passes when INATIVO is null or 'N' and today's date is
        /// inside DTA_INICIO..DTA_FIM, or at or after DTA_INICIO when DTA_FIM is null.
        /// </summary>
        public List<FatClienteAlertaModel> ObterLista(int pCliente, bool pSomenteAtivos = true, bool pSomenteValidos = true)
        {
            // Each fragment begins with " and" because it is appended after the fixed CLIENTE
            // condition. With both flags false, every row of the client is returned.
            var where = string.Empty;

            if (pSomenteAtivos)
            {
                where = " and (INATIVO is null or INATIVO = 'N')";
            }

            if (pSomenteValidos)
            {
                where += " and ((DTA_FIM is not null and :Data between DTA_INICIO and DTA_FIM) or (DTA_FIM is null and :Data >= DTA_INICIO))";
            }

            string SQL = $@"Select  CLIENTE Cliente,
                                    SEQUENCIA Sequencia,
                                    DTA_INICIO DtaInicio,
                                    DTA_FIM DtaFim,
                                    INATIVO Inativo,
                                    MENSAGEM Mensagem
                            From FAT_CLIENTE_ALERTA
                            Where CLIENTE = :Cliente
                                {where}";

            // Data carries only the date, so a row whose DTA_FIM is today at midnight still
            // matches for the whole of that day.
            return DbContext.ObterLista<FatClienteAlertaModel>(SQL, new { Cliente = pCliente, Data = DateTime.Now.Date });
        }

        public List<string> ObterListaMensagensAtendimento(int cliente)
        {
            // The time part is dropped, so the comparison against DTA_INICIO works at day level.
            DateTime Hoje = DateTime.Now.Date;

            // In SQL a NULL INATIVO fails the <> 'S' test, so rows with no flag are accepted
            // explicitly, as ObterLista treats them as active.
            var SQL = @"SELECT MENSAGEM
                            FROM FAT_CLIENTE_ALERTA
                            WHERE CLIENTE = :cliente
                            AND (INATIVO is null or INATIVO <> 'S')
                            and DTA_INICIO <= :data ";
            return DbContext.ObterLista<string>(SQL, new { cliente, @data = Hoje });
        }


        public List<FatClienteAlertaModel> ObterRegistrosFatClienteAlerta(int cliente, IDbTransaction transaction = null)
        {
            var SQL = @"SELECT 
						CLIENTE Cliente,
						SEQUENCIA Sequencia,
						DTA_INICIO DtaInicio,
						DTA_FIM DtaFim,
						INATIVO Inativo,
						MENSAGEM Mensagem
					FROM FAT_CLIENTE_ALERTA 
					WHERE 
						CLIENTE = :cliente ";
            return DbContext.ObterLista<FatClienteAlertaModel>(SQL, new { cliente }, transaction);
        }

        /// <summary>
        /// Sequencia is taken from the model as given. No number is generated here.
        /// </summary>
        public void CriaRegistroFatClienteAlerta(FatClienteAlertaModel registro, IDbTransaction transaction = null)
        {
            var SQL = @"INSERT INTO FAT_CLIENTE_ALERTA (
					CLIENTE,
					SEQUENCIA,
					DTA_INICIO,
					DTA_FIM,
					INATIVO,
					MENSAGEM)
					VALUES (
					:Cliente,
					:Sequencia,
					:DtaInicio,
					:DtaFim,
					:Inativo,
					:Mensagem)";

            DbContext.Execute(SQL, registro, transaction);
        }
        /// <summary>
        /// The key columns can be changed too. The old values must reach the SQL as OriginalCliente
        /// and OriginalSequencia, which the update model builds from identificadorRegistro.
        /// </summary>
        public void AlteraRegistroFatClienteAlerta(FatClienteAlertaModel registro, FatClienteAlertaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var SQL = @"UPDATE FAT_CLIENTE_ALERTA SET 
						CLIENTE = :Cliente,
						SEQUENCIA = :Sequencia,
						DTA_INICIO = :DtaInicio,
						DTA_FIM = :DtaFim,
						INATIVO = :Inativo,
						MENSAGEM = :Mensagem
					WHERE
						CLIENTE = :OriginalCliente
					AND SEQUENCIA = :OriginalSequencia";

            DbContext.Execute(SQL, new FatClienteAlertaUpdateModel(registro, identificadorRegistro), transaction);
        }
        public void ExcluiRegistroFatClienteAlerta(int cliente, int sequencia, IDbTransaction transaction = null)
        {
            var SQL = @"DELETE FROM FAT_CLIENTE_ALERTA WHERE CLIENTE = :Cliente
					AND SEQUENCIA = :Sequencia";

            // The model only carries the two key parameters. Its other properties are not
            // referenced by the SQL.
            DbContext.Execute(SQL, new FatClienteAlertaModel { Cliente = cliente, Sequencia = sequencia }, transaction);
        }
    }
}
