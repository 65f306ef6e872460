/*
 * Adds four non-nullable decimal revenda counterparts, defaulting to 0, to the full model's price
 * and paint fields.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiModeloFAAModel : VeiModeloCompletoModel
    {
        public decimal PrecoPublicoRevenda { get; set; }
        public decimal ValPinturaMRevenda { get; set; }
        public decimal ValPinturaPRevenda { get; set; }
        public decimal ValPinturaERevenda { get; set; }
    }
}
