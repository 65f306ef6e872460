/*
 * A title row whose fields carry validation limits.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro
{
    public class TitulosAndamentoFabricaModel
    {
        [Required]
        [Range(0d, 999999999999d, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long Titulo { get; set; }
        [Required]
        [MaxLength(2)]
        public string Duplicata { get; set; }
        [Required]
        [MaxLength(2)]
        public string Tipo { get; set; }
        [Required]
        [MaxLength(2)]
        public string Status { get; set; }
        public int? Condicao { get; set; }
        [Required]
        public decimal ValTitulo { get; set; }
    }
}
