/*
 * Carries one unavailability entry's shortage reason and corrective action, keyed by company,
 * dealership, contact, factory item and date; the attributes cap each field's digits or length,
 * and only the two text fields are optional.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class AtualizaMotivoAcaoOapModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        /// <summary>
        /// The lower bound 0 is an int but the upper bound is a long literal, so the double
        /// overload of Range is chosen and the check compares as double.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
        [Required]
        [MaxLength(22)]
        public string ItemFabrica { get; set; }
        [Required]
        public DateTime DtaIndisponibilidade { get; set; }
        [Required]
        public double Quantidade { get; set; }
        [MaxLength(1000)]
        public string MotivoFalta { get; set; }
        [MaxLength(1000)]
        public string AcaoCorretiva { get; set; }
    }
}
