/*
 * Has only the two-argument constructor, so an instance always starts from both records. All
 * values are copied once at construction, so later edits to either input do not reach this object.
 */
namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    /// <summary>
    /// Update payload: the new values from registroBase, and the key the row is stored under
    /// (the Original* fields) from registroOriginal, so the key itself may change.
    /// </summary>
    public class HadSgItemUpdateModel : HadSgItemModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalLancamento { get; set; }
        public int OriginalNroOs { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalSequencia { get; set; }

        /// <summary>
        /// Both arguments are used without a check, so a null one throws NullReferenceException.
        /// HadSgItemModel derives from HadSgItemBaseModel, so the same record may be passed twice,
        /// which makes Original* equal to the new key. For example, an original Sequencia of 3 and
        /// a base Sequencia of 4 give OriginalSequencia 3 and Sequencia 4. Any property added to
        /// HadSgItemModel must be copied here as well, or the update carries that property's
        /// default.
        /// </summary>
        public HadSgItemUpdateModel(HadSgItemModel registroBase, HadSgItemBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalLancamento = registroOriginal.Lancamento;
            OriginalNroOs = registroOriginal.NroOs;
            OriginalRevenda = registroOriginal.Revenda;
            OriginalSequencia = registroOriginal.Sequencia;
            Empresa = registroBase.Empresa;
            Lancamento = registroBase.Lancamento;
            NroOs = registroBase.NroOs;
            Revenda = registroBase.Revenda;
            Sequencia = registroBase.Sequencia;
            Comentario8888 = registroBase.Comentario8888;
            ItemEstoque = registroBase.ItemEstoque;
            ItemSublet = registroBase.ItemSublet;
            LctoPs = registroBase.LctoPs;
            Quantidade = registroBase.Quantidade;
            Servico = registroBase.Servico;
            Servico8888 = registroBase.Servico8888;
            ValLancamento = registroBase.ValLancamento;
        }
    }
}
