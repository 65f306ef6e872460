using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    /// <summary>
    /// Classe de peças de uma ordem de serviço da oficina
    /// </summary>
    public class OfiPecaOS
    {
        /// <summary>
        /// Empresa da OS, tabela CGC.EMPRESA
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Número da Revenda, tabela REVENDA
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Número da solicitação, tabela OFI_MOV_SERVICOS_OS
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("NRO_SOLICITACAO")]
        public int NroSolicitacao { get; set; }

        /// <summary>
        /// Número da OS, tabela OFI_MOV_SERVICO_OS
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        /// <summary>
        /// Contato, tabela OFI_SOLICITACAO_SERVICOS
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }

        /// <summary>
        /// Número do contato dado em uma solicitação de nota
        /// </summary>
        [Column("CONTATO_NF_REMESSA")]
        public long? ContatoNfRemessa { get; set; }

        /// <summary>
        /// Item de estoque, tabela OFI_PECAS
        /// </summary>
        [Column("ITEM_ESTOQUE")]
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// No Column attribute here, unlike the neighbouring fields, so any column mapping for this
        /// property is left to convention.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroLancamento { get; set; }

        /// <summary>
        /// Número do lançamento dado em uma solicitação
        /// </summary>
        public int? NroLancamentoSol { get; set; }

        [Column("MECANICO")]
        public int? Mecanico { get; set; }

        [Column("VAL_FRETE")]
        public decimal? ValFrete { get; set; }

        /// <summary>
        /// Single digit, from 0 to 9.
        /// </summary>
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("TIPO_LANCAMENTO")]
        public int TipoLancamento { get; set; }

        [Column("QTD_DEVOLVIDA")]
        public double? QtdDevolvida { get; set; }
        /// <summary>
        /// Many members below carry no Column attribute and so map by their own property names.
        /// </summary>
        public int? Kit { get; set; }

        /// <summary>
        /// Required on value types such as double or decimal never fails validation, because they
        /// cannot be null; zero is accepted.
        /// </summary>
        [Required]
        public double Quantidade { get; set; }

        [Required]
        public decimal ValUnitario { get; set; }
        public double? PerDesconto { get; set; }
        public double? ValDesconto { get; set; }

        /// <summary>
        /// A non-nullable char always has a value, so Required cannot reject an omitted field here.
        /// </summary>
        [Required]
        public char Situacao { get; set; }
        public long? NroRequisicao { get; set; }
        public System.DateTime? DtaRequisicao { get; set; }

        /// <summary>
        /// Required fails on null and also on an empty string, which is the default behaviour of
        /// the attribute.
        /// </summary>
        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }

        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }
        public char? TipoServicoOs { get; set; }

        /// <summary>
        /// Tipo serviço! Campo da tabela OFI_SERVICO, caso a peça seja de serviço!
        /// Campo preenchido pela consulta "BuscaPecasOsU301"!
        /// COD_SRV --> TIPO_SERVICO_OS
        /// Campo convertido para String
        /// </summary>
        [MaxLength(6)]
        public string TipoServico { get; set; }

        /// <summary>
        /// Descrição serviço! Campo da tabela OFI_SERVICO, caso a peça seja de serviço!
        /// Campo preenchido pela consulta "BuscaPecasOsU301"!
        /// DES_SRV --> NOME
        /// Campo convertido para String
        /// </summary>
        [MaxLength(40)]
        public string Nome { get; set; }
        /// <summary>
        /// Kept as double while ValUnitario is decimal, so mixing them in arithmetic needs an
        /// explicit conversion.
        /// </summary>
        public double? ValDescontoReal { get; set; }

        //Dados de ILS
        [Column("PECA_EXTERNA_ILS")]
        public char? PecaExternaIls { get; set; }
        public long? NroOrcamento { get; set; }
        public int? PoliticaPrecoPeca { get; set; }
        public double? PctMargemLucro { get; set; }

        /// <summary>
        /// Locação atual da peça (campo preenchido na consulta)
        /// </summary>
        [MaxLength(2012)]
        public string Locacao { get; set; }
        /// <summary>
        /// Nullable flag; null means no value was filled in.
        /// </summary>
        public char? GarRecallLanreria { get; set; }

        //Situcação de Solicitação de NF
        public long? NroNFRemessa { get; set; }
        public System.DateTime? DtaNFRemessa { get; set; }
        public long? NroNFRetorno { get; set; }
        public System.DateTime? DtaNFRetorno { get; set; }

        /// <summary>
        /// Desconto dado por peça da tabela OFI_PECA_OS
        /// </summary>
        public double? ValDescontoFranquia { get; set; }

        /// <summary>
        /// Mapped through its Column attribute, unlike the ILS fields right above it.
        /// </summary>
        [Column("CLAIM_NO_ILS")]
        public int? ClaimNoIls { get; set; }
    }
}
