/*
 * Flattens new values and the original key into one object, so the stored key
 * (OriginalViaTransporte) can differ from the new one (ViaTransporte).
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatViaTransporteUpdateModel : FatViaTransporteModel
    {
        public int OriginalViaTransporte { get; set; }

        /// <summary>
        /// Both arguments are dereferenced, so a null argument throws NullReferenceException. For
        /// example, an original key of 3 and a new key of 5 give OriginalViaTransporte 3 and
        /// ViaTransporte 5. This class has no parameterless constructor.
        /// </summary>
        public FatViaTransporteUpdateModel(FatViaTransporteModel registroBase, FatViaTransporteBaseModel registroOriginal)
        {
            OriginalViaTransporte = registroOriginal.ViaTransporte;
            ViaTransporte = registroBase.ViaTransporte;
            DesViaTransporte = registroBase.DesViaTransporte;
            CodModalAnp = registroBase.CodModalAnp;
            TipoViaTransporteDi = registroBase.TipoViaTransporteDi;
        }
    }
}
