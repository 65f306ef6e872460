/*
 * Carries only TextoRodapeOs and has no DescricaoTipoRelatorio.
 */
namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrdemServicoInfAdicionalModel
    {
        public string TextoRodapeOs { get; set; }
    }
}
