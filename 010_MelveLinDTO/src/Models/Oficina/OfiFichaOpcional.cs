/*
 * Describes a vehicle optional on top of OfiFichaSeguimentoBaseModel. Empresa and
 * IdentificadorOpcional accept 0 to 999999, while the manufacturer code and description are
 * optional strings capped at 6 and 40 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{    
    public class OfiFichaOpcional : OfiFichaSeguimentoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int IdentificadorOpcional { get; set; }

        [MaxLength(6)]
        public string? CodigoFabricante { get; set; }

        [MaxLength(40)]
        public string? Descricao { get; set; }
    }
}
