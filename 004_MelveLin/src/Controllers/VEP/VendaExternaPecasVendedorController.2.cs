/*
 * Serves two POST endpoints that take the same CarteiraVendedoresFiltroModel filter. Carteira
 * returns the VisaoGeralVendedorModel built by ModuloVendedor.ObterCarteiraVendedor, and
 * DetalhesCarteira returns the DetalhamentoVisaoGeralVendedorModel from
 * ModuloVendedor.ObtemDetalhamentoVendedorUsuario. Both actions share ModuloVendedor instead of
 * building a module per call. Both turn any exception into the status and body chosen by
 * ExceptionManager.RetornaMensagemDeErro.
 */
using MelveLin.Application.VEP.Modulo;
using MelveLin.DTO.Models.VEP;
using MelveLin.DTO.Models.VEP.Gestao;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.VEP
{
    public partial class VendaExternaPecasVendedorController
    {
        /// <summary>
        /// Only this action declares a 412 string response. Both actions still forward whatever
        /// status RetornaMensagemDeErro assigns.
        /// </summary>
        [HttpPost, Route("Carteira")]
        [ProducesResponseType(typeof(VisaoGeralVendedorModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<VisaoGeralVendedorModel> GetCarteiraDoVendedor(CarteiraVendedoresFiltroModel dados)
        {
            try
            {
                var resultado = ModuloVendedor.ObterCarteiraVendedor(dados);

                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var resultadoExcecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // GetValueOrDefault gives 500 only when RetornaMensagemDeErro leaves the status
                // null, the same result as the ?? 500 form used in the other controllers.
                return StatusCode(resultadoExcecao.StatusCode!.GetValueOrDefault(StatusCodes.Status500InternalServerError), resultadoExcecao.Value);
            }
        }

        [HttpPost, Route("DetalhesCarteira")]
        [ProducesResponseType(typeof(DetalhamentoVisaoGeralVendedorModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<DetalhamentoVisaoGeralVendedorModel> ObterDetalhesCarteiraDoVendedor(CarteiraVendedoresFiltroModel dados)
        {
            try
            {
                // Takes the same filter model as GetCarteiraDoVendedor, so one filter object can
                // drive both the overview and the detail call.
                var resultado = ModuloVendedor.ObtemDetalhamentoVendedorUsuario(dados);

                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var resultadoExcecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(resultadoExcecao.StatusCode!.GetValueOrDefault(StatusCodes.Status500InternalServerError), resultadoExcecao.Value);
            }
        }
    }
}
