/*
 * Describes one row with two ints, an int code and two required strings, mapped to columns by
 * Column attributes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral.Cadastro
{
    public class manutencaoObservacaoPadraoModels
    {
        [Required]
        [Column("EMPRESA")]
        public int empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int revenda { get; set; }

        [Required]
        [Column("OBSERVACAO_PADRAO")]
        public int codObservacaoPadrao { get; set; }

        /// <summary>
        /// Both strings must be non-blank, but no length limit is checked here.
        /// </summary>
        [Required]
        [Column("ABREVIADA")]
        public string observacaoAbreviada { get; set; }

        [Required]
        [Column("OBSERVACAO")]
        public string observacao { get; set; }
    }
}
