namespace MelveLin.DTO.Models
{
    /// <summary>
    /// The store's brand code (GER_REVENDA.MARCA).
    /// </summary>
    public class QMarca
    {
        public string Marca { get; set; }
    }
}
