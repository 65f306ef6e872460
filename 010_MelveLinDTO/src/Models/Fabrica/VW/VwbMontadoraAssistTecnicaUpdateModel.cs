/*
 * Flattens an update into one object: the constructor stores the old key in OriginalAssistTecnica
 * and takes the new key and description from registroBase.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMontadoraAssistTecnicaUpdateModel : VwbMontadoraAssistTecnicaModel
    {
        public int OriginalAssistTecnica { get; set; }

        public VwbMontadoraAssistTecnicaUpdateModel(VwbMontadoraAssistTecnicaModel registroBase, VwbMontadoraAssistTecnicaBaseModel registroOriginal)
        {
            // Both arguments are read directly, so passing null throws NullReferenceException.
            OriginalAssistTecnica = registroOriginal.AssistTecnica;

            AssistTecnica = registroBase.AssistTecnica;
            DesAssistTecnica = registroBase.DesAssistTecnica;
        }
    }
}
