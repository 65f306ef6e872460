/*
 * Defines the columns identifying a vehicle negotiation, each required and range-checked, plus a
 * model of two nullable financing columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiNegociacaoBaseModel
    {
        /// <summary>
        /// Each Range upper bound is the largest number with the stated digit count. Here 999999
        /// passes, 1000000 fails with the six-digit message, and negatives fail too.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("PROPOSTA")]
        public int Proposta { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("NEGOCIACAO")]
        public int Negociacao { get; set; }

        /// <summary>
        /// In the message, {0} becomes the property name and {1} the limit, so an 18-character
        /// chassis yields "O campo Chassi não pode exceder 17 caracteres."; a null chassis fails
        /// [Required] instead.
        /// </summary>
        [Required(ErrorMessage = "O Chassi é obrigatório. ")]
        [StringLength(17, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("CHASSI")]
        public string Chassi { get; set; }

    }

    /// <summary>
    /// Both columns are nullable, so a NULL value stays null rather than becoming 0.
    /// </summary>
    public class FinanceiraQtdParcelasModel
    {
        [Column("FINANCEIRA")]
        public int? Financeira { get; set; }

        [Column("QTD_PARCELAS")]
        public int? QtdParcelas { get; set; }
    }
}
