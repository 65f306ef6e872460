/*
 * Carries only an Empresa number, checked to 0 through 999999 like GerEmpresaBaseModel.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerEmpresaRevendaModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
    }
}
