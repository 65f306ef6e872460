using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Classe modelo para a entidade Profissao
    /// </summary>
    
    public class FatProfissaoModel

    {
        /// <summary>
        /// Código da Profissão
        /// </summary>
        [Required]
        public int Profissao { get; set; }

        /// <summary>
        /// Descrição da Profissão
        /// </summary>
        [Required]

        [MaxLength(40)]
        public string DesProfissao { get; set; } = null!;

        /// <summary>
        /// Código OPV
        /// </summary>
        [MaxLength(2)]
        public string? CodOPV { get; set; }

        /// <summary>
        /// Código DRARORO
        /// </summary>
        public int? CodDRARORO { get; set; }
    }
}
