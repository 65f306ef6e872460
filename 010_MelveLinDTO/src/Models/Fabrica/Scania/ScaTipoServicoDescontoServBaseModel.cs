using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    /// <summary>
    /// Composite key of a service discount; it matches the parts key except CategoriaServico, which
    /// allows only 2 digits (0 to 99) against 3 for CategoriaPeca.
    /// </summary>
    public class ScaTipoServicoDescontoServBaseModel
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
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("CATEGORIA_SERVICO")]
        public int CategoriaServico { get; set; }
    }
}
