/*
 * Stores how service time on a work order is split among services for a mechanic, in
 * RENNOTIA_MULTIPLOS_SERVICOS. Rows are identified by the six columns EMPRESA, REVENDA, NRO_OS,
 * MECANICO, SERVICO and NRO_LANCAMENTO. VerificaRennotiaMultiplosServicos checks for a row by that
 * key, and ExcluiRennotiaMultiplosServicos deletes by it. SalvaRateioMultiplosServicos builds one
 * model per apportioned service and inserts it through InsereRennotiaMultiplosServicos. Every
 * write accepts an optional transaction, so a caller can delete and re-save within one unit of
 * work.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Fabrica;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
	public class RennotiaMultiplosServicosModulo : BaseModulo
	{
		public RennotiaMultiplosServicosModulo() : this(null) { }

		public RennotiaMultiplosServicosModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// Writes one apportionment row. TPR takes the quantity and TEMPO_RATEIO takes the time
		/// that SalvaRateioMultiplosServicos assigns.
		/// </summary>
		public void InsereRennotiaMultiplosServicos(RennotiaMultiplosServicosModel request, IDbTransaction transaction = null)
		{
			var sqlInsert = @"INSERT INTO RENNOTIA_MULTIPLOS_SERVICOS 
                                        (EMPRESA, 
                                        REVENDA, 
                                        NRO_OS, 
                                        MECANICO, 
                                        SERVICO, 
                                        NRO_LANCAMENTO, 
                                        TPR, 
                                        PERCENTUAL_RATEIO, 
                                        TEMPO_RATEIO, 
                                        DATA)
                                        VALUES (:Empresa, 
                                        :Revenda, 
                                        :NroOs, 
                                        :Mecanico, 
                                        :Servico, 
                                        :NroLancamento,
                                        :Tpr, 
                                        :PercentualRateio, 
                                        :TempoRateio, 
                                        :Data)";

			DbContext.Execute(sqlInsert, request, transaction, true);
		}

		/// <summary>
		/// Returns true when Obter finds a row that matches all six key columns of the filter.
		/// </summary>
		public bool VerificaRennotiaMultiplosServicos(RennotiaMultiplosServicosBaseModel Filtro)
		{
			string cmdVerificacao = @" SELECT Empresa 
                          FROM RENNOTIA_MULTIPLOS_SERVICOS 
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND NRO_OS = :NroOs
                            AND MECANICO = :Mecanico
                            AND SERVICO = :Servico
                            AND NRO_LANCAMENTO = :NroLancamento ";

			var data = DbContext.Obter<CodEmpresaRevendaModel>(cmdVerificacao, Filtro);
			return data != null;
		}

		/// <summary>
		/// Deletes the rows that match the same six-column key that
		/// VerificaRennotiaMultiplosServicos checks.
		/// </summary>
		public void ExcluiRennotiaMultiplosServicos(RennotiaMultiplosServicosBaseModel Filtro, IDbTransaction dbTransaction = null)
		{
			var cmdExclusao = @"DELETE FROM RENNOTIA_MULTIPLOS_SERVICOS 
						 WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND NRO_OS = :NroOs
                            AND MECANICO = :Mecanico
                            AND SERVICO = :Servico
                            AND NRO_LANCAMENTO = :NroLancamento";

			DbContext.Execute(cmdExclusao, Filtro, dbTransaction);
		}

		/// <summary>
		/// Inserts one row per entry in servicosRateados, taking company, dealer, order and
		/// mechanic from the request. A null list throws at the foreach, because the null-forgiving
		/// operator adds no check.
		/// </summary>
		public void SalvaRateioMultiplosServicos(CalculaRateioOfiServicoRequestModel request, List<OfiServicoOsCdtModel> servicosRateados, IDbTransaction transaction = null)
		{

            var servicosProcessados = new List<int>();
            foreach (var item in servicosRateados!)
            {
                // Counts how many times this service code has already been inserted in this call.
                // That count decides the quantity and the launch number below.
                var contadorServicos = servicosProcessados.Count(s => s == item.Servico);
                double quantidade;
                int nroLancamento;
                // Only the first occurrence of a service keeps its own quantity and launch number.
                // For example, services [10, 10, 10, 20] give 10 with its own number, then 10 with
                // 998 and TPR 0, then 10 with 999 and TPR 0, then 20 with its own number.
                if (contadorServicos == 0)
                {
                    quantidade = item.Quantidade;
                    nroLancamento = item.NroLancamento;
                }
                else if (contadorServicos == 1)
                {
                    quantidade = 0;
                    nroLancamento = 998;
                }
                else
                {
                    quantidade = 0;
                    nroLancamento = 999;
                }

                var mulitplosServicos = new RennotiaMultiplosServicosModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    NroOs = request.NroOs,
                    Mecanico = request.Mecanico,
                    Servico = item.Servico,
                    NroLancamento = nroLancamento,
                    Tpr = quantidade,
                    PercentualRateio = item.PercentualRateio,
                    Data = item.HoraInicio.ZeraHora()!.Value,
                    TempoRateio = item.HoraLancada
                };
                InsereRennotiaMultiplosServicos(mulitplosServicos, transaction);
                // The code is recorded after the insert, so the next item with the same service
                // sees a count one higher.
                servicosProcessados.Add(item.Servico);
            }
		}
    }
}
