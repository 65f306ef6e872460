/*
 * Defines the request and response shapes for looking up vehicle-receiving invoices, with no logic
 * beyond initializing one list. There are filter parameters, a simplified result listing an
 * invoice with its vehicles, a key type for one invoice, a full invoice model with DataAnnotations
 * limits, and a wrapper that pairs the full invoice with its vehicle list. Several of these types
 * carry the same identifying fields (Empresa, Revenda, NumeroNotaFiscal, SerieNotaFiscal,
 * TipoTransacao, Contador), so values read from one can fill another. The numeric types of those
 * fields differ between some of the types, as noted on each. The Range and MaxLength limits take
 * effect only when a DataAnnotations validator or model binding checks the object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Filter set for an invoice search. Empresa and Revenda are non-nullable, so they are always
    /// present and default to 0 when unset. Every other filter is nullable and can be left null.
    /// </summary>
    public class ParametrosConsultaNotaFiscalRecebimentoVeiculos
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Declared as bool? here and in RetornaInformacoesSaidaVeiculosModel, but as int? in
        /// ConsultaNotaFiscalRecebimentoVeiculosModel. A value moved between them needs an explicit
        /// conversion.
        /// </summary>
        public bool? RevendaCompromisso { get; set; }
        /// <summary>
        /// As int?, this filter holds at most 2,147,483,647, while the invoice-number fields in the
        /// result, key and full model types are long. The full model's Range allows up to
        /// 999,999,999,999.
        /// </summary>
        public int? NumeroNotaFiscal { get; set; }
        public DateTime? DataFaturamento { get; set; }
        /// <summary>
        /// Start and end of an entry-date range. Each end is nullable on its own, and nothing in
        /// this type checks that the start is not after the end.
        /// </summary>
        public DateTime? DataEntradaInicio { get; set; }
        public DateTime? DataEntradaFinal { get; set; }
    }

    /// <summary>
    /// Inherits every filter above and adds the series, transaction type and counter. Together with
    /// the inherited NumeroNotaFiscal, these are the same key fields that
    /// ParametrosConsultaVeiculoRecebimentoVeiculos holds, but here the number is int? rather than
    /// long.
    /// </summary>
    public class ParametrosAbaManutencaoRecebimentoVeiculos : ParametrosConsultaNotaFiscalRecebimentoVeiculos
    {
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        /// <summary>
        /// Non-nullable, so an unset counter is sent as 0 rather than being left out.
        /// </summary>
        public int Contador { get; set; }
    }

    /// <summary>
    /// One invoice row from a short lookup. It holds the invoice key fields, the document date and
    /// the vehicles listed on that invoice.
    /// </summary>
    public class ConsultaSimplificadaRecebimentoVeiculosResult
    {

        /// <summary>
        /// Starts VeiculosDaNota as an empty list, so code can add vehicles or iterate without a
        /// null check. The public setter can still replace the list, including with null.
        /// </summary>
        public ConsultaSimplificadaRecebimentoVeiculosResult()
        {
            VeiculosDaNota = new List<InfoVeiculosDaNotaSimplificada>();
        }
        /// <summary>
        /// Declared as long, matching the key type and the full model, unlike the int? filter in
        /// ParametrosConsultaNotaFiscalRecebimentoVeiculos.
        /// </summary>
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
        /// <summary>
        /// Nullable here, while the full model declares DtaDocumento as a non-nullable DateTime.
        /// Copying from this type into that one needs a value for the null case.
        /// </summary>
        public DateTime? DtaDocumento { get; set; }
        public List<InfoVeiculosDaNotaSimplificada> VeiculosDaNota { get; set; }
    }

    /// <summary>
    /// One vehicle line inside ConsultaSimplificadaRecebimentoVeiculosResult. All four members are
    /// strings with no length limits or Required attributes, so any of them can be null.
    /// </summary>
    public class InfoVeiculosDaNotaSimplificada
    {
        public string Chassi { get; set; }
        public string Veiculo { get; set; }
        public string DesModelo { get; set; }
        public string DesCor { get; set; }
    }

    /// <summary>
    /// Identifies a single invoice by company, dealer, number, series, transaction type and
    /// counter. These are the same six fields the simplified result carries, with the same types.
    /// </summary>
    public class ParametrosConsultaVeiculoRecebimentoVeiculos
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Declared as long, so a NumeroNotaFiscal taken from
        /// ConsultaSimplificadaRecebimentoVeiculosResult fits without conversion. Taking it from
        /// the int? filter needs a widening and a null check.
        /// </summary>
        public long NumeroNotaFiscal { get; set; }
        /// <summary>
        /// No MaxLength here, unlike SerieNotaFiscal in the full model, which is limited to 5
        /// characters.
        /// </summary>
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
    }

    /// <summary>
    /// Classe responsável por representar um ConsultaNotaFiscalRecebimentoVeiculos.
    /// </summary>
    public class ConsultaNotaFiscalRecebimentoVeiculosModel
    {
        ///<inheritdoc cref="int"/>
        [Required()]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        ///<inheritdoc cref="int"/>
        [Required()]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        ///<inheritdoc cref="long"/>
        [Required()]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long NumeroNotaFiscal { get; set; }

        ///<inheritdoc cref="string"/>
        [Required()]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        ///<inheritdoc cref="string"/>
        [Required()]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        ///<inheritdoc cref="int"/>
        [Required()]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Contador { get; set; }

        ///<inheritdoc cref="char"/>
        [Required()]
        public char Status { get; set; }

        ///<inheritdoc cref="long?"/>
        public long? Contato { get; set; }

        ///<inheritdoc cref="int?"/>
        public int? Cliente { get; set; }

        ///<inheritdoc cref="DateTime"/>
        [Required()]
        public DateTime DtaDocumento { get; set; }

        ///<inheritdoc cref="DateTime"/>
        [Required()]
        public DateTime DtaEntradaSaida { get; set; }

        ///<inheritdoc cref="int?"/>
        public int? FatoOperacao { get; set; }

        ///<inheritdoc cref="int?"/>
        public int? Departamento { get; set; }

        ///<inheritdoc cref="int"/>
        [Required()]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int ViaTransporte { get; set; }

        ///<inheritdoc cref="int?"/>
        public int? Motivo { get; set; }

        ///<inheritdoc cref="long?"/>
        public long? Operacao { get; set; }

        ///<inheritdoc cref="char"/>
        [Required()]
        public char Modalidade { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? TotNotaFiscal { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValBaseIpi { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? TotIpi { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValDesconto { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValSeguro { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValFrete { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? BaseIcmsFsee { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValIcmFreteSeguro { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValIsentoFsee { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValOutrosFsee { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? DiferIcmsReduzFsee { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValEncargosFinanceiros { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? PlanoCapitalizacao { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? BcOperPropria { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValContribuicao { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValFloorPlan { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValHoldback { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? BaseIcmsFrete { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValIcmsFrete { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? BaseIcmsSeguro { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValIcmsSeguro { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValBaseIcms { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValIcms { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValBaseIcmRetido { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValIcmsRetido { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValBcFcp { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValFcpSt { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValBcfcpSt { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValBcicmsUfDest { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValIcmsPartilUfDest { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValIcmsPartilUfRem { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValIcmsCombPobreza { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValBasePisSubtributa { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValPisSubstTributaria { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValBaseCofinsSubtributa { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValCofinsSubstTributa { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? TotMercadoria { get; set; }

        ///<inheritdoc cref="int?"/>
        public int? Pedido { get; set; }

        ///<inheritdoc cref="int?"/>
        public int? VendedorVeiculo { get; set; }

        ///<inheritdoc cref="char?"/>
        public char? TipoPintura { get; set; }

        ///<inheritdoc cref="string"/>
        [MaxLength(10)]
        public string Pacote { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValBonificacaoVeiculo { get; set; }

        ///<inheritdoc cref="string"/>
        [MaxLength(50)]
        public string NfeChaveAcesso { get; set; }

        ///<inheritdoc cref="int?"/>
        public int? UsadoCrEmpresa { get; set; }

        ///<inheritdoc cref="int?"/>
        public int? UsadoCrRevenda { get; set; }

        ///<inheritdoc cref="string"/>
        [MaxLength(20)]
        public string PaisOrigem { get; set; }

        ///<inheritdoc cref="DateTime?"/>
        public DateTime? DtaGarantiaUsado { get; set; }

        ///<inheritdoc cref="long?"/>
        public long? UsadoCrTitulo { get; set; }

        ///<inheritdoc cref="string"/>
        [MaxLength(2)]
        public string UsadoCrDuplicata { get; set; }

        ///<inheritdoc cref="string"/>
        [MaxLength(17)]
        public string ChassiPaisOrigem { get; set; }

        ///<inheritdoc cref="int?"/>
        public int? UsadoCrCliente { get; set; }

        ///<inheritdoc cref="string"/>
        [MaxLength(2)]
        public string UsadoCrTipo { get; set; }

        ///<inheritdoc cref="char?"/>
        public char? TipoIndustrializacao { get; set; }

        ///<inheritdoc cref="char?"/>
        public char? SomaIcmsNormal { get; set; }

        ///<inheritdoc cref="char?"/>
        public char? NotaProdutoImportado { get; set; }

        ///<inheritdoc cref="string"/>
        [MaxLength(36)]
        public string CodigoFci { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? PrecoEcommerce { get; set; }

        ///<inheritdoc cref="char?"/>
        public char? DisponivelEcommerce { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ImpostoImportacao { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValDespAduaneira { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValServicoComander { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValBasePis { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValPis { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValBaseCofins { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValCofins { get; set; }

        ///<inheritdoc cref="string"/>
        [MaxLength(3)]
        public string CodModeloNfUsofiscal { get; set; }

        ///<inheritdoc cref="char?"/>
        public char? SomarIiTotalNf { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? BaseIcmsAuxOutros { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValorIcmsAuxOutros { get; set; }

        ///<inheritdoc cref="double?"/>
        public double? AliqIcmsAuxOutros { get; set; }

        ///<inheritdoc cref="int?"/>
        public int? CodtributacaoVeiculo { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValBaseMajoracaoCofins { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValMajoracaoCofins { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValAfrmm { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? IcmsDesonerado { get; set; }

        ///<inheritdoc cref="int?"/>
        public int? MotivoDesoneracao { get; set; }

        ///<inheritdoc cref="char?"/>
        public char? IcmsdesoneradoDescontadonota { get; set; }

        ///<inheritdoc cref="string"/>
        [MaxLength(100)]
        public string NomeArqDanfe { get; set; }

        ///<inheritdoc cref="char?"/>
        public char? RefereOutraNf { get; set; }

        ///<inheritdoc cref="long?"/>
        public long? ContatoCancelIndevida { get; set; }

        ///<inheritdoc cref="string"/>
        [MaxLength(15)]
        public string CodEanGtin { get; set; }

        ///<inheritdoc cref="string"/>
        [MaxLength(15)]
        public string CodEanTribGtin { get; set; }

        ///<inheritdoc cref="char?"/>
        public char? OrigemBircarRenault { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? BaseIcmsretARecolher { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValorIcmsretARecolher { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValDescIncondicional { get; set; }

        ///<inheritdoc cref="decimal?"/>
        public decimal? ValFundoReserva { get; set; }

        ///<inheritdoc cref="string"/>
        [MaxLength(50)]
        public string NfeReferencialChaveAcesso { get; set; }

        ///<inheritdoc cref="int?"/>
        public int? RevendaCompromisso { get; set; }

    }

    /// <summary>
    /// Bundles company, dealer and flag values with one full invoice and its vehicle list.
    /// </summary>
    public class RetornaInformacoesSaidaVeiculosModel
    {
        public int Empresa { get; set; }

        /// <summary>
        /// Plain int with no Range attribute, unlike Revenda in the full model, which is limited to
        /// 0–99 when validated.
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        /// Declared as bool? here, matching the search filter but not the int? RevendaCompromisso
        /// inside InfoNotaFiscal.
        /// </summary>
        public bool? RevendaCompromisso { get; set; }

        /// <summary>
        /// Holds the full invoice record. It is null until assigned, because this class has no
        /// constructor.
        /// </summary>
        public ConsultaNotaFiscalRecebimentoVeiculosModel InfoNotaFiscal { get; set; }

        /// <summary>
        /// Not initialized, unlike VeiculosDaNota in the simplified result, so it is null until
        /// set. Code that iterates it must check for null or assign a list first.
        /// </summary>
        public List<ConsultaVeiculoRecebimentoVeiculosModel> InfoVeiculosNota { get; set; }

    }
}
