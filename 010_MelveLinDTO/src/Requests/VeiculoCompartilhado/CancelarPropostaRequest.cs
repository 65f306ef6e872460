/*
 * All three types share Empresa, Revenda and Usuario through CancelarPropostaBase.
 * CancelarPropostaRequest adds contact, reason and two text fields, while
 * TransmiteNegociacaoVeiculoModel adds only a long Proposta.
 */
namespace MelveLin.DTO.Requests.VeiculoCompartilhado
{
    public class CancelarPropostaBase
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }

    public class CancelarPropostaRequest : CancelarPropostaBase
    {
        public long Contato { get; set; }
        public int Motivo { get; set; }
        public string MotivoVendaPerdidaRennotia { get; set; }
        public string Concessionaria { get; set; }
    }

    public class TransmiteNegociacaoVeiculoModel : CancelarPropostaBase
    {
        public long Proposta { get; set; }
    }
}
