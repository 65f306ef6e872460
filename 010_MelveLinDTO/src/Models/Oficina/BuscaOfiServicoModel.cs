/*
 * Validated input for finding one service by Empresa, Revenda, labour code, service model, service
 * type and mechanic, with optional service number, chassis and pricing policy. The Range limits
 * reject negatives and values above the digit count, so an Empresa of 1000000 fails.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class BuscaOfiServicoModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [MaxLength(15)]
        public string MaoDeObra { get; set; }

        [Required]
        [MaxLength(7)]
        public string ModeloServico { get; set; }

        /// <summary>
        /// A null Servico passes, because Range only checks values that are present.
        /// </summary>
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int? Servico { get; set; }

        [MaxLength(17)]
        public string Chassi { get; set; }

        [Required]
        [MaxLength(6)]
        public string TipoServico { get; set; }

        [Required]
        public int Mecanico { get; set; }
        public int? PoliticaPreco { get; set; }
    }
}
