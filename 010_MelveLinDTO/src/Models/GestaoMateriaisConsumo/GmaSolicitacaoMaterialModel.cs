/*
 * Describes a GmaSolicitacaoMaterial record as column-mapped, mostly nullable fields on top of the
 * inherited NroSolicitacao, Material and Lancamento keys. GmaSolicitacaoMaterialUpdateModel merges
 * two records: every value, new keys included, comes from one, while the Original* key values come
 * from the other. GmaSolicitacaoMaterialEstruturaUpdateModel carries the same pair as two
 * properties, matching that constructor's two arguments.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    public class GmaSolicitacaoMaterialModel : GmaSolicitacaoMaterialBaseModel
    {
        [MaxLength(500)]
        [Column("DESCRICAO_ADICIONAL")]
        public string DescricaoAdicional { get; set; }

        [Column("TIPO_SOLICITACAO")]
        public int? TipoSolicitacao { get; set; }

        [Column("SITUACAO")]
        public int? Situacao { get; set; }

        /// <summary>
        /// Quantities use different types: QtdSolicitada is decimal while QtdFinal is double, so
        /// comparing or subtracting them needs an explicit cast in C#.
        /// </summary>
        [Column("QTD_SOLICITADA")]
        public decimal? QtdSolicitada { get; set; }

        [Column("VALOR_UNITARIO")]
        public double? ValorUnitario { get; set; }

        [Column("FORNECEDOR")]
        public int? Fornecedor { get; set; }

        [Column("OBRIGATORIEDADE")]
        public char? Obrigatoriedade { get; set; }

        [Column("COTACAO")]
        public int? Cotacao { get; set; }

        [Column("COTACAO_LANCAMENTO")]
        public int? CotacaoLancamento { get; set; }

        [Column("CONTRATO")]
        public char? Contrato { get; set; }

        [Column("APROVADOR")]
        public int? Aprovador { get; set; }

        [Column("DTA_APROVACAO")]
        public DateTime? DtaAprovacao { get; set; }

        [MaxLength(4000)]
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        [Column("CONVENIO")]
        public int? Convenio { get; set; }

        /// <summary>
        /// Validation rejects more than 4 characters, so a 5-character value fails while a
        /// 4-character one passes.
        /// </summary>
        [MaxLength(4)]
        [Column("APRESENTACAO")]
        public string Apresentacao { get; set; }

        [Column("USUARIO_CANCELAMENTO")]
        public int? UsuarioCancelamento { get; set; }

        [Column("DTA_CANCELAMENTO")]
        public DateTime? DtaCancelamento { get; set; }

        [Column("APROVADOR_AVALIACAO")]
        public int? AprovadorAvaliacao { get; set; }

        [Column("DTA_APROVACAO_AVALIACAO")]
        public DateTime? DtaAprovacaoAvaliacao { get; set; }

        [Column("QTD_FINAL")]
        public double? QtdFinal { get; set; }
    }

    /// <summary>
    /// Holds the new values plus the Original* key values; its only constructor takes two records,
    /// so it cannot be created without both.
    /// </summary>
    public class GmaSolicitacaoMaterialUpdateModel : GmaSolicitacaoMaterialModel
    {
        public int OriginalNroSolicitacao { get; set; }

        public int OriginalMaterial { get; set; }

        public int OriginalLancamento { get; set; }

        /// <summary>
        /// Neither argument is checked, so passing null for either throws NullReferenceException at
        /// the first property read.
        /// </summary>
        public GmaSolicitacaoMaterialUpdateModel(GmaSolicitacaoMaterialModel registroBase, GmaSolicitacaoMaterialBaseModel registroOriginal)
        {
            // Each key is split in two: with registroOriginal.Material 10 and
            // registroBase.Material 12, OriginalMaterial becomes 10 and Material becomes 12, so a
            // key change stays visible.
            OriginalNroSolicitacao = registroOriginal.NroSolicitacao;
            this.NroSolicitacao = registroBase.NroSolicitacao;
            OriginalMaterial = registroOriginal.Material;
            this.Material = registroBase.Material;
            OriginalLancamento = registroOriginal.Lancamento;
            this.Lancamento = registroBase.Lancamento;
            // All non-key fields come from registroBase alone; a property added to
            // GmaSolicitacaoMaterialModel keeps its default here unless a copy line is also added
            // to this list.
            this.DescricaoAdicional = registroBase.DescricaoAdicional;
            this.TipoSolicitacao = registroBase.TipoSolicitacao;
            this.Situacao = registroBase.Situacao;
            this.QtdSolicitada = registroBase.QtdSolicitada;
            this.ValorUnitario = registroBase.ValorUnitario;
            this.Fornecedor = registroBase.Fornecedor;
            this.Obrigatoriedade = registroBase.Obrigatoriedade;
            this.Cotacao = registroBase.Cotacao;
            this.CotacaoLancamento = registroBase.CotacaoLancamento;
            this.Contrato = registroBase.Contrato;
            this.Aprovador = registroBase.Aprovador;
            this.DtaAprovacao = registroBase.DtaAprovacao;
            this.Observacao = registroBase.Observacao;
            this.Convenio = registroBase.Convenio;
            this.Apresentacao = registroBase.Apresentacao;
            this.UsuarioCancelamento = registroBase.UsuarioCancelamento;
            this.DtaCancelamento = registroBase.DtaCancelamento;
            this.AprovadorAvaliacao = registroBase.AprovadorAvaliacao;
            this.DtaAprovacaoAvaliacao = registroBase.DtaAprovacaoAvaliacao;
            this.QtdFinal = registroBase.QtdFinal;
        }
    }

    /// <summary>
    /// Pairs the new record with the identifying record in one object.
    /// </summary>
    public class GmaSolicitacaoMaterialEstruturaUpdateModel
    {
        public GmaSolicitacaoMaterialModel NovosDadosRegistro { get; set; }

        public GmaSolicitacaoMaterialBaseModel IdentificadorRegistro { get; set; }
    }

}
