/*
 * Location-change record models: the base model carries the four key fields, and the full model
 * adds the Locacao code plus optional transmission fields, all tied to column names and checked
 * with data annotations.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbAlteracaoLocacaoBaseModel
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
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        [Required]
        [Column("DTA_GERACAO")]
        public DateTime DtaGeracao { get; set; }
    }

    public class VwbAlteracaoLocacaoModel : VwbAlteracaoLocacaoBaseModel
    {
        /// <summary>
        /// Locacao is required and holds at most 7 characters, so "ABC1234" passes and an
        /// eight-character value fails; MaxLength alone lets null through, which Required then
        /// rejects.
        /// </summary>
        [Required]
        [MaxLength(7)]
        [Column("LOCACAO")]
        public string Locacao { get; set; }

        [Column("CODIGO_PECA")]
        public char? CodigoPeca { get; set; }

        [Column("DTA_TRANSMISSAO")]
        public DateTime? DtaTransmissao { get; set; }

        [Column("NUM_TRANSMISSAO")]
        public int? NumTransmissao { get; set; }

        [Column("INCLUIDO")]
        public char? Incluido { get; set; }
    }
}
