/*
 * Copies field by field from two source objects into a new instance, keeping the lookup key and
 * the new values apart. The only constructor takes both sources, so neither can be left out when
 * building one.
 */
namespace MelveLin.DTO.Models.Faturamento.Devolucao
{
    /// <summary>
    /// The new values of a FatDevolucaoCompra row (inherited) with the key it is found by (OriginalId), so
    /// both :Id and :OriginalId bind from one object.
    /// </summary>
    public class FatDevolucaoCompraUpdateModel : FatDevolucaoCompraModel
    {
        /// <summary>
        /// Example: registroBase.Id 7 and registroOriginal.Id 5 give Id 7 and OriginalId 5, so the
        /// row found by 5 can receive the key 7.
        /// </summary>
        public int OriginalId { get; set; }

        /// <summary>
        /// A null argument throws NullReferenceException, so no half-filled instance is ever
        /// returned.
        /// </summary>
        public FatDevolucaoCompraUpdateModel(FatDevolucaoCompraModel registroBase, FatDevolucaoCompraBaseModel registroOriginal)
        {
            // registroOriginal is typed as the base model, so this reads the base-declared Id even
            // when a FatDevolucaoCompraModel is passed in.
            OriginalId = registroOriginal.Id;
            SomarIcmsImportacao = registroBase.SomarIcmsImportacao;
            TipoTransacaoTransf = registroBase.TipoTransacaoTransf;
            TipoTransacao = registroBase.TipoTransacao;
            RecalcularIcms = registroBase.RecalcularIcms;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            RecalcularIcmsRetido = registroBase.RecalcularIcmsRetido;
            Departamento = registroBase.Departamento;
            ImpostosForaEstado = registroBase.ImpostosForaEstado;
            CondicaoPagamentoTransf = registroBase.CondicaoPagamentoTransf;
            CondicaoPagamento = registroBase.CondicaoPagamento;
            NroDiasPagamentoTransf = registroBase.NroDiasPagamentoTransf;
            NroDiasPagamento = registroBase.NroDiasPagamento;
            SomarIpiTotalNF = registroBase.SomarIpiTotalNF;
            TipoTransacaoAdjPri = registroBase.TipoTransacaoAdjPri;
            TipoTransacaoAdjSeg = registroBase.TipoTransacaoAdjSeg;
            ConsiderarFrete = registroBase.ConsiderarFrete;
            // Both sides resolve to the Id redeclared in FatDevolucaoCompraModel, so the inherited
            // base Id of this instance stays 0.
            Id = registroBase.Id;
            Tipo = registroBase.Tipo;
            TipoTransacaoNf = registroBase.TipoTransacaoNf;
        }
    }
}
