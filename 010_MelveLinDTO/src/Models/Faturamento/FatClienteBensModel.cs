/*
 * Adds an asset's description, type, and Valatual and Valonus values, both kept as strings.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteBensModel : FatClienteBensBaseModel
    {
        public string Descricao { get; set; }
        public string Tipo { get; set; }
        public string Valatual { get; set; }
        public string Valonus { get; set; }
    }
}
