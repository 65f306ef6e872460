/*
 * Holds Empresa and Revenda plus an IdFraParam that may be null, unlike the int IdFraParam in
 * FraParametroBaseModel.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class CatalogoParametroModel
    {
        public int? IdFraParam { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
