/*
 * Holds Empresa, Revenda and IdFraParam; FraParametroEstruturaUpdateModel uses this type to
 * identify the record to change.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class FraParametroBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int IdFraParam { get; set; }
    }
}
