/*
 * Exposes the HTTP endpoints under Oficina/Gestao/DistribuicaoContatos for a contact-distribution
 * screen: lookup lists, several contact queries, and forwarding of selected contacts. Each action
 * passes its bound body or route values to a module and wraps the returned value in a 200
 * response. The screen-initialisation, query and forwarding actions, plus the vehicle-family and
 * revision-type lookups, share one GestaoDistribuicaoContatosModulo field. The other lookups build
 * a fresh module from another area on each call or call a static method. The controller keeps no
 * state beyond that field and needs no particular call order.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.DTO.Models.VEP;
using MelveLin.DTO.Requests.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.Gestao
{
    /// <summary>
    /// With [ApiController], complex parameters bind from the body and simple ones not in the route
    /// bind from the query string. Requests that fail model binding or validation are answered with
    /// 400 before any action body runs, so the shared catch blocks never see them.
    /// </summary>
    [Route("Oficina/Gestao/DistribuicaoContatos")]
    [ApiController]
    public class DistribuicaoContatosController : ControllerBase
    {
        /// <summary>
        /// Created together with the controller instance, which ASP.NET Core builds per request by
        /// default, so calls within one request share this module but separate requests do not. It
        /// is constructed with a null argument, and the module alone decides how that argument is
        /// used.
        /// </summary>
        private GestaoDistribuicaoContatosModulo gestaoDistribuicaoContatosModulo = new GestaoDistribuicaoContatosModulo(null);

        /// <summary>
        /// AcceptVerbs("POST") plus Route gives the same mapping as HttpPost. The URL segment is
        /// the Route value, "ConsultarCicloDeVida", not the method name, so renaming the method
        /// leaves the endpoint unchanged.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ConsultarCicloDeVida")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<DistribuicaoContatosResponse>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DistribuicaoContatosResponse>> ConsultaCicloDeVida([FromBody] ConsultarCicloVidaRequest request)
        {
            try
            {
                // The module's list goes back as-is. With ASP.NET Core's default output
                // formatters, a null result is sent as 204 No Content instead of an empty 200
                // body.
                return Ok(gestaoDistribuicaoContatosModulo.ConsultaCicloDeVida(request));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Every action ends in this same catch. The exception manager turns the exception
                // into an ObjectResult, and its status code is used when present. When it carries
                // none, the response falls back to 500 with the same error body, so clients always
                // get a BeltaroExceptionModel-shaped error.
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }

        /// <summary>
        /// HttpPost with a template is the shorter form of the AcceptVerbs/Route pair used by other
        /// actions. Both styles produce routes under the class-level prefix.
        /// </summary>
        [HttpPost("SelRegistroModeloVeiculo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroModeloVeiculo([FromBody] MelveLin.Veiculo.Modulo.VeiModeloModulo pFiltro)
        {
            try
            {
                // A new module is created on every call instead of using the shared field, so
                // nothing carries over between model lookups.
                var veiculoModeloModulo = new MelveLin.Veiculo.Modulo.VeiModeloModulo();
                // Only the filter comes from the client. The "MODELO" string and the four boolean
                // flags are fixed here, so callers cannot change how the lookup is run.
                return Ok(veiculoModeloModulo.SelRegistroVeiModelo(pFiltro, false, "MODELO", false, false, false));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }

        [HttpPost("SelRegistroMarcaVeiculo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroMarcaVeiculo([FromBody] MelveLin.DTO.Models.Geral.GerMarcaSelRegistro pFiltro)
        {
            try
            {
                // The local variable has the same name as its type. Each request gets its own
                // CicloVidaModulo, and the bound brand filter is passed to SelecionaMarca
                // unchanged.
                CicloVidaModulo CicloVidaModulo = new CicloVidaModulo();
                return Ok(CicloVidaModulo.SelecionaMarca(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }

        [HttpPost("SelRegistroFamiliaVeiculo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFamiliaVeiculo([FromBody] SelRegistroFamiliaVeiculoRequest pFiltro)
        {
            try
            {
                // Goes through the shared screen module rather than a vehicle module, so the
                // family list follows that module's rules for this screen.
                return Ok(gestaoDistribuicaoContatosModulo.SelRegistroListaFamiliaVeiculo(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }

        [HttpPost("SelRegistroTipoRevisao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoRevisao([FromBody] SelRegistroTipoRevisaoRequest pFiltro)
        {
            try
            {
                // The revision-type lookup also uses the shared module, with the request body
                // passed straight through.
                return Ok(gestaoDistribuicaoContatosModulo.SelRegistroTipoRevisao(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroEmpresaRevenda")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaEmpresaRevenda(string selecionados)
        {
            try
            {
                // A fresh GerRevendaModulo is created for each request. This endpoint does not
                // touch the shared screen module.
                GerRevendaModulo GerRevendaModulo = new GerRevendaModulo();
                return Ok(GerRevendaModulo.SelecionaEmpresaRevenda(selecionados));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ConsultarVeiculosAfastados")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<DistribuicaoContatosResponse>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DistribuicaoContatosResponse>> ConsultaVeiculosAfastados([FromBody] ConsultarVeiculosAfastadosRequest request)
        {
            try
            {
                // The vehicles request is forwarded unchanged. Any filtering or validation happens
                // inside ConsultaVeiculosAfastados, and failures come back through the catch
                // block.
                return Ok(gestaoDistribuicaoContatosModulo.ConsultaVeiculosAfastados(request));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ConsultarContatosExistentes")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<DistribuicaoContatosResponse>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DistribuicaoContatosResponse>> ConsultaContatosExistentes([FromBody] ConsultarContatosExistentesRequest request)
        {
            try
            {
                // Existing contacts are queried through the same shared module used for
                // forwarding, so both see the module in the same construction state.
                return Ok(gestaoDistribuicaoContatosModulo.ConsultaContatosExistentes(request));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ConsultarParqueCirculante")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<DistribuicaoContatosResponse>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DistribuicaoContatosResponse>> ConsultaParqueCirculante([FromBody] ConsultarParqueCirculanteRequest request)
        {
            try
            {
                // The circulating-fleet query is likewise a direct pass-through of the bound
                // request.
                return Ok(gestaoDistribuicaoContatosModulo.ConsultaParqueCirculante(request));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ConsultarAtualizacaoKm")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<DistribuicaoContatosResponse>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DistribuicaoContatosResponse>> ConsultaContatosAtualizacaoKm([FromBody] GestaoAtualizacaoKmRequest request)
        {
            try
            {
                // The route name, the action name and the module method
                // (ObterListaContatosAtualizacaoKM) all differ. Look up the module call when
                // tracing this endpoint.
                return Ok(gestaoDistribuicaoContatosModulo.ObterListaContatosAtualizacaoKM(request));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }

        /// <summary>
        /// Both route segments bind to int. A non-numeric segment fails model binding, and
        /// [ApiController] then returns 400 without calling the accounting module.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterListaDepartamentos/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<MelveLin.DTO.Models.Contabilidade.ListaDepartamentos>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MelveLin.DTO.Models.Contabilidade.ListaDepartamentos>> ObterLisaDepartamento(int empresa, int revenda)
        {
            try
            {
                // The department list comes from the accounting cost-centre module, created per
                // call, and is keyed only by the two route values.
                MelveLin.Contabilidade.Modulo.CtbCentroCustoModulo Modulo = new MelveLin.Contabilidade.Modulo.CtbCentroCustoModulo();
                return Ok(Modulo.GetDepartamentos(empresa, revenda));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }

        /// <summary>
        /// Only the company is taken from the route. The rest of the lookup is decided by the
        /// module and the fixed string below.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterListaTipoContato/{empresa}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<CacTipoContatoBaseModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacTipoContatoBaseModel>> ObterListaTipoContatos(int empresa)
        {
            try
            {
                MelveLin.CRM.Modulo.CacTipoContatoModulo Modulo = new MelveLin.CRM.Modulo.CacTipoContatoModulo();
                // "DES_TIPO_CONTATO" is a fixed argument supplied here, not by the client.
                // Changing it changes what GetTiposContatoBase receives for every caller of this
                // endpoint.
                return Ok(Modulo.GetTiposContatoBase(empresa, "DES_TIPO_CONTATO"));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterListaFormaContato/{empresa}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<FormaContatoIniciativaModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FormaContatoIniciativaModel>> ObterListaFormaContatos(int empresa)
        {
            try
            {
                MelveLin.CRM.Modulo.CacFormaContatoModulo Modulo = new MelveLin.CRM.Modulo.CacFormaContatoModulo();
                // Contact forms are looked up per company through a CRM module created for this
                // request only.
                return Ok(Modulo.ObterListaFormaContato(empresa));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("InicializaTelaDistribuicaoContatos/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(InicializaTelaDistribuicaoContatosModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InicializaTelaDistribuicaoContatosModel> InicializaTelaDistribuicaoContatos(int empresa, int revenda)
        {
            try
            {
                // Initial data for the screen comes from the shared module, keyed by the company
                // and resale values taken from the route.
                return Ok(gestaoDistribuicaoContatosModulo.InicializaTelaDistribuicaoContatos(empresa, revenda));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterListaOrigemTrafego/{empresa}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<OrigemTrafegoResponse>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OrigemTrafegoResponse>> ObterListaOrigemTrafego(int empresa)
        {
            try
            {
                MelveLin.CRM.Modulo.CacOrigemTrafegoModulo Modulo = new MelveLin.CRM.Modulo.CacOrigemTrafegoModulo();
                // Traffic origins are listed per company. The returned list goes out as-is inside
                // the 200 response.
                return Ok(Modulo.RetornaListaOrigemTrafego(empresa));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }
        /// <summary>
        /// Declared as POST so the campaign filter can travel in the body, even though the action
        /// only reads data.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterListaCampanha")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<CacCampanhaResponse>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacCampanhaResponse>> ObterListaCampanha([FromBody] CacCampanhaRequest request)
        {
            try
            {
                // Campaigns come from the CRM contact module rather than the shared screen module,
                // so they are not affected by its state.
                MelveLin.CRM.Modulo.CacContatoModulo Modulo = new MelveLin.CRM.Modulo.CacContatoModulo();
                return Ok(Modulo.RetornaListaCampanha(request));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }

        /// <summary>
        /// tipoContato binds as long while empresa binds as int. A contact-type value outside int
        /// range is therefore still accepted here.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterListaSubTipoContato/{empresa}/{tipoContato}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<CacSubTipoContatoBaseModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacSubTipoContatoBaseModel>> ObterListaSubTipoContato(int empresa, long tipoContato)
        {
            try
            {
                // The subtype list is produced by a module from the VEP area, created per request.
                MelveLin.Application.VEP.Modulo.Gestao.DistribuiContatosModulo Modulo = new MelveLin.Application.VEP.Modulo.Gestao.DistribuiContatosModulo();
                // "DES_SUB_TIPO_CONTATO" is fixed here, in the same way as the string passed for
                // contact types above.
                return Ok(Modulo.ObterListaSubTipoContato(empresa, tipoContato, "DES_SUB_TIPO_CONTATO"));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }

        [HttpPost("SelRegistroDepartamento")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamento([FromBody] DepartamentoSelRegistroRequest pFiltro)
        {
            try
            {
                // A static call, so no module instance is created. The true flag is fixed, and
                // callers only control the department filter.
                return Ok(GerDepartamento.SelRegistroGerDepartamentoCampanha(pFiltro, true));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }

        [HttpPost("SelRegistroVendedor")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVendedor([FromBody] MelveLin.DTO.Models.Faturamento.FatVendedorAtivoSelRegistro pFiltro)
        {
            try
            {
                // Active sellers are selected through a static Faturamento method. The flag is
                // fixed to true here, as in the department lookup.
                return Ok(MelveLin.Faturamento.Modulo.FatVendedorModulo.SelRegistroVendedorAtivo(pFiltro, true));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("EncaminharContatos")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult EncaminharContatos([FromBody] EncaminharContatoRequest request)
        {
            try
            {
                // The module returns nothing that is used here. Success means only that
                // EncaminharContatos finished without throwing.
                gestaoDistribuicaoContatosModulo.EncaminharContatos(request);
                // The fixed confirmation text is sent only after forwarding returns. If forwarding
                // throws, the error result from the catch block replaces it.
                return Ok("Contato(s) encaminhado(s) com sucesso");
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }


        [AcceptVerbs("POST")]
        [Route("SelRegistroMotivosEvasao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroMotivosEvasao(GerMotivoSelRegistro filtro)
        {
            try
            {
                // A separate request object is built. Only Empresa, Revenda and Selecionados are
                // copied from the body, and any other values the client sends are not passed on.
                SelRegistroGerMotivoRequest filtroMotivo = new SelRegistroGerMotivoRequest();
                filtroMotivo.Empresa = filtro.Empresa;
                filtroMotivo.Revenda = filtro.Revenda;
                filtroMotivo.Selecionados = filtro.Selecionados;
                // TipoMotivoWhere and TipoMotivo are set on the server for every call. A client
                // therefore cannot widen or change the motive-type restriction through this
                // endpoint.
                filtroMotivo.TipoMotivoWhere = "in";
                filtroMotivo.TipoMotivo = "'+', '*', '-'";

                // The general motive module is created per call and given the built request
                // together with a fixed true flag.
                MelveLin.Geral.Modulo.GerMotivoModulo gerMotivoModulo = new MelveLin.Geral.Modulo.GerMotivoModulo();
                return Ok(gerMotivoModulo.SelRegistroGerMotivo(filtroMotivo, true));
            }
            catch (Exception ex)
            {
                ObjectResult ErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ErroRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, ErroRetorno.Value);
            }
        }
    }
}
