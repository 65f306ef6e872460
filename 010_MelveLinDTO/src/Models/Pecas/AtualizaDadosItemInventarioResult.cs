/*
 * Carries one inventory item's data: public code, description, internal number, public price, tax
 * code, unit, fiscal fields, transaction order and boutique quantities. Data annotations set the
 * validation limits. [Column] gives the database column name for properties whose name differs
 * from it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class AtualizaDadosItemInventarioResult
    {
        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }

        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }

        /// <summary>
        /// Range bounds are inclusive, so 9999999 passes while 10000000 and any negative value
        /// fail.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 dígitos")]
        public int ItemEstoque { get; set; }

        [Required]
        [Column("PRECO_PUBLICO_ATUAL")]
        public decimal PrecoPublicoAtual { get; set; }

        [Required]
        [Column("CODIGO_TRIBUTACAO_S")]
        public int CodigoTributacaoS { get; set; }

        [Required]
        [MaxLength(2)]
        [Column("UNIDADE_MEDIDA")]
        public string UnidadeMedida { get; set; }

        /// <summary>
        /// The nullable PIS, COFINS and fiscal-position fields let a missing value stay null
        /// instead of reading as zero.
        /// </summary>
        [Column("BASE_PIS")]
        public decimal? BasePis { get; set; }

        [Column("BASE_COFINS")]
        public decimal? BaseCofins { get; set; }

        [Column("POSICAO_FISCAL")]
        public long? PosicaoFiscal { get; set; }

        [Column("ORDEM_TRANSACAO")]
        [Required]
        public int OrdemTransacao { get; set; }

        [Column("QTD_BOUTIQUE")]
        [Required]
        public double QtdBoutique { get; set; }

        [Column("QTD_NEGOCIACAO_BOUTIQUE")]
        [Required]
        public double QtdNegociacaoBoutique { get; set; }
    }
}
