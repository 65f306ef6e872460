/*
 * Required identification character with an optional category type.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas {
    public class RetornaIdentificacaoTipoCategoriaModel {
        [Required]
        public char Identificacao { get; set; }
        public char? TipoCategoria { get; set; }
    }
}
