/*
 * Holds a Modelo string together with Empresa and Codigo integers.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiTaxaModeloModel
    {
        public int Empresa { get; set; }
        public int Codigo { get; set; }
        public string Modelo { get; set; }
    }
}
