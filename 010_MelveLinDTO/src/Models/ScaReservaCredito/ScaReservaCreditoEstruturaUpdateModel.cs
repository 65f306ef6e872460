/*
 * Pairs new ScaReservaCredito values with the key of the record they replace.
 */
namespace MelveLin.DTO.Models.ScaReservaCredito
{
    public class ScaReservaCreditoEstruturaUpdateModel
    {
        public ScaReservaCreditoModel NovosDadosRegistro { get; set; }
        public ScaReservaCreditoBaseModel IdentificadorRegistro { get; set; }
    }
}
