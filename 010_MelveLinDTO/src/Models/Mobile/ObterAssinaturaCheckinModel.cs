/*
 * Identifies the check-in whose signature is requested for a company and dealer; order number,
 * check-in number and contact may each be null.
 */
namespace MelveLin.DTO.Models.Mobile
{
    public class ObterAssinaturaCheckinModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? NroOs { get; set; }
        public long? NroCheckin { get; set; }
        public long? Contato { get; set; }
    }
}
