namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Holds an optional int Demanda that is null when no value is present.
    /// </summary>
    public class ConsultaDemandaModel
    {
        public int? Demanda { get; set; }
    }
}
