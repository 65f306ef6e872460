/*
 * Maintenance form for OS categories with camelCase names. RegularExpression checks must match the
 * whole value, so utilizacaoCategoria accepts only "E" or "V", and null passes.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiMntCategoriasOSModel
    {
        [Required]
        public int empresa { get; set; }
        public int revenda { get; set; }
        public int categoriaOs { get; set; }
        public string desCategoria { get; set; }
        public decimal vlrAutorizacao { get; set; }
        public char? contratoRecDes { get; set; }
        public int? codigoH3S { get; set; }
        public char? inativoConsultas { get; set; }
        public string marcasValidas { get; set; }
        public string transacaoCategoriaOsInt { get; set; }
        [RegularExpression("[EV]")]
        public char? utilizacaoCategoria { get; set; }
        /// <summary>
        /// Accepts only 1, 2 or 3; for example '4' fails the pattern.
        /// </summary>
        [RegularExpression("[123]")]
        public char? tipoIndustrializacao { get; set; }
        public int? codigoMyhonda { get; set; }
        public int? revendaIntegracao { get; set; }
        public string contaTransitoriaFilial { get; set; }
        /// <summary>
        /// Accepts only S or N, and null passes.
        /// </summary>
        [RegularExpression("[SN]")]
        public char? servicoFeitoForaRevenda { get; set; }
        [RegularExpression("[SN]")]
        public char? bloqVendaVeicOsInt { get; set; }
        public string contaTransitoriaFilialPeca { get; set; }
    }
}
