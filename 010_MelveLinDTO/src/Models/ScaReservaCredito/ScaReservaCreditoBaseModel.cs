/*
 * Empresa, Revenda and a long Contato, which identify a ScaReservaCredito record.
 */
namespace MelveLin.DTO.Models.ScaReservaCredito
{
    public class ScaReservaCreditoBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
    }
}
