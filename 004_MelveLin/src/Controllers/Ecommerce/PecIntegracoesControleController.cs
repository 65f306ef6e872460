/*
 * Routes HTTP requests for integration control records to PecIntegracoesControleModulo: filtered
 * and paged queries, a check of whether a record may be resent, the resend itself, and create,
 * update and delete. Each action forwards its bound input to one module method and wraps the
 * return value in a 200 response. Every action shares the same catch block, which hands the
 * exception to ExceptionManager.RetornaMensagemDeErro. The response uses the status code that call
 * reports, or 500 when it is null, with its Value as the body. The module is held in a field
 * created with the controller, so no dependency injection is involved.
 */
using MelveLin.Data.Modulos.Ecommerce;
using MelveLin.DTO.Models.Ecommerce;
using MelveLin.DTO.Requests.Ecommerce;
using MelveLin.DTO.Responses.Ecommerce;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Ecommerce
{
    [Route("Ecommerce/PecIntegracoesControle")]
    [ApiController]
    public class PecIntegracoesControleController : ControllerBase
    {
        /// <summary>
        /// Instantiated in the field initializer; because ASP.NET Core builds a new controller for
        /// each request by default, each request works with its own module instance.
        /// </summary>
        readonly PecIntegracoesControleModulo pecIntegracoesControleModulo = new PecIntegracoesControleModulo();
        private const string rota = "Ecommerce/PecIntegracoesControle";

        /// <summary>
        /// The filter is bound from the JSON body, so this query is called with POST.
        /// </summary>
        [HttpPost]
        [Route("Consulta")]
        [ProducesResponseType(200, Type = typeof(List<ControleConsultaResponse>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ControleConsultaResponse>> ConsultaControle(ControleConsultaRequest filtro)
        {
            try
            {
                return Ok(
                    pecIntegracoesControleModulo.ConsultaControle(filtro)
                );
            }
            catch (Exception e)
            {
                var retornoTratado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoTratado.StatusCode ?? 500, retornoTratado.Value);
            }
        }

        /// <summary>
        /// Takes a paging request whose two type arguments are FiltroIntegracao and
        /// ControleConsultaRequest, and returns the SQLPaginacaoResultado page built by the
        /// module's formatted paging method.
        /// </summary>
        [HttpPost]
        [Route("ConsultaControlePaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<ControleConsultaResponse>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<ControleConsultaResponse>> ConsultaControlePaginado(SQLPaginacaoRequest<FiltroIntegracao, ControleConsultaRequest> request)
        {
            try
            {
                return Ok(
                    pecIntegracoesControleModulo.ConsultaControlePaginadoFormatado(request)
                );


            }
            catch(Exception e)
            {
                var retornoTratado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoTratado.StatusCode ?? 500, retornoTratado.Value);
            }

        }

        /// <summary>
        /// Both parameters are simple types, so under [ApiController] they bind from the query
        /// string rather than the body even though the verb is POST; the boolean from
        /// ControlePodeReenviar is returned unchanged.
        /// </summary>
        [HttpPost]
        [Route("PodeReenviar")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> PodeReenviar(long idIntControle, string idEntidade)
        {
            try
            {
                return Ok(pecIntegracoesControleModulo.ControlePodeReenviar(idIntControle, idEntidade));
            }
            catch (Exception e)
            {
                var retornoTratado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoTratado.StatusCode ?? 500, retornoTratado.Value);
            }
        }

        [HttpPost]
        [Route("Reenviar")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ReenviarControle(long idIntControle)
        {
            try
            {
                // The fixed success text is returned only when ControleReenviar completes without
                // throwing; no result from it is examined.
                pecIntegracoesControleModulo.ControleReenviar(idIntControle);
                return Ok("Controle atualizado com sucesso!");
            }
            catch (Exception e)
            {
                var retornoTratado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoTratado.StatusCode ?? 500, retornoTratado.Value);
            }
        }

        
        /// <summary>
        /// Inclui um registro de PecIntegracoesControle.
        /// </summary>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroPecIntegracoesControle(PecIntegracoesControleModel Registro)
        {
            try
            {
                return Ok(
                    pecIntegracoesControleModulo.CriaRegistroPecIntegracoesControle(Registro)
                );
            }
            catch (Exception e)
            {
                var retornoTratado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoTratado.StatusCode ?? 500, retornoTratado.Value);
            }
        }

        /// <summary>
        /// Altera um registro de PecIntegracoesControle.
        /// </summary>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroPecIntegracoesControle(PecIntegracoesControleEstruturaUpdateModel Registro)
        {
            try
            {
                // The update wrapper is split into its new data and its identifier, which are
                // passed to the module in that order.
                return Ok(
                    pecIntegracoesControleModulo.AlteraRegistroPecIntegracoesControle(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro)
                );
            }
            catch (Exception e)
            {
                var retornoTratado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoTratado.StatusCode ?? 500, retornoTratado.Value);
            }
        }

        /// <summary>
        /// Exclui um registro de PecIntegracoesControle.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistro/{IdIntcontrole}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroPecIntegracoesControle(long IdIntcontrole)
        {
            try
            {
                // IdIntcontrole comes from the route segment; a value that does not parse as long
                // is a model binding error, which [ApiController] answers with 400 before this
                // method runs.
                return Ok(
                    pecIntegracoesControleModulo.ExcluiRegistroPecIntegracoesControle(IdIntcontrole)
                );
            }
            catch (Exception e)
            {
                // Same mapping as the other actions: the status comes from the handled error, with
                // 500 when it carries none.
                var retornoTratado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoTratado.StatusCode ?? 500, retornoTratado.Value);
            }
        }







    }
}
