using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Modelo base para preço de modelo por empresa/revenda
    /// </summary>
    public class VeiModeloPrecoBaseModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da revenda
        /// </summary>
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Código do modelo
        /// </summary>
        [Required]
        [Column("MODELO")]
        public string Modelo { get; set; }
    }

    /// <summary>
    /// Modelo para preço de modelo por empresa/revenda
    /// </summary>
    public class VeiModeloPrecoModel
    {
        /// <summary>
        /// Código da revenda
        /// </summary>
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Preço da tabela
        /// </summary>
        [Column("PRECO_PUBLICO")]
        public decimal PrecoPublico { get; set; }

        /// <summary>
        /// Valor preço tabela pintura metalica
        /// </summary>
        [Column("VAL_PINTURA_M")]
        public decimal ValorPinturaM { get; set; }

        /// <summary>
        /// Valor preço tabela pintura perolizada
        /// </summary>
        [Column("VAL_PINTURA_P")]
        public decimal ValorPinturaP { get; set; }

        /// <summary>
        /// Valor preço tabela pintura especial
        /// </summary>
        [Column("VAL_PINTURA_E")]
        public decimal ValorPinturaE { get; set; }
    }
}
