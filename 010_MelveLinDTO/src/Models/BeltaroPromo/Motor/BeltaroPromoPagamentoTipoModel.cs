/*
 * Pairs a string Id with a string Tipo, and has no behaviour.
 */
namespace MelveLin.DTO.Models.BeltaroPromo.Motor
{
    public class BeltaroPromoPagamentoTipoModel
    {
        public string Id { get; set; }
        public string Tipo { get; set; }
    }
}
