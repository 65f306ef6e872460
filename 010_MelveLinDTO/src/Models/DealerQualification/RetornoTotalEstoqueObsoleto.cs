namespace MelveLin.DTO.Models.DealerQualification
{
    /// <summary>
    /// Drill-down row of the obsolete stock (5.3).
    /// </summary>
    public class RetornoTotalEstoqueObsoleto
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public double Valor { get; set; }
    }
}
