/*
 * Routes warranty-data HTTP calls to five service types: three held in fields, and two that are
 * created inside the actions that use them. Each action forwards its bound argument to a single
 * service method and returns the result with 200. Every action shares one error path, in which the
 * exception manager turns any exception into a status code and a body value, with 500 used when it
 * gives no status.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// Because the route uses the private constant, every action path starts with
    /// Fabrica/Scania/ScaDadosGarantia; for example, ExcluiRegistro with id 42 is reached at
    /// Fabrica/Scania/ScaDadosGarantia/ExcluiRegistro/42.
    /// </summary>
    [Route(ScaDadosGarantiaController.rota)]
    [ApiController]
    public class ScaDadosGarantiaController : ControllerBase
    {
        /// <summary>
        /// These initializers run once per controller instance, and ASP.NET Core builds a
        /// controller for each request by default, so these service objects are not shared between
        /// requests.
        /// </summary>
        private readonly ScaDadosGarantiaService modulo = new ScaDadosGarantiaService();
        private readonly ScaDadosGarantiaTodosService moduloTodos = new ScaDadosGarantiaTodosService();
        /// <summary>
        /// Only VerificaTipoContratoServicoGarantia uses this service.
        /// </summary>
        private readonly ScaCadTipoGarantiaService moduloTipoGarantia = new ScaCadTipoGarantiaService();

        private const string rota = "Fabrica/Scania/ScaDadosGarantia";

        /// <summary>
        /// This is the only GET action; it takes no input and returns the service's list as it
        /// comes.
        /// </summary>
        [HttpGet("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaDadosGarantiaMarcaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaDadosGarantiaMarcaModel>> ListaRegistrosScaDadosGarantia()
        {
            try
            {
                return Ok(modulo.ObterListaScaDadosGarantia());
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// A POST is used so that the identifier model can travel as a body, since [ApiController]
        /// binds complex parameters from the body; a body that fails binding or validation is
        /// answered with 400 before this code runs, so the catch never sees it.
        /// </summary>
        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaDadosGarantiaResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaDadosGarantiaResult> ObtemRegistroScaDadosGarantia(ScaDadosGarantiaBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaDadosGarantia(Identificador));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// This action takes the same filter type as ObterListaItensOrdemServico and
        /// SelRegistroSolicitacoesOrdemServico, so a client can send one filter to get the order's
        /// record, its items and its requests.
        /// </summary>
        [HttpPost("ObtemRegistroOrdemServico")]
        [ProducesResponseType(200, Type = typeof(ScaDadosGarantiaResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaDadosGarantiaResult> ObtemRegistroOrdemServico(ScaDadosGarantiaFiltroOs filtro)
        {
            try
            {
                return Ok(modulo.ObterRegistroOrdemServico(filtro));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpPost("ObterListaItensOrdemServico")]
        [ProducesResponseType(200, Type = typeof(ScaItensOrdemServicoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaItensOrdemServicoResult>> ObterListaItensOrdemServico(ScaDadosGarantiaFiltroOs filtro)
        {
            try
            {
                // The order-service object is not a field: this action,
                // ObterDadosSituacaoOrdemServicoGarantia and the two Sel actions each build their
                // own, and an exception thrown while constructing it also lands in the catch
                // below.
                ScaOrdemServicoService ordemServicoService = new ScaOrdemServicoService();

                return Ok(ordemServicoService.ObterListaItensOrdemServico(filtro));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpPost("IncluirListaGarantiaProdutos")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> IncluirListaGarantiaProdutos(ListaItensGarantiaProdutosRequest itens)
        {
            try
            {
                // The products service is likewise created per call, and no other action uses it;
                // the whole item list goes to it in one call, so the response is a single string
                // for the batch.
                ScaDadosGarantiaProdutosService scaDadosGarantiaProdutosService = new ScaDadosGarantiaProdutosService();

                return Ok(scaDadosGarantiaProdutosService.IncluirListaGarantiaProdutos(itens));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// IdGarantia comes from the last path segment; a segment that does not parse as a long
        /// fails binding and yields 400 without reaching the service.
        /// </summary>
        [HttpPost("ObterDadosSituacaoOrdemServicoGarantia/{IdGarantia}")]
        [ProducesResponseType(200, Type = typeof(ScaOrdemServicoSituacaoGarantiaResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaOrdemServicoSituacaoGarantiaResult> ObterDadosSituacaoOrdemServicoGarantia(long IdGarantia)
        {
            try
            {
                ScaOrdemServicoService ordemServicoService = new ScaOrdemServicoService();
                return Ok(ordemServicoService.ObterDadosSituacaoOrdemServicoGarantia(IdGarantia));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// The code arrives as a raw route string and is handed on unchanged, with no trimming or
        /// case change here.
        /// </summary>
        [HttpPost("VerificaTipoContratoServicoGarantia/{CodTipoGarantia}")]
        [ProducesResponseType(200, Type = typeof(ScaTipoContratoServicoGarantiaResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> VerificaTipoContratoServicoGarantia(string CodTipoGarantia)
        {
            try
            {
                return Ok(moduloTipoGarantia.VerificaTipoContratoServicoGarantia(CodTipoGarantia));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Unlike the other write actions, this one returns a confirmation result object rather
        /// than a string.
        /// </summary>
        [HttpPost("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaDadosConfimacaoInclusaoGarantiaResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaDadosConfimacaoInclusaoGarantiaResult> CriaRegistroScaDadosGarantia(ScaDadosGarantiaCodModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroScaDadosGarantia(Registro));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// The update uses PUT with a wrapper body that carries both the new values and the key of
        /// the record they replace.
        /// </summary>
        [HttpPut("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaDadosGarantia(ScaDadosGarantiaEstruturaUpdateModel Registro)
        {
            try
            {
                // The service takes the new data first and the identifier second, so the wrapper
                // is split in that order.
                return Ok(modulo.AlteraRegistroScaDadosGarantia(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Delete takes only the numeric id from the path, so ExcluiRegistro/7 passes 7 to the
        /// service.
        /// </summary>
        [HttpDelete("ExcluiRegistro/{IdGarantia}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaDadosGarantia(long IdGarantia)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroScaDadosGarantia(IdGarantia));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// The whole request object goes to the separate moduloTodos service, not to modulo.
        /// </summary>
        [HttpPut("GravaDadosGarantia")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravaDadosGarantia(ScaDadosGarantiaTodosRequest dados)
        {
            try
            {
                return Ok(moduloTodos.GravaDadosGarantia(dados));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// This action takes ScaParametroBaseModel rather than the order-service filter used by the
        /// next action.
        /// </summary>
        [HttpPost("SelRegistroOrdemServico")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOrdemServico(ScaParametroBaseModel filtro)
        {
            try
            {
                ScaOrdemServicoService selOrdemServico = new ScaOrdemServicoService();
                return Ok(selOrdemServico.SelRegistroOrdemServico(filtro));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// It shares its filter type with ObtemRegistroOrdemServico but calls the order service's
        /// method for listing requests.
        /// </summary>
        [HttpPost("SelRegistroSolicitacoesOrdemServico")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroSolicitacoesOrdemServico(ScaDadosGarantiaFiltroOs filtro)
        {
            try
            {
                ScaOrdemServicoService ordemServico = new ScaOrdemServicoService();
                return Ok(ordemServico.SelRegistroSolicitacoesOrdemServico(filtro));
            }
            catch (Exception ex)
            {
                // As in every other action here, a null status from the manager becomes 500.
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
