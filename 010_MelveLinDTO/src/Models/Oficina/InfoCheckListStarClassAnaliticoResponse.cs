/*
 * Extends the per-seller summary with order number, client, model, years and a date, so each
 * instance also carries CodigoVendedor, NomeVendedor and the part and service values.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class InfoCheckListStarClassAnaliticoResponse: InfoCheckListStarClassResumoResponse
    {
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }

        [Required]
        public string Cliente { get; set; }

        [MaxLength(20)]
        public string Modelo { get; set; }
        public int? AnoModelo { get; set; }
        public int? AnoFabricacao { get; set; }
        public DateTime? Data { get; set; }
    }
}
