namespace MelveLin.DTO.Models.Oficina.Gestao
{
    /// <summary>
    /// Total and TotalNOk are nullable ints, so an absent count stays null instead of 0.
    /// </summary>
    public class ResultadoSqlRetrabalho
    {
        public int? Total { get; set; }
        public int? TotalNOk { get; set; }
    }
}
