/*
 * Reads system log entries for the Scania area and lists the Scania processes found in
 * EnumListaProcessos. Both search actions pass the filter's start date through PrimeiraHora and
 * its end date through UltimaHora, then query SisLogSingleton.ObterLogs. One of them sorts the
 * results by log date; the other forces the process to a fixed value and returns the results in
 * the order received. The process list is built from the enum alone and needs no service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests.SisLog;
using MelveLin.DTO.Results.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/SisLog")]
    [ApiController]
    public class ScaSisLogController : ControllerBase
    {
		/// <summary>
		/// Created per controller instance. The searches below go through the static
		/// SisLogSingleton rather than this object.
		/// </summary>
		private readonly SisLogModulo modulo = new SisLogModulo();
		
		const string rota = "Fabrica/Scania/SisLog";


        [AcceptVerbs("POST")]
        [Route("PesquisaLog")]
        [ProducesResponseType(200, Type = typeof(List<SisLogModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<SisLogModel>> ObterLogs(SisLogPesquisaRequest filtro, int usuario)
        {
            // filtro is bound from the JSON body and usuario from the query string. Both dates are
            // read through .Value, so a request missing either one throws
            // InvalidOperationException, which the catch turns into an error response.
            try
            {
                filtro.DataInicioRegistroLog = filtro.DataInicioRegistroLog.Value.PrimeiraHora();
                filtro.DataFinalRegistroLog = filtro.DataFinalRegistroLog.Value.UltimaHora();

                List<SisLogPesquisaResult> registrosLog = SisLogSingleton.ObterLogs(filtro, usuario);
                // OrderBy is ascending and stable, so entries with equal DataRegistroLog keep the
                // order ObterLogs returned them in.
                return Ok(registrosLog.OrderBy(x => x.DataRegistroLog).ToList());
            }
            catch (System.Exception erro)
            {
                ObjectResult errodetectado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(errodetectado.StatusCode ?? 500, errodetectado.Value);
            }
        }


        [AcceptVerbs("POST")]
        [Route("PesquisaLogCores")]
        [ProducesResponseType(200, Type = typeof(List<SisLogModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<SisLogModel>> ObterLogsCores(SisLogPesquisaRequest filtro, int usuario)
        {
            try
            {
                filtro.DataInicioRegistroLog = filtro.DataInicioRegistroLog.Value.PrimeiraHora();
                filtro.DataFinalRegistroLog = filtro.DataFinalRegistroLog.Value.UltimaHora();
                // Processo is overwritten after the dates are set, so any process value the client
                // sent is ignored. Unlike ObterLogs, this action does not re-sort the results.
                filtro.Processo = 13;
                return Ok(SisLogSingleton.ObterLogs(filtro, usuario));
            }
            catch (System.Exception erro)
            {
                ObjectResult errodetectado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(errodetectado.StatusCode ?? 500, errodetectado.Value);
            }
        }

        /// <summary>
        /// Essa rota serve para obter a lista de processos da scania
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ProcessosScania")]
        [ProducesResponseType(200, Type = typeof(List<ScaListaProcessosScaniaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaListaProcessosScaniaModel>> ProcessosScania()
        {
            // There is no try/catch here, so any exception goes to the framework's handling rather
            // than to RetornaMensagemDeErro.
            Type tipo = typeof(EnumListaProcessos);
            List<ScaListaProcessosScaniaModel> listaProcessos = new List<ScaListaProcessosScaniaModel>();
            // Enum.GetNames returns members ordered by their underlying values, and the list keeps
            // that order.
            foreach (string nomeEnum in Enum.GetNames(tipo) ?? new string[0])
            {
                // This string overload of StartsWith is case-sensitive and uses the current
                // culture. Only names beginning with "Scania" are kept.
                if (nomeEnum.StartsWith("Scania"))
                {
                    // Parse turns the name back into its enum member, and the cast yields its
                    // number. For example, a Scania member with value 7 becomes NomeProcesso equal
                    // to that name and NumeroProcesso 7.
                    var numeroEnum = (int)Enum.Parse(tipo, nomeEnum);
                    listaProcessos.Add(new ScaListaProcessosScaniaModel()
                    {
                        NomeProcesso = nomeEnum,
                        NumeroProcesso = numeroEnum,
                    });
                }
            }

            // The list converts implicitly to ActionResult and is sent with status 200. If no
            // member name starts with "Scania", the response is an empty list.
            return listaProcessos;
        }
        #region Customizações
        #endregion
    }
}
