namespace MelveLin.DTO.Models.DealerQualification
{
    /// <summary>
    /// Drill-down row of indicator 1.3: proposal and final negotiation.
    /// </summary>
    public class RetornoDetalhamentoComNegociacao
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Proposta { get; set; }
        public int Neg { get; set; }
        public string Nome { get; set; }
        public string Vendedor { get; set; }
    }
}
