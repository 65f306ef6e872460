/*
 * Empresa, Revenda and Contato always hold a number, 0 if unset. NroOs and DtaAplicacao can be
 * null.
 */
namespace MelveLin.DTO.Models.BeltaroPromo.Motor
{
    public class NorvinoPromoPecaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int? NroOs { get; set; }
        public DateTime? DtaAplicacao { get; set; }
    }
}
