/*
 * Parts-purchase query endpoints: reading a user's configuration, listing purchases for a
 * parameter set, changing the requesting salesperson on items, and printing the purchase report as
 * a PDF. The first three share one PecCompraPecasModulo held per controller instance. Printing
 * instead builds its own report module from the same parameter model plus a break option. Every
 * action maps exceptions through ExceptionManager.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Gerencial.Modulos.Pecas;
using MelveLin.Infra;
using MelveLin.Infra.Atributos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.Consultas
{
    public partial class PecCompraPecasController
    {
        /// <summary>
        /// Created with the controller instance and reused by ConsultaConfiguracao,
        /// ObterListaPecCompraPecas and AlteraVendedorSolicitante, but not by ImprimirRelatorio.
        /// </summary>
        private readonly PecCompraPecasModulo modulo = new PecCompraPecasModulo();

        [AcceptVerbs("GET")]
        [Route("Configuracao/{usuario}")]
        [ProducesResponseType(200, Type = typeof(PecConfiguracaoCompraPecasModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecConfiguracaoCompraPecasModel> ConsultaConfiguracao(int usuario)
        {
            try
            {
                return Ok(modulo.Configuracao(usuario));
            }
            catch (Exception exc)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                // When the error mapper gives no status code, 500 is returned, matching the
                // declared BeltaroExceptionModel response.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("")]
        [ProducesResponseType(200, Type = typeof(List<PecCompraPecasModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecCompraPecasModel>> ObterListaPecCompraPecas(PecParametrosCompraPecasModel parametros)
        {
            try
            {
               // The list comes straight from the module; the controller neither filters nor pages
               // it.
               return  Ok(modulo.ObterListaCompraPecas(parametros));
            }
            catch (Exception exc)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("AlteraVendedorSolicitante/{usuario}/{vendedorSolicitante}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraVendedorSolicitante(PecParametroCompraPecasItemModel parametros, int usuario, int vendedorSolicitante)
        {
            try
            {
                // The module call is the whole operation: on success the action returns 200 with
                // no body, and only failures carry content.
                modulo.AlteraVendedorSolicitante(parametros, usuario, vendedorSolicitante);
                return Ok();
            }
            catch (Exception exc)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ImprimirRelatorio/{opcaoQuebra}")]
        [ProducesResponseType(200, Type = typeof(byte[]))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<byte[]> ImprimirRelatorio(PecParametrosCompraPecasModel parametros, int opcaoQuebra)
        {
            try
            {
                // This local modulo hides the field of the same name, so printing uses a report
                // module built from parametros and opcaoQuebra rather than the shared purchase
                // module.
                var modulo = new PecRelatorioCompraPecasModulo(parametros, opcaoQuebra);

                var relatorio = modulo.GeraRelatorio();
                // The file name joins the break option and a server local-time stamp. For example,
                // opcaoQuebra 3 gives RelatorioCompraPecas-3-yyyyMMdd-HHmmss.pdf with the current
                // date and time filled in, so two prints in the same second get the same name.
                return File(relatorio, "application/pdf", $"RelatorioCompraPecas-{opcaoQuebra}" + DateTime.Now.ToString("-yyyyMMdd-HHmmss") + ".pdf");
            }
            catch (Exception exc)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
