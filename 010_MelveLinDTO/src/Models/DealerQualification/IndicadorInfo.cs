namespace MelveLin.DTO.Models.DealerQualification
{
    /// <summary>
    /// One row of the dealer qualification report: Id orders the rows, Codigo is the drill-down key ("-" or empty on header rows).
    /// </summary>
    public class IndicadorInfo
    {
        public double Id { get; set; }
        public string Grupo { get; set; }
        public string Descricao { get; set; }
        public string Valor { get; set; }
        public string Codigo { get; set; }
    }
}
