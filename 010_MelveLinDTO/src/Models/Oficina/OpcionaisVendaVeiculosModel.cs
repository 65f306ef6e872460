/*
 * Validates a chassis and company pair with custom messages. The chassis is required and limited
 * to 17 characters, and Empresa must lie in 0 to 999999, so a 7-digit company fails. The {0}, {1}
 * and {2} placeholders are filled with the field name and limits.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OpcionaisVendaVeiculosModel
    {
        [Required(ErrorMessage = "O Chassi é obrigatório. ")]
        [StringLength(17, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("CHASSI")]
        public string Chassi { get; set; }

        [Required(ErrorMessage = "A Empresa é obrigatória. ")]
        [Range(0, 999999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

    }
}
