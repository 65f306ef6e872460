/*
 * Exposes an HTTP API at FluxoAtendimento/NovoContatoFAA for creating attendance-flow contacts and
 * loading the lookup lists a contact form needs. These lists are sellers, contact forms, traffic
 * origins, types and subtypes, and resellers. Every action creates a new module object for the
 * request, passes route values or the bound body to one module method, and returns the result in a
 * 200 response, so the controller keeps no state between calls. Errors take one of two paths. Most
 * actions let the shared exception manager pick the status and body. GetVendedoresFAA and
 * GravarContato always answer 400 with only the exception message.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route("FluxoAtendimento/NovoContatoFAA")]
    [ApiController]
    public class NovoContatoFAAController : ControllerBase
    {
        #region PRIVATE
        /// <summary>
        /// Holds the same path text as the class-level Route attribute.
        /// </summary>
        private const string rota = "FluxoAtendimento/NovoContatoFAA";
        #endregion

        #region PUBLIC

        /// <summary>
        /// InclusaoNovoContatoParametros
        /// </summary>
        /// <returns>InclusaoNovoContatoParametrosRetorno</returns>
        [AcceptVerbs("POST")]
        [Route("InclusaoNovoContatoParametros")]
        [ProducesResponseType(typeof(InclusaoNovoContatoParametrosRetorno), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InclusaoNovoContatoParametrosRetorno> InclusaoNovoContatoParametros(InclusaoNovoContatoParametros model)
        {
            try
            {
                // The module instance exists only for this call, so nothing carries over to the
                // next request.
                return Ok(new CacContatoFAAModulo().InclusaoNovoContatoParametros(model));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns the exception into an ObjectResult; its status code
                // and value are reused below rather than returning that result directly.
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A status set by the exception manager is passed through unchanged, for example
                // the 412 declared on several actions. If StatusCode is null, 500 is used, and
                // Value becomes the response body either way.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Obtém a lista de Vendedores
        /// </summary>
        /// <returns>List&lt;CacConsultaVendedores&gt;</returns>
        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [AcceptVerbs("GET")]
        [Route("GetVendedoresFAA/{Empresa}/{Revenda}/{VendedoresIndex}")]
        [ProducesResponseType(typeof(List<CacConsultaVendedores>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<CacConsultaVendedores>> GetVendedoresFAA(int Empresa, int Revenda, int VendedoresIndex)
        {
            try
            {
                CacContatoFAAModulo Modulo = new CacContatoFAAModulo();
                return Ok(Modulo.AtualizaUsuarios(Empresa, Revenda, VendedoresIndex));
            }
            catch (Exception ex)
            {
                // Unlike most actions here, any exception becomes a 400 whose body is just
                // ex.Message, so the exception manager's status and model are not applied.
                return (BadRequest(ex.Message));
            }
        }

        /// <summary>
        /// Obtém a lista pré cadastrada de formas de contato
        /// </summary>
        /// <returns>List&lt;CacFormaContatoModel&gt;</returns>
        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [AcceptVerbs("GET")]
        [Route("GetFormaContato/{Empresa}")]
        [ProducesResponseType(typeof(List<CacFormaContatoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<CacFormaContatoModel>> GetFormaContato(int Empresa)
        {
            try
            {
                CacContatoFAAModulo Modulo = new CacContatoFAAModulo();
                return Ok(Modulo.GetFormaContato(Empresa));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Obtém a lista de Origem de tráfego
        /// </summary>
        /// <returns>List&lt;CacOrigemTrafegoFAAModel&gt;</returns>
        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [AcceptVerbs("GET")]
        [Route("GetOrigemTrafegoFAA/{Empresa}/{Revenda}/{Usuario}")]
        [ProducesResponseType(typeof(List<CacOrigemTrafegoFAAModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<CacOrigemTrafegoFAAModel>> GetOrigemTrafegoFAA(int Empresa, int Revenda, int Usuario)
        {
            try
            {
                CacContatoFAAModulo Modulo = new CacContatoFAAModulo();
                return Ok(Modulo.GetOrigemTrafegoFAA(Empresa, Revenda, Usuario));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Obtém a lista de Tipo de tráfego
        /// </summary>
        /// <returns>List&lt;CacTipoTrafegoModel&gt;</returns>
        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [AcceptVerbs("GET")]
        [Route("GetTipoTrafegoFAA/{Empresa}")]
        [ProducesResponseType(typeof(List<CacTipoTrafegoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<CacTipoTrafegoModel>> GetTipoTrafegoFAA(int Empresa)
        {
            try
            {
                // This lookup uses CacTipoTrafegoModulo, while the other lookups in this
                // controller use CacContatoFAAModulo.
                CacTipoTrafegoModulo Modulo = new CacTipoTrafegoModulo();
                // Passes a fixed true as the second argument, so a caller cannot change that flag
                // through this endpoint.
                return Ok(Modulo.ObterListaTipoTrafego(Empresa, true));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Obtém a lista de SubTipo de tráfego
        /// </summary>
        /// <returns>List&lt;CacSubTipoTrafegoModel&gt;</returns>
        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [AcceptVerbs("GET")]
        [Route("GetSubTipoTrafegoFAA/{Empresa}/{OrigemTrafego}")]
        [ProducesResponseType(typeof(CacSubTipoTrafegoModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<CacSubTipoTrafegoModel>> GetSubTipoTrafegoFAA(int Empresa, int OrigemTrafego)
        {
            try
            {
                CacContatoFAAModulo Modulo = new CacContatoFAAModulo();
                return Ok(Modulo.GetSubTipoTrafegoFAA(Empresa, OrigemTrafego));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Salva um Contato e retorna o ID
        /// </summary>
        /// <returns>CacContatoFAAModel</returns>
        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [AcceptVerbs("POST")]
        [Route("GravarContato")]
        [ProducesResponseType(typeof(CacContatoFAAModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<CacContatoFAAModel> GravarContato(CacGravaContatoRequest pFiltro)
        {
            try
            {
                CacContatoFAAModulo Modulo = new CacContatoFAAModulo();
                // Unpacks the request object into fourteen positional arguments. This order must
                // match GravarContato's parameter list, and if neighbouring parameters share a
                // type, swapping two fields would still compile.
                return Ok(Modulo.GravarContato(pFiltro.Empresa, pFiltro.AtivoPassivo,
            pFiltro.FormaContato, pFiltro.VendedoresIndex, pFiltro.OrigemTrafego, pFiltro.TipoTrafego, pFiltro.SubTipoTrafego,
            pFiltro.Revenda, pFiltro.Usuario, pFiltro.Descricao, pFiltro.ClienteIndicouVendedor, pFiltro.FormataDescricao, pFiltro.InfoOferta,
            pFiltro.ObsCliente));
            }
            catch (Exception ex)
            {
                // Same 400-with-message path as GetVendedoresFAA, so a caller never sees the
                // exception manager's status code for a failed save.
                return (BadRequest(ex.Message));
            }
        }

        /// <summary>
        /// Valida se existe informações pendentes para gravar no fluxo
        /// </summary>
        /// <returns>string</returns> 
        [AcceptVerbs("POST")]
        [Route("ValidaGravarContatoFluxo")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ValidaGravarContatoFluxo(CacGravaContatoFluxoCompletoBaseRequest pFiltro)
        {
            try
            {
                CacContatoFAAModulo Modulo = new CacContatoFAAModulo();
                // Passes the whole request plus null as the second argument. The string the module
                // returns is sent back as the 200 body.
                return Ok(Modulo.ValidaGravarContatoFluxo(pFiltro, null));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Grava Contato Fluxo
        /// </summary>
        /// <returns>RetornaContatoFluxoCompleto</returns>
        [AcceptVerbs("POST")]
        [Route("GravarContatoFluxo")]
        [ProducesResponseType(typeof(RetornaContatoFluxoCompleto), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RetornaContatoFluxoCompleto> GravarContatoFluxo(CacGravaContatoFluxoCompletoRequest pFiltro)
        {
            try
            {
                CacContatoFAAModulo Modulo = new CacContatoFAAModulo();
                // Calls GravarContatoFluxoCompleto directly; the controller does not invoke the
                // ValidaGravarContatoFluxo endpoint first, so any check-then-save sequence is the
                // caller's to follow.
                return Ok(Modulo.GravarContatoFluxoCompleto(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Seleciona Revendas
        /// </summary>
        /// <returns>SelRegistro</returns>
        [AcceptVerbs("POST")]
        [Route("SelecionaRevenda")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroRevenda(GerRevendaModulo pFiltro)
        {
            try
            {
                // The body is bound as a GerRevendaModulo, but the query runs on a new
                // GerRevendaModulo instance that receives the bound one as its filter, along with
                // the fixed arguments 8 and false.
                return Ok(new GerRevendaModulo().SelRegistroGerRevenda(pFiltro, 8, false));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        #endregion
    }
}
