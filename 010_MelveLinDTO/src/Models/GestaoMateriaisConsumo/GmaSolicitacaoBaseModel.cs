/*
 * Carries NroSolicitacao, mapped to column NRO_SOLICITACAO; validation marks it required and
 * accepts only 0 through 999999, at most six digits.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    public class GmaSolicitacaoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("NRO_SOLICITACAO")]
        public int NroSolicitacao { get; set; }
    }
}
