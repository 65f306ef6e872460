using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Modelo para salvar preço de venda por revenda
    /// </summary>
    public class SalvarModeloPrecoRevendaRequestModel : VeiModeloPrecoBaseModel
    {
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
