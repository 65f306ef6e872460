/*
 * Identifies company, dealer, proposal, negotiation and contact, plus a model string, for a
 * Credere validation.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class RequestValidacaoCredere
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Negociacao { get; set; }
        public int Contato { get; set; }
        public string Modelo { get; set; }
    }
}
