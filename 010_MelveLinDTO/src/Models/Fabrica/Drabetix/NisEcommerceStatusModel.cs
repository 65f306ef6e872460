/*
 * Column-mapped, validated order status rows. NisEcommerceStatusBaseModel holds the key Empresa,
 * Revenda, OrderId and SequenciaStsEcom. NisEcommerceStatusModel adds the inclusion date, order
 * status, contacts, a responsible person's name, e-mail and CPF, a VIN, the payment type, a bank
 * order id, deposit and financing dates and values, the contract status and an extraction date.
 * Every added field is nullable or an unrequired string, so only the key must be present.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class NisEcommerceStatusBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// OrderId is a string of at most 20 characters, not a number.
        /// </summary>
        [Required]
        [MaxLength(20)]
        [Column("ORDER_ID")]
        public string OrderId { get; set; }

        /// <summary>
        /// Twelve-digit ceiling: 999999999999 passes and 1000000000000 fails.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("SEQUENCIA_STS_ECOM")]
        public long SequenciaStsEcom { get; set; }
    }

    public class NisEcommerceStatusModel : NisEcommerceStatusBaseModel
    {
        [Column("DTA_INCLUSAO")]
        public DateTime? DtaInclusao { get; set; }

        [Column("ORDER_STATUS")]
        public int? OrderStatus { get; set; }

        /// <summary>
        /// Contato and ContatoNovo are two separate long values; nothing in this class ties them
        /// together.
        /// </summary>
        [Column("CONTATO")]
        public long? Contato { get; set; }

        [Column("CONTATO_NOVO")]
        public long? ContatoNovo { get; set; }

        [Column("STATUS_ENVIO")]
        public char? StatusEnvio { get; set; }

        [MaxLength(1000)]
        [Column("MENSAGEM")]
        public string Mensagem { get; set; }

        [MaxLength(300)]
        [Column("DESC_REGISTRO")]
        public string DescRegistro { get; set; }

        [MaxLength(60)]
        [Column("NAME_RESP_DOCUSIGN")]
        public string NameRespDocusign { get; set; }

        [MaxLength(60)]
        [Column("EMAIL_RESP_DOCUSIGN")]
        public string EmailRespDocusign { get; set; }

        /// <summary>
        /// At most 14 characters; a longer value fails MaxLength validation.
        /// </summary>
        [MaxLength(14)]
        [Column("CPF_RESP_DOCUSIGN")]
        public string CpfRespDocusign { get; set; }

        [MaxLength(17)]
        [Column("VIN")]
        public string Vin { get; set; }

        [Column("PAYMENT_TYPE")]
        public int? PaymentType { get; set; }

        [MaxLength(50)]
        [Column("ORDER_ID_BANK")]
        public string OrderIdBank { get; set; }

        [Column("ENTRY_DEPOSIT_DUE_DATE")]
        public DateTime? EntryDepositDueDate { get; set; }

        [Column("ENTRY_DEPOSIT_PAYMENT_DATE")]
        public DateTime? EntryDepositPaymentDate { get; set; }

        /// <summary>
        /// EntryDepositValue and FinancingPaymentValue are double?, so null means no value and
        /// amounts are held as binary floating point.
        /// </summary>
        [Column("ENTRY_DEPOSIT_VALUE")]
        public double? EntryDepositValue { get; set; }

        [Column("FINANCING_PAYMENT_DATE")]
        public DateTime? FinancingPaymentDate { get; set; }

        [Column("FINANCING_PAYMENT_VALUE")]
        public double? FinancingPaymentValue { get; set; }

        [MaxLength(50)]
        [Column("STATUS_FINANCING_BANK_CONTRACT")]
        public string StatusFinancingBankContract { get; set; }

        [Column("EXTRACTION_DATE")]
        public DateTime? ExtractionDate { get; set; }
    }
}
