/*
 * Pairs a Selecionados text with a Tipo text; neither has a default.
 */
namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class SelTipoTransacaoModel
    {
        public string Selecionados { set; get; }
        public string Tipo { set; get; }
    }
}
