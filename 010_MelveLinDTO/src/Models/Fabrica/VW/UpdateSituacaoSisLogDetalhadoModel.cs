/*
 * Required on non-nullable ints always passes, because an int is never null, so a Sequencia of 0
 * is accepted.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class UpdateSituacaoSisLogDetalhadoModel
    {
        [Required]
        public int Sequencia { get; set; }
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
    }
}
