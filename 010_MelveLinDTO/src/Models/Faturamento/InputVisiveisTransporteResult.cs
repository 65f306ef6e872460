/*
 * Carries two visibility flags, which default to false.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class InputVisiveisTransporteResult
    {
        public bool GrupoBoxTipoTransportaVisible { get; set; }
        public bool NrTransporteVisible { get; set; }
    }
}
