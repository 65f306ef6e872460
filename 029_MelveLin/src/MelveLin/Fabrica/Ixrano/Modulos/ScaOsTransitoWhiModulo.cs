/*
 * Maintains SCA_OS_TRANSITO_WHI, whose rows record movements of OFI_ORDEM_SERVICO orders keyed by
 * SEQUENCIA. It provides plain CRUD, a date-ranged filtered query, a routine that logs new
 * movements for orders whose state changed, and a reset that marks rows for reprocessing. New
 * sequence numbers come from FuncoesGerais.BuscaProximoNumero, and the change-logging routine
 * takes its Empresa and Revenda from the first schedule returned by GerAgendamentoBaseModulo. Date
 * values are inlined into the SQL text by CNPUtils.DataHoraPSql according to
 * ConexaoDat.BancoDados, while other values are bound as colon parameters.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaOsTransitoWhiModulo : BaseModulo
	{
		#region Construtor

		public ScaOsTransitoWhiModulo() : this(null)
		{ }
		/// <summary>
		/// Supplies the next SEQUENCIA before every insert this class performs.
		/// </summary>
		private FuncoesGerais funcoesGerais = new FuncoesGerais();
		/// <summary>
		/// Supplies the schedules whose first entry fixes the Empresa and Revenda that
		/// CriaRegistroSelecaoOS scans.
		/// </summary>
		private GerAgendamentoBaseModulo agendamentoModulo = new GerAgendamentoBaseModulo();

		public ScaOsTransitoWhiModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{ }

		#endregion

		#region SCA_OS_TRANSITO_WHI
		/// <summary>
		/// Passed as the transaction by CriaRegistroSelecaoOS, which has no transaction parameter;
		/// every other method shadows it with its own parameter of the same name.
		/// </summary>
		private IDbTransaction transaction ;
		
		/// <summary>
		/// Returns every row with no filter or ordering; no parameters are bound.
		/// </summary>
		public List<ScaOsTransitoWhiModel> ObterListaScaOsTransitoWhi(IDbTransaction transaction = null)
		{
			var sql = @"SELECT SEQUENCIA Sequencia,
					DATA_HORA DataHora,
					NUMERO_OS NumeroOs,
					MOVIMENTO Movimento,
					STATUS Status,
					DATA_HORA_ALTERACAO DataHoraAlteracao,
					NUMERO_LOTE NumeroLote,
					EMPRESA Empresa,
					REVENDA Revenda FROM SCA_OS_TRANSITO_WHI ";

			return DbContext.ObterLista<ScaOsTransitoWhiModel>(sql, new { }, transaction);
		}

		/// <summary>
		/// Only Sequencia from the identifier is used, to select the single row with that key.
		/// </summary>
		public ScaOsTransitoWhiModel ObterRegistroScaOsTransitoWhi(ScaOsTransitoWhiBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"SELECT SEQUENCIA Sequencia,
					DATA_HORA DataHora,
					NUMERO_OS NumeroOs,
					MOVIMENTO Movimento,
					STATUS Status,
					DATA_HORA_ALTERACAO DataHoraAlteracao,
					NUMERO_LOTE NumeroLote,
					EMPRESA Empresa,
					REVENDA Revenda FROM SCA_OS_TRANSITO_WHI WHERE SEQUENCIA = :Sequencia";

			return DbContext.Obter<ScaOsTransitoWhiModel>(sql, identificadorRegistro, transaction: transaction);
		}

		/// <summary>
		/// Any Sequencia the caller set is overwritten with the next number, and the caller's model
		/// object keeps the assigned value afterwards.
		/// </summary>
		public string CriaRegistroScaOsTransitoWhi(ScaOsTransitoWhiModel registro, IDbTransaction transaction = null)
		{

			var sql = @"INSERT INTO SCA_OS_TRANSITO_WHI (SEQUENCIA,
					DATA_HORA,
					NUMERO_OS,
					MOVIMENTO,
					STATUS,
					DATA_HORA_ALTERACAO,
					NUMERO_LOTE,
					EMPRESA,
					REVENDA) VALUES (:Sequencia,
					:DataHora,
					:NumeroOs,
					:Movimento,
					:Status,
					:DataHoraAlteracao,
					:NumeroLote,
					:Empresa,
					:Revenda)";

			// This must run before Execute so that :Sequencia binds the generated number and not
			// the caller's value.
			registro.Sequencia = funcoesGerais.BuscaProximoNumero(1, 1, "SCA_OS_TRANSITO_WHI", "SEQUENCIA");

			if (DbContext.Execute(sql, registro, transaction) > 0)
				return "Registro gravado com sucesso";

			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// SET may rewrite SEQUENCIA itself, because the row is located by :OriginalSequencia from
		/// the update model built from both arguments. Zero matching rows gives a message, not an
		/// exception.
		/// </summary>
		public string AlteraRegistroScaOsTransitoWhi(ScaOsTransitoWhiModel registro, ScaOsTransitoWhiBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{

			var sql = @"UPDATE SCA_OS_TRANSITO_WHI SET SEQUENCIA = :Sequencia,
					DATA_HORA = :DataHora,
					NUMERO_OS = :NumeroOs,
					MOVIMENTO = :Movimento,
					STATUS = :Status,
					DATA_HORA_ALTERACAO = :DataHoraAlteracao,
					NUMERO_LOTE = :NumeroLote,
					EMPRESA = :Empresa,
					REVENDA = :Revenda WHERE SEQUENCIA = :OriginalSequencia";

			try
			{
				if (DbContext.Execute(sql, new ScaOsTransitoWhiUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";
				else
					return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				// Any database failure is rethrown with the original exception text appended.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_OS_TRANSITO_WHI'." +
											"Verifique se a tabela está em uso, ou se há alguma FK vinculada." +
											ex.ToString(), "");
			}

		}

		/// <summary>
		/// The key is wrapped in a model so :Sequencia binds by name; the message starts with the
		/// affected-row count.
		/// </summary>
		public string ExcluiRegistroScaOsTransitoWhi(Int64 Sequencia, IDbTransaction transaction = null)
		{
			var sql = @"DELETE FROM SCA_OS_TRANSITO_WHI WHERE SEQUENCIA = :Sequencia";

			try
			{
				var retorno = DbContext.Execute(sql, new ScaOsTransitoWhiModel { Sequencia = Sequencia }, transaction);
				if (retorno > 0)
					return retorno.ToString() + "registro(s) excluído(s) com sucesso";
				else
					return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_OS_TRANSITO_WHI'." + ex.ToString());
			}
		}

		/// <summary>
		/// The DATA_HORA range is always applied, using the start and end dates passed through
		/// PrimeiraHora and UltimaHora and inlined as literals. Each optional filter that is set
		/// adds an ANDed equality clause whose value binds from the request by property name.
		/// </summary>
		public List<ScaServicoWHIFiltroTransitoOSResult> ObterListaFiltroTransitoOs(ScaServicoWHIFiltroTransitoOSRequest filtroTransitoOS, IDbTransaction transaction = null)
		{
			var sql = $@"SELECT
							   sotw.SEQUENCIA Sequencia,
							   sotw.DATA_HORA DataHora,
							   sotw.NUMERO_OS NumeroOs,
							   sotw.MOVIMENTO Movimento,
							   sotw.STATUS Status,
							   sotw.DATA_HORA_ALTERACAO DataHoraAlteracao,
							   sotw.NUMERO_LOTE NumeroLote,
							   sotw.EMPRESA Empresa,
							   sotw.REVENDA Revenda
						FROM SCA_OS_TRANSITO_WHI sotw
						WHERE sotw.DATA_HORA BETWEEN 
							   {CNPUtils.DataHoraPSql(filtroTransitoOS.DataInicio.PrimeiraHora(), this.ConexaoDat.BancoDados)} AND
							   {CNPUtils.DataHoraPSql(filtroTransitoOS.DataFinal.UltimaHora(), this.ConexaoDat.BancoDados)}";

			// Only Status values 0, 1 or 2 restrict the query; any other value, for example 5,
			// leaves STATUS unfiltered.
			if (filtroTransitoOS.Status == 0 || filtroTransitoOS.Status == 1 || filtroTransitoOS.Status == 2)
			{
				sql += " AND sotw.STATUS = :Status";
			}

			// A null field skips its clause, so a request with only dates returns every row in the
			// range.
			if (filtroTransitoOS.NumeroOs != null)
			{
				sql += " AND sotw.NUMERO_OS = :NumeroOs";
			}

			if (filtroTransitoOS.NumeroLote != null)
			{
				sql += " AND sotw.NUMERO_LOTE = :NumeroLote";
			}

			if (filtroTransitoOS.Movimento != null)
			{
				sql += " AND sotw.MOVIMENTO = :Movimento";
			}

			if (filtroTransitoOS.Empresa != null)
			{
				sql += " AND sotw.EMPRESA = :Empresa";
			}

			if (filtroTransitoOS.Revenda != null)
			{
				sql += " AND sotw.REVENDA = :Revenda";
			}

			return DbContext.ObterLista<ScaServicoWHIFiltroTransitoOSResult>(sql, filtroTransitoOS, transaction);
		}

		/// <summary>
		/// Scans the orders of the scheduled Empresa and Revenda and compares each one with its
		/// latest transit row. It inserts a new row when the order has no transit history, when a
		/// non-'A' movement differs from the last logged movement, or when an 'A' order has a send
		/// log newer than its last transit. It returns the success text only if at least one insert
		/// succeeded and no insert affected zero rows.
		/// </summary>
		public string CriaRegistroSelecaoOS(int menu, int contador, DateTime selDia)
		{
			// Every row inserted by this method gets STATUS 0.
			var transicao = 0;
			bool erroBanco = false;
			var sequencia = 0;
			// Only the first schedule is read, so this call must return at least one entry for the
			// given menu and contador.
			var agendamento = this.agendamentoModulo.ObterAgendamentos(menu, contador);
			// Yields one row per order of that Empresa/Revenda with at least one 'M' or 'R'
			// solicitation, matched against selDia's UltimaHora. Orders in situation 0 or 1
			// qualify when emitted or altered on or after it; orders in situation 9 qualify on
			// DTA_ENCERRAMENTO and orders in situation 7 on DTA_CANCELAMENTO_OS. The situation is
			// mapped to movement A (0, 1), X (7) or F (9). The sotw1 and sotw2 joins attach the
			// transit row with the highest SEQUENCIA for the order, and soe attaches its latest
			// SCA_OS_ENVIAR log.
			var sql =  $@"select distinct OOS.NRO_OS NumeroOs,
								CASE OOS.SITUACAO_OS
									when '0' then 'A'
									when '1' then 'A'
									when '7' then 'X'
									when '9' then 'F'
									end Movimento,
								OOS.DTA_ULTIMA_ALTERACAO DtaUltimaAlteracaoOS,
								COALESCE(sotw1.sequencia,0) UltimaSequenciaTransito,
								sotw2.data_hora DataHoraTransito,
								soe.dta_log DataLogEnvio,
								sotw2.movimento UltimoMovimentoTransito,
								sotw2.status UltimoStatusTransito,
								OOS.EMPRESA Empresa,
								OOS.REVENDA Revenda
								from OFI_ORDEM_SERVICO OOS
								inner join CAC_CONTATO CC
								on (CC.EMPRESA = OOS.EMPRESA
									and CC.REVENDA = OOS.REVENDA
									and CC.CONTATO = OOS.CONTATO)
								inner join OFI_ATENDIMENTO OA 
								on (OA.EMPRESA = CC.EMPRESA
									and OA.REVENDA = CC.REVENDA
									and OA.CONTATO = CC.CONTATO)
								inner join SCA_OFI_ATENDIMENTO SOA 
								on (SOA.EMPRESA = OOS.EMPRESA
									and SOA.REVENDA = OOS.REVENDA
									and SOA.CONTATO = OOS.CONTATO)
								inner join (
											select count(1) QTD_MANUTENCAO_REPARO,
													SOS.SEQ_ATENDIMENTO
											from SCA_OFI_SOLICITACAO SOS
											where SOS.TIPO in ('M','R')
											group by SOS.SEQ_ATENDIMENTO) QMR 
								ON (QMR.SEQ_ATENDIMENTO = SOA.SEQ_ATENDIMENTO)
								left join SCA_OS_TRANSITO_WHI sotw1 
								on (sotw1.numero_os = OOS.NRO_OS
									and sotw1.empresa = OOS.EMPRESA
									and sotw1.revenda = OOS.REVENDA
									and sotw1.sequencia = (select max(sotw3.sequencia) Sequencia
											from SCA_OS_TRANSITO_WHI sotw3
											where sotw3.numero_os = sotw1.numero_os
											  and sotw3.empresa = sotw1.EMPRESA
											  and sotw3.revenda = sotw1.REVENDA))
								left join (
									select  sotw2.sequencia,
											sotw2.numero_os,
											sotw2.data_hora,
											sotw2.movimento,
											sotw2.status
													from SCA_OS_TRANSITO_WHI sotw2) sotw2 
								on (sotw2.sequencia = COALESCE(sotw1.sequencia,0))
								left join SCA_OS_ENVIAR soe
								on (soe.empresa = OOS.EMPRESA
									and soe.revenda = OOS.REVENDA
									and soe.nro_os = OOS.NRO_OS
									and soe.sequencia = 
											(select max(soe2.sequencia)
											from SCA_OS_ENVIAR soe2
											where soe2.empresa = OOS.EMPRESA
										and soe2.revenda = OOS.REVENDA
										and soe2.nro_os = OOS.NRO_OS))
								where OOS.EMPRESA = :Empresa 	
										and OOS.REVENDA = :Revenda 
										and ((OOS.SITUACAO_OS in (0, 1)
										and (OOS.DTA_EMISSAO >= {CNPUtils.DataHoraPSql(selDia.UltimaHora(), this.ConexaoDat.BancoDados)}
										or OOS.DTA_ULTIMA_ALTERACAO >= {CNPUtils.DataHoraPSql(selDia.UltimaHora(), this.ConexaoDat.BancoDados)}))
										or (OOS.SITUACAO_OS = 9
										and OOS.DTA_ENCERRAMENTO >= {CNPUtils.DataHoraPSql(selDia.UltimaHora(), this.ConexaoDat.BancoDados)})
										or (OOS.SITUACAO_OS = 7
										and OOS.DTA_CANCELAMENTO_OS >= {CNPUtils.DataHoraPSql(selDia.UltimaHora(), this.ConexaoDat.BancoDados)}))	and QMR.QTD_MANUTENCAO_REPARO > 0";

			// This query runs outside the try, so its failures are not wrapped in
			// BeltaroException.
			var listaMovimentos = DbContext.ObterLista<ScaListaSelecaoOSResult>(sql, new { agendamento[0].Empresa, agendamento[0].Revenda }, transaction);
			try
			{
					// This flag is set after the first successful insert; together with erroBanco
					// it selects the returned message.
					var registroCriado = false;
					foreach (var item in listaMovimentos)
					{
						var flagCriarRegistro = false;
						// An order with no transit history always gets a row carrying its mapped
						// movement.
						if (!item.UltimoMovimentoTransito.HasValue)
						{
							flagCriarRegistro = true;
						}
						else if (item.Movimento == 'A')
						{
							// a prioridade é a abertura
							// se tem alterações posteriores, considerar essa alteração
							if (item.UltimoMovimentoTransito.HasValue)
							{
								// For an 'A' order the last logged movement replaces the mapped
								// one. For example, if the last transit was 'X' and there is no
								// newer send log, nothing is inserted.
								item.Movimento = item.UltimoMovimentoTransito.Value;
							}
							// Only a send log strictly later than the last transit time turns the
							// movement into 'U' and inserts a row; if either date is missing, no
							// row is inserted.
							if (item.DataLogEnvio.HasValue && item.DataHoraTransito.HasValue && item.DataLogEnvio > item.DataHoraTransito)
							{
								item.Movimento = 'U';
								flagCriarRegistro = true;
							}
						}
						else if ((int?)item.UltimoMovimentoTransito != (int?)item.Movimento)
						{
							// se o último movimento/status existente na tabela de transito for diferente do que esta na O.S, criar um registro para este movimento/status O.S
							flagCriarRegistro = true;
						}

						if (flagCriarRegistro)
						{
							// A fresh number is fetched for each inserted row.
							sequencia = funcoesGerais.BuscaProximoNumero(1, 1, "SCA_OS_TRANSITO_WHI", "SEQUENCIA");
							
							// DATA_HORA is the current local time inlined as a literal.
							// DATA_HORA_ALTERACAO and NUMERO_LOTE are left out of the column list.
							sql = $@"INSERT INTO SCA_OS_TRANSITO_WHI (NUMERO_OS,
								MOVIMENTO,
								SEQUENCIA,
								DATA_HORA,
								STATUS,
								EMPRESA,
								REVENDA) VALUES ( 
								:NumeroOs,
								:Movimento,
								:Sequencia,
								{CNPUtils.DataHoraPSql(DateTime.Now, this.ConexaoDat.BancoDados)},					
								:Status,
								:Empresa,
								:Revenda)";

							// The char movement is bound as a one-character string, and the status
							// comes from transicao.
							var parametros = new
							{
								item.NumeroOs,
								Movimento = item.Movimento.ToString(),
								Sequencia = sequencia,
								Status = transicao,
								item.Empresa,
								item.Revenda
							};

							// An insert that affects no rows stops the loop and forces the
							// 'nothing saved' message; rows inserted earlier in the loop are not
							// removed here.
							if (DbContext.Execute(sql, parametros, transaction) <= 0)
							{
								erroBanco = true;
								break;
							}

							registroCriado = true;
						}
					}

					if (!erroBanco && registroCriado)
						return "Registro gravado com sucesso";

					return "Nenhum registro foi gravado";
				}
				catch (Exception ex)
				{
					// Failures during the loop are rethrown with the original exception text
					// appended.
					throw new BeltaroException("Erro ao inserir dados na tabela 'SCA_OS_TRANSITO_WHI'." +
												"Verifique se a tabela está em uso, ou se há alguma FK vinculada." +
												ex.ToString(), "");
				}
		}
		#endregion

		/// <summary>
		/// For each model's Sequencia, one statement sets STATUS back to 0 and clears NUMERO_LOTE.
		/// Affected-row counts are ignored, so the fixed message is returned even for an empty list
		/// or keys that match nothing.
		/// </summary>
		public string ReprocessarRegistros(List<ScaOsTransitoWhiModel> registros, IDbTransaction transaction = null)
		{
			var sql = $@"
				UPDATE SCA_OS_TRANSITO_WHI
				SET
					STATUS = 0,
					NUMERO_LOTE = null
				WHERE
					SEQUENCIA = :Sequencia
			";
			foreach (var model in registros)
			{
				DbContext.Execute(
					sql,
					model,
					transaction
				);
			}
			return "Registros agendados para reprocessamento";
		}
	}
}
