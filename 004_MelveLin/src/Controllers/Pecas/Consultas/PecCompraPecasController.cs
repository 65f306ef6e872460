/*
 * Serves lookup lists for a parts purchase query screen. Five POST actions each take a
 * search-parameter body and hand it to a module from the billing or parts layers, then return the
 * SelRegistro that module produces with status 200. All five share one error path: any exception
 * goes through ExceptionManager.RetornaMensagemDeErro, and the status and body of the resulting
 * ObjectResult are copied into the response. Only the seller lookup has an extra step, because its
 * module hands back a SelRegistro that the action executes itself before replying.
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
    [Route("Pecas/Consultas/CompraPecas")]
    [ApiController]
    public partial class PecCompraPecasController : ControllerBase
    {
        #region Variáveis privadas

        private const string rota = "Pecas/Consultas/CompraPecas";

        #endregion
        #region Métodos HTTP

        [AcceptVerbs("POST")]
        [Route("SelRegistroCategoriaCliente")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCategoriaCliente(SelecionadosCategoria parametros)
        {
            try
            {
                // A fresh FatCategoriaClienteModulo is built on every request, and the true flag
                // is passed through unchanged to SelecionarCategoriasCliente.
                return Ok(new FatCategoriaClienteModulo().SelecionarCategoriasCliente(parametros, true));
            }
            catch (Exception exc)
            {
                // The exception is mapped rather than rethrown, so the client gets the mapped
                // status and message body instead of an unhandled server error.
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                // If the mapped result carries no status code, 500 is used, so a failure can never
                // reach the client as a 200.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroCategoriaPecas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCategoriaPecas(CategoriaPecaSelRegistro parametros)
        {
            try
            {
                // Unlike its neighbours, this lookup passes the integer 0 rather than a boolean as
                // the second argument to its module.
                return Ok(PecCategoriaItensModulo.SelRegistroCategoriaPeca(parametros, 0));
            }
            catch (Exception exc)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroGrupoPecas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGrupoPecas(BuscaSelRegistro parametros)
        {
            try
            {
                // The grouping lookup is a static module call with the flag true, and its result
                // is returned without further processing.
                return Ok(PecasGrupoModulo.SelecionaGrupos(parametros, true));
            }
            catch (Exception exc)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroSubCategoriaPecas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroSubCategoriaPecas(MelveLin.Pecas.Model.PecSubCategoriaSelRegistro parametros)
        {
            try
            {
                // SelRegistroSubCategoria receives two true flags, and the parameter type is
                // written fully qualified from MelveLin.Pecas.Model.
                return Ok(PecSubCategoriaModulo.SelRegistroSubCategoria(parametros, true, true));
            }
            catch (Exception exc)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroVendedor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVendedor(FatVendedorSelRegistro parametros)
        {
            try
            {
                // SelRegistroBuscaVendedor only returns the SelRegistro. This action calls
                // execute() on it before serializing it, whereas the other actions return their
                // module results directly.
                SelRegistro modulo = FatVendedorModulo.SelRegistroBuscaVendedor(parametros);

                modulo.execute();

                return Ok(modulo);
            }
            catch (Exception exc)
            {
                // This uses the same mapping as the other actions, so a failure in either the
                // build step or execute() ends up here.
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion
    }
}
