namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Identifies one payment of a negotiation, by TipoPagto and NumeroPagamento, for the
    /// returned-cheque check.
    /// </summary>
    public class VerificaAdiantamentocomChequeDevolvidoModel
    { 
        public char TipoPagto { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Negociacao { get; set; }
        public int NumeroPagamento { get; set; }
        public int Cliente { get; set; }
    }



}
