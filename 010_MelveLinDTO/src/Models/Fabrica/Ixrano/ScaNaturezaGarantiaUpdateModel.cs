/*
 * Combines an edited ScaNaturezaGarantiaModel with its loaded single-column key,
 * IdNaturezaGarantia, into one parameter object, so that id can change in the same update.
 */
using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class ScaNaturezaGarantiaUpdateModel : ScaNaturezaGarantiaModel
    {
        /// <summary>
        /// The id as loaded; when it changes from 8 to 9, this is 8 and IdNaturezaGarantia is 9.
        /// </summary>
        public int OriginalIdNaturezaGarantia { get; set; }

        /// <summary>
        /// Both arguments are dereferenced, so a null one throws NullReferenceException. Every
        /// model property must be copied below or it keeps its type default.
        /// </summary>
        public ScaNaturezaGarantiaUpdateModel(ScaNaturezaGarantiaModel registroBase, ScaNaturezaGarantiaBaseModel registroOriginal)
        {
            OriginalIdNaturezaGarantia = registroOriginal.IdNaturezaGarantia;
            IdNaturezaGarantia = registroBase.IdNaturezaGarantia;
            CodFabricante = registroBase.CodFabricante;
            StatusCadastro = registroBase.StatusCadastro;
            DtaInativacao = registroBase.DtaInativacao;
            CodCaracterizacao = registroBase.CodCaracterizacao;
            CodNaturezaGarantia = registroBase.CodNaturezaGarantia;
            DescNaturezaGarantia = registroBase.DescNaturezaGarantia;
            StatusNatureza = registroBase.StatusNatureza;
        }
    }
}
