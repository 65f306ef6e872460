/*
 * Three ranged keys and an optional string, each mapped to a named column.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPropostaIntegraAPI
    {
        /// <summary>
        /// Range begins at 1, so a default 0 fails even though Required passes.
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

        /// <summary>
        /// Unlike VeiPropostaModel, no length limit applies to this column here.
        /// </summary>
        [Column("ID_INTEGRACAO")]
        public string? IdIntegracao { get; set; }
    }
}
