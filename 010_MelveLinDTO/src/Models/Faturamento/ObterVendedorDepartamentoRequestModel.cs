/*
 * Request carrying Empresa, Revenda and Usuario, each mapped to its column and marked [Required];
 * as ints, an unset value of 0 still passes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ObterVendedorDepartamentoRequestModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("USUARIO")]
        public int Usuario { get; set; }
    }
}
