namespace MelveLin.DTO.Models.DealerQualification
{
    /// <summary>
    /// Drill-down row of the stock value (5.1): item and its stock value at average cost.
    /// </summary>
    public class RetornoTotalEstoque
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public double Valor { get; set; }
    }
}
