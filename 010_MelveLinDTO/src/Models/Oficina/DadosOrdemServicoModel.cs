/*
 * Holds the vehicle, client and contact fields of an order, limited by DataAnnotations rules that
 * a validator applies.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class DadosOrdemServicoModel
    {
        [MaxLength(7)]
        public string Placa { get; set; }

        [MaxLength(17)]
        public string Chassi { get; set; }

        /// <summary>
        /// Cliente must lie between 0 and 99999999, so 123456789 fails with the eight-digit
        /// message; an omitted value arrives as 0 and passes.
        /// </summary>
        [Required()]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }

        [Required()]
        [MaxLength(100)]
        public string DesModelo { get; set; }

        [MaxLength(40)]
        public string Condutor { get; set; }

        [Required()]
        [MaxLength(40)]
        public string DesCategoria { get; set; }

        [Required()]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
        public int? FormaContato { get; set; }
    }
}
