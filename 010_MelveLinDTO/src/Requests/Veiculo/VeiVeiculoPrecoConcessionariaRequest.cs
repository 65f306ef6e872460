/*
 * Requires Empresa (0–999999) and a Veiculo of at most 20 characters; PrecoConcessionaria has no
 * range, so zero or negative prices pass.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class VeiVeiculoPrecoConcessionariaRequest
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }
        [Required]
        public decimal PrecoConcessionaria { get; set; }
    }
}
