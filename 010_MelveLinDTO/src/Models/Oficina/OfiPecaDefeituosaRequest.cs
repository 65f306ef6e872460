/*
 * Request form of a full defective part row. It adds quantity, prices, taxes, dates, status codes
 * and text to the key fields inherited from OfiPecaDefeituosaBaseRequest. The columns and limits
 * match OfiPecaDefeituosaModel field for field. OfiPecaDefeituosaUpdateRequestModel builds on this
 * type and copies each of these fields.
 */
using System.ComponentModel.DataAnnotations.Schema;
using ColumnAttribute = System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;
using System.ComponentModel.DataAnnotations;
using System;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Oficina
    {
    public class OfiPecaDefeituosaRequest : OfiPecaDefeituosaBaseRequest
        {

        /// <summary>
        /// Required on a double never fails; an absent Quantidade deserializes as 0.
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
        /// Situacao is a char, so Required cannot reject it; an unset value is '\0'.
        /// </summary>
        [Required]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        /// <summary>
        /// MaxLength(3) checks only non-null text, so a null Defeito passes and a four-character
        /// code fails.
        /// </summary>
        [MaxLength(3)]
        [Column("DEFEITO")]
        public string Defeito { get; set; }

        [MaxLength(3)]
        [Column("FORNECEDOR")]
        public string Fornecedor { get; set; }

        [MaxLength(3)]
        [Column("TIPO_GARANTIA")]
        public string TipoGarantia { get; set; }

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
        public string MensagemConjunto { get; set; }

        /// <summary>
        /// The ICMS amounts are decimal, so they keep exact decimal digits; the double fields above
        /// do not.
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
