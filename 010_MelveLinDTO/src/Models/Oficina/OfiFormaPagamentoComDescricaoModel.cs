/*
 * Extends OfiFormaPagamentoModel with one extra text property, DescricaoCondicao.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFormaPagamentoComDescricaoModel : OfiFormaPagamentoModel
    {
        public string DescricaoCondicao { get; set; }
    }
}
