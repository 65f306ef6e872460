/*
 * Request and response models for stock-item maintenance. Several requests extend
 * PecItemEstoqueBaseModel with Revenda, user and tax-code fields, and the responses carry save
 * messages, edit-code parts, NCM-based tax data and promotion search rows. Column attributes name
 * the database columns a mapper reads and writes, JsonIgnore keeps one field out of JSON, and
 * Required, Range and MaxLength set the limits that DataAnnotations validation enforces. The types
 * hold no logic, so every rule lives in these attributes and in the property types.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Class AtualizaAtributosBloqueioCompraRequestModel.
    /// </summary>
    public class AtualizaAtributosBloqueioCompraRequestModel : PecItemEstoqueBaseModel
    {
        /// <summary>
        /// JsonIgnore makes Newtonsoft skip the field in both directions, so a client can neither
        /// send nor receive the block date and server code must set it. Left unset, it reads
        /// DateTime.MinValue.
        /// </summary>
        [Column("DTA_BLOQUEIO_COMPRA")]
        [Newtonsoft.Json.JsonIgnore]
        public DateTime DtaBloqueioCompra { get; set; }

        /// <summary>
        /// Unlike the date above, the user field is read from and written to JSON.
        /// </summary>
        [Column("USUARIO_BLOQUEIO_COMPRA")]
        public int UsuarioBloqueioCompra { get; set; }
    }

    /// <summary>
    /// Class FiltroDetalheItemEstoqueModel.
    /// </summary>
    public class FiltroDetalheItemEstoqueModel : PecItemEstoqueBaseModel
    {
        /// <summary>
        /// Required never fails on a non-nullable int, so an omitted Revenda arrives as 0 and
        /// passes validation.
        /// </summary>
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    /// <summary>
    /// Class SalvarItemEstoqueResultModel.
    /// </summary>
    public class SalvarItemEstoqueResultModel
    {
        /// <summary>
        /// Pairs the saved item key with a message text for the caller; neither field has
        /// validation attributes.
        /// </summary>
        public int ItemEstoque { get; set; }
        public string Mensagem { get; set; }
    }

    /// <summary>
    /// Class DuplicarItemEstoqueRequestModel.
    /// </summary>
    public class DuplicarItemEstoqueRequestModel : PecItemEstoqueBaseModel
    {
        [Required]
        [Column("USUARIO")]
        public int Usuario { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// MaxLength(20) together with Required rejects null, empty text and anything longer than
        /// 20 characters.
        /// </summary>
        [MaxLength(20)]
        [Required]
        [Column("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }
        
        /// <summary>
        /// Both tax codes are non-nullable ints, so Required cannot catch an omitted value, which
        /// arrives as 0.
        /// </summary>
        [Required]
        [Column("CODIGO_TRIBUTACAO_E")]
        public int CodigoTributacaoE { get; set; }

        [Required]
        [Column("CODIGO_TRIBUTACAO_S")]
        public int CodigoTributacaoS { get; set; }
    }

    /// <summary>
    /// Class PecItemEstoqueResumidoDescModel.
    /// </summary>
    public class PecItemEstoqueResumidoDescModel : PecItemEstoqueBaseModel
    {
        /// <summary>
        /// Same 20 and 90 character limits as the promotion search model below, but without Column
        /// names.
        /// </summary>
        [MaxLength(20)]
        [Required]
        public string ItemEstoquePub { get; set; }

        [MaxLength(90)]
        [Required]
        public string DesItemEstoque { get; set; }
    }

    /// <summary>
    /// Class ObterConfiguracoesManutencaoRequestModel.
    /// </summary>
    public class ObterConfiguracoesManutencaoRequestModel : PecItemEstoqueBaseModel
    {
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    /// <summary>
    /// Class ObterConfiguracoesManutencaoResponseModel.
    /// </summary>   
    public class ObterConfiguracoesManutencaoResponseModel
    {
        /// <summary>
        /// The response wraps a single nested object, which stays null unless set.
        /// </summary>
        public ObterConfiguracoesManutencaoCamposMarcasItemEstoqueModel CamposMarcas { get; set; }
    }

    public class ObterConfiguracoesManutencaoCamposMarcasItemEstoqueModel
    {
        public string LabelDRTRennotia { get; set; }

    }

    /// <summary>
    /// Class DesmembraCodigoEdicaoRequestModel.
    /// </summary>
    public class DesmembraCodigoEdicaoRequestModel : PecItemEstoqueBaseModel
    {
        /// <summary>
        /// These fields have no Column attributes, so a mapper that relies on the attribute falls
        /// back to the property names.
        /// </summary>
        [Required]
        public int Revenda { get; set; }

        [Required]
        public int GrupoItem { get; set; }

        /// <summary>
        /// MarcaItem is the only Required check in this class that can fail, since the two ints are
        /// never null.
        /// </summary>
        [Required]
        public string MarcaItem { get; set; }
    }

    /// <summary>
    /// Class DesmembraCodigoEdicaoResponseModel.
    /// </summary>
    public class DesmembraCodigoEdicaoResponseModel
    {
        /// <summary>
        /// Desmembra defaults to false, and CodigoEdicao is null unless the parts are filled in.
        /// </summary>
        public bool Desmembra { get; set; }

        public CodigoEdicaoModel CodigoEdicao { get; set; }
    }

    public class CodigoEdicaoModel
    {
        /// <summary>
        /// Each of the four code parts maps to its own column as a separate string.
        /// </summary>
        [Column("PREFIXO_PECA")]
        public string PrefixoPeca { get; set; }

        [Column("BASICO_PECA")]
        public string BasicoPeca { get; set; }

        [Column("SUFIXO_PECA")]
        public string SufixoPeca { get; set; }

        [Column("COR_PECA")]
        public string CorPeca { get; set; }
    }

    /// <summary>
    /// Class RegraRennotiaModel.
    /// </summary>
    public class RegraRennotiaModel
    {
        [Required]
        [Column("REGRA")]
        public string Regra { get; set; }

        [Required]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }

    /// <summary>
    /// Class AtualizaImpostoNcmRequestModel.
    /// </summary>
    public class AtualizaImpostoNcmRequestModel
    {
        /// <summary>
        /// NCM is a long and CodigoExtarifario a decimal; OrigemPeca is a single char that reads
        /// '\0' when omitted.
        /// </summary>
        public long NCM { get; set; }
        public int SegmentoNCM { get; set; }
        public char OrigemPeca { get; set; }
        public decimal CodigoExtarifario { get; set; }
    }

    /// <summary>
    /// Class AtualizaImpostoNcmResponseModel.
    /// </summary>
    public class AtualizaImpostoNcmResponseModel
    {
        /// <summary>
        /// The nullable doubles let a missing column value come back as null instead of 0.
        /// </summary>
        [Column("BASE_PIS")]
        public double? BasePis { get; set; }

        [Column("BASE_COFINS")]
        public double? BaseCofins { get; set; }

        [Column("PCT_PIS_IMPORTA")]
        public double? PctPisImporta { get; set; }

        [Column("PCT_COFINS_IMPORTA")]
        public double? PctCofinsImporta { get; set; }

        [Column("IMPOSTO_IMPORTACAO")]
        public double? ImpostoImportacao { get; set; }

        /// <summary>
        /// IpiVenda is a nullable char, so it is either a single character or absent.
        /// </summary>
        [Column("IPI_VENDA")]
        public char? IpiVenda { get; set; }

        [Column("ALIQ_MAJORACAO_COFINS")]
        public double? AliqMajoracaoCofins { get; set; }

        /// <summary>
        /// AliquotaIpi and the two tax codes are non-nullable, so they read 0 when absent and
        /// Required on them always passes.
        /// </summary>
        [Required]
        [Column("ALIQUOTA_IPI")]
        public double AliquotaIpi { get; set; }

        [Column("CEST")]
        public int? Cest { get; set; }

        [Required]
        [Column("CODIGO_TRIBUTACAO_E")]
        public int CodigoTributacaoE { get; set; }

        [Required]
        [Column("CODIGO_TRIBUTACAO_S")]
        public int CodigoTributacaoS { get; set; }
    }

    /// <summary>
    /// Class PecItemEstoqueCupomConcomitanteParametrosModel.
    /// </summary>
    public class PecItemEstoqueCupomConcomitanteParametrosModel
    {
        /// <summary>
        /// Range(0, 999999) limits Empresa to six digits and rejects negatives.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 dígitos")]
        public Int32 Empresa { get; set; }
        /// <summary>
        /// NUMERO DE DIGITOS: 2
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 dígitos")]
        public Int32 Revenda { get; set; }
        /// <summary>
        /// Usuario has Required but no Range, so any int, including 0 or a negative value, passes
        /// validation.
        /// </summary>
        [Required]
        public Int32 Usuario { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        /// <summary>
        /// Both search options default to false when omitted.
        /// </summary>
        public Boolean ApenasItensSaldoMaiorZero { get; set; }
        public Boolean BuscarItensAssociados { get; set; }
    }

    /// <summary>
    /// Class PecItemEstoqueCupomConcomitanteModel.
    /// </summary>
    public class PecItemEstoqueCupomConcomitanteModel
    {
        /// <summary>
        /// Range(0, 9999999) caps the key at seven digits, for example rejecting 10000000.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 dígitos")]
        public Int32 ItemEstoque { get; set; }
        /// <summary>
        /// NUMERO DE DIGITOS: 20
        /// </summary>
        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }
        /// <summary>
        /// NUMERO DE DIGITOS: 90
        /// </summary>
        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }
        /// <summary>
        /// NUMERO DE DIGITOS: 24
        /// </summary>
        [MaxLength(24)]
        public string ItemEdicao { get; set; }
        public Decimal? PrecoPublico { get; set; }
        /// <summary>
        /// Range(0, 9999999999) on an Int64 allows up to ten digits, a bound an Int32 could not
        /// hold, since its maximum is 2147483647.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 dígitos")]
        public Int64 Promocao { get; set; }
        /// <summary>
        /// The nullable decimals report a missing balance as null rather than 0.
        /// </summary>
        public Decimal? DisponivelBalcao { get; set; }
        public Decimal? DisponivelBoutique { get; set; }
    }
}
