/*
 * Model data: an optional public price and three ValPintura amounts for the revenda, with a
 * required model code, description and family.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RetornaDadosModelo
    {
        public decimal? PrecoPublicoRevenda { get; set; }
        public decimal? ValPinturaMRevenda { get; set; }

        public decimal? ValPinturaPRevenda { get; set; }

        public decimal? ValPinturaERevenda { get; set; }
        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }
        [Required]
        [MaxLength(100)]

        public string DesModelo { get; set; }
        /// <summary>
        /// Range(0, 999) is inclusive, so 999 passes and 1000 fails with the three-digit message,
        /// while Required never fails on this int.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Familia { get; set; }
    }

    
}
