/*
 * Handles endpoints under FluxoAtendimento/TransfereContato that move a contact between revendas
 * and departments. A client can read a contact's current transfer data, ask for destination
 * revenda or department options, and then post the transfer. Reading and transferring go through a
 * TransfereContatoModulo field. The two option lookups call a method on the posted model itself.
 * Every failure is mapped by ExceptionManager, with 500 when it gives no status.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [ApiController]
    [Route("FluxoAtendimento/TransfereContato")]
    public class TransfereContatoController : ControllerBase
    {
        /// <summary>
        /// Created with each controller instance. Only GetDadosTransferencia and TransfereContato
        /// use it.
        /// </summary>
        private readonly TransfereContatoModulo Modulo = new TransfereContatoModulo();

        [AcceptVerbs("GET")]
        [Route("GetDadosTransferencia/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(DadosTransferenciaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DadosTransferenciaModel> GetDadosTransferencia(int empresa, int revenda, long contato)
        {
            try
            {
                // The contact is given by company, revenda and a long contact number from the
                // route.
                var model = Modulo.GetDadosTransferencia(empresa, revenda, contato);
                return Ok(model);
            }
            catch (Exception ex)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroRevendaDestino")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevendaDestino(SelRegistroRevendaFaaTransfereContatoEntreRevendas filtro)
        {
            try
            {
                // The posted model runs its own method and gets itself as the argument. The
                // controller's module is not involved here.
                var Retorno = filtro.SelRegistroRevendaDestino(filtro);
                return Ok(Retorno);
            }
            catch (Exception ex)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroDepartamentoDestino")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamentoDestino(SelRegistroDepartamentoFaaTransfereContatoEntreRevendas filtro)
        {
            try
            {
                // Works like the revenda lookup, but on the department model.
                var Retorno = filtro.SelRegistroDepartamentoDestino(filtro);
                return Ok(Retorno);
            }
            catch (Exception ex)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("TransfereContato")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> TransfereContato(TransfereContatoModel dados)
        {
            try
            {
                // The string the module returns is sent as the 200 body unchanged.
                var retorno = Modulo.TransfereContato(dados);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }
    }
}
