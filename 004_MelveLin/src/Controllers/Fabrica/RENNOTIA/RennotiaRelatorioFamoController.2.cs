/*
 * Serves the FAMO report in two formats from one request model: a PDF download and an xlsx file. A
 * single RennotiaRelatorioFamo instance builds both. Either action maps an exception to a status
 * code, using 500 when none is set.
 */
using System;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Excel;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    public partial class RennotiaRelatorioFamoController
    {
        #region Atributos
        /// <summary>
        /// Created with each controller instance and used by both actions, each of which passes its
        /// own request.
        /// </summary>
        private readonly RennotiaRelatorioFamo rennotiaRelatorioFamo = new RennotiaRelatorioFamo();
        #endregion

        #region Metodos

        /// <summary>
        /// Relatório FAMO
        /// </summary>
        /// <param name="request">Filtros do relatório</param>
        [AcceptVerbs("POST")]
        [Route("RennotiaRelatorioFamo")]
        [MethodGroup("MelveLin")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult RennotiaRelatorioMecanicoFamo(RennotiaRelatorioFamoResquest request)
        {
            try
            {
                // Passing a download name makes the response an attachment named
                // RelatorioFamo.pdf; the bytes are whatever CriaRelatorioFamo returns.
                return File(rennotiaRelatorioFamo.CriaRelatorioFamo(request), "application/pdf", "RelatorioFamo.pdf");
            }
            catch (Exception ex)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // GetValueOrDefault(500) matches the ?? 500 used elsewhere: a null StatusCode
                // becomes 500.
                return StatusCode(msgRetorno.StatusCode.GetValueOrDefault(500), msgRetorno.Value);
            }
        }


        /// <summary>
        /// Busca dados para geração de Excel
        /// </summary>
        /// <param name="request">Filtros do relatório</param>
        [AcceptVerbs("POST")]
        [Route("FamoExcel")]
        [MethodGroup("MelveLin")]
        [ProducesResponseType(200, Type = typeof(RetornaPlanilhaExcel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornaPlanilhaExcel> FamoExcel(RennotiaRelatorioFamoResquest request)
        {
            try
            {
                // The body is the byte output of GerarArquivo, sent with the xlsx content type as
                // an attachment named arquivo-exemplo.xlsx, not as a serialized
                // RetornaPlanilhaExcel.
                return File(rennotiaRelatorioFamo.GerarArquivo(request), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "arquivo-exemplo.xlsx");
            }
            catch (Exception ex)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgRetorno.StatusCode.GetValueOrDefault(500), msgRetorno.Value);
            }
        }
        #endregion
    }
}
