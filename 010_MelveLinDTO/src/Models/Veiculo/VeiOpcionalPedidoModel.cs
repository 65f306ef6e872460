/*
 * Describes an order optional: a public code up to 6 characters, a description up to 40, and
 * Opcional from 0 to 999999, all required; the empty constructor sets nothing.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiOpcionalPedidoModel
    {
        public VeiOpcionalPedidoModel()
        {
        }

        [Required]
        [MaxLength(6)]
        public string OpcionalPub { get; set; }
        [Required]
        [MaxLength(40)]
        public string DesOpcional { get; set; }
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Opcional { get; set; }
    }
}
