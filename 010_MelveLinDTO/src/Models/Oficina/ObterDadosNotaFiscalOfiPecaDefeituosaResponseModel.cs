using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Retorna os dados da nota fiscal de acordo com os campos passados como parametro
    /// </summary>
    public class ObterDadosNotaFiscalOfiPecaDefeituosaResponseModel
    {
        /// <summary>
        /// Quantidade defeituosa (se mudar isso tem que regerar a SG)
        /// </summary>
        [Required()]
        [Column("QUANTIDADE")]
        public double Quantidade { get; set; }

        /// <summary>
        /// Preço Unitario
        /// </summary>
        [Column("PRC_UNITARIO")]
        public double PrcUnitario { get; set; }

        /// <summary>
        /// Código tributação e
        /// </summary>
        [Column("CODIGO_TRIBUTACAO_E")]
        public int CodigoTributacaoE { get; set; }

        /// <summary>
        /// Posição fiscal
        /// </summary>
        [Column("POSICAO_FISCAL")]
        public long? PosicaoFiscal { get; set; }

        /// <summary>
        /// Unidade de medida
        /// </summary>
        [Column("UNIDADE_MEDIDA")]
        public string? UnidadeMedida { get; set; }

        /// <summary>
        /// Cod GTIN do item (EAN)
        /// </summary>
        [MaxLength(15)]
        [Column("COD_EAN_GTIN")]
        public string? CodEanGtin { get; set; }

        /// <summary>
        /// Cod GTIN Tributario do Item
        /// </summary>
        [MaxLength(15)]
        [Column("COD_EAN_TRIB_GTIN")]
        public string? CodEanTribGtin { get; set; }

        /// <summary>
        /// Código do Item do Estoque
        /// </summary>
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// Código Alfanumérico do item do estoque
        /// </summary>
        [Column("ITEM_ESTOQUE_PUB")]
        public string? ItemEstoquePub { get; set; }

        /// <summary>
        /// Descrição do item estoque
        /// </summary>
        [Column("DES_ITEM_ESTOQUE")]
        public string? DesItemEstoque { get; set; }

        /// <summary>
        /// Contato
        /// </summary>
        [Column("CONTATO")]
        public int Contato { get; set; }

        /// <summary>
        /// Número da Sg
        /// </summary>
        [MaxLength(15)]
        [Column("NRO_SG")]
        public string? NroSg { get; set; }
    }
}
