/*
 * Carries the keys of a record plus a one-character state, all validated by DataAnnotations.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPropostaSituacao
    {
        /// <summary>
        /// Every Range here starts at 1, so a key left at 0 fails even though Required passes;
        /// Revenda accepts only 1 to 99.
        /// </summary>
        [Column("EMPRESA")]
        [Range(1, 999999, ErrorMessage = "Valor permitido dentre 1 e 999999.")]
        [Required]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        [Range(1, 99, ErrorMessage = "Valor permitido dentre 1 e 99.")]
        [Required]
        public int Revenda { get; set; }

        [Column("PROPOSTA")]
        [Range(1, 9999999, ErrorMessage = "Valor permitido dentre 1 e 9999999.")]
        [Required]
        public int Proposta { get; set; }

        [Column("SITUACAO")]
        [Required]
        [RegularExpression("[0125789I*]", ErrorMessage = "Apenas os caracteres 0 -> Proposta Aberta " +
                                                                                  " 1 -> Proposta Pendente de Aprovação " +
                                                                                  " 2 -> Proposta Aprovada(Gerencial) " +
                                                                                  " 5 -> Proposta Aprovada(Financeiro) " +
                                                                                  " 7 -> Nota Fiscal Emitida " +
                                                                                  " 8 -> Rejeitada " +
                                                                                  " 9 -> Encerrada " +
                                                                                  "I -> Interna são permitidos.")]
        public char Situacao { get; set; }
    }
}
