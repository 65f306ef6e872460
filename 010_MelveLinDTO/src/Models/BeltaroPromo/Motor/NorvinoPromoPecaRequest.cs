namespace MelveLin.DTO.Models.BeltaroPromo.Motor
{
    public class NorvinoPromoPecaRequest
    {
        public int? NroOs { get; set; }
        public DateTime? DtaAplicacao { get; set; }
    }
}
