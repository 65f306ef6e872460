/*
 * Generates the recibo proposta report as a PDF download. The request body and the usuario route
 * value go into a new RelatorioVeiReciboPropostaModulo, GeraRelatorio builds the bytes, and File
 * sends them. Exceptions become the status chosen by ExceptionManager, with 500 as the default.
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

    public partial class VeiReciboPropostaController
    {
        [HttpPost("ImprimirRelatorio/{usuario}")]
        [ProducesResponseType(200, Type = typeof(byte[]))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<byte[]> ImprimirRelatorioReciboProposta(VeiIdentificadorRelatorioReciboPropostaModel parametros, int usuario)
        {
            try
            {
                // The module gets its inputs through the constructor, so GeraRelatorio takes no
                // arguments, and each request builds its own instance.
                RelatorioVeiReciboPropostaModulo relatorio = new RelatorioVeiReciboPropostaModulo(parametros, usuario);
                var arquivo = relatorio.GeraRelatorio();

                // The file name joins usuario with the server's local time in the format
                // -yyyyMMdd-HHmmss, where the leading dash is literal. Usuario 42 yields
                // RelatorioReciboProposta-42-date-time.pdf, so two calls by the same user in the
                // same second get the same name.
                return File(arquivo, "application/pdf", $"RelatorioReciboProposta-{usuario}{DateTime.Now:-yyyyMMdd-HHmmss}.pdf");
            }
            catch (Exception ex)
            {
                var messageBeltaro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(messageBeltaro.StatusCode ?? 500, messageBeltaro.Value);
            }
        }
    }
}
