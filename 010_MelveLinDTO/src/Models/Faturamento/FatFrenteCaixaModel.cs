/*
 * Carries frente de caixa records. FatFrenteCaixaBaseModel holds the five key fields Empresa,
 * Revenda, Contato, Origem and TipoOs. FatFrenteCaixaModel extends it with situation, transaction,
 * tax, guarantee, NF-e and reference-note fields. For an update,
 * FatFrenteCaixaEstruturaUpdateModel carries the new data together with the key as it was.
 * FatFrenteCaixaUpdateModel's constructor merges the two, taking the Original* values from the old
 * key and the rest from the new data, so old and new key values travel side by side. The remaining
 * classes are small request, result and parallel shapes.
 */
using MelveLin.DTO.Models.Geral;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Its five members identify one record. This is also the type of the IdentificadorRegistro
    /// sent with an update.
    /// </summary>
    public class FatFrenteCaixaBaseModel
    {
        /// <summary>
        /// Empresa, Revenda, Contato and Origem are value types, so [Required] cannot catch a
        /// missing one. An omitted value arrives as 0 or '\0'.
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public long Contato { get; set; }

        [Required]
        public char Origem { get; set; }

        /// <summary>
        /// TipoOs is a string, so [Required] does reject null, empty and whitespace-only values
        /// here. FatExpedicaoModel and FatFrenteCaixaOldModel type their TipoOS as a single char.
        /// </summary>
        [Required]
        public string TipoOs { get; set; }
    }

    /// <summary>
    /// Adds the non-key columns. The required members are Situacao, TipoTransacao, Caixa,
    /// TipoOperacao and EnviadoSefaz; the rest are nullable values or strings with at most a length
    /// cap.
    /// </summary>
    public class FatFrenteCaixaModel : FatFrenteCaixaBaseModel
    {
        [Required]
        public char Situacao { get; set; }

        /// <summary>
        /// Fails validation when null, empty, whitespace-only or longer than three characters.
        /// </summary>
        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        /// <summary>
        /// No range limit applies here, unlike the [Range(0,99)] on Caixa in
        /// FatFrenteCaixaOldModel.
        /// </summary>
        [Required]
        public int Caixa { get; set; }

        [Required]
        public char TipoOperacao { get; set; }

        public long? NroOrcamento { get; set; }

        public char? Seguradora { get; set; }

        public int? ClienteEmissaoNf { get; set; }

        public char? TipoVenda { get; set; }

        /// <summary>
        /// Monetary amounts in this class are decimal, while FatFrenteCaixaOldModel holds most of
        /// the same amounts as double.
        /// </summary>
        public decimal? BaseIcmsStveic { get; set; }

        public decimal? ValorIcmsStveic { get; set; }

        public char? CalculaPisCofins { get; set; }

        public char? DiminuiIpiDoTotal { get; set; }
        
        public decimal? ValPisSt { get; set; }
        
        public decimal? ValBasePcc { get; set; }
        
        public decimal? ValCofinsSt { get; set; }
        
        public decimal? ValCsll { get; set; }

        public char? NfRevisaoSeparada { get; set; }

        public int? ClienteFaturamento { get; set; }

        /// <summary>
        /// The guarantee fields come in date and number pairs, and either half may be null on its
        /// own.
        /// </summary>
        public DateTime? DtaNfdesclivreGarantia { get; set; }
       
        public long? NnfDesclivreGarantia { get; set; }
        
        public DateTime? DtaRecebeuGarantia { get; set; }
        
        public long? NnfRecebeuGarantia { get; set; }
        
        public decimal? ValCustoVeiculo { get; set; }
        
        public decimal? ValInssRetido { get; set; }
        
        public decimal? ValIcmsComoDesconto { get; set; }
        
        public char? AgrupaDuplicata { get; set; }

        /// <summary>
        /// There is no pattern check here. FatFrenteCaixaOldModel restricts its counterpart to 'S'
        /// or 'N'.
        /// </summary>
        [Required]
        public char EnviadoSefaz { get; set; }

        public int? UsuarioEnvouOsfrcx { get; set; }

        /// <summary>
        /// MaxLength accepts null, so this and the other length-capped strings below fail only when
        /// a longer value is given, for example three characters here.
        /// </summary>
        [MaxLength(2)]
        public string NfeTipoEnvio { get; set; }
        
        public char? BaseIssqnBruta { get; set; }

        [MaxLength(10)]
        public string NfeWebservice { get; set; }

        public char? NotaJaEmitida { get; set; }

        /// <summary>
        /// AliquotaIssqn and PctBaseInss stay double, even though amounts next to them such as
        /// BaseInss are decimal.
        /// </summary>
        public double? AliquotaIssqn { get; set; }

        public double? PctBaseInss { get; set; }

        public decimal? BaseInss { get; set; }

        public int? CepLocalServico { get; set; }

        public char? CondicaopagDiferente { get; set; }

        public char? TipoIndustrializacao { get; set; }

        public int? FatoperacaoOriginalPt { get; set; }

        public char? CalcularIcmsStBruto { get; set; }

        [MaxLength(3)]
        public string TipoTransacaoPecasNfsep { get; set; }

        public char? EncomendaVendaFutura { get; set; }
        
        [MaxLength(100)]
        public string ContatoNfsimplesFatSai { get; set; }
        
        public long? CodigoNfordem { get; set; }

        /// <summary>
        /// The NfReferencial* members describe a referenced note by number, series, transaction and
        /// counter; each one is optional.
        /// </summary>
        public long? NfReferencialNota { get; set; }

        [MaxLength(5)]
        public string NfReferencialSerie { get; set; }

        [MaxLength(3)]
        public string NfReferencialTransacao { get; set; }

        public int? NfReferencialContador { get; set; }

        public char? NfAjusteEstorno { get; set; }

        /// <summary>
        /// Capped at 44 characters; null passes the check.
        /// </summary>
        [MaxLength(44)]
        public string NfeReferencialChaveAcesso { get; set; }

        public int? CodigosPagtoIrReinf { get; set; }

        public int? CodigosPagtoPccReinf { get; set; }

        public int? ClienteEmissaoNfS { get; set; }

        public int? ClienteFaturamentoS { get; set; }

        public char? SomaIcmsNormal { get; set; }

        public decimal? ValCustoMedioTerceiros { get; set; }

        public char? CtrlEmissaoTipo { get; set; }

        public char? IcmsdesoneradoDescontadonota { get; set; }

        public int? UsuarioIniciouEmissao { get; set; }

        /// <summary>
        /// The FatFrenteCaixaUpdateModel constructor does not copy this member, so it stays null on
        /// an update model built by that constructor.
        /// </summary>
        public int? EndClienteEmissaoNfPec { get; set; }
    }

    /// <summary>
    /// Wraps a single nullable char, where null means no value was supplied.
    /// </summary>
    public class FatFrenteCaixaSituacaoModel
    {
        public char? FrenteCaixa { get; set; }
    }

    /// <summary>
    /// Adds Original* copies of the five key fields. The inherited key members hold the new values
    /// and the Original* members hold the old ones. The inherited validation attributes still
    /// apply, while the Original* members carry none.
    /// </summary>
    public class FatFrenteCaixaUpdateModel : FatFrenteCaixaModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalContato { get; set; }
        public char OriginalOrigem { get; set; }
        public string OriginalTipoOs { get; set; }

        /// <summary>
        /// Builds the merged record. Each Original* key comes from registroOriginal, and the
        /// same-named inherited key, along with the other copied members, comes from registroBase.
        /// With no parameterless constructor, instances come only from this call. A null
        /// registroOriginal throws NullReferenceException on its first read. The assignments are
        /// independent, so their order has no effect. Example: registroOriginal.Contato 100 and
        /// registroBase.Contato 105 give OriginalContato 100 and Contato 105.
        /// </summary>
        public FatFrenteCaixaUpdateModel(FatFrenteCaixaModel registroBase, FatFrenteCaixaBaseModel registroOriginal) 
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;
            this.OriginalContato = registroOriginal.Contato;
            this.Contato = registroBase.Contato;
            this.OriginalOrigem = registroOriginal.Origem;
            this.Origem = registroBase.Origem;
            this.Situacao = registroBase.Situacao;
            this.TipoTransacao = registroBase.TipoTransacao;
            this.Caixa = registroBase.Caixa;
            this.TipoOperacao = registroBase.TipoOperacao;
            this.NroOrcamento = registroBase.NroOrcamento;
            // TipoOs is handled out of key order but pairs the same way: OriginalTipoOs comes from
            // the old key and TipoOs from the new data.
            this.OriginalTipoOs = registroOriginal.TipoOs;
            this.TipoOs = registroBase.TipoOs;
            this.Seguradora = registroBase.Seguradora;
            this.ClienteEmissaoNf = registroBase.ClienteEmissaoNf;
            this.TipoVenda = registroBase.TipoVenda;
            this.BaseIcmsStveic = registroBase.BaseIcmsStveic;
            this.ValorIcmsStveic = registroBase.ValorIcmsStveic;
            this.CalculaPisCofins = registroBase.CalculaPisCofins;
            this.DiminuiIpiDoTotal = registroBase.DiminuiIpiDoTotal;
            this.ValPisSt = registroBase.ValPisSt;
            this.ValBasePcc = registroBase.ValBasePcc;
            this.ValCofinsSt = registroBase.ValCofinsSt;
            this.ValCsll = registroBase.ValCsll;
            this.NfRevisaoSeparada = registroBase.NfRevisaoSeparada;
            this.ClienteFaturamento = registroBase.ClienteFaturamento;
            this.DtaNfdesclivreGarantia = registroBase.DtaNfdesclivreGarantia;
            this.NnfDesclivreGarantia = registroBase.NnfDesclivreGarantia;
            this.DtaRecebeuGarantia = registroBase.DtaRecebeuGarantia;
            this.NnfRecebeuGarantia = registroBase.NnfRecebeuGarantia;
            this.ValCustoVeiculo = registroBase.ValCustoVeiculo;
            this.ValInssRetido = registroBase.ValInssRetido;
            this.ValIcmsComoDesconto = registroBase.ValIcmsComoDesconto;
            this.AgrupaDuplicata = registroBase.AgrupaDuplicata;
            this.EnviadoSefaz = registroBase.EnviadoSefaz;
            this.UsuarioEnvouOsfrcx = registroBase.UsuarioEnvouOsfrcx;
            this.NfeTipoEnvio = registroBase.NfeTipoEnvio;
            this.BaseIssqnBruta = registroBase.BaseIssqnBruta;
            this.NfeWebservice = registroBase.NfeWebservice;
            this.NotaJaEmitida = registroBase.NotaJaEmitida;
            this.AliquotaIssqn = registroBase.AliquotaIssqn;
            this.PctBaseInss = registroBase.PctBaseInss;
            this.BaseInss = registroBase.BaseInss;
            this.CepLocalServico = registroBase.CepLocalServico;
            this.CondicaopagDiferente = registroBase.CondicaopagDiferente;
            this.TipoIndustrializacao = registroBase.TipoIndustrializacao;
            this.FatoperacaoOriginalPt = registroBase.FatoperacaoOriginalPt;
            this.CalcularIcmsStBruto = registroBase.CalcularIcmsStBruto;
            this.TipoTransacaoPecasNfsep = registroBase.TipoTransacaoPecasNfsep;
            this.EncomendaVendaFutura = registroBase.EncomendaVendaFutura;
            this.ContatoNfsimplesFatSai = registroBase.ContatoNfsimplesFatSai;
            this.CodigoNfordem = registroBase.CodigoNfordem;
            this.NfReferencialNota = registroBase.NfReferencialNota;
            this.NfReferencialSerie = registroBase.NfReferencialSerie;
            this.NfReferencialTransacao = registroBase.NfReferencialTransacao;
            this.NfReferencialContador = registroBase.NfReferencialContador;
            this.NfAjusteEstorno = registroBase.NfAjusteEstorno;
            this.NfeReferencialChaveAcesso = registroBase.NfeReferencialChaveAcesso;
            this.CodigosPagtoIrReinf = registroBase.CodigosPagtoIrReinf;
            this.CodigosPagtoPccReinf = registroBase.CodigosPagtoPccReinf;
            this.ClienteEmissaoNfS = registroBase.ClienteEmissaoNfS;
            this.ClienteFaturamentoS = registroBase.ClienteFaturamentoS;
            this.SomaIcmsNormal = registroBase.SomaIcmsNormal;
            this.ValCustoMedioTerceiros = registroBase.ValCustoMedioTerceiros;
            this.CtrlEmissaoTipo = registroBase.CtrlEmissaoTipo;
            this.IcmsdesoneradoDescontadonota = registroBase.IcmsdesoneradoDescontadonota;
            this.UsuarioIniciouEmissao = registroBase.UsuarioIniciouEmissao;
        }
    }

    /// <summary>
    /// Update request body. NovosDadosRegistro is the full new record and IdentificadorRegistro is
    /// the key before the change; they match the two parameters of the FatFrenteCaixaUpdateModel
    /// constructor.
    /// </summary>
    public class FatFrenteCaixaEstruturaUpdateModel
    {
        public FatFrenteCaixaModel NovosDadosRegistro { get; set; }
        public FatFrenteCaixaBaseModel IdentificadorRegistro { get; set; }
    }

    /// <summary>
    /// Carries only Empresa, Revenda and Contato, which is three of the five key fields, without
    /// Origem or TipoOs.
    /// </summary>
    public class ExisteNumeroNotaFiscalFrenteCaixaRequestModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public long Contato { get; set; }
    }

    /// <summary>
    /// A result row whose Situacao and Veiculo are strings, unlike the char Situacao of the other
    /// models here.
    /// </summary>
    public class ConsultarDetalhesTransacaoVeiculoResult
    {
        public string Local { get; set; }
        public int Nota { get; set; }
        public string TipoTransacao { get; set; }
        public string Veiculo { get; set; }
        public string Situacao { get; set; }
    }

    /// <summary>
    /// Repeats the fields of FatExpedicaoModel except ExpedicaoBalcao, and adds guarantee, NF-e,
    /// reference-note and NroEndereco fields. Names are more spelled out than in
    /// FatFrenteCaixaModel, and most amounts are double.
    /// </summary>
    public class FatFrenteCaixaOldModel : IdentificadorBaseAtendimentoModel
    {
      public long Contato { get; set; }
      public char Origem { get; set; }
      public char Situacao { get; set; }
      [MaxLength(3)]
      public string TipoTransacao { get; set; }
      /// <summary>
      /// Validation fails for a cashier number below 0 or above 99.
      /// </summary>
      [Range(0,99)]
      public int Caixa { get; set; }
      public char TipoOperacao { get; set; }
      public long? NumeroOrcamento { get; set; }
      public char TipoOS { get; set; }
      public char? Seguradora { get; set; }
      public int? ClienteEmissaoNF { get; set; }
      public char? TipoVenda { get; set; }
      public double? BaseIcmsSTVeiculo { get; set; }
      public double? ValorIcmsSTVeiculo { get; set; }
      public char? CalculaPisCofins { get; set; }
      public char? DiminuiIPIDoTotal { get; set; }
      public double? ValorPisST { get; set; }
      public double? ValorBasePCC { get; set; }
      public double? ValorCofinsPCC { get; set; }
      public double? ValorCSLL { get; set; }
      public char? NotaFiscalRevisaoSeparada { get; set; }
      public int? ClienteFaturamento { get; set; }
      public DateTime? DataNFDescLivreGarantia { get; set; }
      public long? NNFDescLivreGarantia { get; set; }
      public DateTime? DataRecebeuGarantia { get; set; }
      public long? NNFRecebeuGarantia { get; set; }
      public double? ValorCustoVeiculo { get; set; }
      public double? ValorInssRetido { get; set; }
      /// <summary>
      /// ValorInssComoDesconto and ValorIcmsComoDesconto are decimal, unlike the double amounts
      /// around them.
      /// </summary>
      public decimal? ValorInssComoDesconto { get; set; }
      public char? AgrupaDuplicata { get; set; }
      /// <summary>
      /// The pattern must match the whole value once the char is turned into text. Only 'S' or 'N'
      /// pass; a lowercase 's' or an unset '\0' fails with the given message.
      /// </summary>
      [RegularExpression("[NS]",ErrorMessage = "S -> Sim  N -> Não")]
      public char EnviadoSefaz { get; set; }
      public int? UsuarioEnviouOSFRCX { get; set; }
      public string NfeTipoEnvio { get; set; }
      public char? BaseIssqnBruta { get; set; }
      public string NfeWebService { get; set; }
      public char? NotaJaEmitida { get; set; }
      public double? AliquotaIssqn { get; set; }
      public double? PctBaseInss { get; set; }
      public double? BaseInss { get; set; }
      public int? CepLocalServico { get; set; }
      public char? CondicaoPagamentoDiferente { get; set; }
      public char? TipoIndustrializacao { get; set; }
      public int? FatOperacaoOriginalPT { get; set; }
      public char? CalcularIcmsSTBruto { get; set; }
      public string TipoTransacaoPecasNFSEP { get; set; }
      public char? EncomendaVendaFutura { get; set; }
      public string ContatoNFSimplesFatSai { get; set; }
      public long? CodigoNFOrdem { get; set; }
      public long? NFReferencialNota { get; set; }
      public string NotaFiscalReferencialSerie { get; set; }
      public string NotaFiscalReferencialTransacao { get; set; }
      public int? NotaFiscalReferencialContador { get; set; }
      public char? NotaFiscalAjusteEstorno { get; set; }
      public string NFEReferencialChaveAcesso { get; set; }
      public int? CodigosPagamentoIRReinf { get; set; }
      public int? CodigosPagamentoPCCReinf { get; set; }
      public char? SomaIcmsNormal { get; set; }
      public double? ValorCustoMedioTerceiros { get; set; }
      public char? CtrlEmissaoTipo { get; set; }
      public char? IcmsDesoneradoDescontatoNota { get; set; }
      public int? UsuarioIniciouEmissao { get; set; }
      public decimal? ValorIcmsComoDesconto { get; set; }
      public int? NroEndereco { get; set; }
    }
}
