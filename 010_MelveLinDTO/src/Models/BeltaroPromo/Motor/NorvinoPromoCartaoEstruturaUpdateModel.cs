/*
 * Holds two parts of an update: NovosDadosRegistro with the full new values and
 * IdentificadorRegistro as a base model.
 */
namespace MelveLin.DTO.Models.BeltaroPromo.Motor
{
    public class NorvinoPromoCartaoEstruturaUpdateModel
    {
        public NorvinoPromoCartaoModel NovosDadosRegistro { get; set; }

        public NorvinoPromoCartaoBaseModel IdentificadorRegistro { get; set; }
    }
}
