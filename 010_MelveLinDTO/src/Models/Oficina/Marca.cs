/*
 * Holds one optional brand value in a lowercase property named marca.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class Marca
    {
        public string? marca { get; set; }
    }
}
