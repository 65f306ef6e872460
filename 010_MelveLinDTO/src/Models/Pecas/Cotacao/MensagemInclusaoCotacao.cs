/*
 * Pairs a quotation number with a message about its insertion.
 */
namespace MelveLin.DTO.Models.Pecas.Cotacao
{
    public class MensagemInclusaoCotacao
    {
        public int Cotacao { get; set; }
        public string Mensagem { get; set; }
    }
}
