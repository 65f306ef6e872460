/*
 * Builds a Maistrib update model from two sources. The six key fields are copied twice: the
 * current values come from the new record and the Original-prefixed copies come from the
 * identifying record. All E-suffixed data fields come only from the new record. Keeping both sets
 * of keys lets one object carry the record's old identity and its new identity together.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrcamentoMaistribUpdateModel : OfiOrcamentoMaistribModel
    {
        /// <summary>
        /// Both arguments are dereferenced without a null check, so both must be non-null. For
        /// example, if registroOriginal.NroOrcamento is 10 and registroBase.NroOrcamento is 12,
        /// OriginalNroOrcamento becomes 10 and NroOrcamento becomes 12.
        /// </summary>
        public OfiOrcamentoMaistribUpdateModel(OfiOrcamentoMaistribModel registroBase, OfiOrcamentoMaistribBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
			this.Revenda = registroBase.Revenda;
			this.OriginalContato = registroOriginal.Contato;
			this.Contato = registroBase.Contato;
			this.OriginalNroOrcamento = registroOriginal.NroOrcamento;
			this.NroOrcamento = registroBase.NroOrcamento;
			this.OriginalNroLancamento = registroOriginal.NroLancamento;
			this.NroLancamento = registroBase.NroLancamento;
			this.OriginalNroSolicitacao = registroOriginal.NroSolicitacao;
			this.NroSolicitacao = registroBase.NroSolicitacao;

            // Only registroBase supplies these values; nothing from registroOriginal reaches the
            // data columns.
            this.EmpresaNotaFiscalE = registroBase.EmpresaNotaFiscalE;
            this.RevendaNotaFiscalE = registroBase.RevendaNotaFiscalE;
            this.NumeroNotaFiscalE = registroBase.NumeroNotaFiscalE;
            this.SerieNotaFiscalE = registroBase.SerieNotaFiscalE;
            this.TipoTransacaoE = registroBase.TipoTransacaoE;
            this.ContadorE = registroBase.ContadorE;
            this.OrdemItemNfE = registroBase.OrdemItemNfE;
            this.NfeChaveAcessoE = registroBase.NfeChaveAcessoE;
            this.CodtributacaoItemE = registroBase.CodtributacaoItemE;
            this.CodfiscalOperacaoE = registroBase.CodfiscalOperacaoE;
        }

        /// <summary>
        /// These hold the key values taken from registroOriginal.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalContato { get; set; }
        /// <summary>
        /// Declared as long although NroOrcamento's type comes from the base class; the assignment
        /// compiles only if that type converts implicitly to long.
        /// </summary>
        public long OriginalNroOrcamento { get; set; }
        public int OriginalNroLancamento { get; set; }
        public int OriginalNroSolicitacao { get; set; }
    }
}
