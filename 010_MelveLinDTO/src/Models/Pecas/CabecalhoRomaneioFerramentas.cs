namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Holds header text for a Ferramenta romaneio. Data, Hora and Mecanico are strings, so they
    /// arrive already formatted.
    /// </summary>
    public class CabecalhoRomaneioFerramentas
    {
        public string Data { get; set; }
        public string Hora { get; set; }
        public string Mecanico { get; set; }
        public string NomeMecanico { get; set; }
        public string Secao { get; set; }
        public string TipoRomaneio { get; set; }
    }
}
