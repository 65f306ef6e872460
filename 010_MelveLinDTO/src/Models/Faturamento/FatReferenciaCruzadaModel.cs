using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Classe referente a entidade Referencia Cruzada, contendo os atributos mapeados para a tabela correspondente do banco de dados.
    /// </summary>
    public class FatReferenciaCruzadaModel
    {
        /// <summary>
        /// Empresa
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "Código da Empresa deve estar entre 1 e 999999.")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda
        /// </summary>
        [Required]
        [Range(1, 99, ErrorMessage = "Código da Revenda deve estar entre 1 e 99.")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Impressora fiscal
        /// </summary>
        [Required]
        [Range(1, 99, ErrorMessage = "Código da Impressora deve estar entre 1 e 99.")]
        [Column("IMPRESSORA")]
        public int Impressora { get; set; }

        /// <summary>
        /// Posição impressora
        /// </summary>
        [Required]
        [MaxLength(2, ErrorMessage = "Posição da Alíquota na Impressora Fiscal deve conter no máximo 2 caracteres.")]
        [Column("POSICAO_IMPRESSORA")]
        public string PosicaoImpressora { get; set; } = null!;

        /// <summary>
        /// Posição apollo
        /// </summary>
        [Required]
        [MaxLength(2, ErrorMessage = "Posição Apollo deve conter no máximo 2 caracteres.")]
        [Column("POSICAO_APOLLO")]
        public string PosicaoApollo { get; set; } = null!;
    }
}
