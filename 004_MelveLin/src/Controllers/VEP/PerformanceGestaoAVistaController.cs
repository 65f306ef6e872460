/*
 * Serves seller performance data under VendaExternaPecas/PerformanceGestaoAVista: a seller lookup,
 * an overview list for several sellers, and one seller's visual-management view. The first two
 * pass their body straight to PerformanceGestaoAVistaModulo. The third uses that module only to
 * validate the user and then reads from a separately created GestaoAVistaVendedorVepModulo.
 * ExceptionManager turns failures from any step into a response, falling back to 500.
 */
using System;
using System.Collections.Generic;
using MelveLin.Application.VEP.Modulo;
using MelveLin.DTO.Models.VEP;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.VEP
{
    [Route("VendaExternaPecas/PerformanceGestaoAVista")]
    [ApiController]
    public class PerformanceGestaoAVistaController : ControllerBase
    {
        /// <summary>
        /// This is created per controller instance, like the module in the goals controller. All
        /// three actions use it, including the user check in GetGestaoAVistaVendedor.
        /// </summary>
        private readonly PerformanceGestaoAVistaModulo performanceGestaoAVistaModulo = new PerformanceGestaoAVistaModulo();

        /// <summary>
        /// Looks up sellers matching the search body and returns them as a single SelRegistro, as
        /// the module builds it.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("ObterVendedores")]
        public ActionResult<SelRegistro> GetVendedores([FromBody] RequestVendedoresPesquisaModel request)
        {
            try
            {
                var resultado = this.performanceGestaoAVistaModulo.ObtemVendedores(request);

                return Ok(resultado);
            }
            catch (Exception excecao)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);

                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Returns one VisaoGeralModel per entry the module produces for the seller list in the
        /// body. An empty list is still returned with 200.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<VisaoGeralModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("ObterVisaoGeralVendedores")]
        public ActionResult<List<VisaoGeralModel>> GetVisaoGeralVendedores([FromBody] RequestListaVendedoresPesquisaModel request)
        {
            try
            {
                var resultado = this.performanceGestaoAVistaModulo.ObtemVisaoGeral(request);

                return Ok(resultado);
            }
            catch (Exception excecao)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);

                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(GestaoAVistaVendedorVepModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("ObterGestaoAVistaVendedores")]
        public ActionResult<GestaoAVistaVendedorVepModel> GetGestaoAVistaVendedor([FromBody] RequestGestaoAVistaVendedores request)
        {
            try
            {
                // The user is validated first. If ValidaUsuario throws, the data module below is
                // never created or queried, and the exception goes to the catch block.
                this.performanceGestaoAVistaModulo.ValidaUsuario(request.Usuario);
                // A fresh GestaoAVistaVendedorVepModulo is built for each call. Company, dealer,
                // seller and processing date come from the body, false is passed as the last
                // argument, and only the Resultado of the returned wrapper is sent to the client.
                var resultado = new Application.VEP.Modulo.GestaoAVistaVendedorVepModulo().ObtemGestaoVistaVendedorVep(request.Empresa, request.Revenda, request.Vendedor, request.DataProcessamento, false).Resultado;

                return Ok(resultado);
            }
            catch (Exception excecao)
            {
                // Exceptions from either the user check or the data query are mapped here. A
                // missing status code falls back to 500.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);

                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

    }
}
