/*
 * Backs the VwbPedidoTerceiro screen with four endpoints: initial screen data for an empresa,
 * revenda and usuario, the Executa step, the empresa/revenda selection lookup and a log download.
 * All four are served by one PedidosRecebidosTerceirosModulo field.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using MelveLin.Infra.Atributos;

using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Fabrica.VW.Modulo.AutoPart.Processamentos;



namespace MelveLin.Controllers.Fabrica.VW
{
    [Route("FabricaVW/AutoPart/Processamentos/VwbPedidoTerceiro")]
    [ApiController]
    public class VwbPedidoTerceiroController : MelveLinControllerBase<VwbPedidoTerceiroController>
    {
        private const string rota = "FabricaVW/AutoPart/Processamentos/VwbPedidoTerceiro";        

        private readonly PedidosRecebidosTerceirosModulo modulo = new PedidosRecebidosTerceirosModulo();
        
        #region Métodos MelveLin     
        [HttpGetBeltaro("InicializaTela/{empresa}/{revenda}/{usuario}", 412)]
        public ActionResult<InicializaTelaPedidosRecebidosTerceirosResult> InicializaTelaPedidosRecebidosTerceiros(int empresa, int revenda, int usuario) => 
            Ok(modulo.InicializaTelaPedidosRecebidosTerceiros(empresa, revenda, usuario));

        /// <summary>
        /// Takes an ExecutaGeracaoPedidosRequest, a different body type from the
        /// ExecutaGeracaoPedidosVwRequest that the Executa route of PedidosRecebidosVwController
        /// takes.
        /// </summary>
        [HttpPostBeltaro("Executa")]
        public ActionResult<string> ExecutaGeracaoPedidosRecebidosTerceiros(ExecutaGeracaoPedidosRequest request) => Ok(modulo.ExecutaGeracaoPedidosRecebidosTerceiros(request));

        [HttpPostBeltaro("SelRegistroEmpresaRevenda")]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroRevendaVwb(SelRegistroVwPedidoTerceiroModel filtro) =>
            Ok(modulo.SelRegistroRevendaVwb(filtro));
        
        [HttpPostBeltaro("SalvarLog")]
        public ActionResult<byte[]> SalvarLog(SalvaLogRequest request)
        {
            byte[] arquivo = modulo.SalvarLog(request);

            // The module's bytes go out as an octet-stream download named
            // Pedidos_Recebidos_Terceiros.log. Only the file name differs from the log endpoint of
            // the Vw controller.
            return File(arquivo, "application/octet-stream", "Pedidos_Recebidos_Terceiros.log");
        }
        #endregion
    }
}
