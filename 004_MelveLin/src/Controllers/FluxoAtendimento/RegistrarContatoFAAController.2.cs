/*
 * Records a lost sale and answers with a fixed confirmation text, or with the status and body
 * chosen by the shared exception mapper.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Request;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.CNPComponentes;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.FluxoAtendimento
{
    public partial class RegistrarContatoFAAController
    {
        [AcceptVerbs("POST")]
        [Route("RegistrarVendaPerdida")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RegistrarVendaPerdida(GravaVendaPerdidaRequest pFiltro)
        {
            try
            {
                // The lost sale is recorded through RejeitarPropostaModulo, not
                // CacContatoFAAModulo, and no CRM push follows.
                new RejeitarPropostaModulo().RegistrarVendaPerdida(pFiltro);

                // The message is built from a constant template and a constant phrase, so it is
                // the same for every request. It is sent only after RegistrarVendaPerdida returns
                // without throwing.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "O registro de venda perdida foi"));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode from the mapper falls back to 500; otherwise the mapper's
                // code, such as 412, is used as it is.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
