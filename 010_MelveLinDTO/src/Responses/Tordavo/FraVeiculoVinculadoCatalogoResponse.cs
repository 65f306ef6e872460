/*
 * Holds an integer counter plus an enum value. Both start at zero when unset, the enum at its
 * numeric value 0.
 */
using MelveLin.DTO.Models.Tordavo;

namespace MelveLin.DTO.Responses.Tordavo
{
    public class FraVeiculoVinculadoCatalogoResponse 
    {
        public int ConsultasRestantesMesTordavo { get; set; }
        public EnumSemaforoVeiculoTordavo SemaforoVeiculoTordavo { get; set; }

    }
}
