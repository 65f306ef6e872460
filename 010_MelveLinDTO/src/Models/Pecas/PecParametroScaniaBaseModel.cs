/*
 * Key of a parameter row: company and Revenda.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecParametroScaniaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
