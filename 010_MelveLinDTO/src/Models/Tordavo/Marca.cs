namespace MelveLin.DTO.Models.Tordavo
{
    /// <summary>
    /// Local brand (GER_MARCA) not yet linked to a catalogue brand.
    /// </summary>
    public class Marca
    {
        public string MarcaCod { get; set; }
        public string MarcaNome { get; set; }
    }
}
