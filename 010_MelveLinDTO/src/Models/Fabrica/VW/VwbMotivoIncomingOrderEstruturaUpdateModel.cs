/*
 * Groups a VwbMotivoIncomingOrderModel of new values with the base model naming the record to
 * replace.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMotivoIncomingOrderEstruturaUpdateModel
    {
        public VwbMotivoIncomingOrderModel NovosDadosRegistro { get; set; }

        public VwbMotivoIncomingOrderBaseModel IdentificadorRegistro { get; set; }
    }
}
