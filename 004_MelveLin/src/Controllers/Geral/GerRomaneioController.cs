/*
 * Serves romaneio printing and printer configuration under the fixed route ImpressaoRomaneio.
 * Printing and the connected-printer list go to static methods of SocketImpressoraModulo, and the
 * port query reads static fields of SocketImpressoraService. Printer records are read and updated
 * through a GerImpressoraModulo field. Every action catches any exception and returns the status
 * and value chosen by ExceptionManager.RetornaMensagemDeErro, defaulting to 500 when no status is
 * set.
 */
using MelveLin.Application.Geral;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Geral
{
    /// <summary>
    /// The route is a literal rather than [controller], so renaming the class does not move these
    /// endpoints.
    /// </summary>
    [Route("ImpressaoRomaneio")]
    [ApiController]
    public class GerRomaneioController : ControllerBase
    {
        /// <summary>
        /// Field initializers run once per controller instance, and ASP.NET Core creates a
        /// controller per request by default, so each request gets its own GerImpressoraModulo.
        /// </summary>
        readonly GerImpressoraModulo gerImpressora = new GerImpressoraModulo();

        readonly GerImpressaoRomaneioModulo gerImpressoraRomaneio = new GerImpressaoRomaneioModulo();

        /// <summary>
        /// All seven values are path segments in this order, for example .../1/2/3/100/5000/7/true.
        /// contato and romaneio bind as long, reimpressao as bool and the rest as int. A segment
        /// that does not parse fails model binding, which ApiController answers with 400 before the
        /// action runs.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("{empresa}/{revenda}/{impressora}/{contato}/{romaneio}/{usuario}/{reimpressao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SolicitaImpressaoDeRomaneio(int empresa, int revenda, int impressora, long contato, long romaneio, int usuario, bool reimpressao)
        {
            try
            {
                // The call is static, so it does not touch the controller's fields.
                return Ok(SocketImpressoraModulo.SolicitaImpressaoRomaneio(empresa, revenda, impressora, contato, romaneio, usuario, reimpressao));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("PortaComunicacao")]
        [ProducesResponseType(200, Type = typeof(Utils.SocketEmUsoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.SocketEmUsoModel> SolicitaPortaComunicacao()
        {
            try
            {
                // minhaPorta and configuracaoPortaSalva are static members shared by every
                // request, and they are read on each call into a new SocketEmUsoModel.
                return Ok(new Utils.SocketEmUsoModel { Porta = Services.SocketImpressoraService.minhaPorta, ConfiguracaoSalva = Services.SocketImpressoraService.configuracaoPortaSalva });
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route(nameof(ListaImpressoras))]
        [ProducesResponseType(200, Type = typeof(List<ImpressoraConectadaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ImpressoraConectadaModel>> ListaImpressoras()
        {
            try
            {
                return Ok(SocketImpressoraModulo.ListaImpressorasConectadas());
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route(nameof(ObterImpressoras))]
        [ProducesResponseType(200, Type = typeof(List<GerImpressoraConfigAppRomaneioModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerImpressoraConfigAppRomaneioModel>> ObterImpressoras(string ipOrigem)
        {
            try
            {
                return Ok(gerImpressora.GetTodasGerImpressora(ipOrigem));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route(nameof(AtualizaIpAplicativo))]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AtualizaIpAplicativo(GerImpressoraConfigAppRomaneioModel model)
        {
            try
            {
                // The model comes from the JSON body, and a successful update returns 200 with no
                // body.
                gerImpressora.PutIpAplicativoGerImpressora(model);
                return Ok();
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        /// <summary>
        /// The literal route AtualizaDataKeepAlive differs from the method name, so callers use
        /// that segment. The body binds to GerImpressoraConfiggAppBaseModel rather than the model
        /// used by AtualizaIpAplicativo.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AtualizaDataKeepAlive")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult PutDataKeepAliveGerImpressora(GerImpressoraConfiggAppBaseModel model)
        {
            try
            {
                gerImpressora.PutDataKeepAliveGerImpressora(model);
                return Ok();
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route(nameof(AtualizaTimerRomaneio))]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizaTimerRomaneio(GerImpressoraTimerRomaneioModel model)
        {
            try
            {
                // Unlike the other PUT actions, this one sends the string returned by
                // PutTimerRomaneio back as the 200 body.
                return Ok(gerImpressora.PutTimerRomaneio(model));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }
    }
}
