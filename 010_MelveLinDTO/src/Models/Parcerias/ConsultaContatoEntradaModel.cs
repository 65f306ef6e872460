/*
 * Input for a contact query, keyed by the integer codes Empresa, Revenda and Cliente, each marked
 * [Required].
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Parcerias
{
    public class ConsultaContatoEntradaModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Cliente { get; set; }
    }
}
