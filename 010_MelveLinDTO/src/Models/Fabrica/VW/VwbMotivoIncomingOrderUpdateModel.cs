/*
 * The constructor keeps the old key in OriginalMotivo and copies Motivo and DesMotivo from
 * registroBase, so one object carries both keys.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMotivoIncomingOrderUpdateModel : VwbMotivoIncomingOrderModel
    {
        public int OriginalMotivo { get; set; }

        public VwbMotivoIncomingOrderUpdateModel(VwbMotivoIncomingOrderModel registroBase, VwbMotivoIncomingOrderBaseModel registroOriginal)
        {
            OriginalMotivo = registroOriginal.Motivo;

            Motivo = registroBase.Motivo;
            DesMotivo = registroBase.DesMotivo;
        }
    }
}
