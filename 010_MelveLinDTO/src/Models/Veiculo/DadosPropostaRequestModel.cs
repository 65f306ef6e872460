/*
 * Picks one negotiation of one proposal by company, Revenda, proposal and negotiation numbers;
 * each defaults to 0.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class DadosPropostaRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Negociacao { get; set; }
    }
}
