/*
 * Describes one log entry, the element type of AtualizaLogResponse's list. It holds identifying
 * numbers, a required user number and timestamp, two required descriptions capped at 650 and 100
 * characters, and optional texts of up to 70 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class GerLogLancamentoAux
    {
        /// <summary>
        /// The explicit double casts select the double constructor of RangeAttribute, because the
        /// bounds exceed int. Both 999999999999 and 9999999999 are exact as doubles.
        /// </summary>
        [Required]
        [Range(0, (double)999999999999, ErrorMessage = ("Campo pode ter no máximo de 12 digitos"))]
        public long Sequencia { get; set; }
        [Required]
        [Range(0, 999999, ErrorMessage = ("Campo pode ter no máximo de 6 digitos"))]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = ("Campo pode ter no máximo de 2 digitos"))]
        public int Revenda { get; set; }
        [Required]
        [Range(0, (double)9999999999, ErrorMessage = ("Campo pode ter no máximo de 10 digitos"))]
        public long Contato { get; set; }
        public int? NroOs { get; set; }
        [Required]
        [Range(0, 99999, ErrorMessage = ("Campo pode ter no máximo de 5 digitos"))]
        public int Usuario { get; set; }
        [Required]
        public DateTime DtaAlteracao { get; set; }
        [Required]
        [MaxLength(650)]
        public string DesAlteracao { get; set; }
        [Required]
        [MaxLength(100)]
        public string DesResumida { get; set; }
        /// <summary>
        /// ValAnterior, ValAtual and Nome have MaxLength but no [Required], so null passes
        /// validation.
        /// </summary>
        [MaxLength(70)]
        public string ValAnterior { get; set; }
        [MaxLength(70)]
        public string ValAtual { get; set; }
        [MaxLength(40)]
        public string Nome { get; set; }
    }
}
