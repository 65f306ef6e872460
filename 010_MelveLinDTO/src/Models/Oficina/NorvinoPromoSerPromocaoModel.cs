/*
 * A promotion record that extends the Id base with a promo-service id, nullable value and
 * percentage discounts as double, benefit and promotion strings, a nullable selected option, a map
 * version and a message.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class NorvinoPromoSerPromocaoModel : NorvinoPromoSerPromocaoBaseModel
    {
        public long IdNorvinoPromoServico { get; set; }
        public double? ValDesconto { get; set; }
        public double? PerDesconto { get; set; }
        public string Beneficio { get; set; }
        public string TipoBeneficio { get; set; }
        public string Promocao { get; set; }
        public int? OpcaoSelecionada { get; set; }
        public string MapVersion { get; set; }
        public string Mensagem { get; set; }
    }
}
