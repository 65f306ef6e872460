/*
 * Holds two texts, TextoRodapeOs and DescricaoTipoRelatorio, with no fallback for either.
 */
namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrcamentoInfAdicionalModel
    {
        public string TextoRodapeOs { get; set; }

        public string DescricaoTipoRelatorio { get; set; }
    }
}
