/*
 * Backs the PedidosRecebidosVw screen: it loads the initial screen data, runs Executa, looks up
 * empresa/revenda records and returns a log file for download. Only Executa goes through the
 * PedidosRecebidosVwModulo field. The other three endpoints create a new
 * PedidosRecebidosTerceirosModulo on each call, which is the same module type that
 * VwbPedidoTerceiroController uses.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using MelveLin.Infra.Atributos;

using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Fabrica.VW.Modulo.AutoPart.Processamentos;



namespace MelveLin.Controllers.Fabrica.VW
{
    [Route("FabricaVW/AutoPart/Processamentos/PedidosRecebidosVw")]
    [ApiController]
    public class PedidosRecebidosVwController : MelveLinControllerBase<PedidosRecebidosVwController>
    {
        private const string rota = "FabricaVW/AutoPart/Processamentos/PedidosRecebidosVw";        

        private readonly PedidosRecebidosVwModulo modulo = new PedidosRecebidosVwModulo();
        
        #region Métodos MelveLin     
        /// <summary>
        /// The result type is the Terceiros one, so this screen starts from the same data as the
        /// VwbPedidoTerceiro screen for the given empresa, revenda and usuario.
        /// </summary>
        [HttpGetBeltaro("InicializaTela/{empresa}/{revenda}/{usuario}", 412)]
        public ActionResult<InicializaTelaPedidosRecebidosTerceirosResult> InicializaTelaPedidosRecebidosVw(int empresa, int revenda, int usuario) => 
            Ok(new PedidosRecebidosTerceirosModulo().InicializaTelaPedidosRecebidosTerceiros(empresa, revenda, usuario));

        [HttpPostBeltaro("Executa")]
        public ActionResult<string> ExecutaGeracaoPedidosRecebidosVw(ExecutaGeracaoPedidosVwRequest request) => Ok(modulo.ExecutaGeracaoPedidosRecebidosVw(request));

        [HttpPostBeltaro("SelRegistroEmpresaRevenda")]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroRevendaVwb(SelRegistroVwPedidoTerceiroModel filtro) =>
            Ok(new PedidosRecebidosTerceirosModulo().SelRegistroRevendaVwb(filtro));
        
        [HttpPostBeltaro("SalvarLog")]
        public ActionResult<byte[]> SalvarLog(SalvaLogRequest request)
        {
            byte[] arquivo = new PedidosRecebidosTerceirosModulo().SalvarLog(request);

            // Although the action is declared as ActionResult<byte[]>, it returns a file result,
            // so the client receives the raw bytes as a download named
            // Pedidos_Recebidos_Montadora.log rather than as JSON.
            return File(arquivo, "application/octet-stream", "Pedidos_Recebidos_Montadora.log");
        }
        #endregion
    }
}
