/*
 * Describes one row keyed by empresa, revenda and UF, with Column names for mapping and length
 * rules on both strings.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral.Cadastro
{
    public class ManInscricaoEstadualSubsTributariaEstadoModels
    {
        [Required]
        [Column("EMPRESA")]
        public int empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int revenda { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only text, then StringLength allows one or
        /// two characters, so "A" and "AB" pass while "ABC" fails.
        /// </summary>
        [Required]
        [StringLength(2, MinimumLength = 1)]
        [Column("UF")]
        public string UF { get; set; }

        /// <summary>
        /// An empty string passes because of MinimumLength 0, and null passes because StringLength
        /// skips null.
        /// </summary>
        [StringLength(20, MinimumLength = 0)]
        [Column("INSCRICAO_ESTADUAL_ST ")]
        public string inscricaoEstadualST { get; set; }
    }
}
