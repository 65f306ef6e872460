/*
 * Serves state (UF) maintenance under the Cadastro prefix. Listing, combo data, a web-service
 * list, insert, update and delete go to a GerEstadoModulo, and one client lookup goes to a
 * FatClienteModulo. Every action wraps its module call in the same try/catch, where
 * ExceptionManager.RetornaMensagemDeErro maps the exception to an ObjectResult whose status and
 * value shape the reply. On success, reads return the module's data and writes return a fixed
 * Portuguese message, both with 200. The ProducesResponseType attributes only describe possible
 * replies for API metadata and do not change runtime behaviour.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.Controllers.Geral.Cadastro
{
    [Route("Cadastro")]
    [ApiController]
    public class GerEstadoController : ControllerBase
    {
        /// <summary>
        /// Both modules are created with the controller, so under default controller activation
        /// each request gets fresh instances.
        /// </summary>
        private readonly GerEstadoModulo modulo = new GerEstadoModulo();
        private readonly FatClienteModulo moduloFatCliente = new FatClienteModulo();

        /// <summary>
        /// Every action here carries the same ProducesResponseType list: 200 with the action's
        /// type, 412 as a string, and 500 or 503 as BeltaroExceptionModel.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ManutencaoEstados")]
        [ProducesResponseType((200), Type = typeof(List<GerEstadoModel>))]
        [ProducesResponseType((412), Type = typeof(string))]
        [ProducesResponseType((500), Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType((503), Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<GerEstadoModel>> GetManutencaoEstados()
        {
            try
            {
                // Returns the full state list as GerEstadoModel items. GET and POST share the
                // route Cadastro/ManutencaoEstados and differ only by verb.
                return Ok(modulo.GetGerEstado());
            }
            catch (Exception e)
            {
                // The helper decides the status code. If its ObjectResult has no StatusCode,
                // GetValueOrDefault(500) answers 500; otherwise its own code, such as 412, is
                // kept.
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("Estados")]
        [ProducesResponseType((200), Type = typeof(List<ComboGerEstado>))]
        [ProducesResponseType((412), Type = typeof(string))]
        [ProducesResponseType((500), Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType((503), Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<ComboGerEstado>> GetListaEstados()
        {
            try
            {
                // Returns ComboGerEstado items under the shorter Cadastro/Estados route.
                return Ok(modulo.ComboGerEstado());
            }
            catch (Exception e)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ManutencaoEstadosWebServices")]
        [ProducesResponseType((200), Type = typeof(List<ListaWebServices>))]
        [ProducesResponseType((412), Type = typeof(string))]
        [ProducesResponseType((500), Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType((503), Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<ListaWebServices>> GetListaWS()
        {
            try
            {
                // Returns the ListaWebServices items from GetListaEstadosWeb.
                return Ok(modulo.GetListaEstadosWeb());
            }
            catch (Exception e)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ManutencaoEstadosCNPJCliente/{Fornecedor}")]
        [ProducesResponseType((200), Type = typeof(FornecedorICMS))]
        [ProducesResponseType((412), Type = typeof(string))]
        [ProducesResponseType((500), Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType((503), Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<FornecedorICMS> GetClienteCNPJ(int Fornecedor)
        {
            try
            {
                // This lookup uses the client module rather than the state module. The route value
                // named Fornecedor goes to GetClienteCNPJ, so ManutencaoEstadosCNPJCliente/15
                // passes 15 and returns the FornecedorICMS result.
                return Ok(moduloFatCliente.GetClienteCNPJ(Fornecedor));
            }
            catch (Exception e)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ManutencaoEstados")]
        [ProducesResponseType((200), Type = typeof(string))]
        [ProducesResponseType((412), Type = typeof(string))]
        [ProducesResponseType((500), Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType((503), Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> PostManutencaoEstados(GerEstadoModel model)
        {
            try
            {
                // The model comes from the request body. On success only a message is returned,
                // not the stored state.
                modulo.PostEstados(model);
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Estado"));
            }
            catch (Exception e)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("ManutencaoEstados/{UForiginal}")]
        [ProducesResponseType((200), Type = typeof(string))]
        [ProducesResponseType((412), Type = typeof(string))]
        [ProducesResponseType((500), Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType((503), Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> PutManutencaoEstados(GerEstadoModel model, string UForiginal)
        {
            try
            {
                // The route carries UForiginal and the body carries the model, and both reach
                // PutEstados, so the key in the path can differ from the UF in the body.
                modulo.PutEstados(model, UForiginal);
                return Ok(String.Format("{0} alterado com sucesso!", "Estado"));
            }
            catch (Exception e)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("ManutencaoEstados/{UF}")]
        [ProducesResponseType((200), Type = typeof(string))]
        [ProducesResponseType((412), Type = typeof(string))]
        [ProducesResponseType((500), Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType((503), Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> DeleteEstados(string UF)
        {
            try
            {
                // Only the route UF is sent, with no existence check beforehand, so the outcome
                // for a missing state is decided inside DeleteEstados and surfaces through the
                // catch.
                modulo.DeleteEstados(UF);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Estado"));
            }
            catch (Exception e)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }
    }
}
