/*
 * Exposes workshop endpoints under Fabrica/Hyundai for a management form, its raw form blob, a
 * questionnaire, contact reasons and the service order tied to a check-in. Most actions forward
 * route values or the body to one FabricaZalvirioModulo field, while the reason and check-in
 * actions build their own module per call. Each action logs the request URL with input and result
 * after success. ManterFichaGerenciamento maps failures through ExceptionManager with a 500
 * fallback and logs its body. Every other action answers 400 with the raw exception message and
 * logs no input.
 */
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Hyundai;
using MelveLin.DTO.Models.Fabrica.Zalvirio;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Fabrica.Hyundai.Models;
using MelveLin.Fabrica.Zalvirio.Modulo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Fabrica.Hyundai
{
    [Route("Fabrica/Hyundai")]
    [ApiController]
    public partial class FabricaHyundaiController : ControllerBase
    {
        private const string rota = "Fabrica/Hyundai";
        /// <summary>
        /// Despite its name, this field holds a FabricaZalvirioModulo, created with each controller
        /// instance and used by the form, blob and questionnaire actions.
        /// </summary>
        FabricaZalvirioModulo fabricaHyundai = new FabricaZalvirioModulo();

        [HttpPost("ManterFichaGerenciamento")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ManterFichaGerenciamento([FromBody] List<ZalvirioFichaGerenciamentoDadosModel> fichaGerenciamento)
        {
            try
            {
                // The whole posted list goes to the module in one call, which returns a single
                // bool for all of it.
                var retorno = fabricaHyundai.ManterFichaGerenciamento(fichaGerenciamento);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(fichaGerenciamento), retorno.ToString());

                return Ok(retorno);
            }
            catch (Exception e)
            {
                var excecaoFormatada = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // Unlike the other actions, the failure log keeps the serialized request body, so
                // the rejected list can be inspected afterwards.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(fichaGerenciamento), excecaoFormatada.ToString());
                return StatusCode(excecaoFormatada.StatusCode ?? 500, excecaoFormatada.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterFichaGerenciamento/{Empresa}/{Revenda}/{NroOrdemServico}")]
        public ActionResult<List<ZalvirioFichaGerenciamentoDadosModel>> ObterFichaGerenciamento(int Empresa, int Revenda, int NroOrdemServico)
        {
            try
            {
                var retorno = fabricaHyundai.ObterFichaGerenciamento(Empresa, Revenda, NroOrdemServico);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (Exception e)
            {
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message);
                // Every exception, whatever its cause, becomes a 400 whose body is the raw
                // exception message.
                return StatusCode(400, e.Message);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ManterBlobFicha/{Empresa}/{Revenda}/{NroOrdemServico}")]
        public ActionResult<bool> ManterBlobFicha(int Empresa, int Revenda, int NroOrdemServico, [FromBody] string Ficha)
        {
            try
            {
                // Ficha is the raw string body, passed to the module unchanged together with the
                // three route keys that identify the order.
                var retorno = fabricaHyundai.ManterBlobFicha(Empresa, Revenda, NroOrdemServico, Ficha);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Ficha, retorno.ToString()); //body posto em content, pois é em formato raw igual aos outros métodos que passa apenas o valor

                return Ok(retorno);
            }
            catch (Exception e)
            {
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message);
                return StatusCode(400, e.Message);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterBlobFicha/{Empresa}/{Revenda}/{NroOrdemServico}")]
        public ActionResult<string> ObterBlobFicha(int Empresa, int Revenda, int NroOrdemServico)
        {
            try
            {
                // Takes the same three route keys that ManterBlobFicha sends along with its body.
                var retorno = fabricaHyundai.ObterBlobFicha(Empresa, Revenda, NroOrdemServico);

                // The module already returns a string, so it is logged as content without JSON
                // serialization.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, retorno);

                return Ok(retorno);
            }
            catch (Exception e)
            {
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message);
                return StatusCode(400, e.Message);
            }
        }


        [AcceptVerbs("POST")]
        [Route("ManterQuestionario")]
        public ActionResult<bool> ManterQuestionario(ZalvirioRespostaModel Resposta)
        {
            try
            {
                // With ApiController, the complex Resposta parameter is bound from the request
                // body even without FromBody.
                bool retorno = fabricaHyundai.ManterQuestionario(Resposta);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Resposta), retorno.ToString());

                return Ok(retorno);
            }
            catch (Exception e)
            {
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message);
                return StatusCode(400, e.Message);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterQuestionario/{Empresa}/{Revenda}/{NroOrdemServico}")]
        public ActionResult<TResultadoBuscaQuestionario> ObterQuestionario(int Empresa, int Revenda, int NroOrdemServico)
        {
            try
            {
                // The questionnaire is looked up by the same Empresa, Revenda and order keys used
                // by the form and blob reads.
                var retorno = fabricaHyundai.ObterQuestionario(Empresa, Revenda, NroOrdemServico);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (Exception e)
            {
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message);
                return StatusCode(400, e.Message);
            }
        }


        [AcceptVerbs("Get")]
        [Route("ObterMotivoParalizarCDT/{Empresa}/{Revenda}")]
        public ActionResult<string> ObterMotivoParalizarCDT(int Empresa, int Revenda)
        {
            try
            {
                var gerMotivoTest = new GerMotivoModulo();
                // The reason list is fetched for Empresa and Revenda only, with no order number
                // involved.
                List<GerMotivoContatoModel> gerMotivoContatoModels = gerMotivoTest.SelecionarMotivoContato(Empresa, Revenda);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, JsonConvert.SerializeObject(gerMotivoContatoModels));

                // Ok takes an object, so the list is serialized as the body although the action
                // declares a string result.
                return Ok(gerMotivoContatoModels);
            }
            catch (Exception e)
            {
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message);
                return StatusCode(400, e.Message);
            }
        }

        [AcceptVerbs("Get")]
        [Route("ObterOrdemServicoPeloCheckin/{Empresa}/{Revenda}/{NroCheckin}")]
        public ActionResult<string> ObterOrdemServicoPeloCheckin(int Empresa, int Revenda, int NroCheckin)
        {
            try
            {
                var mobCheckinOficina = new MobCheckinOficina();
                // The check-in number is resolved to its service order by a MobCheckinOficina
                // created for this call.
                MobCheckinOrdemServico mobCheckinOrdemServico = mobCheckinOficina.ObterOrdemServicoPeloCheckin(Empresa, Revenda, NroCheckin);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, JsonConvert.SerializeObject(mobCheckinOrdemServico));

                // As in the reasons action, the declared string type is not enforced, and the
                // service order object is returned as the body.
                return Ok(mobCheckinOrdemServico);
            }
            catch (Exception e)
            {
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message);
                return StatusCode(400, e.Message);
            }
        }
    }
}
