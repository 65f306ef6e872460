/*
 * Holds one record whose properties are tied by Column to the column names they map to; the
 * validation attributes act only when DataAnnotations validation is run on an instance.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class DadosPropostaVeiculo
    {
        [Column("NEGOCIACAO_FINAL")]
        public int? NegociacaoFinal { get; set; }

        /// <summary>
        /// MaxLength counts characters and lets null through, so an absent Veiculo is valid but a
        /// 21-character one fails.
        /// </summary>
        [Column("VEICULO")]
        [MaxLength(20, ErrorMessage = "Tamanho máximo permitido 20 caracteres.")]
        public string? Veiculo { get; set; }

        /// <summary>
        /// Required cannot fail on a non-nullable DateTime, char or int, since none of them is ever
        /// null.
        /// </summary>
        [Required]
        [Column("DTA_EMISSAO")]
        public DateTime DtaEmissao { get; set; }

        [Required]
        [Column("SITUACAO_CODIGO")]
        public char SituacaoCodigo { get; set; }

        /// <summary>
        /// A Required string, by contrast, fails when it is null, empty or only whitespace.
        /// </summary>
        [Required]
        [Column("SITUACAO")]
        public string Situacao { get; set; }

        [Column("DTA_APROVACAO_GERENTE")]
        public DateTime? DtaAprovacaoGerente { get; set; }

        [Column("DTA_APROVACAO_FINANCEIRO")]
        public DateTime? DtaAprovacaoFinanceiro { get; set; }

        /// <summary>
        /// Range starts at 1, so a Proposta left at its default 0 fails validation even though
        /// Required passes.
        /// </summary>
        [Column("PROPOSTA")]
        [Range(1, 9999999, ErrorMessage = "Valor permitido dentre 1 e 9999999.")]
        [Required]
        public int Proposta { get; set; }

        [Column("REVENDA")]
        [Range(1, 99, ErrorMessage = "Valor permitido dentre 1 e 99.")]
        [Required]
        public int Revenda { get; set; }

        [Column("MODELO")]
        [MaxLength(20, ErrorMessage = "Tamanho máximo permitido 20 caracteres.")]
        public string? Modelo { get; set; }

        [Column("CHASSI")]
        [MaxLength(17, ErrorMessage = "Tamanho máximo permitido 17 caracteres.")]
        public string? Chassi { get; set; }

        [Column("DES_MODELO")]
        [MaxLength(100, ErrorMessage = "Tamanho máximo permitido 100 caracteres.")]
        public string? DesModelo { get; set; }

        [Column("PEDIDO")]
        public int? Pedido { get; set; }
    }
}
