/*
 * Exposes HTTP endpoints under one route prefix that query, initialize, create, update, transmit
 * and delete SG records keyed by Empresa, Revenda, OS number and SG number, and that maintain
 * their parts, additional items, services, attached files and a complaint lookup. Every action
 * except the parts-by-OS lookup reads Empresa and Revenda from its route, query string or body and
 * builds a fresh RennotiaGarantiaClaraModulo for that pair. It then calls the one module method of
 * the same purpose and returns the result with 200. The parts-by-OS lookup instead goes through a
 * PecItemEstoqueModulo held in a field. Every action ends in the same catch block, which turns any
 * exception into a status code and body through the exception manager, with 500 as the fallback
 * code.
 */
using System;
using System.Collections.Generic;
using MelveLin.Application.Fabrica.RENNOTIA.GarantiaClara;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara;
using MelveLin.DTO.Responses.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.RENNOTIA.Clara
{
    /// <summary>
    /// Each action route below is appended to this prefix, so ExcluirPeca answers at
    /// Fabrica/RENNOTIA/RennotiaGarantiaClara/ExcluirPeca/{empresa}/{revenda}/{nroOs}/{nroSg}/{sequencia}.
    /// With [ApiController], complex parameters bind from the JSON body without [FromBody]. A
    /// request whose model binding fails gets an automatic 400 before the action body runs, so no
    /// try block below ever sees it.
    /// </summary>
    [Route("Fabrica/RENNOTIA/RennotiaGarantiaClara")]
    [ApiController]
    public class RennotiaGarantiaClaraController : MelveLinControllerBase<RennotiaGarantiaClaraController>
    {
        /// <summary>
        /// Used only by SelPecasItemPorNroOs. It gets no Empresa or Revenda from the controller, so
        /// any scoping of that lookup must come from the filter passed to it. ASP.NET Core creates
        /// a controller per request by default, so by default this instance also lives for one
        /// request.
        /// </summary>
        private readonly IPecItemEstoqueModulo _pecItemEstoqueModulo;

        public RennotiaGarantiaClaraController()
        {
            // This module is created once per controller instance and is not bound to an Empresa
            // or Revenda. The other actions instead build an RennotiaGarantiaClaraModulo per request
            // from the request's own pair.
            _pecItemEstoqueModulo = new PecItemEstoqueModulo();
        }

        /// <summary>
        /// Returns the list the module builds from the whole filter request. Empresa and Revenda
        /// come from the same body, so they both scope the module and stay inside the request the
        /// module receives.
        /// </summary>
        [HttpPost, Route("ConsultaFiltroSGClara")]
        [ProducesResponseType(typeof(List<ConsultaSGClaraResponse>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<ConsultaSGClaraResponse>> ConsultaFiltroSGClara(ConsultaSGClaraRequest request)
        {
            // The module is built inside the try, so a failure in its constructor reaches the same
            // catch block as a failure in the query itself.
            try
            {
                var modulo = new RennotiaGarantiaClaraModulo(request.Empresa, request.Revenda);
                return Ok(modulo.ConsultaFiltroSGClara(request));
            }
            catch (Exception ex)
            {
                // The exception manager picks the status code and body. When it leaves StatusCode
                // null, GetValueOrDefault(500) sends 500; when it sets, say, 412, that code goes
                // out with resposta.Value as the body. Every action below repeats this block
                // unchanged, so a change to error handling has to be made in each of them.
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        /// <summary>
        /// All four arguments bind from the query string, for example
        /// ?Empresa=1&amp;Revenda=2&amp;NroOs=100&amp;NroSg=5. A missing value-type parameter binds
        /// as 0 rather than failing, so the module then receives 0 for it. NroSg is a long here,
        /// while the DELETE routes below bind nroSg as an int.
        /// </summary>
        [HttpGet, Route("ConsultaSGClara")]
        [ProducesResponseType(typeof(ServGarantiaClaraResponse), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status503ServiceUnavailable)]
        public ActionResult<ServGarantiaClaraResponse> ConsultaSGClara(int Empresa, int Revenda, int NroOs, long NroSg)
        {
            try
            {
                // Empresa and Revenda only scope the module; the lookup itself takes NroOs and
                // NroSg.
                var modulo = new RennotiaGarantiaClaraModulo(Empresa, Revenda);
                return Ok(modulo.ConsultaSGClara(NroOs, NroSg));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        /// <summary>
        /// Takes only the Empresa and Revenda pair from the query string and returns whatever
        /// InicializaSGClara builds for it. The C# method name is not part of the URL; clients must
        /// use the route text InicializaSGClara.
        /// </summary>
        [HttpGet, Route("InicializaSGClara")]
        [ProducesResponseType(typeof(InicializaSGClaraModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status503ServiceUnavailable)]
        public ActionResult<InicializaSGClaraModel> InicializaSGClaraModel(int Empresa, int Revenda)
        {
            try
            {
                var modulo = new RennotiaGarantiaClaraModulo(Empresa, Revenda);
                return Ok(modulo.InicializaSGClara());
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        /// <summary>
        /// The URL segment CriaRegistroSgClaraCapa differs from the method name
        /// CriaRegistroSgCapaClara, and only the route text counts for callers. The record's own
        /// Empresa and Revenda choose the module, and the module's string result is returned with
        /// 200.
        /// </summary>
        [HttpPost, Route("CriaRegistroSgClaraCapa")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> CriaRegistroSgCapaClara(SgClaraCapaModel registro)
        {
            try
            {
                // The same SgClaraCapaModel also drives TransmitirSGClara, AtualizarSgClaraCapa
                // and ExcluirSGClara. In all four actions the pair inside the body, as sent, is
                // what scopes the module.
                var modulo = new RennotiaGarantiaClaraModulo(registro.Empresa, registro.Revenda);
                return Ok(modulo.CriaRegistroSgCapaClara(registro));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        /// <summary>
        /// Returns the list the module builds for the request. The method name repeats the response
        /// type's name, but only the route decides the URL.
        /// </summary>
        [HttpPost, Route("OSGarantiasPendentesClara")]
        [ProducesResponseType(typeof(List<OSGarantiasPendentesClaraResponse>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<OSGarantiasPendentesClaraResponse>> OSGarantiasPendentesClaraResponse(OSGarantiasPendentesClaraRequest request)
        {
            try
            {
                var modulo = new RennotiaGarantiaClaraModulo(request.Empresa, request.Revenda);
                return Ok(modulo.OSGarantiasPendentesClara(request));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        /// <summary>
        /// Posts a filter and gets back a single Int64 from the module. This action only relays
        /// that number; any reservation or storage of it happens inside the module, if at all.
        /// </summary>
        [HttpPost, Route("ProximoNumeroSg")]
        [ProducesResponseType(typeof(Int64), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<Int64> ProximoNumeroSg(FiltroSGClaraRequest request)
        {
            try
            {
                var modulo = new RennotiaGarantiaClaraModulo(request.Empresa, request.Revenda);
                return Ok(modulo.ProximoNumeroSg(request));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        /// <summary>
        /// Passes the full model to the module, whose Empresa and Revenda came from that same
        /// model, and returns the module's string result with 200. A failure the module raises as
        /// an exception comes back through the shared catch, with whatever status the exception
        /// manager picks.
        /// </summary>
        [HttpPost, Route("TransmitirSGClara")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> TransmitirSGClara(SgClaraCapaModel model)
        {
            try
            {
                var modulo = new RennotiaGarantiaClaraModulo(model.Empresa, model.Revenda);
                return Ok(modulo.TransmitirSGClara(model));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        /// <summary>
        /// Same flow as TransmitirSGClara: the model's pair builds the module and the whole model
        /// goes to AtualizarSgClaraCapa.
        /// </summary>
        [HttpPost, Route("AtualizarSgClaraCapa")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> AtualizarSgClaraCapa(SgClaraCapaModel model)
        {
            try
            {
                var modulo = new RennotiaGarantiaClaraModulo(model.Empresa, model.Revenda);
                return Ok(modulo.AtualizarSgClaraCapa(model));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        /// <summary>
        /// The record to remove is identified by the model sent in the POST body, not by route
        /// segments as in the DELETE actions further down.
        /// </summary>
        [HttpPost, Route("ExcluirSGClara")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> ExcluirSGClara(SgClaraCapaModel model)
        {
            try
            {
                var modulo = new RennotiaGarantiaClaraModulo(model.Empresa, model.Revenda);
                return Ok(modulo.ExcluirSGClara(model));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        #region Reclamações

        /// <summary>
        /// All three values come from path segments matched to parameters by name. For example,
        /// /ObterDetalhesReclamacao/1/2/987 gives empresa 1, revenda 2 and idReclamacao 987. A
        /// segment that does not convert to its type fails binding, and [ApiController] answers
        /// 400.
        /// </summary>
        [HttpGet, Route("ObterDetalhesReclamacao/{empresa}/{revenda}/{idReclamacao}")]
        [ProducesResponseType(typeof(DetalhesReclamacaoClaraResponse), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<DetalhesReclamacaoClaraResponse> ObterDetalhesReclamacao(int empresa, int revenda, long idReclamacao)
        {
            try
            {
                var modulo = new RennotiaGarantiaClaraModulo(empresa, revenda);
                // Only idReclamacao reaches the module method; empresa and revenda act solely
                // through the module's constructor.
                return Ok(modulo.ObterDetalhesReclamacao(idReclamacao));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        #endregion

        #region Pecas

        /// <summary>
        /// Unlike every other action, no module is built from an Empresa and Revenda pair here. The
        /// filter goes unchanged to the field's PecItemEstoqueModulo, and the SelRegistro it
        /// returns is sent with 200.
        /// </summary>
        [HttpPost, Route("SelPecasItemPorNroOs")]
        [ProducesResponseType(typeof(SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status503ServiceUnavailable)]
        public ActionResult<SelRegistro> SelPecasItemPorNroOs(PecItemEstoquePorOsFiltroModel filtro)
        {
            try
            {
                return Ok(_pecItemEstoqueModulo.ObterPecasItemPorNroOs(filtro));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        /// <summary>
        /// Receives the parts item and returns the model the module produces. The caller gets the
        /// resulting item back rather than a message string.
        /// </summary>
        [HttpPost, Route("ManutencaoSGClaraPecas")]
        [ProducesResponseType(typeof(SgClaraItensPecasModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<SgClaraItensPecasModel> ManutencaoSGClaraPecas(SgClaraItensPecasModel model)
        {
            try
            {
                var modulo = new RennotiaGarantiaClaraModulo(model.Empresa, model.Revenda);
                return Ok(modulo.ManutencaoSGClaraPecas(model));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        /// <summary>
        /// DELETE .../ExcluirPeca/1/2/100/5/3 asks the module to remove the part with empresa 1,
        /// revenda 2, nroOs 100, nroSg 5 and sequencia 3. The first two values only choose the
        /// module; the last three pick the item. A value outside Int32 range fails binding and
        /// returns 400. ExcluirAdicional and ExcluirServico share this segment layout.
        /// </summary>
        [HttpDelete, Route("ExcluirPeca/{empresa}/{revenda}/{nroOs}/{nroSg}/{sequencia}")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> ExcluirPeca(int empresa, int revenda, int nroOs, int nroSg, int sequencia)
        {
            try
            {
                var modulo = new RennotiaGarantiaClaraModulo(empresa, revenda);
                return Ok(modulo.ExcluirPeca(nroOs, nroSg, sequencia));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        #endregion

        #region Adicional

        /// <summary>
        /// Like the parts maintenance, it returns the SgClaraAdicionalModel the module produces
        /// rather than a status string.
        /// </summary>
        [HttpPost, Route("ManutencaoAdicionalSGClara")]
        [ProducesResponseType(typeof(SgClaraAdicionalModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<SgClaraAdicionalModel> ManutencaoAdicionalSGClara(SgClaraAdicionalModel model)
        {
            try
            {
                var modulo = new RennotiaGarantiaClaraModulo(model.Empresa, model.Revenda);
                return Ok(modulo.ManutencaoAdicionalSGClara(model));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        /// <summary>
        /// Uses the same five-segment layout as ExcluirPeca, with nroOs, nroSg and sequencia handed
        /// to ExcluirAdicional after the pair scopes the module.
        /// </summary>
        [HttpDelete, Route("ExcluirAdicional/{empresa}/{revenda}/{nroOs}/{nroSg}/{sequencia}")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> ExcluirAdicional(int empresa, int revenda, int nroOs, int nroSg, int sequencia)
        {
            try
            {
                var modulo = new RennotiaGarantiaClaraModulo(empresa, revenda);
                return Ok(modulo.ExcluirAdicional(nroOs, nroSg, sequencia));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        #endregion

        #region Serviços

        /// <summary>
        /// Uses the same FiltroSGClaraRequest type as ProximoNumeroSg, whose Empresa and Revenda
        /// scope the module, and returns the list of services the module builds.
        /// </summary>
        [HttpPost, Route("ObterServicosOs")]
        [ProducesResponseType(typeof(List<SgClaraServicosModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<SgClaraServicosModel>> ObterServicosOs(FiltroSGClaraRequest filtro)
        {
            try
            {
                var modulo = new RennotiaGarantiaClaraModulo(filtro.Empresa, filtro.Revenda);
                return Ok(modulo.ObterServicosOs(filtro));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        /// <summary>
        /// Unlike the parts and additional maintenance actions, this one returns the module's
        /// string result instead of the saved model.
        /// </summary>
        [HttpPost, Route("ManutencaoServicoSGClara")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> ManutencaoServicoSGClara(SgClaraServicosModel model)
        {
            try
            {
                var modulo = new RennotiaGarantiaClaraModulo(model.Empresa, model.Revenda);
                return Ok(modulo.ManutencaoServicoSGClara(model));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        /// <summary>
        /// Same five-segment layout as ExcluirPeca; nroOs, nroSg and sequencia go to
        /// ExcluirServico.
        /// </summary>
        [HttpDelete, Route("ExcluirServico/{empresa}/{revenda}/{nroOs}/{nroSg}/{sequencia}")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> ExcluirServico(int empresa, int revenda, int nroOs, int nroSg, int sequencia)
        {
            try
            {
                var modulo = new RennotiaGarantiaClaraModulo(empresa, revenda);
                return Ok(modulo.ExcluirServico(nroOs, nroSg, sequencia));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        #endregion

        #region Arquivo

        /// <summary>
        /// [FromForm] together with multipart/form-data means the model is read from form fields,
        /// including its Arquivo file part and its Empresa and Revenda, rather than from a JSON
        /// body.
        /// </summary>
        [HttpPost("IncluirArquivo")]
        [Consumes("multipart/form-data")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<SgArquivoClaraModel> IncluirArquivo([FromForm] SgArquivoClaraModel model)
        {
            try
            {
                // Rejects a missing or zero-length upload with 400 and a plain message before any
                // module is created, so the module only ever sees a file with at least one byte.
                // This return is not an exception, so the exception manager never handles it.
                if (model.Arquivo == null || model.Arquivo.Length == 0)
                {
                    return BadRequest("Arquivo não enviado ou está vazio.");                    
                }

                var modulo = new RennotiaGarantiaClaraModulo(model.Empresa, model.Revenda);
                return Ok(modulo.IncluirArquivo(model));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        /// <summary>
        /// Takes the model as a JSON body and wraps whatever DownloadArquivo returns in Ok. The 200
        /// body is that result as written by the output formatter.
        /// </summary>
        [HttpPost, Route("DownloadArquivo")]
        [ProducesResponseType(typeof(FileContentResult), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult DownloadArquivo(SgArquivoClaraModel model)
        {
            try
            {
                var modulo = new RennotiaGarantiaClaraModulo(model.Empresa, model.Revenda);
                return Ok(modulo.DownloadArquivo(model));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        /// <summary>
        /// The file name is matched as a single path segment, after the empresa, revenda, nroOs and
        /// nroSg segments. Together with nroOs and nroSg, it tells the module which file to remove.
        /// </summary>
        [HttpDelete, Route("ExcluirArquivo/{empresa}/{revenda}/{nroOs}/{nroSg}/{nomeArquivo}")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> ExcluirArquivo(int empresa, int revenda, int nroOs, int nroSg, string nomeArquivo)
        {
            try
            {
                var modulo = new RennotiaGarantiaClaraModulo(empresa, revenda);
                return Ok(modulo.ExcluirArquivo(nroOs, nroSg, nomeArquivo));
            }
            catch (Exception ex)
            {
                var resposta = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resposta.StatusCode.GetValueOrDefault(500), resposta.Value);
            }
        }

        #endregion        
    }
}
