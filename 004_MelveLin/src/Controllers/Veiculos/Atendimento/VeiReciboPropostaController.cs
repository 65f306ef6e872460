/*
 * Serves proposal receipts: listing them from body filters, reading one by a body identifier,
 * updating one for a given user, and supplying the situation options and department selection
 * data. Most calls go to the VeiReciboPropostaModulo field. The situation list and the department
 * lookup use VeiPropostaModulo and a static GerDepartamentoModulo call instead. Every action
 * passes any exception to ExceptionManager.RetornaMensagemDeErro, which picks the response status
 * and body, falling back to 500 when it returns no code. The class is declared partial.
 */
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos.Atendimento
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    [Route("Veiculos/Atendimento/ReciboProposta")]
    [ApiController]
    public partial class VeiReciboPropostaController : ControllerBase
    {
        /// <summary>
        /// Holds the same text as the class route attribute but is kept in sync only by hand.
        /// </summary>
        private const string rota = "Veiculos/Atendimento/ReciboProposta";

        private readonly VeiReciboPropostaModulo modulo = new VeiReciboPropostaModulo();

        [HttpPost("ObterLista")]
        [ProducesResponseType(200, Type = typeof(List<VeiReciboPropostaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiReciboPropostaModel>> ObterListaReciboProposta(VeiParametrosReciboPropostaModel parametros)
        {
            try
            {
                return Ok(modulo.ObterListaReciboProposta(parametros));
            }
            catch (Exception ex)
            {
                var messageBeltaro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(messageBeltaro.StatusCode ?? 500, messageBeltaro.Value);
            }
        }

        /// <summary>
        /// The key travels as a JSON body object rather than as path segments, which is why a
        /// single-record read uses POST.
        /// </summary>
        [HttpPost("ObterRegistro")]
        [ProducesResponseType(200, Type = typeof(VeiReciboPropostaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiReciboPropostaModel> ObterReciboProposta(VeiIdentificadorReciboPropostaModel identificador)
        {
            try
            {
                return Ok(modulo.ObterReciboProposta(identificador));
            }
            catch (Exception ex)
            {
                var messageBeltaro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(messageBeltaro.StatusCode ?? 500, messageBeltaro.Value);
            }
        }

        /// <summary>
        /// The try block only ever returns an empty Ok. Any other status, including the declared
        /// 208 with a confirmation model, must therefore come from the exception path, so the
        /// module has to throw to request a confirmation.
        /// </summary>
        [HttpPut("AlterarRegistro/{usuario}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarReciboProposta(VeiPostReciboPropostaModel postReciboProposta, int usuario)
        {
            try
            {
                // usuario comes from the path and the receipt data from the body; the module
                // receives both in one call.
                modulo.AlterarReciboProposta(postReciboProposta, usuario);
                return Ok();
            }
            catch (Exception ex)
            {
                var messageBeltaro = ExceptionManager.RetornaMensagemDeErro(ex);
                // As in the other actions, a null code from the manager becomes 500.
                return StatusCode(messageBeltaro.StatusCode ?? 500, messageBeltaro.Value);
            }
        }
        
        [HttpGet("Situacao")]
        [ProducesResponseType(200, Type = typeof(List<ListaSelectAux>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ListaSelectAux>> ObterListaReciboEmitidoSituacao()
        {
            try
            {
                // Returns the proposal situation descriptions from VeiPropostaModulo, the same
                // list the pending-payments route serves.
                return Ok(new VeiPropostaModulo().ObterListaDescricaoPropostaSituacao());
            }
            catch (Exception ex)
            {
                var messageBeltaro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(messageBeltaro.StatusCode ?? 500, messageBeltaro.Value);
            }
        }

        [HttpPost("SelRegistroDepartamento")] //teste para verificar se os dados dos departamentos estão corretos.
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SelRegistroDepartamento(GerDepartamentoModuloSelRegistro parametros)
        {
            try
            {
                // The department lookup is a static call with a fixed second argument of 1, and
                // its result is passed through unchanged.
                var result = GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(parametros, 1);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var messageBeltaro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(messageBeltaro.StatusCode ?? 500, messageBeltaro.Value);
            }
        }
    }
}
