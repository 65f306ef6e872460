/*
 * Holds one receipt row. Company, revenda, receipt number and client are required ints with
 * digit-count ranges. The rest are optional columns for user, title, date, per-form amounts, notes
 * and payer, checked only when DataAnnotations validation runs.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro.Compartilhado
{
    public class FinReciboModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("RECIBO")]
        public int Recibo { get; set; }

        /// <summary>
        /// Widest range in this record, 0 to 99999999 inclusive: an 8-digit client passes and
        /// 100000000 fails.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("CLIENTE")]
        public int Cliente { get; set; }


        [Column("USUARIO")]
        public int? Usuario { get; set; }


        [Column("TITULO")]
        public long? Titulo { get; set; }

        [MaxLength(2)]
        [Column("DUPLICATA")]
        public string Duplicata { get; set; }

        [MaxLength(2)]
        [Column("TIPO")]
        public string Tipo { get; set; }

        /// <summary>
        /// Required never fails on a non-nullable DateTime; an unset date holds DateTime.MinValue
        /// and still validates, so callers must assign it.
        /// </summary>
        [Required]
        [Column("DTA_RECIBO")]
        public DateTime DtaRecibo { get; set; }


        /// <summary>
        /// Money fields here are decimal?, so cents stay exact, and a null amount stays distinct
        /// from 0.
        /// </summary>
        [Column("VAL_DINHEIRO")]
        public decimal? ValDinheiro { get; set; }


        [Column("VAL_CHEQUE")]
        public decimal? ValCheque { get; set; }

        [MaxLength(250)]
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }


        [Column("CLIENTE_RECIBO")]
        public int? ClienteRecibo { get; set; }


        [Column("NRO_PAGAMENTO")]
        public int? NroPagamento { get; set; }


        /// <summary>
        /// Single-character column with no value restriction, while RecebedorLivre below holds up
        /// to 30 characters of free text.
        /// </summary>
        [Column("RECEBEDOR")]
        public char? Recebedor { get; set; }

        [MaxLength(30)]
        [Column("RECEBEDOR_LIVRE")]
        public string RecebedorLivre { get; set; }


        [Column("VAL_CARTAO")]
        public decimal? ValCartao { get; set; }
    }
}
