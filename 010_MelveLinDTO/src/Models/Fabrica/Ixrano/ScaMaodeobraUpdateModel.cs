/*
 * Flattens an edited ScaMaodeobraModel and the key it was loaded under into one parameter object,
 * so Empresa or Maodeobra can change in the same update.
 */
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class ScaMaodeobraUpdateModel : ScaMaodeobraModel
    {
        /// <summary>
        /// These two are the key as loaded; renaming Maodeobra from A10 to A11 leaves A10 here and
        /// A11 in Maodeobra.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public string OriginalMaodeobra { get; set; }

        /// <summary>
        /// Both arguments are dereferenced, so a null one throws NullReferenceException. A
        /// ScaMaodeobraModel property not copied below keeps its type default instead of the edited
        /// value.
        /// </summary>
        public ScaMaodeobraUpdateModel(ScaMaodeobraModel registroBase, ScaMaodeobraBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalMaodeobra = registroOriginal.Maodeobra;
            Empresa = registroBase.Empresa;
            Maodeobra = registroBase.Maodeobra;
            ScaDesGrupoProd = registroBase.ScaDesGrupoProd;
            ScaDesWorkobject = registroBase.ScaDesWorkobject;
            ScaDesWorktype = registroBase.ScaDesWorktype;
            ScaDesAtivAdotada = registroBase.ScaDesAtivAdotada;
            ScaDesVariant = registroBase.ScaDesVariant;
            ScaInvoice = registroBase.ScaInvoice;
            ScaCodSkill = registroBase.ScaCodSkill;
            ScaDesProd = registroBase.ScaDesProd;
            ScaDesSerie = registroBase.ScaDesSerie;
        }
    }
}
