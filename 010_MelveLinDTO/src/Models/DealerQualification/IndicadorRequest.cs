namespace MelveLin.DTO.Models.DealerQualification
{
    /// <summary>
    /// Indicator request for Empresa and Revenda: NovoUsado text, contact date range and a
    /// FormaAteVeiculo code.
    /// </summary>
    public class IndicadorRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NovoUsado { get; set; }
        public DateTime DtaContatoIni { get; set; }
        public DateTime DtaContatoFim { get; set; }
        public int FormaAteVeiculo { get; set; }
    }
}
