/*
 * Holds a name of up to 40 characters and an optional entry number.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class SolicitacaoPendenteModel
    {
        [MaxLength(40)]
        public string Nome { get; set; }
        public int? NroLancamento { get; set; }
    }
}
