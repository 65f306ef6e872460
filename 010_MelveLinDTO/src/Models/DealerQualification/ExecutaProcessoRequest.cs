namespace MelveLin.DTO.Models.DealerQualification
{
    /// <summary>
    /// Process run request for Empresa and Revenda over DataInicio to DataFim, with Seguro and
    /// Despachante as text.
    /// </summary>
    public class ExecutaProcessoRequest
    {
        public int Revenda { get; set; }
        public int Empresa { get; set; }
        public DateTime DataFim { get; set; }
        public DateTime DataInicio { get; set; }
        public string Seguro { get; set; }
        public string Despachante { get; set; }
    }
}
