/*
 * Approval item prepared for an update. It holds the five key fields twice: the Original fields
 * from the record being changed, and the plain fields with their new values.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerAprovacaoItemUpdateModel : GerAprovacaoItemModel
    {
        #region Original

        public int OriginalEmpresa { get; set; }
        
        public int OriginalRevenda { get; set; }
        
        public long OriginalAprovacao { get; set; }
        
        public char OriginalTipo { get; set; }
        
        public int OriginalOrdem { get; set; }
        
        #endregion Original

        /// <summary>
        /// Key fields are paired from registroOriginal and registroBase. Every other value comes
        /// only from registroBase, so registroOriginal needs to supply just the key.
        /// </summary>
        public GerAprovacaoItemUpdateModel(GerAprovacaoItemModel registroBase, GerAprovacaoItemBaseModel registroOriginal)
        {
            #region Original

            OriginalEmpresa = registroOriginal.Empresa;
        
            Empresa = registroBase.Empresa;
        
            OriginalRevenda = registroOriginal.Revenda;
        
            Revenda = registroBase.Revenda;
        
            OriginalAprovacao = registroOriginal.Aprovacao;
        
            Aprovacao = registroBase.Aprovacao;
        
            OriginalTipo = registroOriginal.Tipo;
        
            Tipo = registroBase.Tipo;
        
            OriginalOrdem = registroOriginal.Ordem;
        
            Ordem = registroBase.Ordem;
        
            #endregion Original

            // The non-key item data is copied here, so the instance carries the new values
            // together with the key.
            Contato = registroBase.Contato;
            NroSolicitacao = registroBase.NroSolicitacao;
            NroLancamento = registroBase.NroLancamento;
            NroOs = registroBase.NroOs;
            NroLancamentoOs = registroBase.NroLancamentoOs;
            CodItem = registroBase.CodItem;
            TipoServicoOs = registroBase.TipoServicoOs;
            PerDesconto = registroBase.PerDesconto;
            ValUnitario = registroBase.ValUnitario;
            Quantidade = registroBase.Quantidade;
        }
    }
}
