using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    /// <summary>
    /// Composite key of a parts discount: company, dealership, service type and part category
    /// together pick one row.
    /// </summary>
    public class ScaTipoServicoDescontoPecaBaseModel
    {
        /// <summary>
        /// Campo obrigatorio foi setado automaticamente
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Campo obrigatorio foi setado automaticamente
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Campo obrigatorio foi setado automaticamente
        /// </summary>
        [Required]
        [MaxLength(6)]
        [Column("TIPO_SERVICO")]
        public string TipoServico { get; set; }

        /// <summary>
        /// Campo obrigatorio foi setado automaticamente
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("CATEGORIA_PECA")]
        public int CategoriaPeca { get; set; }
    }
}
