namespace MelveLin.DTO.Models.Oficina.Gestao
{
    /// <summary>
    /// Holds both percentage values as strings rather than numeric types.
    /// </summary>
    public class ResultadoIndiceTrabalho
    {
        public string PercentualPeriodoAtual { get; set; }
        public string PercentualPeriodoAnterior { get; set; }
    }
}
