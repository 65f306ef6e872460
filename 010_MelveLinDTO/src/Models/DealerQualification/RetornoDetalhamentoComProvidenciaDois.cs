namespace MelveLin.DTO.Models.DealerQualification
{
    /// <summary>
    /// Drill-down row of indicator 3.1: first providence of each contact.
    /// </summary>
    public class RetornoDetalhamentoComProvidenciaDois
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Prov { get; set; }
        public string Descricao { get; set; }
        public string Nome { get; set; }
        public string Vendedor { get; set; }
    }
}
