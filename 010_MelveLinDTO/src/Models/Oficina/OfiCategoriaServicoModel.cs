/*
 * A service category row. Each property's Column attribute names its table column, so renaming a
 * property leaves the mapping intact.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCategoriaServicoModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("CATEGORIA_SERVICO")]
        public int CategoriaServico { get; set; }

        [Required]
        [Column("DES_CATEGORIA")]
        public string DesCategoria { get; set; }

        [Column("IDENTIFICACAO")]
        public string Identificacao { get; set; }

        [Column("CODIGO_H3S")]
        public int? CodigoH3S { get; set; }

        /// <summary>
        /// These single-character fields are nullable; when a value is absent they stay null rather
        /// than '\0'.
        /// </summary>
        [Column("TIPO_DIAGNOSTICO")]
        public char? TipoDiagnostico { get; set; }

        [Column("COD_NBS")]
        public int? CodNBS { get; set; }

        /// <summary>
        /// The property name differs from its column name. Only the Column attribute ties the two
        /// together, so it must stay in place.
        /// </summary>
        [Column("CODIGO_MYHONDA")]
        public int? CodigoMyLorneren { get; set; }

        [Column("PERMITE_ALTERAR_VALOR")]
        public char? PermiteAlterarValor { get; set; }

        [Column("PERMITE_ALTERAR_TEMPO")]
        public char? PermiteAlterarTempo { get; set; }
    }
}
