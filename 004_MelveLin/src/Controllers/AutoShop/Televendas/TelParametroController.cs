/*
 * Provides the HTTP endpoints for TelParametro records: reading a record, a single-character
 * active flag, create, update, delete by Empresa and Revenda, and five paginated lookup lists.
 * Each action forwards its bound arguments to one TelParametroModulo instance and wraps the
 * module's return value in 200. The record operations pass a fixed trailing null to the module.
 * Any exception is mapped by ExceptionManager.RetornaMensagemDeErro to a status code and body,
 * with 500 when no status is set. Only the record actions declare a 412 string response; the
 * lookups do not.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using MelveLin.DTO.Models.Televendas;
using MelveLin.Application.Televendas.Modulos;
using MelveLin.Utils.Model;
using MelveLin.Controllers.AutoShop.Televendas;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.AutoShop.Televendas
{
    /// <summary>
    /// The route uses the class's private rota constant, so every action path starts with that
    /// prefix, e.g. POST Autoshop/Televendas/Parametro/ObtemRegistro.
    /// </summary>
    [Route(TelParametroController.rota)]
    [ApiController]
    public class TelParametroController : ControllerBase
    {
        private const string rota = "Autoshop/Televendas/Parametro";
        /// <summary>
        /// A single module instance serves all actions of this controller object, and a new one
        /// comes with each controller created for a request.
        /// </summary>
        private readonly TelParametroModulo modulo = new TelParametroModulo();

        [AcceptVerbs("POST"), Route("ObtemRegistro")]

        [ProducesResponseType(200, Type = typeof(TelParametroModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<TelParametroModel> ObtemRegistroTelParametro(TelParametroBaseModel Identificador)
        {
            try
            {
                // The literal true and null are fixed here, so clients cannot change these module
                // arguments through this endpoint; only Identificador comes from the request.
                return Ok(this.modulo.ObterRegistroTelParametro(Identificador, true, null));
            }
            catch (Exception ex)
            {
                ObjectResult obj = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return base.StatusCode(obj.StatusCode.GetValueOrDefault(500), obj.Value);
            }
        }

        [AcceptVerbs("POST"), Route("TeleAtendimentoAtivo")]

        [ProducesResponseType(200, Type = typeof(char))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<char> TeleAtendimentoAtivo(TelParametroBaseModel Identificador)
        {
            try
            {
                // The module's result is a single char, which JSON serialization writes as a
                // one-character string.
                return Ok(this.modulo.TeleAtendimentoAtivo(Identificador, null));
            }
            catch (Exception ex)
            {
                ObjectResult obj = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return base.StatusCode(obj.StatusCode.GetValueOrDefault(500), obj.Value);
            }
        }

        [AcceptVerbs("POST"), Route("CriaRegistro")]

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroTelParametro(TelParametroModel Registro)
        {
            try
            {
                // On success the client receives whatever string the module returns; failures
                // reach the client only as exceptions mapped in the catch below.
                return Ok(this.modulo.CriaRegistroTelParametro(Registro, null));
            }
            catch (Exception ex)
            {
                ObjectResult obj = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return base.StatusCode(obj.StatusCode.GetValueOrDefault(500), obj.Value);
            }
        }

        [AcceptVerbs("PUT"), Route("AlteraRegistro")]

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroTelParametro(TelParametroEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body carries both parts: NovosDadosRegistro holds the new values and
                // IdentificadorRegistro finds the existing record, and they are passed to the
                // module in that order.
                return Ok(this.modulo.AlteraRegistroTelParametro(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null));
            }
            catch (Exception ex)
            {
                ObjectResult obj = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return base.StatusCode(obj.StatusCode.GetValueOrDefault(500), obj.Value);
            }
        }

        /// <summary>
        /// Empresa and Revenda come from the URL path, not a body, e.g. DELETE
        /// .../ExcluiRegistro/1/2 calls the module with 1 and 2; with ApiController, a non-numeric
        /// segment fails binding and gets a 400 answer.
        /// </summary>
        [AcceptVerbs("DELETE"), Route("ExcluiRegistro/{Empresa}/{Revenda}")]

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroTelParametro(int Empresa, int Revenda)
        {
            try
            {
                return Ok(this.modulo.ExcluiRegistroTelParametro(Empresa, Revenda, null));
            }
            catch (Exception ex)
            {
                ObjectResult obj = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return base.StatusCode(obj.StatusCode.GetValueOrDefault(500), obj.Value);
            }
        }

        /// <summary>
        /// All five lookups share one shape: a SQLPaginacaoRequest pairs a filter type with extra
        /// data and is answered by one SQLPaginacaoResultado page, and POST lets the filter travel
        /// in the body.
        /// </summary>
        [AcceptVerbs("POST"), Route("SelRegistroTipoContato")]

        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<CodigoDescricaoRetorno>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<CodigoDescricaoRetorno>> SelRegistroTipoContato(SQLPaginacaoRequest<TipoContatoFiltro, DadosAdicionaisEmpresa> request)
        {
            try
            {
                return Ok(this.modulo.SelRegistroTipoContato(request));
            }
            catch (Exception ex)
            {
                ObjectResult obj = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return base.StatusCode(obj.StatusCode.GetValueOrDefault(500), obj.Value);
            }
        }

        /// <summary>
        /// This lookup uses DadosAdicionaisEmpresaTipoContato instead of DadosAdicionaisEmpresa as
        /// its second type argument, so its body differs from the other lookups.
        /// </summary>
        [AcceptVerbs("POST"), Route("SelRegistroSubTipoContato")]

        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<CodigoDescricaoRetorno>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<CodigoDescricaoRetorno>> SelRegistroSubTipoContato(SQLPaginacaoRequest<SubTipoContatoFiltro, DadosAdicionaisEmpresaTipoContato> request)
        {
            try
            {
                return Ok(this.modulo.SelRegistroSubTipoContato(request));
            }
            catch (Exception ex)
            {
                ObjectResult obj = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return base.StatusCode(obj.StatusCode.GetValueOrDefault(500), obj.Value);
            }
        }

        [AcceptVerbs("POST"), Route("SelRegistroFormaContato")]

        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<CodigoDescricaoRetorno>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<CodigoDescricaoRetorno>> SelRegistroFormaContato(SQLPaginacaoRequest<FormaContatoFiltro, DadosAdicionaisEmpresa> request)
        {
            try
            {
                return Ok(this.modulo.SelRegistroFormaContato(request));
            }
            catch (Exception ex)
            {
                ObjectResult obj = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return base.StatusCode(obj.StatusCode.GetValueOrDefault(500), obj.Value);
            }
        }

        /// <summary>
        /// Clients call the route SelRegistroFilial, not the method name SelRegistroFiliaisContato,
        /// and the page rows are EmpresaRevendaDescricaoRetorno rather than CodigoDescricaoRetorno.
        /// </summary>
        [AcceptVerbs("POST"), Route("SelRegistroFilial")]

        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<EmpresaRevendaDescricaoRetorno>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<EmpresaRevendaDescricaoRetorno>> SelRegistroFiliaisContato(SQLPaginacaoRequest<FiliaisFiltro, DadosAdicionaisEmpresa> request)
        {
            try
            {
                return Ok(this.modulo.SelRegistroFiliaisContato(request));
            }
            catch (Exception ex)
            {
                ObjectResult obj = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return base.StatusCode(obj.StatusCode.GetValueOrDefault(500), obj.Value);
            }
        }

        /// <summary>
        /// The filter type here is FiliaisCondicaoPagamento, paired with the same
        /// DadosAdicionaisEmpresa extra data as the type and form lookups.
        /// </summary>
        [AcceptVerbs("POST"), Route("SelRegistroCondicaoPagamento")]

        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<CodigoDescricaoRetorno>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<CodigoDescricaoRetorno>> SelRegistroCondicaoPagamento(SQLPaginacaoRequest<FiliaisCondicaoPagamento, DadosAdicionaisEmpresa> request)
        {
            try
            {
                return Ok(this.modulo.SelRegistroCondicaoPagamento(request));
            }
            catch (Exception ex)
            {
                ObjectResult obj = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return base.StatusCode(obj.StatusCode.GetValueOrDefault(500), obj.Value);
            }
        }

    }
}
