/*
 * Exposes vehicle-model maintenance over HTTP as an ASP.NET Core API controller. Each action takes
 * route values, a query string or a JSON body, hands them to one module object, and wraps the
 * returned value in a 200 response. Almost every action shares one error path:
 * ExceptionManager.RetornaMensagemDeErro turns the caught exception into an ObjectResult, and its
 * status code (500 when it has none) and value become the response. Module objects are either held
 * in fields created with the controller or built inline for a single call. The two GET actions
 * keyed by Empresa and Modelo also record the request URL and outcome through
 * CNPUtils.GravaLogRequest, on success and on failure.
 */
using System;
using System.Collections.Generic;
using MelveLin.Application.Veiculos;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Parcerias.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Veiculos
{
    /// <summary>
    /// The class-level route prefixes only actions whose own template is relative. Here that is
    /// GetWebServices alone, reached as GET
    /// Veiculo/Cadastro/ManutencaoDosPacotes/ObterModeloDescricao/{empresa}. Every other template
    /// begins with "/", so ASP.NET Core treats it as an absolute path and ignores this prefix.
    /// </summary>
    [Route("Veiculo/Cadastro/ManutencaoDosPacotes")]
    [ApiController]
    public class VeiModeloController : ControllerBase
    {
        /// <summary>
        /// Two classes in different namespaces are both named VeiModeloModulo, so each field spells
        /// out its namespace. This one, named Modelo, serves most actions. The two actions that
        /// also take a parameter called Modelo must reach it as this.Modelo.
        /// </summary>
        private readonly Veiculo.Modulo.VeiModeloModulo Modelo = new Veiculo.Modulo.VeiModeloModulo();
        /// <summary>
        /// The counterpart from the VeiculoCompartilhado namespace. It is used only by
        /// SelRegistroModelosVeiculoServico, SelRegistroHondMyLornerenMMV and ObterModeloGSA.
        /// </summary>
        private readonly VeiculoCompartilhado.Modulo.VeiModeloModulo veiModeloModuloCompartilhado = new VeiculoCompartilhado.Modulo.VeiModeloModulo();
        /// <summary>
        /// These fields lack readonly, but nothing in the controller reassigns them. Each is built
        /// when the controller is constructed, and ASP.NET Core by default constructs a controller
        /// per request, so every request gets its own set of module instances.
        /// </summary>
        VeiCategoriaVeiculoModulo veiCategoriaVeiculoModulo = new VeiCategoriaVeiculoModulo();
        VeiModeloEdicaoModulo veiModeloEdicaoModulo = new VeiModeloEdicaoModulo();
        VeiItensSerieModulo veiItensSerieModulo = new VeiItensSerieModulo();
        /// <summary>
        /// Used only by SelRegistroPoliticaPrecoMO. Model-level price policies go through Modelo or
        /// veiModeloPoliticaPrecoModulo instead.
        /// </summary>
        OfiPoliticaPrecoModulo ofiPoliticaPrecoModulo = new OfiPoliticaPrecoModulo();
        VeiModeloPrecoVDModulo veiModeloPrecoVdModulo = new VeiModeloPrecoVDModulo();
        VeiModeloPrecoModulo veiModeloPrecoModulo = new VeiModeloPrecoModulo();
        /// <summary>
        /// iwcModeloModulo serves only SelRegistroModeloWebMotors, and iwcVersaoModulo below serves
        /// only SelRegistroWebMotorsVersao.
        /// </summary>
        IwcModeloModulo iwcModeloModulo = new IwcModeloModulo();
        IwcVersaoModulo iwcVersaoModulo = new IwcVersaoModulo();
        /// <summary>
        /// Used by DuplicarPoliticaPrecoMO. SalvarPoliticasPrecos builds its own
        /// VeiModeloPoliticaPrecoModulo per call and does not use this field.
        /// </summary>
        private readonly VeiModeloPoliticaPrecoModulo veiModeloPoliticaPrecoModulo = new VeiModeloPoliticaPrecoModulo();

        /// <summary>
        /// Returns the models of one company through Modelo.GetModelo. Failures here bypass
        /// ExceptionManager: the response is always status 400 with the bare exception message as a
        /// string. Clients therefore get neither the 500 status nor the error model that the other
        /// actions send.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterModeloDescricao/{empresa}")]
        [ProducesResponseType(typeof(List<VeiModeloModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<VeiModeloModel>> GetWebServices(int empresa)
        {
            try
            {
                var retorno = Modelo.GetModelo(empresa);

                return Ok(retorno);
            }
            catch (Exception exc)
            {
                return StatusCode(400, exc.Message);
            }
        }

        /// <summary>
        /// The optional {Modelo?} segment lets one route serve both the whole list and a filtered
        /// one. GET /Veiculo/Modelo/Lista/5 binds Empresa 5 and leaves Modelo null, while
        /// /Veiculo/Modelo/Lista/5/ABC binds Modelo "ABC". Both values go to the module unchanged.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("/Veiculo/Modelo/Lista/{Empresa}/{Modelo?}")]
        [ProducesResponseType(typeof(List<VeiModeloInfoFamiliaModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<VeiModeloInfoFamiliaModel>> ObterListaModeloInfoFamilia(int Empresa, string Modelo = null)
        {
            try
            {
                // The parameter Modelo hides the field of the same name, so the module must be
                // reached through this. Without the prefix the name would resolve to the string
                // parameter and the call would not compile.
                var ret = this.Modelo.ObterListaModeloInfoFamilia(Empresa, Modelo);
                // Logging runs only after the query returns. It records the full display URL, a
                // text summary of the inputs and the result serialized to JSON. Serialization
                // happens inside the try, so a result that fails to serialize is reported through
                // the catch below rather than as a 200.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request)
                    , $"Empresa: {Empresa} / Modelo: {Modelo}"
                    , JsonConvert.SerializeObject(ret));
                return Ok(ret);
            }
            catch (Exception Ex)
            {
                // RetornaMensagemDeErro picks the status and body for the exception. Its
                // StatusCode may be null, and the ?? on the return line then falls back to 500.
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                // The failure log passes null for the input summary and the exception message in
                // place of a serialized result. The Empresa and Modelo that were asked for show up
                // in the log only through the URL.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request)
                   , null
                   , Ex.Message);
                // A new result is built from the mapped status and value instead of returning
                // retError as it is. This way the response always carries a concrete status code.
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Works like the list action but for a single model, with both segments required, and logs
        /// one serialized model instead of a list. Literal segments outrank parameters in ASP.NET
        /// Core route precedence, so /Veiculo/Modelo/Lista/5 reaches the list action even though it
        /// also fits this two-parameter template.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("/Veiculo/Modelo/{Empresa}/{Modelo}")]
        [ProducesResponseType(typeof(VeiModeloInfoFamiliaModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<VeiModeloInfoFamiliaModel> ObterModeloInfoFamilia(int Empresa, string Modelo)
        {
            try
            {
                var ret = this.Modelo.ObterModeloInfoFamilia(Empresa, Modelo);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request)
                    , $"Empresa: {Empresa} / Modelo: {Modelo}"
                    , JsonConvert.SerializeObject(ret));
                return Ok(ret);
            }
            catch (Exception Ex)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request)
                   , null
                   , Ex.Message);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// The only GET among the SelRegistro lookups: the company comes from the path, and the
        /// shared-namespace module builds the result. All the other SelRegistro actions receive
        /// their filter as a POST body.
        /// </summary>
        [HttpGet]
        [Route("/Veiculo/Modelo/SelRegistroModelosVeiculoServico/{empresa}")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroModelosVeiculoServico(int empresa)
        {
            try
            {
                return Ok(veiModeloModuloCompartilhado.ObterSelRegistroModelosVeiculoServico(empresa));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// The request body is deserialized into a VeiFamiliaModulo object and passed to that
        /// type's static SelRegistroFamilia, so no module field is involved.
        /// ObterFamiliaMarcaWebMotors further down calls an instance of the same type instead.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroFamilia")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroFamilia(VeiFamiliaModulo pFiltro)
        {
            try
            {
                return Ok(VeiFamiliaModulo.SelRegistroFamilia(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }

        }
        
        /// <summary>
        /// The category lookup takes its own request type, SelRegistroCategoriaVeiculoModel, and
        /// runs on the category module field.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroCategoriaVeiculo")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroCategoriaVeiculo(SelRegistroCategoriaVeiculoModel pFiltro)
        {
            try
            {
                return Ok(veiCategoriaVeiculoModulo.SelRegistroCategoriaVeiculo(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Like SelRegistroCRMFCA, SelRegistroIISVeiculo, SelRegistroTipoModeloGSA and
        /// SelRegistroHondMyLornerenMMV, this lookup takes the generic BuscaSelRegistro filter
        /// rather than a request type of its own.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroRenMolicar")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroRenMolicar(BuscaSelRegistro pFiltro)
        {
            try
            {
                return Ok(Modelo.SelRegistroRenMolicar(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }

        }

        /// <summary>
        /// PecClassFiscalModulo is created for this call only rather than held in a field, so
        /// nothing it holds outlives the request.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroNCM")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroNCM(SelRegistroNCMRequest pFiltro)
        {
            try
            {
                return Ok(new PecClassFiscalModulo().SelRegistroNCM(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }

        }

        /// <summary>
        /// Uses the generic BuscaSelRegistro filter and the main Modelo module, and shares the
        /// standard error mapping.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroCRMFCA")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroCRMFCA(BuscaSelRegistro pFiltro)
        {
            try
            {
                return Ok(Modelo.SelRegistroCRMFCA(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// The filter type SelRegistroFormulaCusteioRequest is specific to this lookup, and the
        /// main module builds the SelRegistro.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroFormulaCusteio")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroFormulaCusteio(SelRegistroFormulaCusteioRequest pFiltro)
        {
            try
            {
                return Ok(Modelo.SelRegistroFormulaCusteio(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Same pattern with SelRegistroVeiculoSubsidioRequest. Any exception from the module
        /// becomes the mapped status, with 500 when none is set.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroVeiculoSubsidio")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroVeiculoSubsidio(SelRegistroVeiculoSubsidioRequest pFiltro)
        {
            try
            {
                return Ok(Modelo.SelRegistroVeiculoSubsidio(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Standard lookup with SelRegistroVeiculoDescricaoPadraoRequest, answered by the main
        /// module.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroVeiculoDescricaoPadrao")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroVeiculoDescricaoPadrao(SelRegistroVeiculoDescricaoPadraoRequest pFiltro)
        {
            try
            {
                return Ok(Modelo.SelRegistroVeiculoDescricaoPadrao(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }

        }

        /// <summary>
        /// This action and the Opcional, Frete and Seguro actions below all accept
        /// SelRegistroGerCodigoTributacaoModel and call the same
        /// Modelo.SelRegistroGerCodigoTributacao with nothing added. For an identical body they
        /// return identical results, so anything that tells them apart must travel inside the
        /// filter itself.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroGerCodigoTributacao")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroGerCodigoTributacao(SelRegistroGerCodigoTributacaoModel pFiltro)
        {
            try
            {
                return Ok(Modelo.SelRegistroGerCodigoTributacao(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Only the route differs from SelRegistroGerCodigoTributacao above; the module call and
        /// the request type are the same.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroGerCodigoTributacaoOpcional")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroGerCodigoTributacaoOpcional(SelRegistroGerCodigoTributacaoModel pFiltro)
        {
            try
            {
                return Ok(Modelo.SelRegistroGerCodigoTributacao(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Same call and request type as the two previous actions, reached under a different route.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroGerCodigoTributacaoFrete")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroGerCodigoTributacaoFrete(SelRegistroGerCodigoTributacaoModel pFiltro)
        {
            try
            {
                return Ok(Modelo.SelRegistroGerCodigoTributacao(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// The fourth route onto the same tax-code lookup, with the same body type and the same
        /// result for the same body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroGerCodigoTributacaoSeguro")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroGerCodigoTributacaoSeguro(SelRegistroGerCodigoTributacaoModel pFiltro)
        {
            try
            {
                return Ok(Modelo.SelRegistroGerCodigoTributacao(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Generic BuscaSelRegistro filter, answered by the main module's SelRegistroIISVeiculo.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroIISVeiculo")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroIISVeiculo(BuscaSelRegistro pFiltro)
        {
            try
            {
                return Ok(Modelo.SelRegistroIISVeiculo(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Generic BuscaSelRegistro filter, answered by the main module's SelRegistroTipoModeloGSA.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroTipoModeloGSA")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroTipoModeloGSA(BuscaSelRegistro pFiltro)
        {
            try
            {
                return Ok(Modelo.SelRegistroTipoModeloGSA(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// One of the three actions served by the shared-namespace module rather than by Modelo.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroHondMyLornerenMMV")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroHondMyLornerenMMV(BuscaSelRegistro pFiltro)
        {
            try
            {
                return Ok(veiModeloModuloCompartilhado.SelRegistroHondMyLornerenMMV(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// The second argument is fixed at true here. Callers of this endpoint cannot change it
        /// through the request body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroTipoModeloLancamento")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroTipoModeloLancamento(SelRegistroTipoModeloLancamentoRequest pFiltro)
        {
            try
            {
                return Ok(Modelo.SelRegistroTipoModeloLancamento(pFiltro, true));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Served by iwcVersaoModulo; its model-level sibling is SelRegistroModeloWebMotors.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroWebMotorsVersao")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroWebMotorsVersao(SelRegistroWebMotorsVersaoRequest pFiltro)
        {
            try
            {
                return Ok(iwcVersaoModulo.SelRegistroWebMotorsVersao(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Returns a list of complete model records rather than a SelRegistro. Whatever the module
        /// returns, an empty list included, is passed through Ok unchanged.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/BuscarModelos")]
        [ProducesResponseType(typeof(List<VeiModeloCompletoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<VeiModeloCompletoModel>> BuscarModelos(BuscaModeloRequest pFiltro)
        {
            try
            {
                return Ok(Modelo.BuscarModelos(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Only Empresa and Modelo are read from the body and passed as separate arguments; any
        /// other property of ObterRegistroVeiModeloRequest is ignored by this action.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/ObterRegistroVeiModelo")]
        [ProducesResponseType(typeof(VeiModeloCompletoModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<VeiModeloCompletoModel> ObterRegistroVeiModelo(ObterRegistroVeiModeloRequest pFiltro)
        {
            try
            {
                return Ok(Modelo.ObterRegistroVeiModelo(pFiltro.Empresa, pFiltro.Modelo));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Editions are read through the main Modelo module, while saving and deleting them go
        /// through veiModeloEdicaoModulo in SalvarEdicaoModelo and ExcluirModeloEdicao.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/ObterVeiModeloEdicao")]
        [ProducesResponseType(typeof(List<VeiModeloEdicaoDescricaoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<VeiModeloEdicaoDescricaoModel>> ObterVeiModeloEdicao(ObterVeiModeloEdicaoRequestModel pFiltro)
        {
            try
            {
                return Ok(Modelo.ObterVeiModeloEdicao(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// The same veiItensSerieModulo handles this read and the writes in SalvarItensSerie and
        /// ExcluirItensSerie.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/ObterVeiItensSerie")]
        [ProducesResponseType(typeof(List<VeiItensSerieModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<VeiItensSerieModel>> ObterVeiItensSerie(ObterVeiItensSerieRequestModel pFiltro)
        {
            try
            {
                return Ok(veiItensSerieModulo.ObterVeiItensSerie(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// veiModeloPrecoModulo serves this list and also the save and delete actions
        /// SalvarModeloPrecoRevenda and ExcluirModeloPrecoRevenda.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/ObterModeloPrecoVenda")]
        [ProducesResponseType(typeof(List<VeiModeloPrecoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<VeiModeloPrecoModel>> ObterModeloPrecoVenda(ObterModeloPrecoVendaRequestModel pFiltro)
        {
            try
            {
                return Ok(veiModeloPrecoModulo.ObterModeloPrecoVenda(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// The route says VendaDireta while the module method is ObterModeloPrecoVD.
        /// veiModeloPrecoVdModulo also serves the VD save and delete actions.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/ObterModeloPrecoVendaDireta")]
        [ProducesResponseType(typeof(List<VeiModeloPrecoVDModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<VeiModeloPrecoVDModel>> ObterModeloPrecoVendaDireta(ObterModeloPrecoVDRequestModel pFiltro)
        {
            try
            {
                return Ok(veiModeloPrecoVdModulo.ObterModeloPrecoVD(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Price policies per model are read through Modelo. Duplicating and saving them use
        /// VeiModeloPoliticaPrecoModulo.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/ObterModeloPoliticaPreco")]
        [ProducesResponseType(typeof(List<ObterModeloPoliticaPrecoResponse>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ObterModeloPoliticaPrecoResponse>> ObterModeloPoliticaPreco(ObterModeloPoliticaPrecoRequest pFiltro)
        {
            try
            {
                return Ok(Modelo.ObterModeloPoliticaPreco(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Served by the shared-namespace module, like SelRegistroModelosVeiculoServico and
        /// SelRegistroHondMyLornerenMMV.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/ObterModeloGSA")]
        [ProducesResponseType(typeof(List<ObterModeloGSAResponseModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ObterModeloGSAResponseModel>> ObterModeloGSA(ObterModeloGSARequestModel pFiltro)
        {
            try
            {
                return Ok(veiModeloModuloCompartilhado.ObterModeloGSA(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Returns a single permissions model built by the main module from the request model.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/ObtemPermissoesModelo")]
        [ProducesResponseType(typeof(ObtemPermissoesModeloResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ObtemPermissoesModeloResponseModel> ObtemPermissoesModelo(ObtemPermissoesModeloRequestModel pFiltro)
        {
            try
            {
                return Ok(Modelo.ObtemPermissoesModelo(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// The module's response model becomes the 200 body as it is. Failures use the standard
        /// mapping.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SalvarEdicaoModelo")]
        [ProducesResponseType(typeof(SalvarModeloEdicaoResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SalvarModeloEdicaoResponseModel> SalvarEdicaoModelo(SalvarModeloEdicaoRequestModel pFiltro)
        {
            try
            {
                return Ok(veiModeloEdicaoModulo.SalvarModeloEdicao(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// The module call returns nothing. Reaching the next line means no exception was thrown,
        /// and the client gets a fixed confirmation text. The 412 declared above can only come from
        /// RetornaMensagemDeErro mapping an exception to that status, since this action creates no
        /// 412 itself.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/ExcluirModeloEdicao")]
        [ProducesResponseType(typeof(String), 200)]
        [ProducesResponseType(typeof(String), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluirModeloEdicao(ExcluirModeloEdicaoRequestModel pFiltro)
        {
            try
            {
                veiModeloEdicaoModulo.ExcluirModeloEdicao(pFiltro);
                return Ok("Modelo edição removida com sucesso.");
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Saving returns the module's SalvarItensSerieResponseModel unchanged.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SalvarItensSerie")]
        [ProducesResponseType(typeof(SalvarItensSerieResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SalvarItensSerieResponseModel> SalvarItensSerie(SalvarItensSerieRequestModel pFiltro)
        {
            try
            {
                return Ok(veiItensSerieModulo.SalvarItensSerie(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// The delete takes the base model VeiItensSerieBaseModel as its filter. Like the other
        /// void deletes, it answers with a fixed text when no exception is thrown.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/ExcluirItensSerie")]
        [ProducesResponseType(typeof(String), 200)]
        [ProducesResponseType(typeof(String), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluirItensSerie(VeiItensSerieBaseModel pFiltro)
        {
            try
            {
                veiItensSerieModulo.ExcluirItensSerie(pFiltro);
                return Ok("Itens de Serie Modelo removida com sucesso.");
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Returns the module's save response for the resale price; the matching delete follows.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SalvarModeloPrecoRevenda")]
        [ProducesResponseType(typeof(SalvarModeloPrecoRevendaResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SalvarModeloPrecoRevendaResponseModel> SalvarModeloPrecoRevenda(SalvarModeloPrecoRevendaRequestModel pFiltro)
        {
            try
            {
                return Ok(veiModeloPrecoModulo.SalvarModeloPrecoRevenda(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Void delete followed by a fixed message. Any 412 must come from the exception mapping,
        /// as with the other deletes.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/ExcluirModeloPrecoRevenda")]
        [ProducesResponseType(typeof(String), 200)]
        [ProducesResponseType(typeof(String), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluirModeloPrecoRevenda(ExcluirModeloPrecoRevendaRequestModel pFiltro)
        {
            try
            {
                veiModeloPrecoModulo.ExcluirModeloPrecoRevenda(pFiltro);
                return Ok("Preço revenda do modelo removida com sucesso.");
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// The VD variant of the resale price save, handled by veiModeloPrecoVdModulo.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SalvarModeloPrecoRevendaVD")]
        [ProducesResponseType(typeof(SalvarModeloPrecoRevendaVDResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SalvarModeloPrecoRevendaVDResponseModel> SalvarModeloPrecoRevendaVD(SalvarModeloPrecoRevendaVDRequestModel pFiltro)
        {
            try
            {
                return Ok(veiModeloPrecoVdModulo.SalvarModeloPrecoRevendaVD(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Also declares 503. As with 412, that status can only reach the client through
        /// RetornaMensagemDeErro, because the action itself returns only 200 or the mapped status.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/ExcluirModeloPrecoRevendaVD")]
        [ProducesResponseType(typeof(String), 200)]
        [ProducesResponseType(typeof(String), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<string> ExcluirModeloPrecoRevendaVD(ExcluirModeloPrecoRevendaVDRequestModel pFiltro)
        {
            try
            {
                veiModeloPrecoVdModulo.ExcluirModeloPrecoRevendaVD(pFiltro);
                // The text is identical to the one ExcluirModeloPrecoRevenda sends, so the message
                // alone does not show which price table was changed.
                return Ok("Preço revenda do modelo removida com sucesso.");
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// The lookup runs through ofiPoliticaPrecoModulo.SelRegistroOfiPoliticaPreco. The next
        /// action, despite EmpresaRevenda in its name and route, calls
        /// Modelo.SelRegistroPoliticaPrecoMO.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroPoliticaPrecoMO")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroPoliticaPrecoMO(OfiPoliticaPrecoSelRegistro pFiltro)
        {
            try
            {
                return Ok(ofiPoliticaPrecoModulo.SelRegistroOfiPoliticaPreco(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Uses its own request type, SelRegistroPoliticaPrecoMORequestModel, and the main module's
        /// SelRegistroPoliticaPrecoMO.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroPoliticaPrecoEmpresaRevendaMO")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroPoliticaPrecoEmpresaRevendaMO(SelRegistroPoliticaPrecoMORequestModel pFiltro)
        {
            try
            {
                return Ok(Modelo.SelRegistroPoliticaPrecoMO(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// The only action that uses the veiModeloPoliticaPrecoModulo field. The string the module
        /// returns becomes the 200 body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/DuplicarPoliticaPrecoMO")]
        [ProducesResponseType(typeof(String), 200)]
        [ProducesResponseType(typeof(String), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> DuplicarPoliticaPrecoMO(DuplicarPoliticaPrecoMORequestModel pFiltro)
        {
            try
            {
                return Ok(veiModeloPoliticaPrecoModulo.DuplicarPoliticaPrecoMO(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }


        /// <summary>
        /// Returns whatever string the module's SalvarVeiModelo produces. A 412 can appear only
        /// through the exception mapping.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SalvarVeiModelo")]
        [ProducesResponseType(typeof(String), 200)]
        [ProducesResponseType(typeof(String), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> SalvarVeiModelo(SalvarVeiModeloRequestModel pFiltro)
        {
            try
            {
                return Ok(Modelo.SalvarVeiModelo(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }


        /// <summary>
        /// Unlike the void delete actions above, this one forwards the module's own return string
        /// instead of a fixed confirmation text.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/ExcluirVeiModelo")]
        [ProducesResponseType(typeof(String), 200)]
        [ProducesResponseType(typeof(String), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluirVeiModelo(ExcluirModeloRequestModel pFiltro)
        {
            try
            {
                return Ok(Modelo.ExcluirVeiModelo(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Forwards the module's string result. Error handling matches the other write actions.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/AtualizaPrecoMinimo")]
        [ProducesResponseType(typeof(String), 200)]
        [ProducesResponseType(typeof(String), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AtualizaPrecoMinimo(AtualizaPrecoMinimoRequestModel pFiltro)
        {
            try
            {
                return Ok(Modelo.AtualizaPrecoMinimo(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// The model-level lookup on iwcModeloModulo; versions are looked up through
        /// SelRegistroWebMotorsVersao.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroModeloWebMotors")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroModeloWebMotors(SelRegistroModeloWebMotorsModelRequest pFiltro)
        {
            try
            {
                return Ok(iwcModeloModulo.SelRegistroModeloWebMotors(pFiltro));
            }
            catch (Exception exc)
            {
                var retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }

        }
        
        /// <summary>
        /// A new VeiModeloPoliticaPrecoModulo is built for this call, separate from the field used
        /// by DuplicarPoliticaPrecoMO. Both live only for the current request either way.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SalvarPoliticasPrecos")]
        [ProducesResponseType(typeof(String), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> SalvarPoliticasPrecos(SalvarPoliticasPrecosRequestModel pFiltro)
        {
            try
            {
                return Ok(new VeiModeloPoliticaPrecoModulo().SalvarPoliticasPrecos(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// VeiTipoVendaDiretaModulo is constructed inline for this one call.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroTipoDeVendaDireta")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroTipoDeVendaDireta(SelRegistroTipoDeVendaDiretaRequestModel pFiltro)
        {
            try
            {
                return Ok(new VeiTipoVendaDiretaModulo().SelRegistroTipoDeVendaDireta(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// The method is named SelRegistroRevenda but the route is SelRegistroEmpresaRevenda, and
        /// clients reach it only through the route. GerRevendaModulo is built per call.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroEmpresaRevenda")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroRevenda(SelRegistroGerRevendaModel pFiltro)
        {
            try
            {
                return Ok(new GerRevendaModulo().SelRegistroRevenda(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }
        
        /// <summary>
        /// Calls an instance of VeiFamiliaModulo, whereas SelRegistroFamilia above uses that type's
        /// static method.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/ObterFamiliaMarcaWebMotors")]
        [ProducesResponseType(typeof(ObterFamiliaMarcaWebMotorsResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ObterFamiliaMarcaWebMotorsResponseModel> ObterFamiliaMarcaWebMotors(ObterFamiliaMarcaWebMotorsRequestModel pFiltro)
        {
            try
            {
                return Ok(new VeiFamiliaModulo().ObterFamiliaMarcaWebMotors(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }
        
        /// <summary>
        /// All three path values must be integers, or model binding leaves them at their defaults.
        /// A new VeiModeloModuloApplication from the application layer builds the single response
        /// object from them.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("/Veiculo/Modelo/InicializaTela/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(typeof(InicializaTelaManutencaoModeloResponse), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InicializaTelaManutencaoModeloResponse> InicializaTela(int empresa, int revenda, int usuario)
        {
            try
            {
                return Ok(new VeiModeloModuloApplication().InicializaTelaManutencaoModelo(empresa, revenda, usuario));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Under [ApiController], simple-type parameters that are not in the route are bound from
        /// the query string. This POST therefore reads empresa and modelo from a URL such as
        /// ?empresa=1&amp;modelo=ABC, not from a JSON body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/ObterFichaEvtanixDrabetixPorModelo")]
        [ProducesResponseType(typeof(FichaEvtanixDrabetixModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<FichaEvtanixDrabetixModel> ObterFichaEvtanixDrabetixPorModelo(int empresa, string modelo)
        {
            try
            {
                return Ok(Modelo.ObterFichaEvtanixDrabetixPorModelo(empresa, modelo));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }

        /// <summary>
        /// Returns the boolean from SimovaParametrosModulo.UsaIntegracaoSimova for the given
        /// company and resale pair. The module is created per call.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("/Veiculo/Modelo/VisibilidadeAbaSimova/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(Boolean), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<bool> VisibilidadeAbaSimova(int empresa, int revenda)
        {
            try
            {
                return Ok(new SimovaParametrosModulo().UsaIntegracaoSimova(empresa, revenda));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }
        
        /// <summary>
        /// Uses the static VwbFvaModeloModulo.SelRegistroModeloVw, so no instance or field is
        /// needed, and failures go through the same exception mapping as the rest.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Veiculo/Modelo/SelRegistroModeloVw")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroModeloVw(SelRegistroModeloVwModel pFiltro)
        {
            try
            {
                return Ok(VwbFvaModeloModulo.SelRegistroModeloVw(pFiltro));
            }
            catch (Exception exc)
            {
                ObjectResult retError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retError.StatusCode ?? 500, retError.Value);
            }
        }
    }
}
