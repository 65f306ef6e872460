using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Objeto responsalver por salvar a peça defeituosa
    /// </summary>
    public class SalvarOfiPecaDefeituosaModel
    {
        /// <summary>
        /// Empresa
        /// </summary>
        [Required()]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda
        /// </summary>
        [Required()]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Contato
        /// </summary>
        [Required()]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }

        /// <summary>
        /// Número da SG, geralmente é 'a SG dessa peça defeituosa'
        /// </summary>
        [Required()]
        [MaxLength(15)]
        [Column("NRO_SG")]
        public string NroSg { get; set; }

        /// <summary>
        /// Quantidade defeituosa (se mudar isso tem que regerar a SG)
        /// </summary>
        [Required()]
        [Column("QUANTIDADE")]
        public double Quantidade { get; set; }

        /// <summary>
        /// Preço Unitario
        /// </summary>
        [Required()]
        [Column("PRC_UNITARIO")]
        public double PrcUnitario { get; set; }

        /// <summary>
        /// Valor do IPI
        /// </summary>
        [Column("VAL_IPI")]
        public double? ValIpi { get; set; }

        /// <summary>
        /// Situacao
        /// </summary>
        [Required()]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        /// <summary>
        /// Defeito
        /// </summary>
        [MaxLength(3)]
        [Column("DEFEITO")]
        public string? Defeito { get; set; }

        /// <summary>
        /// Fornecedor
        /// </summary>
        [MaxLength(3)]
        [Column("FORNECEDOR")]
        public string? Fornecedor { get; set; }

        /// <summary>
        /// Tipo garantia
        /// </summary>
        [MaxLength(3)]
        [Column("TIPO_GARANTIA")]
        public string? TipoGarantia { get; set; }

        /// <summary>
        /// Código de tributação
        /// </summary>
        [Column("CODIGO_TRIBUTACAO")]
        public int? CodigoTributacao { get; set; }

        /// <summary>
        /// Data da venda
        /// </summary>
        [Column("DTA_VENDA")]
        public DateTime? DtaVenda { get; set; }

        /// <summary>
        /// Data Certificado Garantia
        /// </summary>
        [Column("DTA_CERTIFICADO_GAR")]
        public DateTime? DtaCertificadoGar { get; set; }

        /// <summary>
        /// Número da OS
        /// </summary>
        [Column("NRO_OS")]
        public int? NroOs { get; set; }

        /// <summary>
        /// Situação de envio
        /// </summary>
        [Column("SITUACAO_ENVIO")]
        public char? SituacaoEnvio { get; set; }

        /// <summary>
        /// Número do documento de saída
        /// </summary>
        [Column("CONTATO_NOTA_REC")]
        public long? ContatoNotaRec { get; set; }

        /// <summary>
        /// Número do documento de entrada
        /// </summary>
        [Column("CONTATO_NOTA_REM")]
        public long? ContatoNotaRem { get; set; }

        /// <summary>
        /// Marca se o registro é conjunto, apenas GM
        /// </summary>
        [Column("CONJUNTO")]
        public char? Conjunto { get; set; }

        /// <summary>
        /// Mensagem Conjunto, apenas GM
        /// </summary>
        [MaxLength(200)]
        [Column("MENSAGEM_CONJUNTO")]
        public string? MensagemConjunto { get; set; }

        /// <summary>
        /// Valor da Base do ICMS Retido
        /// </summary>
        [Column("VAL_BASE_ICMS_RETIDO")]
        public decimal? ValBaseIcmsRetido { get; set; }

        /// <summary>
        /// Valor do ICMS Retido
        /// </summary>
        [Column("VAL_ICMS_RETIDO")]
        public decimal? ValIcmsRetido { get; set; }

        /// <summary>
        /// Soma ICMS Retido
        /// </summary>
        [Column("SOMA_ICMS_RETIDO")]
        public char? SomaIcmsRetido { get; set; }

        /// <summary>
        /// Descrição
        /// </summary>
        [MaxLength(90)]
        [Column("DESCRICAO")]
        public string? Descricao { get; set; }

        /// <summary>
        /// Código do Item do Estoque
        /// </summary>
        [Column("ITEM_ESTOQUE")]
        [JsonIgnore]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// Código Alfanumérico do item do estoque
        /// </summary>
        [Required()]
        [Column("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }
    }
}
