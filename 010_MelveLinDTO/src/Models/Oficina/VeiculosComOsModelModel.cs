/*
 * Vehicle row with an order: plate, contact, chassis, model, order number and expected date;
 * Contato uses the double overload of Range for its 10-digit bound.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class VeiculosComOsModelModel
    {
        [MaxLength(7)]
        public string Placa { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }

        [MaxLength(17)]
        public string Chassi { get; set; }

        [MaxLength(20)]
        public string Modelo { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }
        /// <summary>
        /// Nullable and unvalidated, so rows without an expected date pass.
        /// </summary>
        public DateTime? DtaPrevista { get; set; }
    }
}
