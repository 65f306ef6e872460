/*
 * Serves the client-registration HTTP endpoints under Faturamento/Cadastros/MntCliente, and each
 * action is a thin pass-through to a module class. Every action creates a fresh module object
 * inside the request. It passes that object the bound input, unchanged or with fixed extra
 * arguments, and wraps the module's return value in a 200 Ok. The controller declares no fields,
 * so no state is shared between calls. Most actions catch any exception and relay the status and
 * body chosen by ExceptionManager.RetornaMensagemDeErro, using 500 when that status is null.
 * Besides creating, altering and deleting a client, most routes return SelRegistro results or
 * TipoGenericoModel lists taken from this and other modules.
 */
using System;
using System.Collections.Generic;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Requests;
using MelveLin.Faturamento.Response;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento.Cadastros
{
    /// <summary>
    /// Every action route is appended to this prefix, so SelRegistroRegiao is reached at POST
    /// Faturamento/Cadastros/MntCliente/SelRegistroRegiao, and changing the prefix moves every
    /// route at once. Because of ApiController, complex parameters bind from the request body. An
    /// invalid model state also gets an automatic 400 before the action runs, so those failures
    /// never reach the catch blocks below.
    /// </summary>
    [Route("Faturamento/Cadastros/MntCliente")]
    [ApiController]
    public class FatClienteController : MelveLinControllerBase<FatClienteController>
    {
        /// <summary>
        /// Returns the region selection built by FatRegiaoModulo with the flag true.
        /// SelRegistroRegiaoCliente further down calls the same method with the same filter type
        /// but passes false, so the two routes differ only in that argument.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroRegiao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRegiao(SelRegistroFatRegiaoModel pFiltro)
        {
            // The try covers the module's construction as well as the call, so an exception thrown
            // by the constructor is mapped by the catch just like one thrown by the method.
            try
            {
                // A new instance is created for each request and is dropped when the action
                // returns, so nothing carries over to the next call.
                FatRegiaoModulo FatRegiaoModulo = new FatRegiaoModulo();

                // Ok wraps whatever object SelRegistroFatRegiao returns. ProducesResponseType only
                // documents SelRegistro for the API description and does not check the value's
                // type.
                return Ok(FatRegiaoModulo.SelRegistroFatRegiao(pFiltro, true));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro decides both the status and the body for the exception,
                // and this catch only relays them. The same two lines close almost every action,
                // so a change to error handling has to be repeated in each one.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode falls back to 500. If the manager reports 412, the client
                // receives 412 with result.Value as the body. If it reports no status, the client
                // receives 500 with that same body.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The request body binds to FatVendedorModulo itself rather than to a separate filter
        /// model, and that bound object is what gets passed on as the filter.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroVendedor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVendedor(FatVendedorModulo pFiltro)
        {
            try
            {
                // This is the only module call in the controller made through the type name, so no
                // instance is created here. The arguments 5 and true are fixed for every request
                // to this route.
                return Ok(FatVendedorModulo.SelRegistroVendedor(pFiltro, 5, true));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Client-group selection from FatGrupoClienteModulo. The filter goes through unchanged
        /// with the flag true, as in SelRegistroRegiao.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroGrupoCliente")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGrupoCliente(SelRegistroFatGrupoClienteModel pFiltro)
        {
            try
            {
                FatGrupoClienteModulo FatGrupoClienteModulo = new FatGrupoClienteModulo();

                return Ok(FatGrupoClienteModulo.SelRegistroFatGrupoCliente(pFiltro, true));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The route name and the module method differ. This action calls SelRegistroEmpresaEventos
        /// on CacListaEventosModulo, with 1 and true fixed for every request.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroListaEventos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroListaEventos(SelRegistroEventos pFiltro)
        {
            try
            {
                CacListaEventosModulo CacListaEventosModulo = new CacListaEventosModulo();

                return Ok(CacListaEventosModulo.SelRegistroEmpresaEventos(pFiltro, 1, true));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Client search taking the whole ProcurarClienteRequest body. Unlike the selection routes,
        /// it returns a list of ProcurarClienteResult instead of a SelRegistro.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ProcurarCliente")]
        [ProducesResponseType(200, Type = typeof(List<ProcurarClienteResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ProcurarClienteResult>> ProcurarCliente(ProcurarClienteRequest request)
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                // The list comes back exactly as FatClienteModulo.ProcurarCliente built it, and
                // nothing is filtered or reshaped here.
                return Ok(FatClienteModulo.ProcurarCliente(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The document number arrives as a path segment and is parsed as a long, so leading zeros
        /// are lost: 01234567890 reaches ObterCliente as 1234567890. A segment that is not a number
        /// fails model binding and gets ApiController's 400 before the try runs.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterClienteCpfCnpj/{CpfCnpj}")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> ObterClienteCpfCnpj(long CpfCnpj)
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                // The int from ObterCliente is written as the bare response body, with no wrapping
                // object.
                return Ok(FatClienteModulo.ObterCliente(CpfCnpj));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// GET with the client code in the path as an int, for example DetalhesCliente/345. The
        /// module's DetalhesCliente builds the whole DetalhesClienteResult.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("DetalhesCliente/{cliente}")]
        [ProducesResponseType(200, Type = typeof(DetalhesClienteResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DetalhesClienteResult> DetalhesCliente(int cliente)
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.DetalhesCliente(cliente));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Unlike the other selection routes, this one does not return the module's result straight
        /// away. There is one extra step on that result before it is sent.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroFornecedorFI")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFornecedorFI(SelRegistroFornecedorFIModel Payload)
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();
                // The SelRegistro is kept in a local so the next line can act on it before
                // serialization.
                SelRegistro retorno = FatClienteModulo.SelRegistroFornecedorFI(Payload);

                // execute() runs on the result before Ok serializes it. Without this line the
                // object would be sent as the module built it, without that step. An exception
                // thrown by execute() is caught below like any module error.
                retorno.execute();

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// POST with five simple int parameters and no body model. Under ApiController inference
        /// they bind from the query string, as in ?DddTelefone=11&amp;Telefone=...&amp;Cliente=42.
        /// A value left out is not set by binding and reaches the module as 0.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("TelefonesCadastrados")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> TelefonesCadastrados(int DddTelefone, int Telefone, int DddCelular, int Celular, int Cliente)
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                // The call passes the values by position, in the same order as the action's
                // parameters. If DddCelular and Celular were swapped here, the cell number would
                // be sent as its area code. The string the module returns becomes the 200 body.
                return Ok(FatClienteModulo.TelefonesCadastrados(DddTelefone, Telefone, DddCelular, Celular, Cliente));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Both e-mail values and the client code are required path segments. A request missing any
        /// of them, such as one with an empty work address leaving a double slash, does not match
        /// this route. Characters that carry meaning in a path must arrive URL-encoded.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("EmailsCadastrados/{EmailCasa}/{EmailTrabalho}/{Cliente}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> EmailsCadastrados(string EmailCasa, string EmailTrabalho, int Cliente)
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.EmailsCadastrados(EmailCasa, EmailTrabalho, Cliente));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Creates a client from the request body and returns the module's
        /// FatClienteResponsetModel. The action itself returns only Ok or the status chosen by
        /// RetornaMensagemDeErro. So the declared 412 reaches the client only when the manager maps
        /// the exception to that status.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(FatClienteResponsetModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatClienteResponsetModel> CriaRegistroFatCliente(FatClienteRequestModel request)
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.CriaRegistroFatCliente(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// As with CriaRegistro, the declared 412 can only come from the status
        /// RetornaMensagemDeErro returns. The body is a wrapper model whose two parts are separated
        /// in the call below.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroFatCliente(FatClienteEstruturaUpdateModel Registro)
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                // NovosDadosRegistro is passed first and IdentificadorRegistro second. The
                // module's parameter order has to keep matching that.
                return Ok(FatClienteModulo.AlteraRegistroFatCliente(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// DELETE with the full key in the path. For example, ExcluiRegistro/1/2/345 gives Empresa
        /// 1, Revenda 2 and Cliente 345. All three must be numeric, or binding fails with a 400
        /// before the action runs.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{Cliente}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroFatCliente(int Empresa, int Revenda, int Cliente)
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                // The string the module returns is sent with 200. A refusal from the module
                // reaches the client only as an exception mapped by the catch.
                return Ok(FatClienteModulo.ExcluiRegistroFatCliente(Empresa, Revenda, Cliente));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Selection list from GerTipoviaModulo. Unlike the Fat selections, no flag or fixed number
        /// is added to the filter.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroTipoVia")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoVia(SelRegistroTipoViaModel pFiltro)
        {
            try
            {
                GerTipoviaModulo GerTipoviaModulo = new GerTipoviaModulo();

                return Ok(GerTipoviaModulo.SelRegistroTipoVia(pFiltro));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Backed by GerEstadoModulo.SelRegistroEstado, which receives the filter on its own.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroUF")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroUF(SelRegistroEstadoModel pFiltro)
        {
            try
            {
                GerEstadoModulo GerEstadoModulo = new GerEstadoModulo();

                return Ok(GerEstadoModulo.SelRegistroEstado(pFiltro));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Uses the same module, method and filter type as SelRegistroRegiao but passes false. A
        /// change to SelRegistroFatRegiaoModel affects both routes.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroRegiaoCliente")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRegiaoCliente(SelRegistroFatRegiaoModel pFiltro)
        {
            try
            {
                FatRegiaoModulo FatRegiaoModulo = new FatRegiaoModulo();

                return Ok(FatRegiaoModulo.SelRegistroFatRegiao(pFiltro, false));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Segment selection from FatSegmentoModulo with the flag false.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroSegmento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroSegmento(SelRegistroSegmentoRequest pFiltro)
        {
            try
            {
                FatSegmentoModulo FatSegmentoModulo = new FatSegmentoModulo();

                return Ok(FatSegmentoModulo.SelRegistroSegmento(pFiltro, false));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The filter model is SelecionadosCategoria and the module method is
        /// SelecionarCategoriasCliente, called with false. The attributes document SelRegistro, but
        /// Ok sends whatever that method returns.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroCategoriaCliente")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCategoriaCliente(SelecionadosCategoria pFiltro)
        {
            try
            {
                var FatCategoriaClienteModulo = new FatCategoriaClienteModulo();

                return Ok(FatCategoriaClienteModulo.SelecionarCategoriasCliente(pFiltro, false));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Fixed lookup list with no input. FatClienteModulo.TipoFone alone decides the entries, so
        /// this action has no input to check and no parameter that could fail binding.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoFone")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoFone()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoFone());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Same no-input lookup shape, filled by FatClienteModulo.TipoCliFor.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoCliFor")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoCliFor()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoCliFor());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Takes empresa and revenda in the path, for example TipoCliente/1/2, and asks
        /// CacContatoModulo rather than the client module. TipoCli further down reads the same pair
        /// of codes from the query string instead.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoCliente/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoCliente(int empresa, int revenda)
        {
            try
            {
                CacContatoModulo CacContatoModulo = new CacContatoModulo();

                return Ok(CacContatoModulo.TipoCliente(empresa, revenda));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.TipoEndereco.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoEndereco")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoEndereco()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoEndereco());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// This action has no try/catch. Errors are left to HttpPostBeltaro, whose declared
        /// statuses are 412 and 503, so a change here should keep that attribute's handling in
        /// mind.
        /// </summary>
        [HttpPostBeltaro("InicializaTelaFatCliente", 412, 503)]
        public ActionResult<InicializaTelaFatClienteModel> InicializaTelaFatCliente(FatClienteUsuarioModel request)
        {
            // These two constructors run outside any try, so an exception from either one goes to
            // the same handling as an exception from the module call.
            var FatClienteModulo = new FatClienteModulo();
            // A fresh CacParametroModulo is created here and handed to the client module.
            // InicializaTelaFatCliente works through this instance rather than through one it
            // would have to create itself.
            var CacParametroModulo = new CacParametroModulo();

            // The user model from the body and the parameter module are the only inputs, and the
            // resulting InicializaTelaFatClienteModel is returned with 200.
            return Ok(FatClienteModulo.InicializaTelaFatCliente(request, CacParametroModulo));
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.TipoCobranca.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoCobranca")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoCobranca()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoCobranca());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.TipoContatoVenda.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoContatoVenda")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoContatoVenda()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoContatoVenda());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Selection from OfiPoliticaPrecoModulo in the Oficina namespace. It takes its own filter
        /// type and adds no extra argument.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroOfiPoliticaPreco")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOfiPoliticaPreco(OfiPoliticaPrecoSelRegistro pFiltro)
        {
            try
            {
                var OfiPoliticaPrecoModulo = new OfiPoliticaPrecoModulo();

                return Ok(OfiPoliticaPrecoModulo.SelRegistroOfiPoliticaPreco(pFiltro));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The body binds to the generic BuscaSelRegistro, and 17 is passed as a fixed second
        /// argument on every call. Changing that number changes what every caller of this route
        /// receives.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroTipoTransacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacao(BuscaSelRegistro filtro)
        {
            try
            {
                var FatTipoTransacaoModulo = new FatTipoTransacaoModulo();

                return Ok(FatTipoTransacaoModulo.SelRegistroTipoTransacao(filtro, 17));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Reuses SelRegistroFatRegiaoModel as its filter type, so a change to that model affects
        /// this route as well as both region routes. The flag passed here is false.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroCodigoPagtoReinf")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCodigoPagtoReinf(SelRegistroFatRegiaoModel pFiltro)
        {
            try
            {
                FatCodigoPagtoReinfModulo FatCodigoPagtoReinfModulo = new FatCodigoPagtoReinfModulo();

                return Ok(FatCodigoPagtoReinfModulo.SelRegistroCodigoPagtoReinf(pFiltro, false));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.TipoTributacaoServicos.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoTributacaoServicos")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoTributacaoServicos()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoTributacaoServicos());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.TipoAbatimentoTitulos.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoAbatimentoTitulos")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoAbatimentoTitulos()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoAbatimentoTitulos());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.TipoPoliticaPecas.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoPoliticaPecas")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoPoliticaPecas()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoPoliticaPecas());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.TipoRelacaoMotivoNaoRetencao.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoRelacaoMotivoNaoRetencao")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoRelacaoMotivoNaoRetencao()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoRelacaoMotivoNaoRetencao());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.TipoServicoPublico.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoServicoPublico")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoServicoPublico()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoServicoPublico());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// POST that passes the whole ReservaCreditoRequest body to the client module. It returns a
        /// list of ReservaCreditoResponse rather than a SelRegistro.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ListaReservaCredito")]
        [ProducesResponseType(200, Type = typeof(List<ReservaCreditoResponse>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ReservaCreditoResponse>> ListaReservaCredito(ReservaCreditoRequest request)
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.ListaReservaCredito(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Selection from CacRamoAtividadeModulo with the flag false. Like the other Cac calls, it
        /// is served from the CRM namespace rather than from Faturamento.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroCacRamoAtividade")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCacRamoAtividade(SelRegistroCacRamoAtividadeModel pFiltro)
        {
            try
            {
                var CacRamoAtividadeModulo = new CacRamoAtividadeModulo();

                return Ok(CacRamoAtividadeModulo.SelRegistroCacRamoAtividade(pFiltro, false));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.TipoSexo.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoSexo")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoSexo()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoSexo());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.TipoTratamentoPessoa.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoTratamentoPessoa")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoTratamentoPessoa()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoTratamentoPessoa());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.TipoEstadoCivil.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoEstadoCivil")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoEstadoCivil()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoEstadoCivil());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.TipoResidencia.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoResidencia")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoResidencia()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoResidencia());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.TipoFormacaoAcademica.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoFormacaoAcademica")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoFormacaoAcademica()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoFormacaoAcademica());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.TipoOcupacao.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoOcupacao")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoOcupacao()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoOcupacao());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.TipoFaixaSalarialFamilia.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoFaixaSalarialFamilia")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoFaixaSalarialFamilia()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoFaixaSalarialFamilia());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.TipoSede.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoSede")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoSede()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoSede());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.TipoIndNatRet.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoIndNatRet")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoIndNatRet()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoIndNatRet());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.SituacaoCredito. Its route drops the Tipo
        /// prefix the neighbouring lookups use, so clients must call it by this exact name.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("SituacaoCredito")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> SituacaoCredito()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.SituacaoCredito());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.BloqueioCredito.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("BloqueioCredito")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> BloqueioCredito()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.BloqueioCredito());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.Conceito.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("Conceito")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> Conceito()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.Conceito());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The route has no placeholders, so Empresa and Revenda bind from the query string, as in
        /// TipoCli?Empresa=1&amp;Revenda=2. A value left out reaches the module as 0. This differs
        /// from TipoCliente, which takes the pair in the path.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoCli")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoCli(int Empresa, int Revenda)
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                // The two codes are passed by position, Empresa first, in the order the module
                // method declares them.
                return Ok(FatClienteModulo.TipoCli(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// No-input lookup filled by FatClienteModulo.TipoServicoDoPrestadorGoiania.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("TipoServicoDoPrestadorGoiania")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoServicoDoPrestadorGoiania()
        {
            try
            {
                FatClienteModulo FatClienteModulo = new FatClienteModulo();

                return Ok(FatClienteModulo.TipoServicoDoPrestadorGoiania());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// There is no try/catch here either. Errors are left to HttpPostBeltaro, which declares
        /// 412.
        /// </summary>
        [HttpPostBeltaro("PermissaoAlterarEmail", 412)]
        public ActionResult<bool> PermissaoAlterarEmail(int usuario)
        {
            // usuario is a simple int with no body model. Under ApiController inference it is read
            // from the query string, as in ?usuario=7, and a missing value arrives as 0.
            FatClienteModulo FatClienteModulo = new FatClienteModulo();
            // The bool from the module becomes the 200 body, and the module alone decides it for
            // the given user.
            return Ok(FatClienteModulo.PermissaoAlterarEmail(usuario));
        }
    }
}
