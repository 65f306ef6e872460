/*
 * A full defective part row: the inherited key fields plus quantity, prices, taxes, dates, status
 * codes and text. Non-nullable fields always hold a value, and nullable ones stand for optional
 * columns. OfiPecaDefeituosaUpdateModel builds on this type and copies every field listed here.
 */
using System.ComponentModel.DataAnnotations.Schema;
using ColumnAttribute = System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;
using System.ComponentModel.DataAnnotations;
using System;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Oficina
    {
    public class OfiPecaDefeituosaModel : OfiPecaDefeituosaBaseModel
        {
        /// <summary>
        /// Required cannot reject a double, so a missing Quantidade arrives as 0 and passes.
        /// </summary>
        [Required]
        [Column("QUANTIDADE")]
        public double Quantidade { get; set; }

        [Required]
        [Column("PRC_UNITARIO")]
        public double PrcUnitario { get; set; }

        [Column("VAL_IPI")]
        public double? ValIpi { get; set; }

        /// <summary>
        /// Situacao is a non-nullable char, so it defaults to '\0' and Required still passes it.
        /// </summary>
        [Required]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        /// <summary>
        /// MaxLength applies only to non-null text; a null Defeito passes, and "ABCD" fails at four
        /// characters.
        /// </summary>
        [MaxLength(3)]
        [Column("DEFEITO")]
        public string? Defeito { get; set; }

        [MaxLength(3)]
        [Column("FORNECEDOR")]
        public string? Fornecedor { get; set; }

        [MaxLength(3)]
        [Column("TIPO_GARANTIA")]
        public string? TipoGarantia { get; set; }

        [Column("CODIGO_TRIBUTACAO")]
        public int? CodigoTributacao { get; set; }

        [Column("DTA_VENDA")]
        public DateTime? DtaVenda { get; set; }

        [Column("DTA_CERTIFICADO_GAR")]
        public DateTime? DtaCertificadoGar { get; set; }

        [Column("NRO_OS")]
        public int? NroOs { get; set; }

        [Column("SITUACAO_ENVIO")]
        public char? SituacaoEnvio { get; set; }

        [Column("CONTATO_NOTA_REC")]
        public long? ContatoNotaRec { get; set; }

        [Column("CONTATO_NOTA_REM")]
        public long? ContatoNotaRem { get; set; }

        [Column("CONJUNTO")]
        public char? Conjunto { get; set; }

        [MaxLength(200)]
        [Column("MENSAGEM_CONJUNTO")]
        public string? MensagemConjunto { get; set; }

        /// <summary>
        /// The retained ICMS amounts use decimal, while quantity, unit price and IPI above use
        /// double.
        /// </summary>
        [Column("VAL_BASE_ICMS_RETIDO")]
        public decimal? ValBaseIcmsRetido { get; set; }

        [Column("VAL_ICMS_RETIDO")]
        public decimal? ValIcmsRetido { get; set; }

        [Column("SOMA_ICMS_RETIDO")]
        public char? SomaIcmsRetido { get; set; }

        [MaxLength(90)]
        [Column("DESCRICAO")]
        public string? Descricao { get; set; }
        }
    }
