/*
 * Two startup flags returned to the purchase-order maintenance screen.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class InicializaTelaManutencaoOrdemCompraModel
    {
        public bool IntegracaoComLink { get; set; }
        public bool ParametrosDRARORO { get; set; }
    }
}
