/*
 * Exposes HTTP endpoints under one route prefix for reading, creating, changing and deleting tipo
 * retorno records and for reading and changing their per-user links. Each action passes its bound
 * input straight to a module object and returns either that result or a fixed success text.
 * Instance calls on VeiTipoRetornoModulo go through the controller's single field, while each
 * user-link action builds a fresh VeiTipoRetornoUsuarioModulo. Every action catches any exception
 * and hands it to ExceptionManager.RetornaMensagemDeErro, whose ObjectResult supplies the status
 * code and body sent back.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos.Cadastros
{
    [Route("Veiculo/Cadastro/MntTipoRetornoFI")]
    [ApiController]
    public class VeiTipoRetornoController : ControllerBase
    {
        /// <summary>
        /// Created along with the controller, and ASP.NET Core builds a new controller per request
        /// by default, so with default activation no state kept on this module carries over between
        /// requests.
        /// </summary>
        private readonly VeiTipoRetornoModulo modulo = new VeiTipoRetornoModulo();

        [HttpPost]
        [Route("SelRegistroVeiTipoRetorno")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiTipoRetorno(VeiTipoRetornoModulo veiTipoRetorno)
        {
            try
            {
                // The request body is bound as a VeiTipoRetornoModulo itself and handed to the
                // static builder with the fixed arguments 1 and false. The returned SelRegistro
                // has execute() called on it before it is returned, so the client receives the
                // object in its state after that call.
                SelRegistro R = VeiTipoRetornoModulo.SelRegistroVeiTipoRetorno(veiTipoRetorno, 1, false);
                R.execute();
                return this.Ok(R);
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the exception manager's result carries no status code, GetValueOrDefault
                // falls back to 500, which matches the declared error response type. The same
                // mapping closes every action below.
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }


        [HttpGet]
        [Route("Lista/{empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiTipoRetornoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiTipoRetornoModel>> ListaRegistrosVeiTipoRetorno(int empresa)
        {
            try
            {
                // The empresa value comes from the route, and whatever list the module produces
                // for it is returned unchanged.
                return this.Ok(modulo.GetVeiTipoRetorno(empresa));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroVeiTipoRetorno(VeiTipoRetornoModel model)
        {
            try
            {
                modulo.CriaRegistroVeiTipoRetorno(model);

                return this.Ok(string.Format("{0} inserido(a) com sucesso!", "Tipo Retorno"));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// tipoRetornoOriginal binds to a char, so a route segment longer than one character fails
        /// model binding, and under ApiController that request is answered with 400 before the
        /// action body runs.
        /// </summary>
        [HttpPut]
        [Route("AlteraRegistro/{tipoRetornoOriginal}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroVeiTipoRetorno(VeiTipoRetornoModel model, char tipoRetornoOriginal)
        {
            try
            {
                // The route value is passed alongside the model instead of being read from it, so
                // the two can differ.
                modulo.AlteraRegistroVeiTipoRetorno(model, tipoRetornoOriginal);

                return this.Ok(string.Format("{0} alterado com sucesso!", "Tipo Retorno"));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Both the empresa and the one-character tipoRetorno come from the route and are passed to
        /// the module as the record to delete.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistro/{empresa}/{tipoRetorno}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroVeiTipoRetorno(int empresa, char tipoRetorno)
        {
            try
            {
                modulo.ExcluiRegistroVeiTipoRetorno(empresa, tipoRetorno);

                return this.Ok(string.Format("{0} excluído(s) com sucesso!", "Tipo Retorno"));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpGet]
        [Route("GetVeiTipoRetorno/{empresa}/{tipoRetorno}")]
        [ProducesResponseType(200, Type = typeof(List<VeiTipoRetornoUsuarioModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiTipoRetornoUsuarioModel>> GetVeiTipoRetorno(int empresa, char tipoRetorno)
        {
            try
            {
                // A new VeiTipoRetornoUsuarioModulo is built for this call instead of using the
                // field, and its list result is returned as is.
                return this.Ok(new VeiTipoRetornoUsuarioModulo().GetVeiTipoRetorno(empresa, tipoRetorno));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost]
        [Route("SelTipoRetornoUsuario")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelTipoRetornoUsuario(SelTipoRetornoUsuarioModel model)
        {
            try
            {
                // The request model is passed with the argument true. Unlike
                // SelRegistroVeiTipoRetorno, no execute() call is made here, so the SelRegistro is
                // returned exactly as the module produced it.
                return this.Ok(new VeiTipoRetornoUsuarioModulo().SelTipoRetornoUsuario(model, true));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// The success path always yields 200 with a fixed text, so the declared 412 can only arise
        /// from a status code the exception manager puts on its result.
        /// </summary>
        [HttpPost]
        [Route("AlterarTipoRetornoUsuario")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarTipoRetornoUsuario(SelTipoRetornoUsuarioModel model)
        {
            try
            {
                new VeiTipoRetornoUsuarioModulo().AlterarTipoRetornoUsuario(model);

                return this.Ok(string.Format("{0} alterado com sucesso!", "Tipo Retorno Usuario"));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
    }
}
