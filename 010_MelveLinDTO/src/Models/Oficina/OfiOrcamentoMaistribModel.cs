/*
 * Maistrib record model that maps each E-suffixed property to a named database column through the
 * Column attribute. It adds these fields to the key fields inherited from
 * OfiOrcamentoMaistribBaseModel.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrcamentoMaistribModel : OfiOrcamentoMaistribBaseModel
    {
        /// <summary>
        /// Every added field is nullable, so a record may leave any of these columns unset.
        /// </summary>
        [Column("EMPRESA_NOTA_FISCAL_E")]
        public int? EmpresaNotaFiscalE { get; set; }

        [Column("REVENDA_NOTA_FISCAL_E")]
        public int? RevendaNotaFiscalE { get; set; }

        [Column("NUMERO_NOTA_FISCAL_E")]
        public long? NumeroNotaFiscalE { get; set; }

        /// <summary>
        /// MaxLength caps the three string columns at 5, 3 and 50 characters, for validators that
        /// read DataAnnotations.
        /// </summary>
        [MaxLength(5)]
        [Column("SERIE_NOTA_FISCAL_E")]
        public string? SerieNotaFiscalE { get; set; }

        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_E")]
        public string? TipoTransacaoE { get; set; }

        [Column("CONTADOR_E")]
        public int? ContadorE { get; set; }

        [Column("ORDEM_ITEM_NF_E")]
        public int? OrdemItemNfE { get; set; }

        [MaxLength(50)]
        [Column("NFE_CHAVE_ACESSO_E")]
        public string? NfeChaveAcessoE { get; set; }

        [Column("CODTRIBUTACAO_ITEM_E")]
        public int? CodtributacaoItemE { get; set; }

        [Column("CODFISCAL_OPERACAO_E")]
        public int? CodfiscalOperacaoE { get; set; }
    }
}
