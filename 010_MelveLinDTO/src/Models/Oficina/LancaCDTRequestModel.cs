/*
 * Wraps a Lancamento with Empresa and Revenda, and both ranges start at 1, so a value of 0 fails
 * with the given message while 999999 and 99 pass.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Reflection.Emit;

namespace MelveLin.DTO.Models.Oficina
{
    public class LancaCDTRequestModel
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Identificador de empresa deve ter um máximo de 6 digitos e ser maior que 0.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "Identificador de revenda deve ter um máximo de 2 digitos e ser maior que 0.")]
        public int Revenda { get; set; }
        public LancamentoCDTModel Lancamento { get; set; }
    }




}
