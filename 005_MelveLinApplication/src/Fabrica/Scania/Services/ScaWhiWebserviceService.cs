/*
 * Queries WHI for the maintenance orders of a chassis through a generated WHIService_V2 client and
 * flattens them into ScaWhiWebserviceResult rows. The request is logged before the call, the
 * asynchronous service call is blocked on until it completes, and any failure is logged with the
 * WHI user and rethrown. Each maintenance job becomes one row carrying its order's header data,
 * and each failure container under that job becomes one numbered Job entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using WHIService_V2;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaWhiWebServiceService
    {
        /// <summary>
        /// One client per service instance, reused by every query made through it.
        /// </summary>
        private WHIService_V2.WHIServiceClient ws { get; set; }
        public ScaWhiWebServiceService() {
            ws = new WHIService_V2.WHIServiceClient();
        }

        /// <summary>
        /// Consulta de Ordens de manutenção pelo número do chassi no DMS
        /// </summary>
        /// <param name="NumeroChassis"></param>
        /// <param name="NumeroLicenca"></param>
        /// <param name="Usuario"></param>
        /// <returns></returns>
        public List<ScaWhiWebserviceResult> ConsultaOrdenPorChassisWHI(string NumeroChassis, string NumeroLicenca, string Usuario)
        {
            // Left empty; it is only passed to GeraSisLogBaseModel when building the request log.
            ScaParametroModel scaParametro = new ScaParametroModel();
            var result =  new List<ScaWhiWebserviceResult>();
            try
            {
                ScaGeralService scaGeralService = new ScaGeralService();
                var scaOrigem = new ScaOrigemRequest();
                scaOrigem.Origem = ScaOrigem.Atualizacao;
                scaOrigem.Descricao = "Consulta Chassi:" + NumeroChassis + " - Placa:" + NumeroLicenca + " - Usuario:" + Usuario;
                // Logged before calling WHI, so the attempt is recorded even when the call fails.
                SisLogSingleton.GravarLogAsync(scaGeralService.GeraSisLogBaseModel(scaOrigem, scaParametro),EnumListaSeveridades.INFO);

                //instancia de classe do compoente do WHI
                var whiResult = ws.GetMaintenanceOrdersByChassisNumberAsync(NumeroChassis, NumeroLicenca, Usuario, WHIService_V2.TargetLanguages.English);
                whiResult.Wait();
                foreach (var ord in whiResult.Result)
                {
                    var osHeader = ord.MaintenanceOrderHeader;
                    // A null job array becomes empty, so an order with no jobs adds no rows.
                    var osJobs = ord?.MaintenanceOrderJobs ?? new MaintenanceOrderJob[0] { };
                    // One row per job, not per order: an order with three jobs yields three rows
                    // repeating the same header fields.
                    foreach (var jobAtual in osJobs)
                    {
                        // Restarts at 1 for each job, so JobNumber counts failure containers
                        // within that job only.
                        int aux = 1;
                        var resultFull = new ScaWhiWebserviceResult()
                        {
                            Chassi = osHeader.ItemMaster.ItemMasterHeader.VINNo,
                            CidadeOficina = osHeader.Facility.CityName,
                            Concessao = osHeader.Facility.SISID,
                            Concessionaria = osHeader.Facility.Name,
                            DtaReparo = osHeader.CreationDate,
                            Km = osHeader.MeterRecording,
                            Os = osHeader.DMSMaintenanceOrderID,
                            Pais = osHeader.PartyMaster.Location.CountryCode,
                            Placa = osHeader.ItemMaster.ItemMasterHeader.GovernmentalRegistration.LicenceNo,
                            Jobs = new List<Job>()
                        };
                        // A null job still produces a row, with an empty Jobs list.
                        if (jobAtual != null)
                        {
                            var failureContainer = jobAtual?.FailureContainers ?? new FailureContainer[0] { };
                            foreach (var fc in failureContainer)
                            {
                                // For a job with 3 failure containers this adds three entries
                                // numbered 1, 2 and 3, each with Quantidade 3, the job's container
                                // count.
                                resultFull.Jobs.Add(new Job()
                                {
                                    Descricao = jobAtual.Description,
                                    GrupoAplicacao = jobAtual.BTICodeDescription,
                                    JobNumber = aux++,
                                    PecaCausadora = fc.FaultCausingPart.FaultCausingPartNo,
                                    Produto = jobAtual.JobNo,
                                    Quantidade = jobAtual.FailureContainers.Length,
                                    TipoItem = fc.FaultCausingPart.FaultCausingPartType.ToString(),
                                    TipoLinha = jobAtual.JobTypeDescription
                                });
                            }
                        }
                        // The row is added even when the job has no failure containers.
                        result.Add(resultFull);
                    }
                }
                return result;
            }
            catch (Exception ex) {
                // The logged message includes the exception text and the WHI user; the bare throw
                // below keeps the original stack trace.
                var logProcesso = new SisLogBaseModel() { Processo = EnumListaProcessos.ServicoWHI, Operacao = (int)EnumOperacao.ConsultaToWhi, Descricao = "Erro na consulta ordem de manutenção pelo número do chassi: " + ex.Message + ". Usuário WHI: " + Usuario + "" };
                SisLog.Modulo.SisLogSingleton.GravarLogExcecaoAsync(logProcesso, ex);
                throw;
            }
        }
	}
}
