/*
 * Serves the individual inventory adjustment screen over HTTP. Each action hands its request,
 * unchanged, to a new AjusteIndividualInventarioModulo, or to GerFuncaoModulo for the screen's
 * function list, and wraps the result in a 200 response. No module instance outlives a call, and
 * nothing in these actions makes them run in a set order. Actions with a try/catch turn any
 * exception into the status code and body chosen by ExceptionManager.RetornaMensagemDeErro. The
 * two actions declared with HttpPostBeltaro handle errors through that attribute and the pipeline
 * instead.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Responses.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Infra.Atributos;

namespace MelveLin.Controllers.Pecas.Transacoes
{
    public partial class AjusteIndividualInventarioController
    {
        /// <summary>
        /// Answers a GET with the function grid for this screen. Only the six codes in the list
        /// below are requested, so a function left out here is never asked for, and one added here
        /// is requested on the next call.
        /// </summary>
        [HttpGet]
        [Route("RetornaFuncoesTela")]
        [ProducesResponseType(200, Type = typeof(List<FuncaoSimplificadaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FuncaoSimplificadaModel>> RetornaFuncoesTela()
        {
            try
            {
                // The target-typed new() takes its collection type from MostraGrigFuncoes'
                // parameter, and each enum member is cast to int to fit it. The codes are passed
                // in the order written.
                var retorno = new GerFuncaoModulo().MostraGrigFuncoes(new()
                {
                    (int)Geral.Funcoes.GerFuncaoModulo.Codigos.Imprimir,
                    (int)Geral.Funcoes.GerFuncaoModulo.Codigos.Consultar,
                    (int)Geral.Funcoes.GerFuncaoModulo.Codigos.Alterar,
                    (int)Geral.Funcoes.GerFuncaoModulo.Codigos.Validar,
                    (int)Geral.Funcoes.GerFuncaoModulo.Codigos.DetalheItemInventario,
                    (int)Geral.Funcoes.GerFuncaoModulo.Codigos.ValidarIndividualInventario
                });
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the exception to a result whose StatusCode may be
                // null. Every action in this file that has a catch uses this same mapping, so
                // changing the mapping changes all of them.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // GetValueOrDefault(500) falls back to 500 only when no code was set. A mapped
                // result with StatusCode 412 returns 412 with its Value as the body, and one with
                // null returns 500 with the same body.
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// The ProducesResponseType attributes only describe responses for API documentation and do
        /// not change what is sent. The 412 listed here can only come from the catch below, because
        /// the success path always returns Ok.
        /// </summary>
        [HttpPost]
        [Route("ConsultaAjusteIndividualInventario")]
        [ProducesResponseType(200, Type = typeof(List<ConsultaAjusteIndividualInventarioModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<List<ConsultaAjusteIndividualInventarioModel>> ConsultaAjusteIndividualInventario(ConsultaAjusteIndividualInventarioRequest request)
        {
            try
            {
                // A new module is created on every call, so it holds no instance data from an
                // earlier consultation. The request goes through without any check in this
                // controller.
                var retorno = new AjusteIndividualInventarioModulo().ConsultaAjusteIndividualInventario(request);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpPost]
        [Route("CarregaDetalhesItem")]
        [ProducesResponseType(200, Type = typeof(CarregaDetalhesItemResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<CarregaDetalhesItemResult> CarregaDetalhesItem(CarregaDetalhesItemRequest request)
        {
            try
            {
                // Uses the same pass-through as the query, so the module alone decides what detail
                // data is loaded for the item in the request.
                var retorno = new AjusteIndividualInventarioModulo().CarregaDetalhesItem(request);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// This endpoint and the five after it, through ValorExit, declare only 200 and 500. The
        /// catch still returns whatever status RetornaMensagemDeErro assigns, so a client may
        /// receive any code the mapping produces.
        /// </summary>
        [HttpPost]
        [Route("BaseIcmsRetUnitExit")]
        [ProducesResponseType(200, Type = typeof(BaseIcmsRetUnitExitResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BaseIcmsRetUnitExitResult> BaseIcmsRetUnitExit(BaseIcmsRetUnitExitRequest request)
        {
            try
            {
                // The module instance is recreated per call, so it carries no instance state from
                // one calculation endpoint into the next.
                var retorno = new AjusteIndividualInventarioModulo().BaseIcmsRetUnitExit(request);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpPost]
        [Route("ValorIcmsRetUnitExit")]
        [ProducesResponseType(200, Type = typeof(ValorIcmsRetUnitExitResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ValorIcmsRetUnitExitResult> ValorIcmsRetUnitExit(ValorIcmsRetUnitExitRequest request)
        {
            try
            {
                var retorno = new AjusteIndividualInventarioModulo().ValorIcmsRetUnitExit(request);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpPost]
        [Route("TotalBaseIcmsRetExit")]
        [ProducesResponseType(200, Type = typeof(TotalBaseIcmsRetExitResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<TotalBaseIcmsRetExitResult> TotalBaseIcmsRetExit(TotalBaseIcmsRetExitRequest request)
        {
            try
            {
                var retorno = new AjusteIndividualInventarioModulo().TotalBaseIcmsRetExit(request);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpPost]
        [Route("TotalValorCmsRetExit")]
        [ProducesResponseType(200, Type = typeof(TotalValorCmsRetExitResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<TotalValorCmsRetExitResult> TotalValorCmsRetExit(TotalValorCmsRetExitRequest request)
        {
            try
            {
                var retorno = new AjusteIndividualInventarioModulo().TotalValorCmsRetExit(request);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpPost]
        [Route("ValorTotalExit")]
        [ProducesResponseType(200, Type = typeof(ValorTotalExitResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ValorTotalExitResult> ValorTotalExit(ValorTotalExitRequest request)
        {
            try
            {
                var retorno = new AjusteIndividualInventarioModulo().ValorTotalExit(request);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpPost]
        [Route("ValorExit")]
        [ProducesResponseType(200, Type = typeof(ValorExitResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ValorExitResult> ValorExit(ValorExitRequest request)
        {
            try
            {
                var retorno = new AjusteIndividualInventarioModulo().ValorExit(request);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Despite the click-style name, this is a plain POST handled exactly like the calculation
        /// endpoints above, with the same error mapping.
        /// </summary>
        [HttpPost]
        [Route("QtdLitigioClick")]
        [ProducesResponseType(200, Type = typeof(QtdLitigioClickResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<QtdLitigioClickResult> QtdLitigioClick(QtdLitigioClickRequest request)
        {
            try
            {
                var retorno = new AjusteIndividualInventarioModulo().QtdLitigioClick(request);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// HttpPostBeltaro carries the route here in place of the HttpPost/Route pair. No
        /// ProducesResponseType attributes are declared, so the API description does not list this
        /// action's response types.
        /// </summary>
        [HttpPostBeltaro("ImprimirAjusteInventario")]
        public ActionResult<byte[]> ImprimirAjusteInventario(ImprimirAjusteIndividualInventarioRequest request)
        {
            // This action has no try/catch, unlike the others, so any exception from building the
            // report leaves the action unhandled here and its response depends on what
            // HttpPostBeltaro and the pipeline do with it.
            var modulo = new AjusteIndividualInventarioModulo();
            // The module returns an object holding the report bytes in Arquivo and the file name
            // in NomeRelatorio.
            var arquivo = modulo.ImprimirAjusteIndividualInventario(request);
            // FileResponse packages those bytes as a PDF under the module's report name. The bytes
            // go out exactly as produced, and this action does not check their size or whether
            // they are empty.
            return new FileResponse(arquivo.Arquivo, arquivo.NomeRelatorio, "application/pdf"); 
        }

        /// <summary>
        /// The 208 declared here can only arise through the catch. When RetornaMensagemDeErro maps
        /// an exception to 208, its Value, documented as a BeltaroDialogConfirmationModel, becomes
        /// the body, as StatusCode(208, Value).
        /// </summary>
        [HttpPost]
        [Route("AjustarIndividualInventario")]
        [ProducesResponseType(200, Type = typeof(AjustarIndividualInventarioResult))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AjustarIndividualInventarioResult> AjustarIndividualInventario(AjustarIndividualInventarioRequest request)
        {
            try
            {
                var retorno = new AjusteIndividualInventarioModulo().AjustarIndividualInventario(request);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Returns only a bool on success. A confirmation dialog (208) or a 412 message reaches the
        /// client through the catch path, just as for AjustarIndividualInventario.
        /// </summary>
        [HttpPost]
        [Route("ValidaAjusteIndividual")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ValidaAjusteIndividual(ValidaAjusteIndividualRequest request)
        {
            try
            {
                var retorno = new AjusteIndividualInventarioModulo().ValidaAjusteIndividual(request);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Runs the adjustment itself. Nothing in this action checks that ValidaAjusteIndividual or
        /// AjustarIndividualInventario was called first.
        /// </summary>
        [HttpPost]
        [Route("RealizaAjusteIndividualInventario")]
        [ProducesResponseType(200, Type = typeof(RealizaAjusteIndividualInventarioResult))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RealizaAjusteIndividualInventarioResult> RealizaAjusteIndividualInventario(RealizaAjusteIndividualInventarioRequest request)
        {
            try
            {
                var retorno = new AjusteIndividualInventarioModulo().RealizaAjusteIndividualInventario(request);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Takes the same AjustarIndividualInventarioRequest type as AjustarIndividualInventario
        /// but calls the module's Cgi variant. The 412 given to HttpPostBeltaro is the only status
        /// named for this action, and with no catch here any exception leaves the method unhandled.
        /// </summary>
        [HttpPostBeltaro("RealizaAjusteIndividualInventarioCgi", 412)]
        public ActionResult<RetornoAjusteIndividualInventarioCgiModel> RealizaAjusteIndividualInventarioCgi(AjustarIndividualInventarioRequest request)
        {
            var retorno = new AjusteIndividualInventarioModulo().RealizaAjusteIndividualInventarioCgi(request);
            return Ok(retorno);
        }
    }
}
