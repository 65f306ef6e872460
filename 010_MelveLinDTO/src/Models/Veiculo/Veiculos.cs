/*
 * Plain data types for receiving vehicles against an invoice. VeiculosNota holds one vehicle's
 * tax, identification, import, reservation and listing fields, with nested lists of optional
 * items, special needs and expenses. Request types carry company and branch numbers and a few
 * flags, and their result types return booleans or captions that decide which tabs and fields are
 * shown or enabled. The import result gathers invoice-level totals and dates along with a list of
 * VeiculosNota. Apart from the validation attributes on the expense type and the import result's
 * constructor, the types shown declare only auto-properties.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.VeiculoCompartilhado;

namespace MelveLin.DTO.Models.Veiculo;

/// <summary>
/// Nullability is the main rule to keep when changing this type. Nullable members can report "not
/// given", while non-nullable int, long, decimal, char and bool members fall back to 0, '\0' or
/// false when never set. An unset value on those members looks the same as an explicit zero.
/// </summary>
public class VeiculosNota
{
    public decimal? PctCofins { get; set; }
    public decimal? ValIcmsRetido { get; set; }
    public decimal? ValBaseIcmsRetido { get; set; }
    public decimal? ValIsento { get; set; }
    public decimal? ValOutros { get; set; }
    public decimal? ValBaseIcms { get; set; }
    /// <summary>
    /// These four PIS/COFINS base and value members are non-nullable decimals, unlike their
    /// nullable neighbours, so they read 0m until assigned.
    /// </summary>
    public decimal ValBasePis { get; set; }
    public decimal ValBaseCofins { get; set; }
    public decimal ValPis { get; set; }
    public decimal ValCofins { get; set; }
    public decimal? PctBaseCofins { get; set; }
    public decimal? PctBasePis { get; set; }
    public string? MensagemAvisoDescricao { get; set; }
    public decimal? ValOpcionais { get; set; }
    public decimal? ValTotal { get; set; }
    public string? Molicar { get; set; }
    public string? Uf { get; set; }
    public string? Cidade { get; set; }
    public decimal? BaseFECOPVeiculo { get; set; }
    /// <summary>
    /// Rates here are double, while the bases and values beside them are decimal. C# has no
    /// implicit conversion between decimal and double, so any arithmetic mixing a base with its
    /// rate needs an explicit cast on one side.
    /// </summary>
    public double? AliqFECOPVeiculo { get; set; }
    public decimal? ValorFECOPVeiculo { get; set; }
    public decimal? BaseFCPSTVeiculo { get; set; }
    public double? AliqFCPSTVeiculo { get; set; }
    public decimal? ValorFCPSTVeiculo { get; set; }
    public decimal? ValIcmsDiferido { get; set; }
    public decimal? BaseICMSUFDestVeic { get; set; }
    public double? AliqIntUFDestVeic { get; set; }
    public decimal? ValorIntUFDestVeic { get; set; }
    public double? AliqIntUFEnvVeic { get; set; }
    public decimal? ValorIntUFRemVeic { get; set; }
    public decimal? BaseIcmsFseeVeic { get; set; }
    public decimal? ValIcmsFreteSeguroVeic { get; set; }
    public decimal? ValIsentoFseeVeic { get; set; }
    public decimal? ValOutrosFseeVeic { get; set; }
    public DateTime? DtaGarantiaUsado { get; set; }
    public decimal? EncFinanceirosVeic { get; set; }
    /// <summary>
    /// A char? has three states: null, '\0' and a real character. Code testing for "not filled"
    /// must decide which of the first two counts as empty.
    /// </summary>
    public char? EdicaoVeiculo { get; set; }
    public string? CorVeiculo { get; set; }
    public string? AcabamentoVeiculo { get; set; }
    public string? RenavamVeiculo { get; set; }
    public string? CodigoSemiClaroVeiculo { get; set; }
    /// <summary>
    /// Company and branch numbers for the vehicle are non-nullable and default to 0. The model
    /// years below behave the same way.
    /// </summary>
    public int EmpresaVeiculo { get; set; }
    public int RevendaVeiculo { get; set; }
    public int AnoFabricacaoVeiculo { get; set; }
    public int AnoModeloVeiculo { get; set; }
    public string? Veiculo { get; set; }
    public string? ChassiVeiculo { get; set; }
    public string? ModeloVeiculo { get; set; }
    public string? PedidoFabricaVeiculo { get; set; }
    public int? PedidoVeiculo { get; set; }
    /// <summary>
    /// The invoice number is a long, the same type as NotaSelecionada in the import request. Values
    /// can pass between them without conversion, although the request side may be null.
    /// </summary>
    public long NumeroNotaFiscalVeiculo { get; set; }
    public string? SerieNotafiscalVeiculo { get; set; }
    public string? ObservacaoVeiculo { get; set; }
    public string? IdentificacaoVeiculo { get; set; }
    public char? CalIpi { get; set; }
    public int? QuilometragemVeiculo { get; set; }
    public string? CambioWebmotors { get; set; }
    public int? CorWebmotors { get; set; }
    public int? CombustivelWebmotors { get; set; }
    public int? VersaoWebmotors { get; set; }
    public int? MarcaWebmotors { get; set; }
    public int? ModeloWebmotors { get; set; }
    public int? QuilometragemWebMotors { get; set; }
    public string? PotenciaMotorVeiculo { get; set; }
    public string? PlacaVeiculo { get; set; }
    public int? CepPlacaVeiculo { get; set; }
    public string? MotorVeiculo { get; set; }
    public int? PortasVeiculo { get; set; }
    public string? PedidoSalesChr { get; set; }
    public string? CilindradaVeiculo { get; set; }
    public string? CabinaVeiculo { get; set; }
    public string? CambioVeiculo { get; set; }
    public string? DiferencialVeiculo { get; set; }
    public string? CodChaveVeiculo { get; set; }
    public string? PacoteVeiculo { get; set; }
    public int CategoriaVeiculo { get; set; }
    /// <summary>
    /// Fuel, commercialization type and new/used code are non-nullable chars, so an unset value is
    /// '\0'. NovoUsadoVeiculo also appears with the same char type in ParametrosUsadosResult and in
    /// several visibility requests, so it copies across directly.
    /// </summary>
    public char CombustivelVeiculo { get; set; }
    public string? FormulaVeiculo { get; set; }
    public char TipoComercializacaoVeiculo { get; set; }
    public char? TipoPinturaVeiculo { get; set; }
    public string? Situacao { get; set; }
    public char NovoUsadoVeiculo { get; set; }
    public bool HabilitaCampoSomenteModeloComCodigoFipe { get; set; }
    public bool SomenteModeloComCodigoFipe { get; set; }
    public int? OrigemCaptacaoVeiculo { get; set; }
    public char? StatusVeiculo { get; set; }
    public string? Localizacao { get; set; }
    public string? LocalizacaoVeiculo { get; set; }
    public char? CalcPisCofinsVeiculo { get; set; }
    public char? Alienado { get; set; }
    public DateTime? DtaGarantiaFabricaVeiculo { get; set; }
    public char TipoVeiculo { get; set; }
    public string? MotorizacaoVeiculo { get; set; }
    public string? VersaoVeiculo { get; set; }
    public decimal? ValBaseVeiculo { get; set; }
    public int? CodTributacaoVeiculo { get; set; }
    public string? EqControlador { get; set; }
    public string? EqTransferencia { get; set; }
    public string? EqTurbo { get; set; }
    public string? EqPotenciaRpm { get; set; }
    public string? EqBombaInjetora { get; set; }
    public string? EqSoCpl { get; set; }
    public string? EqSerieGerador { get; set; }
    public string? EqPotenciaTensao { get; set; }
    public string? EqRegimeOperacao { get; set; }
    public string? EqGarantia { get; set; }
    public string? EqStartup { get; set; }
    public string? EqFiltroAr { get; set; }
    public string? EqFiltroLubrificante { get; set; }
    public string? EqFiltroCombustivel { get; set; }
    public string? EqFiltroDagua { get; set; }
    public string? EqEntregaStartup { get; set; }
    public string? EqSerieModelo { get; set; }
    public string? EqMotor { get; set; }
    public decimal? ValBcFcp { get; set; }
    public double? AliqIcmsCombPobre { get; set; }
    public decimal? ValIcmsCombPobreza { get; set; }
    public decimal? ValBcfcpSt { get; set; }
    public double? AliqFcpSt { get; set; }
    public decimal? ValFcpSt { get; set; }
    public decimal? ValBcicmsUfDest { get; set; }
    public double? AliqIcmsUfDestino { get; set; }
    public decimal? ValIcmsPartilUfDest { get; set; }
    public double? AliqIcmsUfEnvolvi { get; set; }
    public decimal? ValIcmsPartilUfRem { get; set; }
    public string? ComAvalias { get; set; }
    public string? DesAvalias { get; set; }
    public string? CodEanGtin { get; set; }
    public string? CodEanTribGtin { get; set; }
    public string? DescricaoPadrao { get; set; }
    public string? DesVeiculo { get; set; }
    public string? GuiaImportacao { get; set; }
    public char Reservado { get; set; }
    public DateTime? DtaGuiaImportacao { get; set; }
    public string? PaisOrigem { get; set; }
    public string? ChassiPaisOrigem { get; set; }
    public string? DocImportacao { get; set; }
    public DateTime? DtaImportacao { get; set; }
    /// <summary>
    /// Payment terms are held as five numbered rate/day pairs rather than a collection. Each member
    /// is nullable on its own, so a consumer walking pairs 1 to 5 must check both halves of every
    /// pair.
    /// </summary>
    public double? FpJuros1 { get; set; }
    public int? FpDias1 { get; set; }
    public double? FpJuros2 { get; set; }
    public int? FpDias2 { get; set; }
    public double? FpJuros3 { get; set; }
    public int? FpDias3 { get; set; }
    public double? FpJuros4 { get; set; }
    public int? FpDias4 { get; set; }
    public double? FpJuros5 { get; set; }
    public int? FpDias5 { get; set; }
    public string? RodadoTraseiro { get; set; }
    public string? RodadoDianteiro { get; set; }
    public string? SerieEixoDianteiro { get; set; }
    public string? SerieEixoTraseiro { get; set; }
    public string? SerieEixoTransmissao { get; set; }
    public string? TipoTracao { get; set; }
    public decimal? ValCompraVeiculo { get; set; }
    public decimal? AliqPis { get; set; }
    public decimal? AliqCofins { get; set; }
    public decimal? PrecoRevenda { get; set; }
    /// <summary>
    /// CRV and LocalizacaoDoVeiculo are non-nullable ints. The string members Localizacao and
    /// LocalizacaoVeiculo are separate properties, and none of the three updates another.
    /// </summary>
    public int CRV { get; set; }
    public int LocalizacaoDoVeiculo { get; set; }
    public string? CodigoFipe { get; set; }
    public decimal? PrecoEcommerceDrabetix { get; set; }
    public double? PctPisVeiculo { get; set; }
    public decimal? ImpostoImportacaoVeiculo { get; set; }
    public int TributaVeiculo { get; set; }
    public decimal? IcmsDesoneradoVeiculo { get; set; }
    public int TributaFreteVeiculo { get; set; }
    public int? SegmentoNCM { get; set; }
    public long? Ncm { get; set; }
    public int TributaSeguroVeiculo { get; set; }
    public int TributaOpcionaisVeiculo { get; set; }
    public string? MunicipioDesembaraco { get; set; }
    public string? UfDesembaraco { get; set; }
    public int? CodExportador { get; set; }
    public int? NfeNumeroAdicao { get; set; }
    public int? NfeSeqAdicao { get; set; }
    public decimal? ImportacaoCI { get; set; }
    public int? TipoRenavam { get; set; }
    public int? EspecieRenavam { get; set; }
    public int? ModeloRenavam { get; set; }
    public int? VendedorVeiculo { get; set; }
    public decimal? ValBaseIIVei { get; set; }
    public decimal? PctIIVei { get; set; }
    /// <summary>
    /// CepPlaca and CepPlacaVeiculo are two independent nullable ints. Setting one leaves the other
    /// unchanged.
    /// </summary>
    public int? CepPlaca { get; set; }
    public string? CodigoFci { get; set; }
    public decimal? ValBaseMajoracaoCofins { get; set; }
    public double? AliqMajoracaoCofins { get; set; }
    public decimal? ValMajoracaoCofins { get; set; }
    public DateTime? DtaProducao { get; set; }
    public decimal? BaseIcmsRetUltCompra { get; set; }
    public decimal? ValIcmsRetUltCompra { get; set; }
    public double? AliqIcmsRetUltCompra { get; set; }
    public decimal? BaseIcmsUltCompra { get; set; }
    public decimal? ValIcmsUltCompra { get; set; }
    public double? AliqIcmsUltCompra { get; set; }
    public string? CorInterna { get; set; }
    /// <summary>
    /// These two flags are non-nullable bools that default to false. They sit next to
    /// PrecoEcommerceDrabetix, which they are named after.
    /// </summary>
    public bool LblPrecoEcommerceDrabetix { get; set; }
    public bool EdtPrecoEcommerceDrabetix { get; set; }
    /// <summary>
    /// PrecoEcommerce is separate from PrecoEcommerceDrabetix, and DisponivelEcommerce is a
    /// nullable char code.
    /// </summary>
    public decimal? PrecoEcommerce { get; set; }
    public char? DisponivelEcommerce { get; set; }
    public int? Sequencia { get; set; }
    public string? SituacaoAnterior { get; set; }
    public int? RevendaOrigemAnterior { get; set; }
    public int? EmpresaVendedorReserva { get; set; }
    public int? VendedorReserva { get; set; }
    public int? RevendaVendedorReserva { get; set; }
    public int? ClienteReserva { get; set; }
    public int? ComboBoxVendedor { get; set; }
    public DateTime? DtaFimReserva { get; set; }
    public string? ObservacaoReserva { get; set; }
    public int CodfiscalOperacao { get; set; }
    public string? OperacaoFiscal { get; set; }
    public string? Substituicao { get; set; }
    /// <summary>
    /// These three lists have no initializer, so they are null until a caller assigns them. Iterate
    /// only after a null check, unlike VeiculosNaNota in the import result, which its constructor
    /// creates.
    /// </summary>
    public List<OpcionalVeiculo>? OpcionaisVeiculo { get; set; }
    public List<NecessidadeEspecialVeiculo>? NecessidadeEspecialVeiculo { get; set; }
    public List<DespesasRecebimentoVeiculos>? DespesasVeiculo { get; set; }
}

/// <summary>
/// OpcionalVeiculo is one optional item of a vehicle. Only the Opcional code is non-nullable,
/// defaulting to 0; sequence, descriptions and value may be null.
/// </summary>
public class OpcionalVeiculo
{
    public int? SequenciaOpcional { get; set; }
    public string? ModeloOpcional { get; set; }
    public int Opcional { get; set; }
    public string? OpcionalPub { get; set; }
    public string? DesOpcional { get; set; }
    public decimal? ValOpcional { get; set; }
}

/// <summary>
/// NecessidadeEspecialVeiculo is one special-need entry. It has a non-nullable code, a nullable
/// sequence and a nullable description.
/// </summary>
public class NecessidadeEspecialVeiculo
{
    public int? Sequencia { get; set; }
    public int NecessidadeEspecial { get; set; }
    public string? DesNecessidadeEspecial { get; set; }
}

/// <summary>
/// The data-annotation attributes on this expense type take effect only when something runs
/// validation over the object, such as Validator or framework model validation. Assigning a
/// property directly does not check them.
/// </summary>
public class DespesasRecebimentoVeiculos
{
    /// <summary>
    /// Range is inclusive at both ends. 9999999999 does not fit in an int, so this attribute uses
    /// the double overload; that bound is exactly representable as a double. A value of 9999999999
    /// passes, while 10000000000 or any negative number fails with the message.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Required]
    [System.ComponentModel.DataAnnotations.Range(0,9999999999,ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
    public long Documento { get; set; }

    /// <summary>
    /// With inclusive bounds 0 to 99999, a Contador of 99999 passes and 100000 fails.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Required]
    [System.ComponentModel.DataAnnotations.Range(0,99999,ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int Contador { get; set; }

    /// <summary>
    /// Required rejects null, empty and whitespace-only strings by default. MaxLength(2) then caps
    /// the length, so "AB" passes and "ABC" fails.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Required]
    [System.ComponentModel.DataAnnotations.MaxLength(2)]
    public string Tipo { get; set; }
    [System.ComponentModel.DataAnnotations.Required]
    public DateTime DtaDespesaVeiculo { get; set; }
    [System.ComponentModel.DataAnnotations.Required]
    public decimal ValDespesaVeiculo { get; set; }

    /// <summary>
    /// Empresa must lie between 0 and 999999 inclusive, so 1000000 fails.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Required]
    [System.ComponentModel.DataAnnotations.Range(0,999999,ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }

    /// <summary>
    /// Veiculo must be present, meaning non-null and not blank, and at most 20 characters long. A
    /// 21-character value fails.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Required]
    [System.ComponentModel.DataAnnotations.MaxLength(20)]
    public string Veiculo { get; set; }
    /// <summary>
    /// Despesa carries no attributes and is nullable, so null passes validation.
    /// </summary>
    public int? Despesa { get; set; }
}


/// <summary>
/// ListaFixaSubTipoTransacao pairs a string value with its display text for a fixed list. The
/// neighbouring ListaFixa types follow the same pairing, some adding a numeric id.
/// </summary>
public class ListaFixaSubTipoTransacao
{
    public string ValorSubTipo { get; set; }
    public string DescricaoSubTipo  { get; set; }
}

public class ListaFixaModalidade
{
    public int IdModalidade { get; set; }
    public string DescricaoModalidade { get; set; }
}

/// <summary>
/// ListaFixaTipoPintura carries both a numeric id and a separate string value alongside the
/// description. The two are independent members, and neither is derived from the other.
/// </summary>
public class ListaFixaTipoPintura
{
    public int IdTipoPintura { get; set; }
    public string DescricaoTipoPintura { get; set; }
    public string ValorTipoPintura  { get; set; }
}

public class ListaFixaTipoTracao
{
    public int IdTipoTracao { get; set; }
    public string DescricaoTipoTracao { get; set; }
    public string ValorTipoTracao { get; set; }
}

/// <summary>
/// Category, formula, commercialization type and new/used code here share the types of
/// VeiculosNota's CategoriaVeiculo, FormulaVeiculo, TipoComercializacaoVeiculo and
/// NovoUsadoVeiculo. They can be copied over without conversion. Departamento, Motivo and
/// FonteFornecedor are nullable and may be absent.
/// </summary>
public class ParametrosUsadosResult
{
    public bool ParUsado { get; set; }
    public int? Departamento { get; set; }
    public int? Motivo { get; set; }
    public int? FonteFornecedor { get; set; }
    public int Categoria { get; set; }
    public string Formula { get; set; }
    public char TipoComercializacao { get; set; }
    public char NovoUsadoVeiculo { get; set; }
}

/// <summary>
/// The request is keyed only by the company and branch pair, a pair that recurs in several requests
/// below.
/// </summary>
public class ParametrosUsadosRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
}

public class ComboBoxModalidadeClickResult
{
    public bool VisibilidadeAbaReferencial { get; set; }
    public bool VisibilidadeNfAjusta { get; set; }
}

/// <summary>
/// SomaIITotalNota is a nullable bool, so a receiver sees three cases: true, false and not given.
/// </summary>
public class ManipularVisibilidadeAbaImportacaoRequest
{
    public bool? SomaIITotalNota { get; set; }
}

/// <summary>
/// The result returns three independent booleans, one for each import-tax field it controls.
/// </summary>
public class ManipularVisibilidadeAbaImportacaoResult
{
    public bool VisibilidadeImpostoImportacao { get; set; }
    public bool VisibilidadePctIIVei { get; set; }
    public bool VisibilidadeValBaseIIVei { get; set; }
}

public class ManipularVisibilidadeAbaImpostosRequest
{
    public bool? NotaProdutoImportado { get; set; }
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public char NovoUsadoVeiculo { get; set; }
}

/// <summary>
/// In this result, AliqPis through ValCofins are booleans for field visibility. They are not the
/// decimal values of the same names in VeiculosNota. The two caption strings carry label text for
/// the PIS and COFINS groups.
/// </summary>
public class ManipularVisibilidadeAbaImpostosResult
{
    public bool AliqPis { get; set; }
    public bool AliqCofins { get; set; }
    public bool ValBasePis { get; set; }
    public bool ValPis { get; set; }
    public bool ValBaseCofins { get; set; }
    public bool ValCofins { get; set; }
    public string ValoresCofinsCaption { get; set; }
    public string ValoresPisCaption { get; set; }
}

public class ManipularVisibilidadeAbaNotaFiscalRequest
{
    public int Usuario { get; set; }
    public string ModeloNF { get; set; }
    public string ChaveAcesso { get; set; }
}

/// <summary>
/// Besides the two flags, the result hands back a ModeloNF string that a caller can use in place of
/// the one it sent.
/// </summary>
public class ManipularVisibilidadeAbaNotaFiscalResult
{
    public bool VisibilidadeRecVeiTransito { get; set; }
    public bool HabilitaBotaoConfirmaNfe { get; set; }
    public string ModeloNF { get; set; }
}

/// <summary>
/// ViaTransporte is nullable here but a non-nullable int in the import result. Passing that
/// result's value in converts implicitly, while the reverse direction needs a null check.
/// </summary>
public class ManipularVisibilidadeAbaMaquinasImportadasMiRequest
{
    public int? ViaTransporte { get; set; }
}

public class ManipularVisibilidadeAbaMaquinasImportadasMiResult
{
    public bool HabilitaAFRMM { get; set; }
}

public class ManipularVisibilidadeAbaSigaWebResult
{
    public bool HabilitarPainelSigaWeb { get; set; }
}

/// <summary>
/// Subtipo is a nullable char, and Modalidade is a nullable int matching the type of
/// ListaFixaModalidade.IdModalidade.
/// </summary>
public class ManipularVisibilidadeAbaSigaWebRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public char? Subtipo { get; set; }
    public int? Modalidade { get; set; }
    public char NovoUsadoVeiculo { get; set; }
}

public class ExibirAbaWebMotorsESigaWebRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
}

/// <summary>
/// The result reports two independent flags, one per tab, from a single company and branch request.
/// </summary>
public class ExibirAbaWebMotorsESigaWebResult
{
    public bool HabilitarAbaSigaWeb { get; set; }
    public bool HabilitarAbaWebMotors { get; set; }
}
/// <summary>
/// PedidoRecebimentoVeiculosModel declares no members of its own, so all of its members come from
/// VeiPedidoModel. An instance can be passed wherever a VeiPedidoModel is expected.
/// </summary>
public class PedidoRecebimentoVeiculosModel : VeiPedidoModel
{
}

/// <summary>
/// The request carries the operation object and the invoice header request together with flat
/// string copies of the transaction, state, fiscal code and taxation fields. The same six string
/// members appear in the import request below.
/// </summary>
public class VerificaNotaFiscalComplementarrequest
{
    public OperacaoRecebimentoVeiculoModel InfoOperacao { get; set; }
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public bool AjusteEstorno { get; set; }
    public bool NfRefNotaCancel { get; set; }
    public FatMovimentoCapaRequest InfoNotaFiscal { get; set; }
    public string PerguntaImportarNota { get; set; }
    public string PerguntaConfirmacaoSituacao { get; set; }
    public string TransacaoOperacao { get; set; }
    public string DesTransacaoOperacao { get; set; }
    public string UfOperacao { get; set; }
    public string CodigoCfoOperacao { get; set; }
    public string DescricaoCfoOperacao { get; set; }
    public string TributacaoOperacao { get; set; }
}

public class ValidaNotaFiscalReferenciadaResult
{
    public bool NfComplementar { get; set; }
}

/// <summary>
/// The import result is returned after reading an adjustment or reversal invoice. It holds
/// invoice-level dates, totals and tax values, plus one VeiculosNota per vehicle found.
/// </summary>
public class ImportaNotaAjusteEstornoRecebimentoVeiculosResult
{
    /// <summary>
    /// DtaEntrada, DataInicio and DataDocumento are non-nullable DateTime and read as
    /// DateTime.MinValue if never set. DataFim and DataCompra are nullable and can report that no
    /// date was given.
    /// </summary>
    public DateTime DtaEntrada { get; set; }
    public bool UtilizouImportacao { get; set; }
    public int? Fornecedor { get; set; }
    public decimal? BasePisUsado { get; set; }
    public decimal? BaseCofinsUsado { get; set; }
    public int ViaTransporte { get; set; }
    public string? ModeloNf { get; set; }
    public string? ChaveAcesso { get; set; }
    public int Modalidade { get; set; }
    public string? NomeArqDanf { get; set; }
    public bool DescontarValorICMSDesoneradoNota { get; set; }
    public decimal? ValCompra { get; set; }
    public decimal? ValorDesconto { get; set; }
    public decimal? EncFinanceiros { get; set; }
    public decimal? ValorFrete { get; set; }
    public decimal? ValorSeguro { get; set; }
    public decimal? ValICMSDesonerado { get; set; }
    public int? MotivoICMSDesonerado { get; set; }
    public decimal? BaseIpi { get; set; }
    public decimal? ValorIpi { get; set; }
    public decimal? BaseIcms { get; set; }
    public decimal? PercIcms { get; set; }
    public decimal? ValorIcms { get; set; }
    public decimal? BaseIcmsRetido { get; set; }
    public decimal? ValorIcmsRetido { get; set; }
    public decimal? BaseIcmsRetidoARecolher { get; set; }
    public decimal? ValorIcmsRetidoARecolher { get; set; }
    public decimal? BCOperProp { get; set; }
    public decimal? BasePis { get; set; }
    public decimal? ValorPis { get; set; }
    public decimal? BaseCofins { get; set; }
    public decimal? ValorCofins { get; set; }   
    /// <summary>
    /// SomarPisCofins is a plain bool, false by default, unlike the nullable PIS/COFINS bases and
    /// values above it.
    /// </summary>
    public bool SomarPisCofins { get; set; }
    public DateTime DataInicio { get; set; }
    public DateTime? DataFim { get; set; }
    public DateTime? DataCompra { get; set; }
    public DateTime DataDocumento { get; set; }
    public List<VeiculosNota> VeiculosNaNota { get; set; }
    
    /// <summary>
    /// The constructor creates an empty VeiculosNaNota list, so callers can add vehicles or count
    /// them without first checking for null. Assigning null to the property afterwards would remove
    /// that guarantee.
    /// </summary>
    public ImportaNotaAjusteEstornoRecebimentoVeiculosResult()
    {
        VeiculosNaNota = new List<VeiculosNota>();
    }
}


/// <summary>
/// VerificaCamposVeiculos carries the vehicle fields that are checked together. Model, colour,
/// formula, category and the four taxation codes are non-nullable and default to null or 0. Only
/// Pacote and PrecoConcessionaria are declared nullable.
/// </summary>
public class VerificaCamposVeiculos
{
    public int Revenda { get; set; }
    public int Empresa { get; set; }
    public string Modelo { get; set; }
    public string Cor { get; set; }
    public string Formula { get; set; }
    public int Categoria { get; set; }
    public int TributaVeiculo { get; set; }
    public int TributaFrete { get; set; }
    public int TributaSeguro { get; set; }
    public int TributaOpcionais { get; set; }
    public string? Pacote { get; set; }
    public decimal? PrecoConcessionaria { get; set; }
}

/// <summary>
/// Empresa and Revenda are required ints, while the selected company, branch, note number and
/// series are nullable. A request can therefore name no selected invoice at all.
/// </summary>
public class ImportarNotaFiscalRecebimentoVeiculosRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public char SubTipoTransacaoInterno { get; set; }
    public bool NfRefNotaCancel { get; set; }
    public int? CodEmpresaSelecionada { get; set; }
    public int? CodRevendaSelecionada { get; set; }
    public long? NotaSelecionada { get; set; }
    public string? SerieNotaSelecionada { get; set; }
    public DateTime? DataSaidaNf { get; set; }
    public long? ContatoCancelIndevida { get; set; }
    public bool CalcPisCofins { get; set; }
    public string PerguntaContatoENotaExistente { get; set; }
    /// <summary>
    /// This member starts with a lower-case letter, while the matching member of the
    /// complementary-invoice request is PerguntaConfirmacaoSituacao. Case-sensitive name matching
    /// will not pair the two.
    /// </summary>
    public string perguntaConfirmacaoSituacao { get; set; }
    public string TransacaoOperacao { get; set; }
    public string DesTransacaoOperacao { get; set; }
    public string UfOperacao { get; set; }
    public string CodigoCfoOperacao { get; set; }
    public string DescricaoCfoOperacao { get; set; }
    public string TributacaoOperacao { get; set; }
    public OperacaoRecebimentoVeiculoModel InfoOperacao { get; set; }
}
