/*
 * Empresa and Codigo pair that VeiTaxaCapaUpdateModel reads as a row's original key.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiTaxaCapaBaseModel
    {
        public int Empresa { get; set; }
        public int Codigo { get; set; }
    }
}
