/*
 * Exposes HTTP endpoints for the ficha de atendimento flow: each action passes its route values or
 * request body to a module object and returns that result inside a 200 response. The lookup
 * endpoints form cascades the client walks itself: family, then model, then external color, then
 * internal color; and brand, then model, then year, then version, where each route adds the
 * previous choice as one more path segment. Other actions read a ficha's status, data, history,
 * pendencies and follow-up, and write follow-up facts, commitments, welcome-reception steps, next
 * steps and transfers. Failures take one of two paths: some actions return 400 with the exception
 * message, others pass the exception to ExceptionManager and reply with the status code it
 * supplies, or 500 when it supplies none. The only state held here is four module instances in
 * fields, and nothing in this controller enforces an order between calls.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Gerencial.Veiculos;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.CRM.Compartilhado;
using MelveLin.DTO.Results.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Fabrica.Selrozo.Modulos.Campanhas;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Filters;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// Because of ApiController, complex parameters are bound from the JSON body and an invalid
    /// binding, such as a path segment that does not parse as int or long, is answered with 400
    /// before any action body runs. Every route below is relative to the rota constant. ASP.NET
    /// Core creates a controller instance per request by default, so the field modules below are
    /// new for each call.
    /// </summary>
    [ApiController]
    [Route(rota)]
    public class FichaAtendimentoController : ControllerBase
    {
        /// <summary>
        /// Kept as a const because attribute arguments such as the Route above must be compile-time
        /// constants.
        /// </summary>
        private const string rota = "FluxoAtendimento/FichaAtendimento";
        /// <summary>
        /// Used by the status, data, update, history, pendency, transfer-lookup and client-search
        /// actions; other actions build their module objects inline instead.
        /// </summary>
        readonly FichaAtendimentoModulo fichaAtendimento = new();
        readonly VeiFamiliaModulo veiFamilia = new();
        readonly VeiModeloModulo veiModelo = new();
        readonly VeiCorModulo veiCor = new();

        [HttpGet]
        [Route("SelecionarFamilia/{empresa}")]
        public ActionResult<List<VeiFamiliaModel>> SelecionaFamilia(int empresa)
        {
            // Passes the company from the path plus fixed arguments -1, true, true and
            // "SELECIONE"; only empresa varies between calls.
            try
            {
                return Ok(veiFamilia.SelecionarFamilia(empresa, -1, true, true, "SELECIONE"));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        [HttpGet]
        [Route("SelecionarModeloFamilia/{empresa}/{familia}")]
        public ActionResult<List<VeiModeloModel>> SelecionarModeloFamilia(int empresa, int familia)
        {
            try
            {
                // The family id taken from the path goes in the third slot of SelecionarModelo;
                // the second and fourth slots are sent empty.
                return Ok(veiModelo.SelecionarModelo(empresa, "", familia, "", true, true, false, true, false));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// Body-bound like the other POST actions; an exception goes to ExceptionManager, and the
        /// status it returns, such as the declared 412 or 503, is sent as is.
        /// </summary>
        [HttpPost("SelecionarModelosMesmaFamilia")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<VeiModeloModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiModeloModel>> SelecionarModelosMesmaFamilia(SelecionarModeloModel model)
        {
            try
            {
                var module = new VeiModeloModulo();
                // Same SelecionarModelo call shape as SelecionarModeloFamilia, but with -1 in the
                // family slot, the request's Modelo in the fourth slot that the other action
                // leaves empty, and the last two flags swapped (false, true instead of true,
                // false).
                var response = module.SelecionarModelo(model.Empresa, "", -1, model.Modelo, true, true, false, false, true);

                return Ok(response);
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        [HttpPost]
        [Route("SelecionarCorExterna")]
        public ActionResult<List<VeiCorModel>> SelecionarCorExterna(DadosSelecionaCorExterna pFiltro)
        {
            try
            {
                // The literal "E" is the only code that separates this lookup from
                // SelecionarCorInterna apart from the external-color slot, which is left empty
                // here.
                return Ok(veiCor.SelecionarCor(pFiltro.Empresa, pFiltro.Modelo, "E", "", "", true));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        [HttpPost]
        [Route("SelecionarCorInterna")]
        public ActionResult<List<VeiCorModel>> SelecionarCorInterna(DadosSelecionaCorInterna pFiltro)
        {
            try
            {
                // Sends "I" and fills the fourth slot with the request's CorExterna, so the
                // internal colors returned depend on the external color chosen in the previous
                // step.
                return Ok(veiCor.SelecionarCor(pFiltro.Empresa, pFiltro.Modelo, "I", pFiltro.CorExterna, "", true));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// Returns the family already linked to an existing ficha, keyed by company, revenda and
        /// ficha number; Ficha is a long, so a value beyond int range still binds.
        /// </summary>
        [HttpGet("ObterFamiliaFicha/{Empresa}/{Revenda}/{Ficha}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<VeiFamiliaModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiFamiliaModel>> ObterFamiliaFicha(int Empresa, int Revenda, long Ficha)
        {
            try
            {
                return Ok(veiFamilia.ObterFamiliaFicha(Empresa, Revenda, Ficha));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        [HttpGet("ObterModeloFicha/{Empresa}/{Revenda}/{Ficha}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<VeiModeloModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiModeloModel>> ObterModeloFicha(int Empresa, int Revenda, long Ficha)
        {
            try
            {
                // Same key shape as ObterFamiliaFicha, forwarded unchanged to the model module.
                return Ok(veiModelo.ObterModeloFicha(Empresa, Revenda, Ficha));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        /// <summary>
        /// This and ObterCorInternaFicha call the same ObterCorFicha and differ only in the
        /// trailing "E" or "I" code, the same pair used by the selection lookups above.
        /// </summary>
        [HttpGet("ObterCorExternaFicha/{Empresa}/{Revenda}/{Ficha}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<VeiCorModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiCorModel>> ObterCorExternaFicha(int Empresa, int Revenda, long Ficha)
        {
            try
            {
                return Ok(veiCor.ObterCorFicha(Empresa, Revenda, Ficha, "E"));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        [HttpGet("ObterCorInternaFicha/{Empresa}/{Revenda}/{Ficha}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<VeiCorModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiCorModel>> ObterCorInternaFicha(int Empresa, int Revenda, long Ficha)
        {
            try
            {
                return Ok(veiCor.ObterCorFicha(Empresa, Revenda, Ficha, "I"));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }


        /// <summary>
        /// First level of the brand cascade; the returned brand code is what the client sends as
        /// {Marca} to SelecionarModeloMarca.
        /// </summary>
        [HttpGet("SelecionarMarca/{Empresa}/{Revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(IList<ToyAutomakerMarcasModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ToyAutomakerMarcasModel>> SelecionaMarca(int Empresa, int Revenda)
        {
            try
            {
                // A fresh module is built per call; the trailing true is passed unchanged here and
                // in the three cascade calls that follow.
                return Ok(new ToyAutomakerMarcasModulo().ObterMarcas(Empresa, Revenda, true));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        /// <summary>
        /// Second level: the path adds Marca, and the returned model code becomes {Modelo} for
        /// SelecionarAnoModelo.
        /// </summary>
        [HttpGet("SelecionarModeloMarca/{Empresa}/{Revenda}/{Marca}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(IList<ToyAutomakerModelosModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ToyAutomakerModelosModel>> SelecionarModeloMarca(int Empresa, int Revenda, int Marca)
        {
            try
            {
                return Ok(new ToyAutomakerModelosModulo().ObterModelos(Empresa, Revenda, Marca, true));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }


        /// <summary>
        /// Third level: Marca and Modelo both come from the earlier steps, and the returned year is
        /// sent as {AnoModelo} to SelecionarVersaoAno.
        /// </summary>
        [HttpGet("SelecionarAnoModelo/{Empresa}/{Revenda}/{Marca}/{Modelo}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(IList<ToyAutomakerAnosModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ToyAutomakerAnosModel>> SelecionarAnoModelo(int Empresa, int Revenda, int Marca, int Modelo)
        {
            try
            {
                return Ok(new ToyAutomakerAnosModulo().ObterAnosModelo(Empresa, Revenda, Marca, Modelo, true));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }


        /// <summary>
        /// Last level of the cascade: all four earlier selections travel in the path, for example
        /// SelecionarVersaoAno/1/2/10/55/2022.
        /// </summary>
        [HttpGet("SelecionarVersaoAno/{Empresa}/{Revenda}/{Marca}/{Modelo}/{AnoModelo}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(IList<ToyAutomakerVersoesModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ToyAutomakerVersoesModel>> SelecionarVersoesAno(int Empresa, int Revenda, int Marca, int Modelo, int AnoModelo)
        {
            try
            {
                return Ok(new ToyAutomakerVersoesModulo().ObterVersoesAno(Empresa, Revenda, Marca, Modelo, AnoModelo, true));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        /// <summary>
        /// Takes the same FiltroFichaAtendimentoModel body as DadosFichaAtendimento, ObterHistorico
        /// and ObterPendencia, so a client can reuse one filter object for all four.
        /// </summary>
        [HttpPost]
        [Route("StatusFichaAtendimento")]
        public ActionResult<StatusFichaAtendimentoModel> StatusFichaAtendimento(FiltroFichaAtendimentoModel pFiltro)
        {
            try
            {
                return Ok(fichaAtendimento.StatusFichaAtendimento(pFiltro));
            }
            catch (Exception ex)
            {
                // Any exception, whatever its kind, becomes a 400 whose body is just the exception
                // message.
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// SwaggerRequestExample attaches the named example class as the sample body shown in the
        /// generated API docs; it has no effect on request handling.
        /// </summary>
        [HttpPost]
        [Route("DadosFichaAtendimento")]
        [SwaggerRequestExample(typeof(FiltroFichaAtendimentoModel), typeof(FiltroFichaAtendimentoModelExample))]
        public ActionResult<FichaAtendimentoModel> DadosFichaAtendimento(FiltroFichaAtendimentoModel pFiltro)
        {
            try
            {
                return Ok(fichaAtendimento.ObterDadosFichaAtendimento(pFiltro));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// The declared 208 with a BeltaroDialogConfirmationModel body can only come from the catch
        /// block, where ExceptionManager supplies both status and value.
        /// </summary>
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("AtualizaDadosFichaAtendimento/Validacao")]
        public ActionResult ValidarAtualizaDadosFichaAtendimento(AtualizaFichaAtendimentoModel pFiltro)
        {
            try
            {
                // Validation reports problems only by throwing; on a normal return nothing else is
                // produced. This action does not call AtualizaDadosFichaAtendimento, so validating
                // and saving are two separate requests.
                fichaAtendimento.ValidarAtualizaDadosFichaAtendimento(pFiltro);
                // An empty 200 body is the signal that validation raised nothing.
                return Ok("");
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        /// <summary>
        /// Takes the same AtualizaFichaAtendimentoModel body as the Validacao route; the string the
        /// module returns is sent back as the 200 body.
        /// </summary>
        [HttpPost]
        [Route("AtualizaDadosFichaAtendimento")]
        public ActionResult<string> AtualizaDadosFichaAtendimento(AtualizaFichaAtendimentoModel pFiltro)
        {
            try
            {
                return Ok(fichaAtendimento.AtualizaDadosFichaAtendimento(pFiltro));
            }
            catch (Exception ex)
            {
                // Unlike its neighbours, this action turns the exception into a user message
                // through the Conexao singleton and always replies 400, never using a status
                // supplied by ExceptionManager.
                var exMsg = Conexao.GetInstance().RetornaMensagemUsuarioWarning(ex);
                return BadRequest(exMsg);
            }
        }

        [HttpPost]
        [Route("TransferirFicha")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [SwaggerRequestExample(typeof(DTO.Models.CRM.TransferirFichaModel), typeof(DTO.Models.CRM.TransferirFichaModelExample))]
        public ActionResult<string> TransferirFicha(DTO.Models.CRM.TransferirFichaModel pFiltro)
        {
            try
            {
                // The second argument is passed as false; on success the reply is the fixed
                // confirmation text below, not data from the module.
                new CacProvidenciaModulo().TransferirFicha(pFiltro, false);
                return Ok("Transferencia de ficha realizada com sucesso.");
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        [HttpPost]
        [Route("ObterHistorico")]
        [SwaggerRequestExample(typeof(FiltroFichaAtendimentoModel), typeof(FiltroFichaAtendimentoModelExample))]
        public ActionResult<List<FichaHistoricoModel>> ObterHistorico(FiltroFichaAtendimentoModel pFiltro)
        {
            try
            {
                // Returns the list the module builds for the filter; an empty list still comes
                // back as 200.
                return Ok(fichaAtendimento.ObterHistorico(pFiltro));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        [HttpPost]
        [Route("ObterPendencia")]
        [SwaggerRequestExample(typeof(FiltroFichaAtendimentoModel), typeof(FiltroFichaAtendimentoModelExample))]
        public ActionResult<List<FichaPendenciaModel>> ObterPendencia(FiltroFichaAtendimentoModel pFiltro)
        {
            try
            {
                return Ok(fichaAtendimento.ObterPendencia(pFiltro));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// Uses a filter type from the DTO.Models.CRM namespace instead of
        /// FiltroFichaAtendimentoModel, and the work is done by CacProvidenciaModulo, not the ficha
        /// field.
        /// </summary>
        [HttpPost]
        [Route("ObterAcompanhamento")]
        [SwaggerRequestExample(typeof(DTO.Models.CRM.FiltroObterAcompanhamentoModel), typeof(DTO.Models.CRM.FiltroObterAcompanhamentoModelExample))]
        public ActionResult<DTO.Models.CRM.ObterAcompanhamentoModel> ObterAcompanhamento(DTO.Models.CRM.FiltroObterAcompanhamentoModel pFiltro)
        {
            try
            {
                CacProvidenciaModulo cac = new CacProvidenciaModulo();
                return Ok(cac.ObterAcompanhamento(pFiltro));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        [HttpPost]
        [Route("GravarFatoOcorrido")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [SwaggerRequestExample(typeof(DTO.Models.CRM.GravarFatoOcorridoModel), typeof(DTO.Models.CRM.GravarFatoOcorridoModelExample))]
        public ActionResult<string> GravarFatoOcorrido(DTO.Models.CRM.GravarFatoOcorridoModel pFiltro)
        {
            try
            {
                // The follow-up fact is written first; everything after this line only runs once
                // this call has returned without throwing.
                new CacProvidenciaModulo().GravarFatoOcorrido(pFiltro);

                // If the TDos check or the notification throws, control reaches the catch after
                // the fact above is already recorded, so the client gets an error status even
                // though the first write completed.
                ToyLeadsTDosCampanhasModulo moduloTd = new ToyLeadsTDosCampanhasModulo();
                //Verifica se a revenda utiliza a integração de leads TDos
                if (moduloTd.UtilizaLeadsTdos(pFiltro.Empresa, pFiltro.Revenda))
                {
                    //Envia a notificação com o lead
                    moduloTd.NotificarSelrozoSeCampanha(new DTO.Models.Fabrica.Selrozo.Campanhas.ToyNotificarCampanhaModel()
                    {
                        Empresa = pFiltro.Empresa,
                        Revenda = pFiltro.Revenda,
                        Contato = pFiltro.Contato,
                        NumeroFicha = pFiltro.Ficha,
                        StatusLead = "Working - Contacted",
                        CodigoMotivo = -1,
                        CodigoUsuario = pFiltro.CodigoUsuario,
                        Observacao = pFiltro.Descricao
                    });
                }

                // Formats to "Acompanhamento inserido(a) com sucesso!"; GravarCompromissoFuturo
                // and GravarCompromissoColaboracaoVendas return this same text.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Acompanhamento"));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        /// <summary>
        /// Same body type and success text as GravarCompromissoColaboracaoVendas, but errors go
        /// through ExceptionManager rather than becoming a plain 400.
        /// </summary>
        [HttpPost]
        [Route("GravarCompromissoFuturo")]
        [SwaggerRequestExample(typeof(DTO.Models.CRM.GravarCompromissoFuturoModel), typeof(DTO.Models.CRM.GravarCompromissoFuturoModelExample))]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravarCompromissoFuturo(DTO.Models.CRM.GravarCompromissoFuturoModel pFiltro)
        {
            try
            {
                new CacProvidenciaModulo().GravarCompromissoFuturo(pFiltro);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Acompanhamento"));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        [HttpPost]
        [Route("GravarCompromissoColaboracaoVendas")]
        [SwaggerRequestExample(typeof(DTO.Models.CRM.GravarCompromissoFuturoModel), typeof(DTO.Models.CRM.GravarCompromissoFuturoModelExample))]
        public ActionResult<string> GravarCompromissoColaboracaoVendas(DTO.Models.CRM.GravarCompromissoFuturoModel pFiltro)
        {
            try
            {
                // Shares the GravarCompromissoFuturoModel body with GravarCompromissoFuturo and
                // differs only in the module method called.
                new CacProvidenciaModulo().GravarCompromissoColaboracaoVendas(pFiltro);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Acompanhamento"));
            }
            catch (Exception ex)
            {
                // Every failure becomes 400 with the raw message, so a 412 or 500 that
                // ExceptionManager would give is not returned from this route.
                return BadRequest(ex.Message);
            }
        }

        [HttpPost]
        [Route("ReagendarCompromissoFuturo")]
        [SwaggerRequestExample(typeof(DTO.Models.CRM.ReagendarAtividadeModel), typeof(DTO.Models.CRM.ReagendarAtividadeModelExample))]
        public ActionResult<string> ReagendarCompromissoFuturo(DTO.Models.CRM.ReagendarAtividadeModel pFiltro)
        {
            try
            {
                // The three trailing arguments are all passed as -1; only the request body varies.
                // Success formats to "Reagendamento alterado com sucesso!".
                new CacAtividadeModulo().ReagendarAtividade(pFiltro, -1, -1, -1);
                return Ok(string.Format("{0} alterado com sucesso!", "Reagendamento"));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// This and the next two GET routes take the same Empresa, Revenda and Contato path values
        /// and differ only in which RecepcaoBoasVindasModulo method they call.
        /// </summary>
        [HttpGet]
        [Route("GravarCompromissoRecepcaoBoasVindas/{Empresa}/{Revenda}/{Contato}")]
        public ActionResult<string> GravarCompromissoRecepcaoBoasVindas(int Empresa, int Revenda, int Contato)
        {
            try
            {
                // Each call creates its own module; success formats to "Recepção de Boas-vindas.
                // inserido(a) com sucesso!".
                new RecepcaoBoasVindasModulo().GravarCompromissoRecepcaoBoasVindas(Empresa, Revenda, Contato);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Recepção de Boas-vindas."));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        [HttpGet]
        [Route("ReagendarCompromissoRecepcaoBoasVindas/{Empresa}/{Revenda}/{Contato}")]
        public ActionResult<string> ReagendarCompromissoRecepcaoBoasVindas(int Empresa, int Revenda, int Contato)
        {
            try
            {
                new RecepcaoBoasVindasModulo().ReagendarRecepcaoBoasVindas(Empresa, Revenda, Contato);
                return Ok(string.Format("{0} alterado com sucesso!", "Reagendamento"));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        [HttpGet]
        [Route("CancelarCompromissoRecepcaoBoasVindas/{Empresa}/{Revenda}/{Contato}")]
        public ActionResult<string> CancelarCompromissoRecepcaoBoasVindas(int Empresa, int Revenda, int Contato)
        {
            try
            {
                new RecepcaoBoasVindasModulo().CancelarRecepcaoBoasVindas(Empresa,Revenda,Contato);
                // The success text formats to "Cancelamento inserido(a) com sucesso!", using the
                // same template as the insert actions.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Cancelamento"));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// The only welcome-reception action that takes a body and routes errors through
        /// ExceptionManager.
        /// </summary>
        [HttpPost]
        [Route("RealizarCompromissoRecepcaoBoasVindas")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RealizarCompromissoRecepcaoBoasVindas(DTO.Models.CRM.Compartilhado.RecepcaoBoasVindasModel.FiltroRealizarBoasVindas Filtros)
        {
            try
            {
                new RecepcaoBoasVindasModulo().RealizarCompromissoRecepcaoBoasVindas(Filtros);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Realização"));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        [HttpGet]
        [Route("SelecionarAtividades")]
        public ActionResult<List<DTO.Models.CRM.Atividade>> SelecionarAtividades()
        {
            try
            {
                CacAtividadeModulo cac = new CacAtividadeModulo();
                // Takes no input; the list comes entirely from ComboboxProximoPassos.
                return Ok(cac.ComboboxProximoPassos());
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// A failure in AgendarProximoPasso is mapped by ExceptionManager, so a declared 412 from
        /// that handler reaches the client with its own body.
        /// </summary>
        [HttpPost]
        [Route("AgendarProximoPasso")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AgendarProximoPasso(DTO.Models.CRM.AgendarProximoPassoModel pFiltro)
        {
            try
            {
                new CacAtividadeModulo().AgendarProximoPasso(pFiltro);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Agendadamento"));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        [HttpGet("ObterTransferencia/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(TransferenciaModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<TransferenciaModel> ObterTransferencia(int empresa, int revenda, int contato)
        {
            try
            {
                // Keyed by contact rather than ficha number, unlike the Obter*Ficha routes above.
                return Ok(fichaAtendimento.ObterTransferencia(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        /// <summary>
        /// The return type is the non-generic ActionResult, so the response shape is known to the
        /// API docs only through the ProducesResponseType attributes.
        /// </summary>
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(IList<VendaGerenteResult>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("Lista/VendaGerente")]
        public ActionResult ObterVendaGerente(VendaGerenteRequest request)
        {
            try
            {
                // Forwards the whole request object; filtering and paging, if any, happen inside
                // VendaGerenteModulo.
                var response = new VendaGerenteModulo().ObterVendaGerente(request);

                return Ok(response);
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        /// <summary>
        /// Unlike most search routes here, no 412 is declared; any status other than 200 comes from
        /// ExceptionManager in the catch.
        /// </summary>
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(IList<BuscarClientesResponseModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("BuscarClientes")]
        public ActionResult<BuscarClientesResponseModel> BuscarClientes(BuscaClientesRequestModel request)
        {
            try
            {
                return Ok(fichaAtendimento.BuscarClientes(request));
            }
            catch (Exception ex)
            {
                // Same error path as the other ExceptionManager routes: the handler's status code
                // is used, 500 when it returns null.
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }
    }
}
