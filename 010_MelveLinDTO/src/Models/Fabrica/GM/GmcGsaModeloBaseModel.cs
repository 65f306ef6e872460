/*
 * Key of a GmcGsaModelo row: Empresa and the text CodigoGsa.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGsaModeloBaseModel
    {
        public int Empresa { get; set; }
        public string CodigoGsa { get; set; }
    }
}
