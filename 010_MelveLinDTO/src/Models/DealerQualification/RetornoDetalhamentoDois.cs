namespace MelveLin.DTO.Models.DealerQualification
{
    /// <summary>
    /// Drill-down row of the sales indicators 1.2 and 2.2: proposal, vehicle, customer and seller.
    /// </summary>
    public class RetornoDetalhamentoDois
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Proposta { get; set; }
        public string Veiculo { get; set; }
        public string Nome { get; set; }
        public string Vendedor { get; set; }
    }
}
