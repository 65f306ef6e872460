/*
 * Validated description of one service entry. The entry number and quantity are required, and the
 * optional model, labour code and short description are each limited by MaxLength.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ServicoNaoExecutado
    {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroLancamento { get; set; }

        [Required]
        public double Quantidade { get; set; }

        [MaxLength(7)]
        public string ModeloServico { get; set; }

        [MaxLength(15)]
        public string MaodeObra { get; set; }

        [MaxLength(35)]
        public string DesResumida { get; set; }
    }
}
