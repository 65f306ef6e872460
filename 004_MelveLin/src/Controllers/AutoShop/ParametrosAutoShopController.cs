/*
 * Serves the auto-shop parameter endpoints under Autoshop/Parametros. Each action takes its values
 * from the route, the query string or the body, hands them to the one shared OfiParametroModulo
 * field, and returns the result with 200. Every action has the same shape: the module call runs
 * inside try, and any exception goes to ExceptionManager.RetornaMensagemDeErro, which supplies the
 * status code and body. Actions keep no state beyond the module field and do not depend on being
 * called in any order.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.AutoShop
{
    [Route("Autoshop/Parametros")]
    [ApiController]
    public partial class ParametrosAutoShopController : ControllerBase
    {

        /// <summary>
        /// Built once per controller instance. ASP.NET Core creates a new controller for each
        /// request by default, so each request gets its own module and this field carries nothing
        /// from one request to the next.
        /// </summary>
        readonly OfiParametroModulo ofiParametro = new OfiParametroModulo();

        /// <summary>
        /// The three path segments bind from the route. tipoOs is not in the template, so with
        /// ApiController it is read from the query string, is null when left out, and goes to the
        /// module unchanged.
        /// </summary>
        [HttpGet("ObterParametrosCompleto/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(OfiParametroAutoshopModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiParametroAutoshopModel> ObterParametrosAutoshop(int empresa, int revenda, int usuario, char? tipoOs)
        {
            try
            {
                return Ok(ofiParametro.ObterParametrosAutoshop(empresa, revenda, usuario, tipoOs));
            }
            catch (Exception ex)
            {
                // The error mapper decides the HTTP outcome: if it reports status 404, the client
                // gets 404 with erro.Value as the body.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped StatusCode is null, GetValueOrDefault falls back to 500, which
                // matches the declared BeltaroExceptionModel error response.
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Uses the same route keys as the full variant but has no tipoOs parameter, so nothing
        /// from the query string reaches the module here.
        /// </summary>
        [HttpGet("ObterParametros/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(OfiParametroResumidoAutoshopModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiParametroResumidoAutoshopModel> ObterParametrosResumidoAutoshop(int empresa, int revenda, int usuario)
        {
            try
            {
                return Ok(ofiParametro.ObterParametrosResumidoAutoshop(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Returns OfiParametroConfiguradoAutoshopModel, the same type that
        /// AlterarParametrosConfiguracao accepts. A client can read the configuration here, edit it
        /// and send it back through the PUT.
        /// </summary>
        [HttpGet("ObterParametrosConfiguracao/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(OfiParametroConfiguradoAutoshopModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiParametroConfiguradoAutoshopModel> ObterParametrosConfiguracaoAutoshop(int empresa, int revenda, int usuario)
        {
            try
            {
                return Ok(ofiParametro.ObterParametrosConfiguracaoAutoshop(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Only usuario is a path segment. The complex parametros argument is bound from the JSON
        /// body under ApiController, so empresa and revenda are not taken from the path here. A
        /// missing or unreadable body is rejected with 400 before this method runs.
        /// </summary>
        [HttpPut("AlterarParametrosConfiguracao/{usuario}")]
        [ProducesResponseType(200, Type = typeof(OfiRetornoConfiguracaoParametrosAutoshopModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiRetornoConfiguracaoParametrosAutoshopModel> AlterarParametrosConfiguracaoAutoshop(OfiParametroConfiguradoAutoshopModel parametros, int usuario)
        {
            try
            {
                // The response is whatever OfiRetornoConfiguracaoParametrosAutoshopModel the
                // module returns; this action adds nothing to it.
                return Ok(ofiParametro.AlterarParametrosConfiguracaoAutoshop(parametros, usuario));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }


        /// <summary>
        /// The route segment is ObterSelRegistroModeloVeiculo, while the method name repeats "Sel".
        /// Clients must use the route text, not the method name.
        /// </summary>
        [HttpGet("ObterSelRegistroModeloVeiculo/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObterSelRegistroSelModeloVeiculo(int empresa, int revenda, int usuario)
        {
            try
            {
                // The fourth module argument is always null from this endpoint, so callers have no
                // way to set it.
                return Ok(ofiParametro.ObterSelRegistroSelModeloVeiculo(empresa, revenda, usuario, null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpGet("ObterSelRegistroTipoCombustivel/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObterSelRegistroSelTipoCombustivel(int empresa, int revenda, int usuario)
        {
            try
            {
                // Like the vehicle-model lookup, the fourth argument is fixed to null here.
                return Ok(ofiParametro.ObterSelRegistroSelTipoCombustivel(empresa, revenda, usuario, null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpGet("ObterSelRegistroCategoriaVeiculo/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObterSelRegistroSelCategoriaVeiculo(int empresa, int revenda, int usuario)
        {
            try
            {
                // The fourth argument is again fixed to null; only the three route values vary.
                return Ok(ofiParametro.ObterSelRegistroSelCategoriaVeiculo(empresa, revenda, usuario, null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Unlike the other SelRegistro lookups, this route has no usuario segment. The module
        /// receives only empresa, revenda and a null third argument.
        /// </summary>
        [HttpGet("ObterSelRegistroCorVeiculo/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObterSelRegistroCorVeiculo(int empresa, int revenda)
        {
            try
            {
                return Ok(ofiParametro.ObterSelRegistroSelCorVeiculo(empresa, revenda, null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpGet("ObterSelRegistroMecanico/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObterSelRegistroMecanico(int empresa, int revenda, int usuario)
        {
            try
            {
                // This lookup passes exactly the three route values, with no trailing null
                // argument.
                return Ok(ofiParametro.ObterSelRegistroMecanico(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// As in ObterParametrosCompleto, tipoOs comes from the query string and may be null.
        /// </summary>
        [HttpGet("ObterListaTipoServicos/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(List<OfiTipoServicoParaParametroModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiTipoServicoParaParametroModel>> ObterListaTipoServicos(int empresa, int revenda, int usuario, char? tipoOs)
        {
            try
            {
                return Ok(ofiParametro.ObterListaTipoServicos(empresa, revenda, usuario, tipoOs));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// tipoDocumento binds from the route as a DocumentosParaEscolhaDoLayoutEnum. A segment
        /// that cannot be converted to the enum fails model binding, and ApiController answers with
        /// 400 before the module is called. This is the only action here with no empresa, revenda
        /// or usuario.
        /// </summary>
        [HttpGet("ObterListaModelosLayout/{tipoDocumento}")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Geral.Models.GerLayoutDocumentosModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Geral.Models.GerLayoutDocumentosModel>> ObterListaModelosLayout(DocumentosParaEscolhaDoLayoutEnum tipoDocumento)
        {
            try
            {
                return Ok(ofiParametro.ObterListaModelosLayout(tipoDocumento));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Uses POST so the SelRegistroTipoServico filter can travel in the request body. An empty
        /// or invalid body is rejected by ApiController with 400 before the module is reached.
        /// </summary>
        [HttpPost("SelregistroTipoServicoOS")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelregistroTipoServicoOS(SelRegistroTipoServico pFiltro)
        {
            try
            {
                return Ok(ofiParametro.SelregistroTipoServicoOS(pFiltro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }
    }
}
