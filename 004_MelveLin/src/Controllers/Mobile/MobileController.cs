/*
 * Exposes the mobile app's HTTP endpoints under the "Mobile" route, and every action follows the
 * same path: call one module method with the route or body values, log the URL, an input key and
 * the serialized result through CNPUtils.GravaLogRequest, then return the result with 200. On any
 * exception, Conexao.GetInstance().RetornaMensagemUsuario turns it into a user message, which is
 * logged with a null input and returned as 400, or as 500 in GravaClienteRetirada. The modules
 * live in instance fields, and ASP.NET Core builds a controller per request by default, so no
 * module state carries over between requests.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Mobile.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.Controllers.Mobile
{
    [ApiController]
    [Route("Mobile")]
    public partial class MobileController : ControllerBase
    {
        /// <summary>
        /// Created once per controller instance; the terms and contact endpoints instead build
        /// their modules inline inside the action.
        /// </summary>
        private readonly FatVendedorModulo fatVendedor = new();
        private readonly MobCheckinModulo mobCheckin = new();
        private readonly GerBuscaDescontosPendentesModulo gerBuscaDescontosPendentes = new();
        private readonly GerParearDispositivoModulo gerParearDispositivo = new();
        private readonly GerDefineMensagemComoLidaModulo gerDefineMensagemComoLida = new();
        private readonly GerBuscaAprovacoesPendentesModulo gerBuscaAprovacoesPendentes = new();
        public MobileController() { }

        [HttpGet]
        [Route("ObterConsultores/{empresa}/{revenda}")]
        public ActionResult<List<ConsultorModel>> ObterConsultores(int empresa, string revenda)
        {
            try
            {
                List<ConsultorModel> result = fatVendedor.ObterConsultoresAgendaOficina(empresa, revenda);

                // Here empresa is an int and revenda a string, so + concatenates: empresa 1 and
                // revenda "05" log as "105".
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), empresa + revenda, JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                // The message object from RetornaMensagemUsuario is what the client receives, and
                // its ToString() is what goes into the log.
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                // Input is logged as null on failure, so the failing parameters are only
                // recoverable from the logged URL.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpGet]
        [Route(nameof(ObterDescontosPendentes) + "/{codUser}")]
        public ActionResult<List<GerBuscaDescontosPendentesModel>> ObterDescontosPendentes(int codUser)
        {
            try
            {
                List<GerBuscaDescontosPendentesModel> result = gerBuscaDescontosPendentes.GetDescontosPendentes(codUser);

                // The user code is the only input, so it is logged as its string form.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), codUser.ToString(), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpGet]
        [Route(nameof(ParearDispositivo) + "/{codDispositivo}/{pin}")]
        public ActionResult<GerParearDispositivoModel> ParearDispositivo(string codDispositivo, int pin)
        {
            try
            {
                GerParearDispositivoModel result = gerParearDispositivo.GetParearDispositivo(codDispositivo, pin);

                // Only the device code goes in the input field of the log, while the pin still
                // appears in the URL path that GetDisplayUrl returns.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), codDispositivo, JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(GerDefineMensagemComoLida))]
        public ActionResult<GerDefineMensagemComoLidaModel> GerDefineMensagemComoLida([FromBody] GerDefineMensagemComoLidaFiltro Filtro)
        {
            try
            {
                GerDefineMensagemComoLidaModel result = gerDefineMensagemComoLida.GetDefineMensagemComoLida(Filtro);

                // The body filter is serialized to JSON so the log holds the full posted object,
                // not just a key.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpGet]
        [Route(nameof(ObterAprovacoesPendentes) + "/{codUser}")]
        public ActionResult<List<GerBuscaAprovacoesPendentesModel>> ObterAprovacoesPendentes(int codUser)
        {
            try
            {
                List<GerBuscaAprovacoesPendentesModel> result = gerBuscaAprovacoesPendentes.GetAprovacoesPendentes(codUser);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), codUser.ToString(), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpGet]
        [Route(nameof(AtualizaPeriodico) + "/{empresa}/{revenda}/{nroCheckin}/{periodico}")]
        public ActionResult<string> AtualizaPeriodico(int empresa, int revenda, int nroCheckin, int periodico)
        {
            try
            {
                // The update returns nothing, so success is inferred from the absence of an
                // exception.
                mobCheckin.updatePeriodico(empresa, revenda, nroCheckin, periodico);
                // The message is fixed and always reads "Tipo de Revisão alterado com sucesso!",
                // whatever values were sent.
                string result = string.Format("{0} alterado com sucesso!", "Tipo de Revisão");

                // All four values are ints, so + adds them before ToString: 1, 2, 300 and 4 log as
                // "307", not as separate fields.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), (empresa + revenda + nroCheckin + periodico).ToString(), result, "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpGet]
        [Route(nameof(ObterTermoResponsabilidade) + "/{empresa}/{revenda}")]
        public ActionResult<string> ObterTermoResponsabilidade(int empresa, int revenda)
        {
            try
            {
                // The module is named with its full namespace because its namespace is not
                // imported at the top.
                var result = new MelveLin.Oficina.Modulo.OfiParametroModulo().RetornaTextoOSTermoResponsabilidade(empresa, revenda);

                // Both values are ints and are summed, so empresa 1 and revenda 5 log as "6".
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), (empresa + revenda).ToString(), result, "", "log");

                // Returning the string directly relies on the implicit conversion to
                // ActionResult<string>, which yields the same 200 response as Ok(result).
                return result;
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        /// <summary>
        /// There is no [FromBody], but [ApiController] binds a complex parameter like this one from
        /// the request body.
        /// </summary>
        [HttpPost]
        [Route(nameof(IncluirNovoContatoMobile))]
        public ActionResult<int> IncluirNovoContatoMobile(ParametroNovoContato novoContato)
        {
            try
            {
                var BLL = new MelveLin.CRM.Modulo.CacContatoModulo();

                // The arguments are passed by position, so their order must match NovoContato's
                // parameter list; adjacent values of the same type would swap silently without a
                // compile error.
                int result = BLL.NovoContato(novoContato.Situacao, novoContato.DesContato, novoContato.AtivoPassivo, novoContato.Origem, novoContato.Departamento,
                                          novoContato.Tipo, novoContato.SubTipo, novoContato.Usuario, novoContato.Encaminhado, novoContato.Cliente, novoContato.Forma,
                                          novoContato.OrigemTrafego, novoContato.Empresa, novoContato.Revenda, novoContato.ContatoOrigem,
                                          novoContato.DataHoraContato, novoContato.TipoAtendimento, novoContato.TipoTrafego, novoContato.AnoAgenda, novoContato.MesAgenda, novoContato.PreVenda);

                // The returned int is logged and sent back unchanged as the response body.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(novoContato), result.ToString(), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        /// <summary>
        /// Unlike the other actions, this one documents a 500 response, and its catch block returns
        /// that status instead of 400.
        /// </summary>
        [HttpPost]
        [Route(nameof(GravaClienteRetirada))]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(string), 500)]
        public ActionResult<bool> GravaClienteRetirada(GravaClienteRetiradaModel parametros)
        {
            try
            {
                // Nothing is logged on success; the response is always the literal true once the
                // call returns without throwing.
                mobCheckin.GravaClienteRetirada(parametros);

                return Ok(true);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                // The failure log records an empty string as input rather than null.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), "", clErrors.ToString(), "", "log");

                return StatusCode(500, clErrors);
            }
        }
    }
}
