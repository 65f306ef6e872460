/*
 * Define request and response shapes for handling defective parts under service orders. Every
 * model that derives from PecaDefeituosaBaseModel shares Empresa and Revenda. The others add order
 * number, transaction, price and message fields, with length and digit-range checks. The
 * ObterInputVisiveis responses carry flags and label texts saying which screen inputs to enable.
 * The espelho models describe an item to save, with tax, invoice and authorization details.
 */
namespace MelveLin.DTO.Models.Oficina;

using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Common base for most requests below. Both fields are ints, so Required cannot reject them, and
/// an omitted value arrives as 0.
/// </summary>
public class PecaDefeituosaBaseModel
{
    [Required]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Column("REVENDA")]
    public int Revenda { get; set; }
}

/// <summary>
/// The booleans switch screen inputs on, the Label strings supply their captions, and FluxoSG is an
/// integer flow code.
/// </summary>
public class ObterInputVisiveisResponseModel
{
    public bool HabilitarBtnLerSG { get; set; }

    public bool HabilitarNroLancamento { get; set; }

    public bool HabilitarRgTipoSG { get; set; }

    public bool HabilitarImportarOS { get; set; }

    public string LabelNro { get; set; }

    public string LabelColuna5Grid { get; set; }

    public string LabelNroLancamento { get; set; }

    public string LabelGridMouse { get; set; }

    public int FluxoSG { get; set; }
}

public class ObterInputVisiveisResponseIncluirModalModel
{
    public bool HabilitaReadOnlyNroSolicitacao { get; set; }
    public bool HabilitaTabEspelhoLANRERIA { get; set; }
}

public class ObterInputVisiveisLerSggwmModalResponseModel
{
    public bool HabilitaInformacaoSuperior { get; set; }
}

/// <summary>
/// The property name starts lowercase. Newtonsoft keeps names by default, so the JSON key is
/// blnDataCertificado.
/// </summary>
public class ObterInputVisiveisNotaFiscalModalResponseModel
{
    public bool blnDataCertificado { get; set; }
}

/// <summary>
/// NroSg is optional here and limited to 15 characters, the same limit the list response places on
/// NRO_SG.
/// </summary>
public class ObterInputVisiveisResquestIncluirModalModel : PecaDefeituosaBaseModel
{
    [MaxLength(15)]
    [Column("NRO_SG")]
    public string NroSg { get; set; }
}

public class ObterInputVisiveisLerSggwmModalRequestModel : PecaDefeituosaBaseModel
{
    [Required]
    [Column("TRANSACAO")]
    public string Transacao { get; set; }
}

/// <summary>
/// All three ints are marked Required, but with no Range they accept any int, including 0 and
/// negatives.
/// </summary>
public class ObterInputVisiveisNotaFiscalModalRequestModel : PecaDefeituosaBaseModel
{
    [Required]
    [Column("CLIENTE")]
    public int Cliente { get; set; }

    [Required]
    [Column("NRO_LANCAMENTO")]
    public int NroLancamento { get; set; }

    [Required]
    [Column("NRO_OS")]
    public int NroOs { get; set; }
}

/// <summary>
/// Lancamento is capped at 99 and CodigoBac at 11 characters, while IPI and unit price are doubles.
/// Required on DadosMensagem rejects a null nested message object.
/// </summary>
public class SalvarSgGwmRequestModel : PecaDefeituosaBaseModel
{
    [Required]
    [Column("NRO_OS")]
    public int NroOs { get; set; }

    [Required]
    [Column("TRANSACAO")]
    public string Transacao { get; set; }

    [Required]
    [MaxLength(11)]
    [Column("CODIGO_BAC")]
    public string CodigoBac { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("LANCAMENTO")]
    public int Lancamento { get; set; }

    [Required]
    [Column("VAL_IPI")]
    public double ValIpi { get; set; }

    [Required]
    [Column("PRC_UNITARIO")]
    public double PrcUnitario { get; set; }

    [Required]
    [Column("ITEM_ESTOQUE_PUB")]
    public string ItemEstoquePub { get; set; }

    [Required]
    public ValidaDadosGwmMensagemRequestModel DadosMensagem { get; set; }
}

/// <summary>
/// Unlike SalvarSgGwmRequestModel, ValIpi is nullable, and a quantity, line number, NumeroDn of up
/// to 6 characters and a GM message object are required.
/// </summary>
public class SalvarLerSgGmcRequestModel : PecaDefeituosaBaseModel
{
    [Required]
    [Column("NRO_OS")]
    public int NroOs { get; set; }

    [Column("VAL_IPI")]
    public double? ValIpi { get; set; }

    [Column("PRC_UNITARIO")]
    public double PrcUnitario { get; set; }

    [Required]
    [Column("QUANTIDADE_DEFEITUOSA")]
    public int QuantidadeDefeituosa { get; set; }

    [Required]
    [Column("ITEM_ESTOQUE_PUB")]
    public string ItemEstoquePub { get; set; }

    [Required]
    [Column("SC_LINHA")]
    public int ScLinha { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("LANCAMENTO")]
    public int Lancamento { get; set; }

    [Required]
    [MaxLength(6)]
    [Column("NUMERO_DN")]
    public string NumeroDn { get; set; }

    [Required]
    public ValidaDadosGMMensagemRequestModel DadosMensagem { get; set; }
}

/// <summary>
/// The request number is a string here, while the order number stays an int.
/// </summary>
public class SalvarSgHdRequestModel : PecaDefeituosaBaseModel
{
    [Required]
    [Column("NRO_OS")]
    public int NroOs { get; set; }

    [Required]
    [Column("NRO_SOLICITACAO")]
    public string NroSolicitacao { get; set; }
}

/// <summary>
/// ItemEstoque accepts 0 through 9999999, at most seven digits.
/// </summary>
public class ExistePecaOSRequestModel : PecaDefeituosaBaseModel
{
    [Required]
    [Column("NRO_OS")]
    public int NroOs { get; set; }

    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("ITEM_ESTOQUE")]
    public int ItemEstoque { get; set; }
}

/// <summary>
/// Only NroOs is required. Transacao, ValIpi, Conjunto and Mensagem are nullable and may be
/// omitted, while PrcUnitario defaults to 0.
/// </summary>
public class LerSgRequestModel : PecaDefeituosaBaseModel
{
    [Required]
    [Column("NRO_OS")]
    public int NroOs { get; set; }

    [Column("TRANSACAO")]
    public string? Transacao { get; set; }

    [Column("VAL_IPI")]
    public double? ValIpi { get; set; }

    [Column("CONJUNTO")]
    public char? Conjunto { get; set; }

    [Column("PRC_UNITARIO")]
    public double PrcUnitario { get; set; }

    [Column("MENSAGEM")]
    public string? Mensagem { get; set; }
}

/// <summary>
/// NroLancamento and TipoGarantia are optional filters, and Usuario must accompany the order
/// number.
/// </summary>
public class ObterRegistrosListaPecaDefeituosaRequestModel : PecaDefeituosaBaseModel
{
    [Required]
    [Column("NRO_OS")]
    public int NroOs { get; set; }

    [Column("NRO_LANCAMENTO")]
    public int? NroLancamento { get; set; }

    [Column("TIPO_GARANTIA")]
    public int? TipoGarantia { get; set; }

    [Required]
    [Column("USUARIO")]
    public int Usuario { get; set; }
}

/// <summary>
/// One row of the defective-parts list. Weights are decimals, while quantity and price are doubles.
/// NotaRec and NotaRem map to CONTATO_NOTA_REC and CONTATO_NOTA_REM despite their shorter names.
/// </summary>
public class ObterRegistrosListaPecaDefeituosaResponseModel
{
    [Column("ITEM_ESTOQUE")]
    public int ItemEstoque { get; set; }

    [Column("ITEM_ESTOQUE_PUB")]
    public string ItemEstoquePub { get; set; }

    [MaxLength(90)]
    [Column("DES_ITEM_ESTOQUE")]
    public string DesItemEstoque { get; set; }

    [Required]
    [Column("QUANTIDADE")]
    public double Quantidade { get; set; }

    [Required]
    [Column("PRC_UNITARIO")]
    public double PrcUnitario { get; set; }

    [Column("DTA_VENDA")]
    public DateTime? DtaVenda { get; set; }

    [Column("DTA_CERTIFICADO_GAR")]
    public DateTime? DtaCertificadoGar { get; set; }

    [Required]
    [MaxLength(15)]
    [Column("NRO_SG")]
    public string NroSg { get; set; }

    [Required]
    [Column("SITUACAO")]
    public char Situacao { get; set; }

    [Column("SITUACAO_ENVIO")]
    public char? SituacaoEnvio { get; set; }

    [Column("PESO_ITEM")]
    public decimal PesoItem { get; set; }

    [Column("PESO_EMBALAGEM")]
    public decimal PesoEmbalagem { get; set; }

    [Column("CONTATO_NOTA_REC")]
    public long? NotaRec { get; set; }

    [Column("CONTATO_NOTA_REM")]
    public long? NotaRem { get; set; }

    [Column("CONTATO")]
    public long Contato { get; set; }
}

/// <summary>
/// Situacao and SituacaoEnvio are ints here, while the list response types the same column names as
/// char.
/// </summary>
public class SalvarPecaDefeituosaEspelhoItemRequestModel
{
    /// <summary>
    /// This Range overload takes doubles, so the long is compared as a double. 9999999999 is the
    /// largest ten-digit value, and negatives fail.
    /// </summary>
    [Required]
    [Range(0.00, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
    [Column("CONTATO")]
    public long Contato { get; set; }

    [Column("SITUACAO_ENVIO")]
    public int? SituacaoEnvio { get; set; }

    [Required]
    [Column("SITUACAO")]
    public int Situacao { get; set; }

    [Required]
    [Column("PERGUNTA_INCLUIR")]
    public bool PerguntaIncluir { get; set; }

    /// <summary>
    /// Carries no Required attribute, so the item may be absent from the request.
    /// </summary>
    public EspelhoItemModel EspelhoItem { get; set; }
}

/// <summary>
/// Required fields are CodEspelho and ItemEstoque (up to 7 digits each), CodSg (up to 8) and the
/// single-character IdItemSg. Monetary and tax values are nullable decimals, except AliqIcms, a
/// nullable double.
/// </summary>
public class EspelhoItemModel : PecaDefeituosaBaseModel
{
    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("COD_ESPELHO")]
    public int CodEspelho { get; set; }

    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("ITEM_ESTOQUE")]
    public int ItemEstoque { get; set; }

    [Required]
    [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
    [Column("COD_SG")]
    public int CodSg { get; set; }

    /// <summary>
    /// A char is never null, so Required accepts any value, including the default.
    /// </summary>
    [Required]
    [Column("ID_ITEM_SG")]
    public char IdItemSg { get; set; }

    [MaxLength(2)]
    [Column("TIPO_PECA")]
    public string TipoPeca { get; set; }

    [Column("ID_ESPELHO")]
    public int? IdEspelho { get; set; }

    [MaxLength(12)]
    [Column("COD_PECA")]
    public string CodPeca { get; set; }

    [Column("COD_MARCA")]
    public int? CodMarca { get; set; }

    [Column("CHASSI_SIMP_REMESSA")]
    public int? ChassiSimpRemessa { get; set; }

    [Column("VLR_UNITARIO")]
    public decimal? VlrUnitario { get; set; }

    [Column("VLR_BASE_ICMS")]
    public decimal? VlrBaseIcms { get; set; }

    [Column("VLR_IMPOSTO_ICMS")]
    public decimal? VlrImpostoIcms { get; set; }

    [Column("QTD_ITEM")]
    public int? QtdItem { get; set; }

    [MaxLength(8)]
    [Column("COD_CLASSIFICACAO")]
    public string CodClassificacao { get; set; }

    [Column("ID_PECA_SIMP_REMESSA")]
    public int? IdPecaSimpRemessa { get; set; }

    [Column("STATUS")]
    public char? Status { get; set; }

    [Column("ESPELHO_ZERADO")]
    public char? EspelhoZerado { get; set; }

    /// <summary>
    /// The fields suffixed E and S each form a group of contact, invoice number and issue date, one
    /// group per suffix.
    /// </summary>
    [Column("CONTATO_E")]
    public long? ContatoE { get; set; }

    [Column("NUMERO_NOTA_FISCAL_E")]
    public long? NumeroNotaFiscalE { get; set; }

    [Column("DTA_EMISSAO_E")]
    public DateTime? DtaEmissaoE { get; set; }

    [Column("CONTATO_S")]
    public long? ContatoS { get; set; }

    [Column("NUMERO_NOTA_FISCAL_S")]
    public long? NumeroNotaFiscalS { get; set; }

    [Column("DTA_EMISSAO_S")]
    public DateTime? DtaEmissaoS { get; set; }

    [Column("ALIQ_ICMS")]
    public double? AliqIcms { get; set; }

    [Column("REVP")]
    public long? Revp { get; set; }

    [MaxLength(3)]
    [Column("CANAL")]
    public string Canal { get; set; }

    [MaxLength(6)]
    [Column("AUTORIZ")]
    public string Autoriz { get; set; }

    [Column("DTA_AUTORIZ")]
    public DateTime? DtaAutoriz { get; set; }

    [Column("KM")]
    public int? Km { get; set; }

    [Column("DTA_VENDA")]
    public DateTime? DtaVenda { get; set; }

    [MaxLength(100)]
    [Column("INCONVENIENTE")]
    public string Inconveniente { get; set; }
}

/// <summary>
/// Wraps the PecaDefeituosa payload together with two Origem values: a stock item code and an SG
/// number of up to 15 characters.
/// </summary>
public class SalvarPecaDefeituosaRequestModel
{
    [Column("ITEM_ESTOQUE_PUB_ORIGEM")]
    public string ItemEstoquePubOrigem { get; set; }

    [MaxLength(15)]
    [Column("NRO_SG_ORIGEM")]
    public string NroSgOrigem { get; set; }

    public SalvarOfiPecaDefeituosaModel PecaDefeituosa { get; set; }
}
