/*
 * Holds several seller shapes: a validated attendance record, selection requests that extend
 * BuscaSelRegistro with empresa and revenda, and plain result rows. Range checks are inclusive.
 * Required on non-nullable ints cannot reject a missing value, which simply stays 0 and passes
 * when 0 lies in range.
 */
using MelveLin.Utils.CNPComponentes;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatVendedorClienteAtendimetoModel
    {
        /// <summary>
        /// Accepts 0 through 9999999; 10000000 or any negative value fails.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int VENDEDOR { get; set; }
        [MaxLength(40)]
        public string? NOME { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int USUARIO { get; set; }
    }

    public class FatVendedorSelRegistro : BuscaSelRegistro
    {
        /// <summary>
        /// These lower-case names differ from the capitalised Empresa and Revenda used on
        /// FatVendedor.
        /// </summary>
        public int empresa { get; set; }
        public int revenda { get; set; }
    }

    public class FatVendedorSelRegistroComDepartamento : FatVendedorSelRegistro {
        public string? Departamento { get; set; }
    }

     public class FatVendedorModel
    {
        public int usuario { get; set; }
        public string? nome { get; set; }
        public string? disponibilidade { get; set; }
    }

    public class FatVendedor
    {
        [Required]
        [Range(0, 999999)]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99)]
        public int Revenda { get; set; }
        [Required]
        [Range(0, 9999999)]
        public int Vendedor { get; set; }
        [MaxLength(50)]
        public string? Nome { get; set; }
        /// <summary>
        /// Range without Required: an unset Usuario is 0, which falls inside the range and passes.
        /// </summary>
        [Range(0, 99999)]
        public int Usuario { get; set; }
    }

    public class ConsultorModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Vendedor { get; set; }

        public string? Nome { get; set; }
    }

    public class FatVendedorUsuarioModel
    {
        public int Usuario { get; set; }

        public string? Nome { get; set; }
    }
}
