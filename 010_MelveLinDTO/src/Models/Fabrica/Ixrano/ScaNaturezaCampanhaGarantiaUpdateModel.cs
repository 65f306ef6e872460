/*
 * Flattens an edited ScaNaturezaCampanhaGarantiaModel and its loaded three-part key into one
 * parameter object, so any key column can change in the same update.
 */
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class ScaNaturezaCampanhaGarantiaUpdateModel : ScaNaturezaCampanhaGarantiaModel
    {
        /// <summary>
        /// Together, these three are the key as loaded; changing Natureza from 4 to 7 leaves
        /// OriginalNatureza at 4 and Natureza at 7.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalNatureza { get; set; }

        /// <summary>
        /// Both arguments are dereferenced, so a null one throws NullReferenceException. Properties
        /// left out of the copy below keep their type defaults.
        /// </summary>
        public ScaNaturezaCampanhaGarantiaUpdateModel(ScaNaturezaCampanhaGarantiaModel registroBase, ScaNaturezaCampanhaGarantiaBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            OriginalNatureza = registroOriginal.Natureza;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Natureza = registroBase.Natureza;
            Descricao = registroBase.Descricao;
            Tipo = registroBase.Tipo;
            Ativo = registroBase.Ativo;
            Autorizacao = registroBase.Autorizacao;
        }
    }
}
