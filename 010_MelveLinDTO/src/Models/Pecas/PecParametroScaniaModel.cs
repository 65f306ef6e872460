/*
 * Parameters: optional start and end numbers plus inventory and repurchase transaction types.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecParametroScaniaModel : PecParametroScaniaBaseModel
    {
        public int? ScaNumInicial { get; set; }
        public int? ScaNumFinal { get; set; }
        public string ScaTipoTransacaoInventario { get; set; }
        public string ScaTipoTransacaoRecompra { get; set; }
    }
}
