/*
 * Exposes point-of-sale records through one readonly FatCadastroPdvModulo: read an environment
 * value, list records, fetch one, create, update and delete. Reads return the module's value with
 * 200. Writes call the module and then return a fixed Portuguese text. Every action catches any
 * exception, hands it to ExceptionManager and answers with the status code and body it builds,
 * falling back to 500 when no code is set.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento.QRBeltaro
{
    /// <summary>
    /// All point-of-sale endpoints sit under Faturamento/QRBeltaro/Pdv.
    /// </summary>
    [Route("Faturamento/QRBeltaro/Pdv")]
    [ApiController]
    public class FatCadastroPdvController : ControllerBase
    {
        /// <summary>
        /// Created once per controller instance and shared by every action. readonly only keeps the
        /// reference itself fixed.
        /// </summary>
        private readonly FatCadastroPdvModulo fatCadastroPdvModulo = new FatCadastroPdvModulo();

        [AcceptVerbs("GET")]
        [Route("BuscaAmbiente/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(Int32))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Int32> BuscaAmbienteRevenda(Int32 Empresa, Int32 Revenda)
        {
            try
            {
                // Example: GET Faturamento/QRBeltaro/Pdv/BuscaAmbiente/1/2 asks the module about
                // Empresa 1 and Revenda 2 and returns its Int32 with 200.
                return Ok(fatCadastroPdvModulo.BuscaAmbienteRevenda(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                // The handler's result must be an ObjectResult. With a status of 400 the client
                // gets 400, with none it gets 500, and in both cases the body is the handler's
                // value.
                ObjectResult error = (ObjectResult)ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterListaPdv/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<FatCadastroPdvModel>))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatCadastroPdvModel>> GetListaPdv(int Empresa, int Revenda)
        {
            try
            {
                // Passes false as the third argument. The Ativos endpoint below is identical
                // except that it passes true.
                return Ok(fatCadastroPdvModulo.ObterListaPdv(Empresa, Revenda, false));
            }
            catch (Exception ex)
            {
                ObjectResult error = (ObjectResult)ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }


        [AcceptVerbs("GET")]
        [Route("ObterListaPdvAtivos/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<FatCadastroPdvModel>))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatCadastroPdvModel>> GetListaPdvAtivos(int Empresa, int Revenda)
        {
            try
            {
                // Passing true is the only difference from GetListaPdv, so any filtering by this
                // flag happens inside the module.
                return Ok(fatCadastroPdvModulo.ObterListaPdv(Empresa, Revenda, true));
            }
            catch (Exception ex)
            {
                ObjectResult error = (ObjectResult)ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterPdv/{Empresa}/{Revenda}/{IdPdv}")]
        [ProducesResponseType(200, Type = typeof(FatCadastroPdvModel))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatCadastroPdvModel> ObterPdv(int Empresa, int Revenda, int IdPdv)
        {
            try
            {
                // IdPdv comes from the last route segment, so ObterPdv/1/2/7 gives 7, and the
                // module's return value is wrapped in Ok.
                return Ok(fatCadastroPdvModulo.ObterPdv(Empresa, Revenda, IdPdv));
            }
            catch (Exception ex)
            {
                ObjectResult error = (ObjectResult)ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }


        [AcceptVerbs("POST")]
        [Route("CadastrarPdv")]
        [ProducesResponseType(200, Type = typeof(String))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PostPdv(FatCadastroPdvModel fatCadastroPdvModel)
        {
            try
            {
                // No result from CadastrarPdv is used here. Returning without an exception is all
                // that produces "Cadastrado".
                fatCadastroPdvModulo.CadastrarPdv(fatCadastroPdvModel);
                return Ok("Cadastrado");
            }
            catch (Exception ex)
            {
                ObjectResult error = (ObjectResult)ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }


        /// <summary>
        /// Takes the full model from the body, as the POST action does. It differs only in calling
        /// AtualizarPdv and answering "Atualizado".
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AtualizarCadastroPdv")]
        [ProducesResponseType(200, Type = typeof(String))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PutPdv(FatCadastroPdvModel fatCadastroPdvModel)
        {
            try
            {
                fatCadastroPdvModulo.AtualizarPdv(fatCadastroPdvModel);
                return Ok("Atualizado");
            }
            catch (Exception ex)
            {
                ObjectResult error = (ObjectResult)ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }


        /// <summary>
        /// Unlike the other actions, these route values bind as float. DeletarCadastroPdv/1/2/3
        /// passes 1, 2 and 3 as floats, and a value such as 2.5 also binds.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("DeletarCadastroPdv/{Empresa}/{Revenda}/{IdPdv}")]
        [ProducesResponseType(200, Type = typeof(String))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletePdv(float Empresa, float Revenda, float IdPdv)
        {
            try
            {
                fatCadastroPdvModulo.DeletarPdv(Empresa, Revenda, IdPdv);
                return Ok("Removido com sucesso");
            }
            catch (Exception ex)
            {
                ObjectResult error = (ObjectResult)ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }
    }
}
