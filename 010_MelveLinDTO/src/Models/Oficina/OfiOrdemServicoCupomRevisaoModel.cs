/*
 * Revision-coupon row with order keys, emission and revision-end dates, mileage, plate, chassis,
 * sale date and client; the required strings reject null or blank, while Required on the
 * value-type fields cannot fail.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoCupomRevisaoModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }

        /// <summary>
        /// An unset DtaEmissao stays DateTime.MinValue and still passes validation.
        /// </summary>
        [Required]
        public DateTime DtaEmissao { get; set; }
        public DateTime? DtaFimRevisao { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Kilometragem { get; set; }

        [MaxLength(7)]
        public string Placa { get; set; }

        /// <summary>
        /// Required with MaxLength(17): a blank chassis fails, and so does an 18-character one.
        /// </summary>
        [Required]
        [MaxLength(17)]
        public string Chassi { get; set; }
        public DateTime? DtaVenda { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }

        [Required]
        [MaxLength(70)]
        public string Nome { get; set; }
        /// <summary>
        /// Unbounded and optional, unlike the other strings here.
        /// </summary>
        public string NumeroProgressivo { get; set; }
    }
}
