/*
 * Data shapes for simplified stock-item registration. A base model identifies an item by a public
 * code and an internal code, and a derived model adds catalog-import data. A separate model groups
 * NCM and tax information. The full model extends the part model with prices, packaging, codes,
 * descriptions and two storage locations. Column attributes give the database column names, and
 * DataAnnotations attributes state the validation rules.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecCadastroItemSimplificadoBaseModel
    {
        /// <summary>
        /// Not initialized, so it is null until it is assigned.
        /// </summary>
        public IdentificadorBaseAtendimentoModel IdentificadorBase { get; set; }

        /// <summary>
        /// The string public code and the integer internal code of the same stock item, each mapped
        /// to its own column.
        /// </summary>
        [Column("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }

        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
    }
    public class PecCadastroItemSimplificado : PecCadastroItemSimplificadoBaseModel
    {
        /// <summary>
        /// Catalog-import data that travels with the identifying fields inherited from the base
        /// model.
        /// </summary>
        public PecImportacaoCatalogoEletronicoModel PecImportacao { get; set; }

    }

    /// <summary>
    /// All the NCM fields are nullable, so an item with no classification yet can be represented.
    /// </summary>
    public class PecInformacoesNcmModel
    {
        public long? Ncm { get; set; }
        public int? CodSegmentoNcm { get; set; }
        public char? OrigemPeca { get; set; }

        /// <summary>
        /// ImpostosApenasLeitura is a flag sent along with Impostos; nothing in this class enforces
        /// it.
        /// </summary>
        public bool ImpostosApenasLeitura { get; set; }
        public PecPecaImpostoModel Impostos { get; set; }

        /// <summary>
        /// Validation rejects EAN/GTIN codes longer than 15 characters.
        /// </summary>
        [MaxLength(15)]
        public string CodigoEanGtin { get; set; }

        [MaxLength(15)]
        public string CodigoEanTribGtin { get; set; }
    }


    public class PecCadastroItemSimplificadoModel : PecPecaModel
    {

        /// <summary>
        /// These repeat the columns of PecCadastroItemSimplificadoBaseModel, but Identificador
        /// below holds its own instance, so the two pairs are independent values.
        /// </summary>
        [Column("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }

        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        [Column("SALDO_MINIMO")]
        public int? SaldoMinimo { get; set; }

        [Column("ITEM_EDICAO")]
        public string CodigoEditado { get; set; }

        /// <summary>
        /// [Required] on a non-nullable decimal is met by the default 0, so a value that was never
        /// sent arrives as 0 and is not rejected.
        /// </summary>
        [Required]
        [Column("PRECO_PUBLICO_ATUAL")]
        public decimal PrecoPublicoAtual { get; set; }

        [Column("PRECO_A_VISTA")]
        public decimal? PrecoAVista { get; set; }

        [Required]
        [Column("PRECO_GARANTIA")]
        public decimal Garantia { get; set; }

        [Column("UNIDADE_MEDIDA_CONVERSAO")]
        public string UnidadeMedidaConversao { get; set; }

        [Required]
        [Column("PESO_ITEM")]
        public decimal PesoItem { get; set; }

        [Column("DTA_DO_CADASTRO")]
        public DateTime? DataCadastro { get; set; }

        [Column("UTILIZACAO_ITEM")]
        public string UtilizacaoItem { get; set; }

        [Required]
        [Column("QTD_EMBALAGEM")]
        public decimal QtdEmbalagem { get; set; }

        /// <summary>
        /// Validation rejects codes longer than 40 characters.
        /// </summary>
        [MaxLength(40)]
        [Column("CODIGO_INVERTIDO")]
        public string CodigoInvertido { get; set; }

        /// <summary>
        /// None of these carry Column attributes; the nested models and descriptions are carried
        /// alongside the mapped columns.
        /// </summary>
        public PecCadastroItemSimplificadoBaseModel Identificador { get; set; }
        public PecInformacoesNcmModel InformacoesNcm { get; set; }
        public string DesGrupo { get; set; }
        public string DesMarca { get; set; }
        public string DesCategoria { get; set; }
        public decimal? AliquotaIpi { get; set; }
        public decimal? PctMargemLucroItem { get; set; }
        public char? ItemCoringa { get; set; }
        public char? PendenteAprovacao { get; set; }
        public string CodigoReferenciaFabrica { get; set; }
        public double? CustoReposicao { get; set; }

        #region Localizacao

        /// <summary>
        /// In the main location, Rua, Estante and Numero are non-nullable and default to 0, while
        /// the alternative location uses nullable numbers, so "no alternative location" can be told
        /// apart from 0.
        /// </summary>
        public string Zona { get; set; }
        public int Rua { get; set; }
        public int Estante { get; set; }
        public string Prateleira { get; set; }
        public int Numero { get; set; }
        public string ZonaAlternativa { get; set; }
        public int? RuaAlternativa { get; set; }
        public int? EstanteAlternativa { get; set; }
        public string PrateleiraAlternativa { get; set; }
        public int? NumeroAlternativo { get; set; }

        #endregion
    }
}
