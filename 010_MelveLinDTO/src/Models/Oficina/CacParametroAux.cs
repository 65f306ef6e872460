/*
 * Holds three parallel groups of nullable criteria, suffixed C1, C2 and C3, each with the same
 * seven fields and the same length limits. Every field is optional. The explicit null initializers
 * only restate the default, so an unset number or character stays null rather than becoming zero
 * or a blank character.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class CacParametroAux
    {
        /// <summary>
        /// The only field outside the three suffixed groups.
        /// </summary>
        public char? ClassificaClienteEspecial { get; set; } = null;
        public int? NroVeiculoC1 { get; set; } = null;
        public int? PeriodoAquisicaoC1 { get; set; } = null;
        public int? CondicaoC1 { get; set; } = null;
        /// <summary>
        /// The limits repeat in each group: 200 characters for Marca, 4000 for Modelo and 40 for
        /// LocalCompra. MaxLength rejects a longer string and accepts null.
        /// </summary>
        [MaxLength(200)]
        public string? MarcaC1 { get; set; }
        [MaxLength(4000)]
        public string? ModeloC1 { get; set; }
        [MaxLength(40)]
        public string? LocalCompraC1 { get; set; }
        public char? TipoVeiculoC1 { get; set; } = null;
        public char? RevisaoC1 { get; set; } = null;
        public int? NroVeiculoC2 { get; set; } = null;
        public int? PeriodoAquisicaoC2 { get; set; } = null;
        public int? CondicaoC2 { get; set; } = null;
        [MaxLength(200)]
        public string? MarcaC2 { get; set; }
        [MaxLength(4000)]
        public string? ModeloC2 { get; set; }
        [MaxLength(40)]
        public string? LocalCompraC2 { get; set; }
        public char? TipoVeiculoC2 { get; set; } = null;
        public char? RevisaoC2 { get; set; } = null;
        public int? NroVeiculoC3 { get; set; } = null;
        public int? PeriodoAquisicaoC3 { get; set; } = null;
        public int? CondicaoC3 { get; set; } = null;
        [MaxLength(200)]
        public string? MarcaC3 { get; set; }
        [MaxLength(4000)]
        public string? ModeloC3 { get; set; }
        [MaxLength(40)]
        public string? LocalCompraC3 { get; set; }
        public char? TipoVeiculoC3 { get; set; } = null;
        public char? RevisaoC3 { get; set; } = null;
    }
}
