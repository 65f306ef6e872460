/*
 * Takes payable-title operations from other APIs: adding a payable title, cancelling a balance
 * entry, and creating a card title. Each action delegates to a module instance held by the
 * controller. Any exception is answered with status 400, and the body is the text from
 * Conexao.GetInstance().RetornaMensagemUsuario.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Financeiro.Titulos
{
    [Route("TituloPagar")]
    [ApiController]
    public class TituloPagarController : ControllerBase
    {
        /// <summary>
        /// Both modules are created together with the controller. TituloPagar serves two actions,
        /// while cancelamentoSaldo is used only by CancelamentoSaldo.
        /// </summary>
        TituloPagarModulo TituloPagar = new TituloPagarModulo();
        LancamentoSaldoModulo cancelamentoSaldo = new LancamentoSaldoModulo();

        [MethodGroup("Catalogo.OutrasApis.Financeiro")]
        [HttpPost("AdicionarTituloPagar")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(string))]
        public ActionResult Post(TituloPagarModel tituloPagar)
        {
            try
            {
                TituloPagar.PostTituloPagar(tituloPagar);
                // On success the caller gets only a fixed text, "Título a Pagar inserido(a) com
                // sucesso!", and no data from the inserted title.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Título a Pagar"));
            }
            catch (Exception exception)
            {
                var res = Conexao.GetInstance().RetornaMensagemUsuario(exception);
                // Every failure is reported as 400, whatever its cause, with the user message
                // built from the exception.
                return StatusCode(400, res);
            }
        }

        [MethodGroup("Catalogo.OutrasApis.Financeiro")]
        [HttpPost("CancelamentoSaldo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(string))]
        public ActionResult CancelamentoSaldo(CancelamentoSaldoModel cancelamentoSaldoModel)
        {
            try
            {
                // Unlike the two insert actions, this one returns whatever CancelarLancamentoSaldo
                // yields, not a fixed text.
                return Ok(cancelamentoSaldo.CancelarLancamentoSaldo(cancelamentoSaldoModel));
            }
            catch (Exception exception)
            {

                var res = Conexao.GetInstance().RetornaMensagemUsuario(exception);
                return StatusCode(400, res);
            }
        }

        [MethodGroup("Catalogo.OutrasApis.Financeiro")]
        [HttpPost("CriarTituloCartao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(string))]
        public ActionResult CriarTituloCartao(FinCriarTituloCartaoModel criarTitulo)
        {
            try
            {
                // The client is confirmed from the sent Cliente and CpfCliente and written back
                // into the model first, so IncluiTituloCartao works with the confirmed client. If
                // confirmation throws, no card title is inserted.
                criarTitulo.Cliente = new FatClienteModulo().ConfirmarClientes(criarTitulo.Cliente, criarTitulo.CpfCliente);

                TituloPagar.IncluiTituloCartao(criarTitulo);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Titulo de Cartão"));
            }
            catch (Exception exception)
            {
                var res = Conexao.GetInstance().RetornaMensagemUsuario(exception);
                return StatusCode(400, res);
            }
        }
    }
}
