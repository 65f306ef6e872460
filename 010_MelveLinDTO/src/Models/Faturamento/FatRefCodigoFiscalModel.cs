using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{

    /// <summary>
    /// Faz referencia ao model da tabela [FAT_REF_CODIGO_FISCAL] do BD
    /// </summary>
    public class FatRefCodigoFiscalModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// código da revenda
        /// </summary>
        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// tipo da transação
        /// </summary>
        [Required]
        [StringLength(3, MinimumLength = 1)]
        public string TipoTransacao { get; set; }

        /// <summary>
        /// sigla da UF
        /// </summary>
        [Required]
        [StringLength(4, MinimumLength = 1)]
        public string UF { get; set; }

        /// <summary>
        /// código da categoria
        /// </summary>
        [Required]
        public int Categoria { get; set; }

        /// <summary>
        /// código fiscal da operação
        /// </summary>
        [Required]
        public int CodFiscalOperacao { get; set; }

        /// <summary>
        /// Situação
        /// </summary>
        [StringLength(2, MinimumLength = 0)]
        public string Situacao { get; set; }

        /// <summary>
        /// Código de tributação
        /// </summary>
        [Required]
        public int CodigoTributacao { get; set; }

        /// <summary>
        /// Percentual da margem de lucro
        /// </summary>
        public int PctMargemLucroCFOP { get; set; }

        /// <summary>
        /// Código da tributação origem
        /// </summary>
        [Required]
        public int CodigoTributacaoOri { get; set; }

        /// <summary>
        /// Código do benefício fiscal
        /// </summary>
        [StringLength(12, MinimumLength = 0)]
        public string CodBenefFiscal { get; set; }

    }
}
