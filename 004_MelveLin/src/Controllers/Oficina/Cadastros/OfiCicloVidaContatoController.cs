/*
 * Serves the contact life-cycle records over HTTP. It lists, reads, creates, updates, deletes and
 * filters them, and also reschedules or cancels a contact, opens a service visit, looks up
 * consultants and schedule slots, keeps a check-in, reads schedule parameters, sends a WhatsApp
 * message, moves a contact to a seller and lists contact statuses. Every action hands its bound
 * input to the one CicloVidaModulo held in a field and returns the result as a 200 response.
 * CancelarContato is the only action that does more: it may first cancel a visit, then turns the
 * module's result into a fixed message. Any exception goes through
 * ExceptionManager.RetornaMensagemDeErro, and its status code and value become the response.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Results.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.CheckinOficina;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    /// <summary>
    /// With [ApiController], complex parameters such as the request models below are read from the
    /// JSON body. A request whose model state is invalid gets an automatic 400 before the action
    /// body runs, so the try blocks never see those errors.
    /// </summary>
    [Route("OfiCicloVidaContato")]
    [ApiController]
    public class OfiCicloVidaContatoController : ControllerBase
    {

        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so each request works with its
        /// own CicloVidaModulo instance created here.
        /// </summary>
        private readonly CicloVidaModulo modulo = new CicloVidaModulo();
        private const string rota = "OfiCicloVidaContato";

        /// <summary>
        /// Returns the full, unfiltered list. ObterConsultaRegistro further down calls the overload
        /// of the same module method that takes a filter.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(typeof(List<OfiCicloVidaContatoModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<OfiCicloVidaContatoModel>> ListaRegistrosOfiCicloVidaContato()
        {
            // Each action uses this same try/catch shape, so a thrown exception always becomes an
            // HTTP response and never reaches the framework's own error handling.
            try
            {
                return Ok(modulo.ObterListaOfiCicloVidaContato());
            }
            catch (Exception exc)
            {
                // The exception is turned into an object with a nullable status code and a value,
                // and the value becomes the response body.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                // If the error object carries no status code, the fallback applies: StatusCode
                // null gives 500. A code it does set, such as the 412 listed in the attributes, is
                // passed through unchanged.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// POST is used to read one record because the identifier is a model sent in the body and
        /// not a route segment.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(OfiCicloVidaContatoModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<OfiCicloVidaContatoModel> ObtemRegistroOfiCicloVidaContato(OfiCicloVidaContatoBaseModel Identificador)
        {
            try
            {
                // The returned model is sent as is, so whatever the module returns when nothing
                // matches is what the client receives with the 200.
                return Ok(modulo.ObterRegistroOfiCicloVidaContato(Identificador));
            }
            catch (Exception exc)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The 200 body is the string the module returns for the new record.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> CriaRegistroOfiCicloVidaContato(OfiCicloVidaContatoModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroOfiCicloVidaContato(Registro));
            }
            catch (Exception exc)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Takes the separate update model, not the full record model used for creation, so which
        /// fields can change is set by that type.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> AlteraRegistroOfiCicloVidaContato(OfiCicloVidaContatoEstruturaUpdateModel Registro)
        {
            try
            {
                return Ok(modulo.AlteraRegistroOfiCicloVidaContato(Registro));
            }
            catch (Exception exc)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Id is bound from the route segment. A segment that does not parse as a long fails
        /// binding and, through [ApiController], returns 400 without calling the module.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistroOfiCicloVidaContato/{Id}")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> ExcluiRegistroOfiCicloVidaContato(long Id)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroOfiCicloVidaContato(Id));
            }
            catch (Exception exc)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Filtered query: the filter model from the body selects which records come back.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterConsultaRegistro")]
        [ProducesResponseType(typeof(IEnumerable<OfiCicloVidaContatoModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<IEnumerable<OfiCicloVidaContatoModel>> ObterConsultaRegistro(FiltroCicloVidaContatoModel filtro)
        {
            try
            {
                return Ok(modulo.ObterListaOfiCicloVidaContato(filtro));
            }
            catch (Exception exc)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The whole record is passed through, and the module decides from it how the contact is
        /// rescheduled.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ReagendarContato")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> ReagendarContato(OfiCicloVidaContatoModel registro)
        {
            try
            {
                return Ok(modulo.ReagendarContato(registro));
            }
            catch (Exception exc)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Two module calls run in sequence, and the reply is a fixed Portuguese message rather
        /// than the module's raw result.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CancelarContato")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> CancelarContato(OfiCicloVidaContatoModel registro)
        {
            try
            {
                // A visit is only cancelled when the record names a contact. Empresa and Revenda
                // are read with .Value, so if either is null here an InvalidOperationException is
                // thrown and returned as an error status through the catch below.
                if (registro.Contato.HasValue)
                {
                    // The open visit is cancelled before the contact and is not in the same call.
                    // If it throws, the contact is left as it was while the client receives an
                    // error status, so a retry runs both again.
                    modulo.CancelarAtendimento(new CancelarAtendimentoRequest
                    {
                        Contato = registro.Contato.Value,
                        Empresa = registro.Empresa.Value,
                        Revenda = registro.Revenda.Value
                    });
                }

                // The contact is cancelled whether or not a visit was cancelled first. Any result
                // above zero counts as success: 1 gives the success message, while 0 gives the
                // "none cancelled" message.
                if (modulo.CancelarContato(registro) > 0)
                {
                    return "Registro cancelado com sucesso!";
                }

                // Both messages are plain strings converted implicitly to ActionResult<string>, so
                // the "none cancelled" case is still a 200 and not an error status.
                return "Nenhum registro foi cancelado";
            }
            catch (Exception exc)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Returns the int produced by the module for the opened visit as the 200 body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("AbrirAtendimento")]
        [ProducesResponseType(typeof(int), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<int> AbrirAtendimento(AberturaAtendimentoModel registro)
        {
            try
            {
                // Unlike CancelarContato, this action adds nothing around the module call. Any
                // check on the AberturaAgendaCicloVidaContatoModel input is left to the module or
                // to the model binding described above.
                return Ok(modulo.AbrirAtendimento(registro));
            }
            catch (Exception exc)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Takes a parameter model from the body and returns the module's consultant response model
        /// unchanged.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("BuscarConsultoresCheckinApollo")]
        [ProducesResponseType(typeof(BuscarConsultoresResponseModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<BuscarConsultoresResponseModel> BuscarConsultoresCheckinApollo(BuscarConsultoresModel parametros)
        {
            try
            {
                return Ok(modulo.BuscarConsultoresCheckinApollo(parametros));
            }
            catch (Exception exc)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Looks up schedule-opening data for one life-cycle contact, with the id read from the
        /// route as an int.
        /// </summary>
        [AcceptVerbs("Get")]
        [Route("AberturaAgendaCicloVida/{CicloVidaContatoId}")]
        [ProducesResponseType(typeof(AberturaAgendaCicloVidaContatoModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<AberturaAgendaCicloVidaContatoModel> AberturaAgendaCicloVida(int CicloVidaContatoId)
        {
            try
            {
                // A route value that is not an int fails binding and gets the automatic 400 from
                // [ApiController], so the module is never called with a bad id.
                return Ok(modulo.AberturaAgendaCicloVida(CicloVidaContatoId));
            }
            catch (Exception exc)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Loads consultant time slots for the request sent in the body and returns the module's
        /// result type directly.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CarregarConsultorHorariosAgendaMelveLin")]
        [ProducesResponseType(typeof(ConsultorHorariosAgendaMelveLinResult), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<ConsultorHorariosAgendaMelveLinResult> CarregarConsultorHorariosAgendaMelveLin(ConsultorHorariosAgendaMelveLinRequest request)
        {
            try
            {
                return Ok(modulo.CarregarConsultorHorariosAgendaMelveLin(request));
            }
            catch (Exception exc)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Creates or updates a check-in from the request, and the 200 body is the module's string
        /// result.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ManterCheckinMelveLin")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> ManterCheckinMelveLin(ManterCheckinMelveLinRequest request)
        {
            try
            {
                // The 400 and 412 in the attributes come only from model binding or from the error
                // mapping in the catch, since this body returns nothing but 200 itself.
                return Ok(modulo.ManterCheckinMelveLin(request));
            }
            catch (Exception exc)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// All three values come from route segments. empresa and revenda must parse as ints, while
        /// dataAgenda stays raw text.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterParametrosAgenda/{empresa}/{revenda}/{dataAgenda}")]
        [ProducesResponseType(typeof(ParametrosAgendaModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<ParametrosAgendaModel> ObterParametrosAgenda(
            int empresa,
            int revenda,
            string dataAgenda)
        {
            try
            {
                // dataAgenda is passed to the module without any parsing, so its expected date
                // format is decided there.
                return Ok(modulo.ObterParametrosAgenda(empresa, revenda, dataAgenda));
            }
            catch (Exception exc)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The route token is cicloContatoId while the parameter is CicloContatoId. ASP.NET Core
        /// matches route values to parameters without regard to case, so the segment still binds.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("EviarMensagemWhatsapp/{cicloContatoId}")]
        [ProducesResponseType(typeof(RetornoWhatsAppModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<RetornoWhatsAppModel> EviarMensagemWhatsapp(
            int CicloContatoId)
        {
            try
            {
                // A GET that sends a message, and the module's WhatsApp result model is returned
                // as the 200 body.
                return Ok(modulo.EviarMensagemWhatsapp(CicloContatoId));
            }
            catch (Exception exc)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The module's bool result is returned as the 200 body, so a false result still arrives
        /// with status 200.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("TranferirContatoVendedor")]
        [ProducesResponseType(typeof(bool), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<bool> TranferirContatoVendedor(TransferirContatoVendedorModel model)
        {
            try
            {
                return Ok(modulo.TranferirContatoVendedor(model));
            }
            catch (Exception exc)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Takes no input and returns the list of contact statuses from the module.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornarListaContatoSituacao")]
        [ProducesResponseType(typeof(IEnumerable<CicloVidaContatoSituacaoModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<IEnumerable<CicloVidaContatoSituacaoModel>> RetornarListaContatoSituacao()
        {
            try
            {
                // An empty list from the module is returned as a 200 with an empty collection, not
                // as an error.
                return Ok(modulo.RetornarListaContatoSituacao());
            }
            catch (Exception exc)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exc);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

    }
}
