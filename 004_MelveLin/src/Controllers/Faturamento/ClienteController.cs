/*
 * Exposes billing-side client operations over HTTP under the Faturamento/Cliente route: simplified
 * client setup, client data updates, anonymization, purpose records, credit-block selection,
 * opt-in, drivers, paged search, required and visible fields, retread data and fleet-swap
 * selection. Each action forwards its bound arguments to one module call and wraps the result in
 * an HTTP response. All business rules live in the modules. Failures follow one of two paths. The
 * older actions return 400 with the user message from Conexao. The rest ask ExceptionManager for a
 * status code and body and fall back to 500 when no code is given.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Requests.CRM;
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Compartilhado.Modulos.Cadastro;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento
{
    /// <summary>
    /// ApiController binds complex parameters from the body even without FromBody. It also answers
    /// a failed model binding with an automatic 400 before the action body runs, for example a
    /// non-numeric empresa segment.
    /// </summary>
    [ApiController]
    [Route("Faturamento/[controller]")]
    public class ClienteController : ControllerBase
    {
        /// <summary>
        /// Both modules are created with the controller, so each instance gets its own pair.
        /// Several later actions ignore these fields and build a fresh FatClienteModulo for the
        /// call.
        /// </summary>
        private readonly ClienteSimplificadoModulo clienteSimplificadoModulo = new ClienteSimplificadoModulo();
        private readonly FatClienteModulo fatClienteModulo = new FatClienteModulo();

        /// <summary>
        /// The three route segments must bind as integers. The module receives them unchanged and
        /// its result is returned as the 200 body.
        /// </summary>
        [HttpGet]
        [Route("ClienteSimplificado/PreparaFrame/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(PreparaFrameResult))]
        [ProducesResponseType(400, Type = typeof(IList<string>))]
        public IActionResult PreparaFrame(int empresa, int revenda, int usuario)
        {
            try
            {
                var result = clienteSimplificadoModulo.PreparaFrame(empresa, revenda, usuario);
                return Ok(result);
            }
            catch (Exception e)
            {
                // Any exception becomes a 400 whose body is the user-facing message from
                // RetornaMensagemUsuario. The empty second argument is passed as is.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }


        /// <summary>
        /// POST is used here so the lookup criteria travel in a JSON body rather than in the URL.
        /// </summary>
        [HttpPost("ObterCliente")]
        [ProducesResponseType(200, Type = typeof(ObterClienteResult))]
        [ProducesResponseType(400, Type = typeof(IList<string>))]
        public IActionResult ObterCliente([FromBody] ObterCadastroClienteRequest request)
        {
            try
            {
                var result = fatClienteModulo.ObterCadastroCliente(request);
                return Ok(result);
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        [HttpPut("AtualizarDadosCliente")]
        public IActionResult AtualizarDadosCliente([FromBody] DadosClienteRequest request)
        {
            try
            {
                // The update returns nothing. Success is signalled only by reaching the fixed
                // confirmation text, so any module exception skips it and lands in the 400 branch.
                fatClienteModulo.AtualizarDadosCliente(request);
                return Ok("Dados do Cliente salvo com sucesso!");
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        /// <summary>
        /// The request has no FromBody attribute but still comes from the body because of
        /// ApiController. empresa, revenda and tipoCli come from the URL, and tipoCli must be a
        /// single character to bind.
        /// </summary>
        [HttpPut("AtualizarDadosPessoaJuridica/{empresa}/{revenda}/{tipoCli}")]
        public IActionResult AtualizarDadosPessoaJuridica(DadosPessoaJuridicaRequest request, int empresa, int revenda, char tipoCli)
        {
            try
            {
                fatClienteModulo.AtualizarDadosPessoaJuridica(request, empresa, revenda, tipoCli);
                return Ok("Dados do Cliente salvo com sucesso!");
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }
        
        /// <summary>
        /// Mirrors the legal-entity update with the individual-person request type. The route
        /// values are forwarded in the same order.
        /// </summary>
        [HttpPut("AtualizarDadosPessoaFisica/{empresa}/{revenda}/{tipoCli}")]
        public IActionResult AtualizarDadosPessoaFisica(DadosPessoaFisicaRequest request, int empresa, int revenda, char tipoCli)
        {
            try
            {
                fatClienteModulo.AtualizarDadosPessoaFisica(request, empresa, revenda, tipoCli);
                return Ok("Dados do Cliente salvo com sucesso!");
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        /// <summary>
        /// Clients call the route AlterarClienteFicha. The method name does not appear in the URL.
        /// </summary>
        [HttpPut("AlterarClienteFicha")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarClienteAtendimento(AlterarClienteRequest request)
        {
            try
            {
                // Uses a contact module from the CRM area rather than the billing module. The
                // contact is converted to long explicitly before the call, and null is passed for
                // the final argument. A failure in the conversion or the call is handled by the
                // catch below.
                new CacContatoModulo().AtualizaClienteContato(request.Empresa, request.Revenda, (long)request.Contato, request.Cliente, null);
                return Ok("Cliente alterado com sucesso!");
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns the exception into a status code and body. When it
                // supplies no code, 500 is used, so the 400 declared above can only come from that
                // mapping.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The URL segment is RealizaAnonimizacao even though the method is named
        /// VerificaAnonimizacao. A plain GET with the client code triggers the anonymization in the
        /// module.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RealizaAnonimizacao/{Cliente}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> VerificaAnonimizacao(int Cliente)
        {
            try
            {
                fatClienteModulo.RealizaAnonimizacao(Cliente);
                return Ok("Cliente anonimizado com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The only non-200 return in this action is the exception branch, so the documented 208
        /// confirmation dialog must arrive as an exception. RetornaMensagemDeErro maps that
        /// exception to status 208 with the dialog model as the body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("PerguntaRealizarAnonimizacao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PerguntaRealizarAnonimizacao(PerguntaRealizarAnonimizacaoRequest model)
        {
            try
            {
                // When the module returns normally, the same success text as the direct
                // anonymization route is sent.
                fatClienteModulo.PerguntaRealizarAnonimizacao(model);
                return Ok("Cliente anonimizado com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Purpose records are listed without any filter. Whatever the module returns is serialized
        /// as the 200 body.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterFinalidades")]
        [ProducesResponseType(200, Type = typeof(FatFinalidadeResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatFinalidadeResult> ObterFinalidades()
        {
            try
            {
                var finalidades = fatClienteModulo.ObterFinalidades();
                return Ok(finalidades);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Insert, update and delete of purpose records all delegate to the shared module instance.
        /// Each returns a short fixed confirmation text on success.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("InsereFinalidade")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InsereFinalidade(FatFinalidadeModel Payload)
        {
            try
            {
                fatClienteModulo.InsereFinalidade(Payload);
                return Ok("Registro incluído.");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AtualizaFinalidades")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizaFinalidades(FatFinalidadeModel Payload)
        {
            try
            {
                fatClienteModulo.AtualizaFinalidades(Payload);
                return Ok("Atualizado.");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The record key is taken from the URL as a string and passed through unchanged.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("RemoveFinalidade/{Codigo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RemoveFinalidade(string Codigo)
        {
            try
            {
                fatClienteModulo.RemoveFinalidade(Codigo);
                return Ok("Registro removido.");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Served at SelRegistroBloqueioCredito despite the method name. A request without the
        /// selecionados query value falls back to an empty string, so the module always gets a
        /// non-null argument.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("SelRegistroBloqueioCredito")]
        [ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<SelRegistroListaFixaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistroListaFixa<SelRegistroListaFixaModel>> SelRegistroTipoOs(string selecionados = "")
        {
            try
            {
                return Ok(fatClienteModulo.SelRegistroClienteBloqueiosCredito(selecionados));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        
        /// <summary>
        /// Every call is logged with the full URL, the JSON-serialized parameters and the outcome,
        /// on both the success path and the failure path.
        /// </summary>
        [HttpPost]
        [Route("AtualizaOptInCliente")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> AtualizaOptInCliente(AtualizaOptInModel parametros)
        {
            try
            {
                bool result = fatClienteModulo.AtualizaOptInCliente(parametros);
                // Logging runs only after the module call returns, so the logged value is the
                // actual boolean result. If this log call throws, the catch block handles it like
                // a module failure.
                CNPUtils.GravaLogRequest($"{Request.GetDisplayUrl()}", $"{JsonConvert.SerializeObject(parametros)}",
                                      $"{result}", "", "log", false);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Here the interpolated outcome is the error object from ExceptionManager, turned
                // into text through its string conversion, not the boolean. The request parameters
                // are serialized again for this entry.
                CNPUtils.GravaLogRequest($"{Request.GetDisplayUrl()}", $"{JsonConvert.SerializeObject(parametros)}",
                                      $"{result}", "", "log", false);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// A 412 can reach the caller only through the ExceptionManager mapping, because the
        /// success path always returns 200 with the formatted text.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("IncluirClienteCondutor")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> IncluirClienteCondutor(IncluirClienteCondutorModel model)
        {
            try
            {
                fatClienteModulo.IncluirClienteCondutor(model);
                // The format call produces the fixed text "Condutor inserido(a) com sucesso!".
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Condutor"));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// A driver is identified by the client code and chassis taken from the route, and both are
        /// forwarded to the module.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiCondutor/{cliente}/{chassi}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiCondutor(int cliente, string chassi)
        {
            try
            {
                fatClienteModulo.ExcluiCondutor(cliente, chassi);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Condutor"));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Switching the main driver is a single module call. The success text names the principal
        /// driver.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AlteraPrincipalCondutor")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraPrincipalCondutor(AlteraPrincipalCondutorModel model)
        {
            try
            {
                fatClienteModulo.AlteraPrincipalCondutor(model);
                return Ok(string.Format("{0} alterado com sucesso!", "Principal Condutor"));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The generic pagination request carries a filter and additional data. The module returns
        /// the page and pagination details in a SQLPaginacaoResultado, which is sent as the body.
        /// </summary>
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<FatClientePaginadoResultado>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("SelFatClientesPaginado")]
        public ActionResult<SQLPaginacaoResultado<FatClientePaginadoResultado>> SelFatClientesPaginado(SQLPaginacaoRequest<FatClientePaginadoFiltro, FatClientePaginadoDadosAdicionais> request)
        {
            try
            {
                // A new module is created for this call instead of reusing the field.
                return Ok(new FatClienteModulo().SelFatClientesPaginado(request));
            }
            catch (Exception ex)

            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The client type segment must be a single character to bind as char. The required-field
        /// model is returned for that empresa, revenda and type combination.
        /// </summary>
        [AcceptVerbs("GET")]
        [ProducesResponseType(200, Type = typeof(CamposObrigatoriosClienteModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObtemCamposObrigatorios/{empresa}/{revenda}/{tipoCliente}")]
        public ActionResult<CamposObrigatoriosClienteModel> ObtemCamposObrigatorios(int empresa, int revenda, char tipoCliente)
        {
            try
            {
                return Ok(new FatClienteModulo().ObtemCamposObrigatorios(empresa, revenda, tipoCliente));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Retread data is looked up only by client code. The 200 body is the module's model.
        /// </summary>
        [AcceptVerbs("GET")]
        [ProducesResponseType(200, Type = typeof(DadosRecapagemModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("BuscaDadosRecapagem/{cliente}")]
        public ActionResult<DadosRecapagemModel> BuscaDadosRecapagem(int cliente)
        {
            try
            {
                return Ok(new FatClienteModulo().BuscaDadosRecapagem(cliente));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Field visibility depends only on empresa and revenda, with no client type involved.
        /// </summary>
        [AcceptVerbs("GET")]
        [ProducesResponseType(200, Type = typeof(VisibilidadeCamposDadosClienteResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObtemVisibilidadeCampos/{empresa}/{revenda}")]
        public ActionResult<VisibilidadeCamposDadosClienteResponse> ObtemVisibilidadeCampos(int empresa, int revenda)
        {
            try
            {
                return Ok(new FatClienteModulo().ObtemVisibilidadeCampos(empresa, revenda));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The body is bound straight into an OfiTrocaFrotaModulo instance, which then serves as
        /// the filter. A separate new instance of the same module runs the query.
        /// </summary>
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("SelRegistroTrocaFrota")]
        public ActionResult<SelRegistro> SelRegistroTrocaFrota(OfiTrocaFrotaModulo filtro)
        {
            try
            {
                // The filter is passed with false as the second argument. The resulting selection
                // record is the response body.
                return Ok(new OfiTrocaFrotaModulo().SelRegistroOfiTrocaFrotaCompleto(filtro, false));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
