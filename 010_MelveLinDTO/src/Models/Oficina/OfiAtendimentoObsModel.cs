/*
 * Maps an observation row in which Empresa, Revenda and Contato form the key region with Required,
 * Range and Column attributes. Observacao and TermoPadraoId have only a Column name and no limits.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiAtendimentoObsModel
    {
        #region [CHAVE]
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Contato is a long capped at 9,999,999,999. That literal exceeds int, so Range's double
        /// overload does the comparison.
        /// </summary>
        [Required]
        [Range(0, 9_999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }
        #endregion

        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        /// <summary>
        /// Because this is int?, a row without a value maps to null rather than 0.
        /// </summary>
        [Column("TERMO_PADRAO_ID")]
        public int? TermoPadraoId { get; set; }
        
    }
}
