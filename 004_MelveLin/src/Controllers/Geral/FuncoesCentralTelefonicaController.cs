/*
 * Exposes phone-exchange operations as HTTP endpoints and hands each request to a business module
 * created fresh for that call. The controller keeps no fields, so no state is shared between
 * requests or actions. Each action follows the same shape: build the module, call one method, and
 * answer 200. A few actions return the module's result, while the rest return a fixed confirmation
 * text. Every exception is sent to ExceptionManager.RetornaMensagemDeErro, which chooses the
 * status code and body of the error response.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using System;

namespace MelveLin.Controllers.Geral
{
    /// <summary>
    /// The route template resolves to api/FuncoesCentralTelefonica. Because of [ApiController],
    /// complex parameters without an attribute are bound from the request body, and an invalid
    /// model state is answered with 400 before an action body runs.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class FuncoesCentralTelefonicaController : ControllerBase
    {
        /// <summary>
        /// Clients call the route name ConsultarFuncoesAtivas, not the C# method name. The module
        /// is built without arguments and receives the request model through AtualizaParametros,
        /// whose return value becomes the 200 body.
        /// </summary>
        [HttpPost]
        [Route("ConsultarFuncoesAtivas")]
        [ProducesResponseType(200, Type = typeof(RetornaParametrosCentralTelefonica))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornaParametrosCentralTelefonica> ConsultarFuncoes(CentralTelefonicaConstructorModel dados)
        {
            try
            {
                return Ok(new CentralTelefonicaModulo().AtualizaParametros(dados));
            }
            catch (Exception ex)
            {
                // Only the exception is passed in, so the mapper alone decides the status and
                // payload. The controller adds nothing to either.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the mapped result carries no status code, the response falls back to 500.
                // Either way, result.Value is sent as the body. Every other catch block in this
                // controller works the same way.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// pNumeroDestino comes from the path, and the template ends in a slash. Contato is read
        /// from the query string and is an empty string when omitted. VarConstructor comes from the
        /// body, as [ApiController] infers for a complex type.
        /// </summary>
        [MethodGroup("CentralTelefonica")]
        [HttpPost]
        [Route("ConsultarRamal/{pNumeroDestino}/")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ConsultarRamal(
            CentralTelefonicaConstructorModel VarConstructor,
            string pNumeroDestino,
            [FromQuery] string Contato = "")
        {
            try
            {
                // The module receives the request model in its constructor, so the later call runs
                // against that model and gets only the destination arguments.
                var centraltelefonicaMod = new CentralTelefonicaModulo(VarConstructor);

                centraltelefonicaMod.Consulta(pNumeroDestino, Contato);

                // The reply is this fixed text, whatever Consulta did. A 200 therefore only means
                // no exception escaped Consulta.
                return Ok("Consultando Chamada");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// All three route segments bind to int. A segment that is not an integer fails binding,
        /// and [ApiController] answers 400 without calling the module.
        /// </summary>
        [MethodGroup("CentralTelefonica")]
        [HttpGet]
        [Route("ConsultarRamalUsuario/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(RetornaRamalUsuario))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornaRamalUsuario> ConsultarRamalUsuario(int empresa, int revenda, int usuario)
        {
            try
            {
                // This lookup goes through the seller module rather than the exchange module. The
                // arguments are passed in the order empresa, revenda, usuario, and the returned
                // object is the 200 body.
                return Ok(new FatVendedorModulo().ConsultarRamalUsuario(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        /// <summary>
        /// Operação que captura a camada do outro ramal
        /// </summary>
        [MethodGroup("CentralTelefonica")]
        [HttpPost]
        [Route("CapturarChamada/{RamalDestino}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CapturarChamada([FromBody]CentralTelefonicaConstructorModel VarConstructor, string RamalDestino)
        {
            try
            {
                // The call-capture target travels separately from the context model: the model
                // goes to the constructor, and RamalDestino, a string taken from the path, goes to
                // the method below.
                var centraltelefonicaMod = new CentralTelefonicaModulo(VarConstructor);

                centraltelefonicaMod.CapturarChamadaFunc(RamalDestino);

                return Ok("Chamada Capturada");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        /// <summary>
        /// Operação que estaciona a camada com base no ramal anterior.
        /// </summary>
        [MethodGroup("CentralTelefonica")]
        [HttpPost]
        [Route("EstacionarChamadaFunc")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> EstacionarChamadaFunc([FromBody]CentralTelefonicaConstructorModel VarConstructor)
        {
            try
            {
                var centraltelefonicaMod = new CentralTelefonicaModulo(VarConstructor);

                // The same request model is passed twice here, once to the constructor and again
                // as the method argument.
                centraltelefonicaMod.EstacionarChamadaFunc(VarConstructor);

                return Ok("Chamada Estacionada");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Operação que lista as chamadas estacionadas.
        /// </summary>
        [MethodGroup("CentralTelefonica")]
        [HttpPost]
        [Route("ListaChamadasEstacionadasFunc")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ListaChamadasEstacionadasFunc([FromBody]CentralTelefonicaConstructorModel VarConstructor)
        {
            try
            {
                var centraltelefonicaMod = new CentralTelefonicaModulo(VarConstructor);

                // The listing call's outcome is not returned. The response body is only the fixed
                // text below, so any list the module produces does not reach the caller through
                // this action.
                centraltelefonicaMod.ListaChamadasEstacionadasFunc(VarConstructor);

                return Ok("ListandoChamada");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        /// <summary>
        /// Operação que captura a chamada estacionada
        /// </summary>
        [MethodGroup("CentralTelefonica")]
        [HttpPost]
        [Route("CapturarChamadaEstacionadaFunc/{id}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CapturarChamadaEstacionadaFunc([FromBody]CentralTelefonicaConstructorModel VarConstructor, int id)
        {
            try
            {
                var centraltelefonicaMod = new CentralTelefonicaModulo(VarConstructor);

                // id is bound from the path as an int. A non-numeric value fails binding and is
                // answered with 400 before this line runs.
                centraltelefonicaMod.CapturarChamadaEstacionadaFunc(id);

                return Ok("Retornando a chamada");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        /// <summary>
        /// Operação que faz uma transferencia direta da chamada.
        /// </summary>
        [MethodGroup("CentralTelefonica")]
        [HttpPost]
        [Route("TransfereChamadaImediataFunc/{pNumeroDestino}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> TransfereChamadaImediataFunc([FromBody]CentralTelefonicaConstructorModel VarConstructor, string pNumeroDestino)
        {
            try
            {
                var centraltelefonicaMod = new CentralTelefonicaModulo(VarConstructor);

                // The destination number stays a string from the path and is passed unchanged. The
                // module gets the exchange context through its constructor above.
                centraltelefonicaMod.TransfereChamadaImediataFunc(pNumeroDestino);

                return Ok("Chamada Transferida");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Operação para efetuar a ligação de qualquer numero
        /// </summary>
        [MethodGroup("CentralTelefonica")]
        [HttpPost]
        [Route("DiscarDesligar")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DiscarDesligar([FromBody] LigarDesligarChamadaModel LigarDesligar)
        {
            try
            {
                // Only Empresa, Revenda and UsuarioVendedor are copied into the context model, and
                // its other properties keep their defaults. The complete LigarDesligar model is
                // still passed to Discar, so the remaining request data reaches the module through
                // that argument.
                var dados = new CentralTelefonicaConstructorModel()
                {
                    Empresa = LigarDesligar.Empresa,
                    Revenda = LigarDesligar.Revenda,
                    UsuarioVendedor = LigarDesligar.UsuarioVendedor,
                };
                // Dialing uses a different module, created without arguments, and receives both
                // the built context and the original request.
                var mod = new FuncoesCentralTelefonicaModulo();
                // Unlike the other POST actions that return fixed text, this one returns Discar's
                // result as the 200 body.
                return Ok(mod.Discar(dados, LigarDesligar));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [MethodGroup("CentralTelefonica")]
        [HttpGet]
        [Route("StatusCentralTelefonica/{empresa}/{revenda}/{ramal}")]
        [ProducesResponseType(200, Type = typeof(StatusCentralTelefonicaResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<StatusCentralTelefonicaResult> StatusCentralTelefonica(int empresa, int revenda, int ramal)
        {
            try
            {
                // The exchange module is built without a context model here. Status is queried
                // purely from the three route integers, with ramal passed as an int.
                var mod = new CentralTelefonicaModulo();
                return Ok(mod.StatusCliente(empresa, revenda, ramal));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// ReproduzirGravacaoFunc has no [FromBody], but [ApiController] still binds the complex
        /// model from the body. The work is delegated to the integration module rather than the
        /// exchange module.
        /// </summary>
        [MethodGroup("CentralTelefonica")]
        [HttpPost]
        [Route("ReproduzirGravacaoFunc")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ReproduzirGravacaoFunc(ReproduzirGravacaoClickModel model)
        {
            try
            {
                new IntegracaoCentralModulo().ReproduzirGravacaoClick(model);

                // The caller receives only this confirmation text, never data from
                // ReproduzirGravacaoClick.
                return Ok("Reproduzindo Gravação");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The action itself only calls Ok or the catch block's StatusCode. A 208 with a
        /// confirmation dialog model can therefore reach the client only when the exception mapper
        /// returns status 208.
        /// </summary>
        [MethodGroup("CentralTelefonica")]
        [HttpPost]
        [Route("DirecionamentoCentralTelefonica")]
        [ProducesResponseType(200, Type = typeof(DirecionamentoCentralTelefonicaResult))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DirecionamentoCentralTelefonicaResult> DirecionamentoCentralTelefonica(DirecionamentoCentralTelefonicaRequest model)
        {
            try
            {
                var centralModulo = new CentralTelefonicaModulo();
                // The request model goes straight to the module, and its result becomes the 200
                // body unchanged.
                return Ok(centralModulo.DirecionamentoCentralTelefonica(model));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
