/*
 * Adds two unvalidated text fields, DescricaoCondicao and TipoPagamento, to the payment-form model
 * it inherits.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFormaPagamentoOsComDescricaoModel : OfiFormaPagamentoOsModel
    {
        public string DescricaoCondicao {  get; set; }
        public string TipoPagamento {  get; set; }
    }
}
