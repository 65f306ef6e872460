using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Modelo de preço de venda direta de modelo
    /// </summary>
    public class VeiModeloPrecoVDModel : VeiModeloPrecoVDBaseModel
    {
        /// <summary>
        /// Tipo venda venda direta
        /// </summary>
        [Column("TIPO_VENDA_VD")]
        public string TipoVendaVD { get; set; }

        /// <summary>
        /// Preço da tabela
        /// </summary>
        [Column("PRECO_PUBLICO")]
        public decimal PrecoPublico { get; set; }

        /// <summary>
        /// Valor preço venda direta Convocaçao Solida
        /// </summary>
        [Column("VAL_PINTURA_SOLIDA")]
        public decimal ValorPinturaSolida { get; set; }

        /// <summary>
        /// Valor comissão venda direta Convocaçao Solida
        /// </summary>
        [Column("VAL_COMISSAO_PINTURA_S")]
        public decimal ValorComissaoPinturaS { get; set; }

        /// <summary>
        /// Valor preço venda direta Convocaçao Metalica
        /// </summary>
        [Column("VAL_PINTURA_METALICA")]
        public decimal ValorPinturaMetalica { get; set; }

        /// <summary>
        /// Valor comissão venda direta Convocaçao Metalica
        /// </summary>
        [Column("VAL_COMISSAO_PINTURA_M")]
        public decimal ValorComissaoPinturaM { get; set; }

        /// <summary>
        /// Valor preço venda direta Convocaçao Perolizada
        /// </summary>
        [Column("VAL_PINTURA_PEROLIZADA")]
        public decimal ValorPinturaPerolizada { get; set; }

        /// <summary>
        /// Valor comissão venda direta Convocaçao Perolizada
        /// </summary>
        [Column("VAL_COMISSAO_PINTURA_P")]
        public decimal ValorComissaoPinturaP { get; set; }

        /// <summary>
        /// Valor preço venda direta Convocaçao Especial
        /// </summary>
        [Column("VAL_PINTURA_ESPECIAL")]
        public decimal ValorPinturaEspecial { get; set; }

        /// <summary>
        /// Valor comissão venda direta Convocaçao Especial
        /// </summary>
        [Column("VAL_COMISSAO_PINTURA_E")]
        public decimal ValorComissaoPinturaE { get; set; }
    }
}
