/*
 * One client search result with validation limits: a range on the code, maximum lengths on the
 * name and delivery location, and required single-char credit and type codes.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP
{
    public class ResultPesquisaCliente
    {
        /// <summary>
        /// The range 0 to 99999999 keeps the code to eight digits; for example, 100000000 fails
        /// with the given message.
        /// </summary>
        [Required, Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }
        [Required, MaxLength(70)]
        public string Nome { get; set; }
        [MaxLength(50)]
        public string MunicipioEntrega { get; set; }
        [MaxLength(2)]
        public string UfEntrega { get; set; }
        [Required]
        public char SituacaoCredito { get; set; }
        public char? SituacaoIrregular { get; set; }
        [Required]
        public char BloqueioCredito { get; set; }
        public char? ClienteVip { get; set; }
        public int? GrupoCliente { get; set; }
        public char? TipoDependente { get; set; }
        [Required]
        public char TipoCliente { get; set; }
    }
}
