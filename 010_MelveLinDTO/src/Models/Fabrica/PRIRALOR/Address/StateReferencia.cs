/*
 * Pairs a Uf value with its matching StateCode, as a lookup row.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Address
{
    public class StateReferencia
    {
        public string Uf { get; set; }
        public string StateCode { get; set; }
    }
}
