/*
 * Builds the parameter object for a sortimento item update, taking the current key from one record
 * and the values to write from another, so the key columns themselves can be changed in the same
 * call.
 */
using MelveLin.DTO.Generics;

namespace MelveLin.DTO.Models.ixrano
{
    /// <summary>
    /// Update payload: the new values from registroBase, and the key the row is stored under
    /// (the Original* fields) from registroOriginal, so the key itself may change.
    /// </summary>
    public class ScaPecItemSortimentoUpdateModel : ScaPecItemSortimentoModel
    {
        /// <summary>
        /// The four Original* fields locate the row as stored now; the inherited Empresa,
        /// ItemEstoque and Revenda carry the new key values.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public string OriginalItemEstoque { get; set; }
        public string OriginalItemEstoqueNovoIxrano { get; set; }
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Only this constructor exists, so an instance always needs both records; passing null for
        /// either throws NullReferenceException at its first read.
        /// </summary>
        public ScaPecItemSortimentoUpdateModel(ScaPecItemSortimentoModel registroBase, ScaPecItemSortimentoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalItemEstoque = registroOriginal.ItemEstoque;
            // This value is read from the key record's ItemNovoScania property, not from a
            // property named like the target.
            OriginalItemEstoqueNovoIxrano = registroOriginal.ItemNovoScania;
            OriginalRevenda = registroOriginal.Revenda;
            // Each line copies one property; a property added to ScaPecItemSortimentoModel but not
            // listed here is not carried into the update.
            ItemEstoqueNovoIxrano = registroBase.ItemEstoqueNovoIxrano;
            ItemNovoScania = registroBase.ItemNovoScania;
            DesItemDenResumida = registroBase.DesItemDenResumida;
            DesItemDenCompleta = registroBase.DesItemDenCompleta;
            DesStatus = registroBase.DesStatus;
            CodAnalise = registroBase.CodAnalise;
            QtdEmbalagemScania = registroBase.QtdEmbalagemScania;
            ProcedenciaScania = registroBase.ProcedenciaScania;
            PesoScania = registroBase.PesoScania;
            ModeloAplicScania = registroBase.ModeloAplicScania;
            ObsUtilScania = registroBase.ObsUtilScania;
            ObsItemScania = registroBase.ObsItemScania;
            QtdSubstituicao = registroBase.QtdSubstituicao;
            ItemNovoObs = registroBase.ItemNovoObs;
            ObsItemSubst = registroBase.ObsItemSubst;
            CodComponenteScania = registroBase.CodComponenteScania;
            QtdKitScania = registroBase.QtdKitScania;
            CodItemMaster = registroBase.CodItemMaster;
            CodItemSlave = registroBase.CodItemSlave;
            QtdeItem = registroBase.QtdeItem;
            ClasseItemScania = registroBase.ClasseItemScania;
            AplicacaoItemScania = registroBase.AplicacaoItemScania;
            AplicacaoItemIxrano = registroBase.AplicacaoItemIxrano;
            ClasseItemIxrano = registroBase.ClasseItemIxrano;
            CodComponenteIxrano = registroBase.CodComponenteIxrano;
            Empresa = registroBase.Empresa;
            ItemEstoque = registroBase.ItemEstoque;
            ItemNovoIxrano = registroBase.ItemNovoIxrano;
            ModeloAplicIxrano = registroBase.ModeloAplicIxrano;
            ObsItemIxrano = registroBase.ObsItemIxrano;
            ObsUtilIxrano = registroBase.ObsUtilIxrano;
            PesoIxrano = registroBase.PesoIxrano;
            ProcedenciaIxrano = registroBase.ProcedenciaIxrano;
            QtdEmbalagemIxrano = registroBase.QtdEmbalagemIxrano;
            QtdItem = registroBase.QtdItem;
            QtdKitIxrano = registroBase.QtdKitIxrano;
            // Example: key Empresa 1, Revenda 2 with new values Empresa 1, Revenda 5 yields
            // OriginalRevenda 2 and Revenda 5.
            Revenda = registroBase.Revenda;
        }
    }
}
