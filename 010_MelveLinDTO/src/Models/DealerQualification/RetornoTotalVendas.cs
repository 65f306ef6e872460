namespace MelveLin.DTO.Models.DealerQualification
{
    /// <summary>
    /// Drill-down row of the sales at average cost (5.2); returns come negative.
    /// </summary>
    public class RetornoTotalVendas
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Nota { get; set; }
        public string Serie { get; set; }
        public string Transacao { get; set; }
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public double? Custo { get; set; }
    }
}
