/*
 * Defines the data carriers for an individual inventory adjustment: a full stock-item record with
 * DataAnnotations limits, a search request, small request/result pairs relating quantities to unit
 * and total ICMS-retained values, a litigation-quantity toggle, item-detail loading and the
 * adjustment request itself. None of the classes holds logic. Validation only happens where a
 * model binder or Validator evaluates the attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Stock-item record in which most non-nullable members are marked [Required] and nullable ones
    /// are optional unless an attribute says otherwise.
    /// </summary>
    public class ConsultaAjusteIndividualInventarioModel
    {
        /// <summary>
        /// [Required] cannot fail on an int, since an unset int is 0 rather than null, so the Range
        /// does the real checking: -1 and 1000000 fail, 999999 passes.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }
        /// <summary>
        /// A char is likewise never null, so an unset value '\0' still passes [Required].
        /// </summary>
        [Required]
        public Char ClassAbc { get; set; }
        [Required]
        public Char ClassXyz { get; set; }
        /// <summary>
        /// On strings [Required] does reject null, empty and whitespace-only text, and MaxLength(2)
        /// then rejects "ABC" while accepting "AB".
        /// </summary>
        [Required]
        [MaxLength(2)]
        public string LocacaoZona { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int LocacaoRua { get; set; }
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int LocacaoEstante { get; set; }
        /// <summary>
        /// The shelf part is free text of up to three characters, whereas the numeric location
        /// parts are bounded by Range.
        /// </summary>
        [Required]
        [MaxLength(3)]
        public string LocacaoPrateleira { get; set; }
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int LocacaoNumero { get; set; }
        /// <summary>
        /// An unset DateTime is DateTime.MinValue, which passes [Required]; none of these dates is
        /// range-checked.
        /// </summary>
        [Required]
        public DateTime DtaSaida { get; set; }
        [Required]
        public DateTime DtaUltEntrada { get; set; }
        /// <summary>
        /// Quantities are double while costs such as CusUltEntrada are decimal, so arithmetic
        /// mixing the two needs explicit conversion.
        /// </summary>
        [Required]
        public double QtdUltEntrada { get; set; }
        [Required]
        public decimal CusUltEntrada { get; set; }
        [Required]
        public DateTime DtaUltCompra { get; set; }
        [Required]
        public double QtdUltCompra { get; set; }
        [Required]
        public decimal CusUltCompra { get; set; }
        [Required]
        public double DemandaMes { get; set; }
        [Required]
        public double DemandaMedia { get; set; }
        [Required]
        public double DemandaAjustada { get; set; }
        [Required]
        public double DemandaBalcao { get; set; }
        [Required]
        public double DemandaOficina { get; set; }
        [Required]
        public double DemandaTelemark { get; set; }
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int OcorrenciaVendas { get; set; }
        [Required]
        public decimal ValEstoque { get; set; }
        [Required]
        public double QtdContabil { get; set; }
        [Required]
        public double QtdPedida { get; set; }
        [Required]
        public double QtdResOficina { get; set; }
        [Required]
        public double QtdNegociacao { get; set; }
        [Required]
        public double QtdAlocada { get; set; }
        [Required]
        public double QtdOrcada { get; set; }
        [Required]
        public double QtdLitigio { get; set; }
        [Required]
        public double QtdTransito { get; set; }
        [Required]
        public double QtdTerceiros { get; set; }
        [Required]
        public double QtdConferencia { get; set; }
        [Required]
        public double QtdComprometida { get; set; }
        [Required]
        public double QtdFabricacao { get; set; }
        [Required]
        public decimal ValEstMoeda1 { get; set; }
        [Required]
        public decimal ValEstMoeda2 { get; set; }
        [Required]
        public decimal ValEstMoeda3 { get; set; }
        [Required]
        public char SituacaoItem { get; set; }
        [Required]
        public DateTime DtaUltAlteracao { get; set; }
        [Required]
        public decimal BaseIcmsRetido { get; set; }
        [Required]
        public char TipoBloqueio { get; set; }
        [Required]
        public DateTime DtaPrimEntrada { get; set; }
        [Required]
        public char TipoPrimEntrada { get; set; }
        [Required]
        public char TipoFabricacao { get; set; }
        /// <summary>
        /// Bounded 0 to 999999, the same as Empresa and OcorrenciaVendas.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int OrdemTransacao { get; set; }
        /// <summary>
        /// From here most members are nullable and unmarked, so null is a valid value; MaxLength on
        /// a string accepts null too.
        /// </summary>
        public decimal? TaxaEsgotamento { get; set; }
        public double? QtdReserva { get; set; }
        public double? PontoReposicao { get; set; }
        public double? EstoqueMedio { get; set; }
        public double? EstoqueMaximo { get; set; }
        public DateTime? DtaPrimSaida { get; set; }
        /// <summary>
        /// These A-suffixed location fields repeat the two- and three-character limits of the main
        /// location, but their numeric parts carry no Range.
        /// </summary>
        [MaxLength(2)]
        public string LocacaoZonaA { get; set; }
        public int? LocacaoRuaA { get; set; }
        public int? LocacaoEstanteA { get; set; }
        [MaxLength(3)]
        public string LocacaoPrateleiraA { get; set; }
        public int? LocacaoNumeroA { get; set; }
        public decimal? ValEstoqueSemIcmsret { get; set; }
        public double? PctMargemLucro { get; set; }
        public DateTime? DtaEnvioVolvo { get; set; }
        public decimal? ValIcmsRetido { get; set; }
        [MaxLength(20)]
        public string CodItemTransferencia { get; set; }
        [MaxLength(36)]
        public string CodigoFci { get; set; }
        public double? PrcImportacaoCi { get; set; }
        public double? QtdPertenceTerceiros { get; set; }
        /// <summary>
        /// After the nullable block, only QtdBoutique, QtdNegociacaoBoutique, DesItemEstoque and
        /// ItemEstoquePub are marked required.
        /// </summary>
        [Required]
        public double QtdBoutique { get; set; }
        [Required]
        public double QtdNegociacaoBoutique { get; set; }
        /// <summary>
        /// These quantities are decimal? rather than the double used by the quantities above.
        /// </summary>
        public decimal? QtdEntregaFutura { get; set; }
        public decimal? QtdVendaFutura { get; set; }
        public decimal? QtdOrdem { get; set; }
        public Char? EnviadoDatalake { get; set; }
        public DateTime? DtaEnviadoDatalake { get; set; }
        public double? QtdeReposAtualAutopartVw { get; set; }
        public decimal? ValEstoqueTerceiros { get; set; }
        public Char? IntegraEcommerce { get; set; }
        public double? EstoqueIdealMadFixoToy { get; set; }
        public int? AgrupoItem { get; set; }
        public DateTime? DtaEstoqueAlterado { get; set; }
        public Int64? CodigoItemAlvodor { get; set; }
        public double? ValFreteEcommerce { get; set; }
        public double? NivelMaximo { get; set; }
        public double? NivelMinimo { get; set; }
        public Char? DsmEnvioLocacao { get; set; }
        public double? QtdMovInterna { get; set; }
        public Char? DsmEnvioCorrecao { get; set; }
        public decimal? ValEstoqueCustoAjustado { get; set; }
        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }
        public Char? Situacao { get; set; }
        /// <summary>
        /// Text code of up to 20 characters kept alongside the numeric ItemEstoque; being a string,
        /// [Required] here rejects null or blank values.
        /// </summary>
        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }
        public ConsultaAjusteIndividualInventarioModel()
        {
        }
    }

    /// <summary>
    /// Search request in which only Empresa and Revenda are marked required, and those two ints can
    /// never fail it; the three item filters are optional and may all be null.
    /// </summary>
    public class ConsultaAjusteIndividualInventarioRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public int? ItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoquePub { get; set; }
    }

    /// <summary>
    /// Each request/result pair here holds a nullable quantity and one amount in the request and a
    /// single non-nullable decimal in the result, which reads 0 when never set. The classes only
    /// carry values; no calculation happens in them.
    /// </summary>
    public class BaseIcmsRetUnitExitRequest
    {
        public decimal? Qtde { get; set; }
        public decimal? BaseIcmsRetUnit { get; set; }
    }

    public class BaseIcmsRetUnitExitResult
    {
        public decimal TotalBaseIcmsRet { get; set; }
    }

    public class ValorIcmsRetUnitExitRequest
    {
        public decimal? Qtde { get; set; }
        public decimal? ValorIcmsRetUnit { get; set; }
    }
    
    public class ValorIcmsRetUnitExitResult
    {
        public decimal TotalValorCmsRet { get; set; }
    }

    /// <summary>
    /// These pairs run the other way: the request holds a total field and the result holds the
    /// matching unit field.
    /// </summary>
    public class TotalBaseIcmsRetExitRequest
    {
        public decimal? Qtde { get; set; }
        public decimal? TotalBaseIcmsRet { get; set; }
    }

    public class TotalBaseIcmsRetExitResult
    {
        public decimal BaseIcmsRetUnit { get; set; }
    }

    public class TotalValorCmsRetExitRequest
    {
        public decimal? Qtde { get; set; }
        public decimal? TotalValorCmsRet { get; set; }
    }

    public class TotalValorCmsRetExitResult
    {
        public decimal ValorIcmsRetUnit { get; set; }
    }

    /// <summary>
    /// The request holds ValorTotal and the result holds Valor.
    /// </summary>
    public class ValorTotalExitRequest
    {
        public decimal? Qtde { get; set; }
        public decimal? ValorTotal { get; set; }
    }

    public class ValorTotalExitResult
    {
        public decimal Valor { get; set; }
    }

    /// <summary>
    /// Adds the CkbQtdLitigio char flag and a litigation quantity to the quantity and value inputs;
    /// the result carries a nullable quantity alongside a non-nullable total.
    /// </summary>
    public class ValorExitRequest
    {
        public Char? CkbQtdLitigio { get; set; }
        public decimal? Qtde { get; set; }
        public decimal? QtdeLitigio { get; set; }
        public decimal? Valor { get; set; }
    }

    public class ValorExitResult
    {

        public decimal? Qtde { get; set; }
        public decimal ValorTotal { get; set; }
    }

    /// <summary>
    /// Uses the same flag as ValorExitRequest, but the item is identified by Empresa, Revenda and
    /// ItemEstoque, and quantities are double? instead of decimal?.
    /// </summary>
    public class QtdLitigioClickRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int ItemEstoque { get; set; }
        public Char? CkbQtdLitigio { get; set; }
        public double? QtdLitigio { get; set; }
        public double? Qtde { get; set; }
    }

    /// <summary>
    /// Both values are nullable doubles, unlike the decimal total in ValorExitResult, so passing
    /// values between the two needs casts.
    /// </summary>
    public class QtdLitigioClickResult
    {
        public double? Qtde { get; set; }
        public double? Valor { get; set; }
    }

    public class CarregaDetalhesItemRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int ItemEstoque { get; set; }
        [Required]
        public int Usuario { get; set; }
    }

    /// <summary>
    /// Result of loading an item: three flags for enabling controls, an alert text, and the
    /// available quantity with average cost and ICMS-retained values.
    /// </summary>
    public class CarregaDetalhesItemResult
    {
        public bool BtnAjustarEnabled { get; set; }
        public bool BtnRelAjusteEnabled { get; set; }
        public bool CkbIntegraPisCofinsEnabled { get; set; }

        public string MensagemAlerta { get; set; }

        public double Disponivel { get; set; }
        public decimal CustoMedio { get; set; }
        public decimal BaseIcmsRetido { get; set; }
        public decimal ValorIcmsRet { get; set; }
    }

    /// <summary>
    /// Pairs a numeric result code with a message; the meaning of the code values is not defined in
    /// this class.
    /// </summary>
    public class VerSubstituicaoModel
    {
        public int Result { get; set; }
        public string Mensagem { get; set; }
    }

    /// <summary>
    /// Adjustment request in which the identifiers and user are marked required, but as ints they
    /// always pass; only ItemEstoquePub is actually checked for a null or blank value.
    /// </summary>
    public class AjustarIndividualInventarioRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int ItemEstoque { get; set; }
        [Required]
        public int Usuario { get; set; }
        
        [Required]
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        /// <summary>
        /// These values are double? even though CarregaDetalhesItemResult returns CustoMedio,
        /// BaseIcmsRetido and ValorIcmsRet as decimal, so copying between them needs conversion.
        /// </summary>
        public double? QtdContabil { get; set; }
        public double? QtdLitigio { get; set; }
        public double? QtdDisponivel { get; set; }
        public double? CustoMedio { get; set; }
        public double? BaseIcmsRetido { get; set; }
        public double? ValorIcmsRet { get; set; }
        public int? TipoAjuste { get; set; }

        /// <summary>
        /// The Ckb flags are nullable chars, so an unset flag is null; which char value counts as
        /// checked is not fixed by this class.
        /// </summary>
        public Char? CkbQuantidade { get; set; }
        public Char? CkbValor { get; set; }
        public Char? CkbBaseIcmsRetido { get; set; }
        public Char? CkbValorIcmsRetido { get; set; }
        public Char? CkbQtdLitigio { get; set; }

        public string CodTransacao { get; set; }
        public int? ViaTransporte { get; set; }
        public int? Departamento { get; set; }
        public string Motivo { get; set; }
        /// <summary>
        /// These amounts mirror the fields of the Exit request/result classes above, but as double?
        /// rather than decimal.
        /// </summary>
        public double? Qtde { get; set; }
        public double? Valor { get; set; }
        public double? BaseIcmsRetUnit { get; set; }
        public double? ValorIcmsRetUnit { get; set; }
        public double? ValorTotal { get; set; }
        public double? TotalBaseIcmsRet { get; set; }
        public double? TotalValorCmsRet { get; set; }
        public Char? CkbIntegraPisCofins { get; set; }
        /// <summary>
        /// Carries the answer to the invoice question as free text, not as a bool.
        /// </summary>
        public string PerguntaGerarNotaFiscal { get; set; }
    }
}
