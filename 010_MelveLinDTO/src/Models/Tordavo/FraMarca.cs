namespace MelveLin.DTO.Models.Tordavo
{
    /// <summary>
    /// Brand of the parts catalogue, as the catalogue's API returns it.
    /// </summary>
    public class FraMarca
    {
        public string MarcaId { get; set; }
        public string MarcaNome { get; set; }
    }
}
