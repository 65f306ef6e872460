/*
 * Holds one ReservaPreOs row: a contact, a negotiated quantity, and an optional purchased quantity
 * and value.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class ReservaPreOsModel
    {
        public long Contato { get; set; }

        public double QtdNeg { get; set; }

        public double? QtComprada { get; set; }

        public double? Valor { get; set; }
    }
}
