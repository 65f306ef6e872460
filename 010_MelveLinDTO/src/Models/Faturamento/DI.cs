/*
 * Plain data classes for invoicing records and QR-code payments, with no logic of their own. The
 * NotasDespesas header and line models carry DataAnnotations rules. These rules only take effect
 * when a validator or ASP.NET model binding evaluates the object, not when a property is assigned.
 * Each NotasDespesas Result class returns a description and a Status string that starts as "200".
 * The QR payment classes nest: a model pairs one header with one item, and each item inherits the
 * payment-info fields. A result holds a list of items, and a timeout model pairs an item with a
 * cancel time.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Carries flat fields with no validation attributes. The two DateTime properties are
    /// non-nullable, so an unset date reads as DateTime.MinValue rather than null. The amounts
    /// vDescDI and vAFRMM are double, not decimal.
    /// </summary>
    public class DI
    {
        public string cExportador { get; set; }
        public string xLocDesemb { get; set; }
        public string nDI { get; set; }
        public string UFDesemb { get; set; }
        public DateTime dDesemb { get; set; }
        public DateTime dDI { get; set; }
        public int nSeqAdic { get; set; }
        public int nAdicao { get; set; }
        public string cFabricante { get; set; }
        public double vDescDI { get; set; }
        public string CNPJ { get; set; }
        public string tpIntermedio { get; set; }
        public string tpViaTransp { get; set; }
        public double vAFRMM { get; set; }
        public string UFTerceiro { get; set; }
    }

    #region NotasDespesasCapa
    /// <summary>
    /// For the nullable properties, Range, MaxLength and RegularExpression all accept null, so
    /// leaving them unset passes validation. Only the Required properties and the non-nullable
    /// chars force a value to be sent.
    /// </summary>
    public class NotasDespesasCapaModel
    {
        /// <summary>
        /// Required can never fail on a non-nullable int, because the value is never null. The
        /// Range lower bound of 1 is what rejects an omitted Empresa. For example, an omitted
        /// Empresa binds as 0 and fails with the six-digit message.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Range(1, 999999, ErrorMessage = "Identificador de empresa pode ter um máximo de 6 digitos")]
        [System.ComponentModel.DataAnnotations.Required]
        public int Empresa { get; set; }
        [System.ComponentModel.DataAnnotations.Range(1, 99, ErrorMessage = "Identificador de revenda pode ter um máximo de 2 digitos")]
        [System.ComponentModel.DataAnnotations.Required]
        public int Revenda { get; set; }
        /// <summary>
        /// MaxLength counts characters, and Required rejects null, empty and whitespace-only
        /// strings. TipoTransacao therefore needs 1 to 3 characters, at least one of them not
        /// whitespace.
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength(3)]
        [System.ComponentModel.DataAnnotations.Required]
        public string TipoTransacao { get; set; }
        /// <summary>
        /// The literal 999999999999 has type long, and RangeAttribute has no long constructor, so
        /// the double overload is chosen and the comparison runs in double. Twelve-digit values
        /// convert exactly, so 999999999999 passes and 1000000000000 fails.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Range(1, 999999999999, ErrorMessage = "O Número da Nota Fiscal pode ter um máximo de 12 digitos")]
        [System.ComponentModel.DataAnnotations.Required]
        public long NumeroNotaFiscal { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(5)]
        [System.ComponentModel.DataAnnotations.Required]
        public string SerieNotaFiscal { get; set; }
        /// <summary>
        /// Null passes, and 0 is allowed when a value is set. In the line model below, Contador is
        /// instead a required int with no range.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Range(0, 99999)]
        public int? Contador { get; set; }
        /// <summary>
        /// Dates travel as strings. Required only demands a non-blank value, so no date format is
        /// checked here, and DataProcessamento further down is not required at all.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public string DataEntradaSaida { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public string DataDocumento { get; set; }
        [System.ComponentModel.DataAnnotations.Range(0, 99999999, ErrorMessage = "O Código do Cliente pode ter um máximo de 8 digitos")]
        public int? Cliente { get; set; }
        [System.ComponentModel.DataAnnotations.Range(0, 999, ErrorMessage = "O Código do Departamento pode ter um máximo de 3 digitos")]
        public int? Departamento { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(3)]
        public string CodModeloNfUsoFiscal { get; set; }
        /// <summary>
        /// No attribute limits the decimal totals from here down, so any value, including a
        /// negative one, passes validation.
        /// </summary>
        public decimal? TotalNotaFiscal { get; set; }
        /// <summary>
        /// RegularExpressionAttribute turns the char into a one-character string and requires the
        /// whole string to match. Only 'A', 'C' or 'F' pass, and matching is case-sensitive. A
        /// non-nullable char left unset is '\0', which is not empty and so fails, meaning Status
        /// has to be sent.
        /// </summary>
        [System.ComponentModel.DataAnnotations.RegularExpression("[ACF]",
            ErrorMessage = "Permitido apenas os Valores válidos: 'A' -> Aberta" +
            "  'C' -> Cancelada" +
            "  'F' -> Fechada.")]
        public char Status { get; set; }
        /// <summary>
        /// The same whole-string match runs against fourteen letters. For example, 'D' passes,
        /// while 'd' or 'X' fails with the listed values in the message. Because the char is
        /// non-nullable, omitting Modalidade also fails.
        /// </summary>
        [System.ComponentModel.DataAnnotations.RegularExpression("[ACDGILORSTVPMN]",
            ErrorMessage = "Permitido apenas os Valores válidos: 'A' -> Atacado" +
            " 'C' -> Complemento ICMS" +
            " 'D' -> Nota Fiscal de Despes" +
            " 'G' -> Garantia" +
            " 'I' -> O.S.Interna" +
            " 'L' -> Descrição Livre" +
            " 'O' -> Nota fiscal de Locação de Veiculos(Sistema de Controle de Locações)" +
            " 'R' -> Recebimento de garantia" +
            " 'S' -> Garantia Fornecedor" +
            " 'T' -> Nota Fiscal Retroativa" +
            " 'V' -> Varejo" +
            " 'P' -> Complemento de IPI" +
            " 'M' -> Complemento de Preco" +
            " 'N' -> Nota de Debito.")]
        public char Modalidade { get; set; }
        /// <summary>
        /// Like Empresa, the Range lower bound of 1, not Required, is what rejects an omitted
        /// ViaTransporte that binds as 0.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Range(1, 99, ErrorMessage = "O Código da Via de Transporte pode ter um máximo de 2 digitos")]
        [System.ComponentModel.DataAnnotations.Required]
        public int ViaTransporte { get; set; }
        [System.ComponentModel.DataAnnotations.Range(0, 99, ErrorMessage = "O Código da Revenda do Processo pode ter um máximo de 2 digitos")]
        public int? RevendaProcesso { get; set; }
        /// <summary>
        /// Unlike the other optional codes, Caixa's range starts at 1, so an explicit 0 fails while
        /// null passes.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Range(1, 99999, ErrorMessage = "O Código do caixa pode ter um máximo de 5 digitos")]
        public int? Caixa { get; set; }
        [System.ComponentModel.DataAnnotations.Range(0, 99999, ErrorMessage = "O Código do usuário pode ter um máximo de 5 digitos")]
        public int? Usuario { get; set; }
        /// <summary>
        /// Being nullable, Cancelar may be omitted. When present it must be exactly 'C' or 'E'.
        /// </summary>
        [System.ComponentModel.DataAnnotations.RegularExpression("[CE]",
            ErrorMessage =
            "Permitido apenas os Valores válidos: 'C' -> Cancelar" +
            "  'E' -> Excluir.")]
        public char? Cancelar { get; set; }
        public decimal? TotalMercadoria { get; set; }
        public decimal? ValorBaseIpi { get; set; }
        public decimal? TotalIpi { get; set; }
        public decimal? ValorBaseIcms { get; set; }
        public decimal? ValorIcms { get; set; }
        public decimal? ValorIsento { get; set; }
        public decimal? ValorOutrosIcms { get; set; }
        public decimal? ValorDesconto { get; set; }
        public decimal? ValorDescontoMo { get; set; }
        public decimal? ValorBaseIss { get; set; }
        public decimal? ValorIss { get; set; }
        public decimal? ValorFretePf { get; set; }
        public decimal? ValorBaseIcmsRetido { get; set; }
        public decimal? ValorIcmsRetido { get; set; }
        public decimal? ValorBaseIssqnRetido { get; set; }
        public decimal? ValorIssRetido { get; set; }
        /// <summary>
        /// SomaIcmsRetido, and DiferencialIcms further down, carry no pattern, so any character
        /// passes. The S/N flags that do have a RegularExpression accept only 'S', 'N' or null.
        /// </summary>
        public char? SomaIcmsRetido { get; set; }
        public decimal? ValorBasePis { get; set; }
        public decimal? ValorPis { get; set; }
        public decimal? ValorBaseCofins { get; set; }
        public decimal? ValorCofins { get; set; }
        public decimal? ValorBasePisSubtributa { get; set; }
        public decimal? ValorPisSubstTributaria { get; set; }
        public decimal? ValorBaseConfinsSubTributa { get; set; }
        public decimal? ValorCofinsSubstTributa { get; set; }
        /// <summary>
        /// Null passes. A value must be an upper-case 'S' or 'N'; 's' fails.
        /// </summary>
        [System.ComponentModel.DataAnnotations.RegularExpression("[SN]",
            ErrorMessage =
            "Permitido apenas os Valores válidos: 'S' -> Sim" +
            "  'N' -> Não.")]
        public char? IntegracaoLivroFiscal { get; set; }
        [System.ComponentModel.DataAnnotations.RegularExpression("[SN]",
            ErrorMessage =
            "Permitido apenas os Valores válidos: 'S' -> Sim" +
            "  'N' -> Não.")]
        public char? IntegraSpedPisConfins { get; set; }
        public char? DiferencialIcms { get; set; }
        public decimal? ValorImpostoRenda { get; set; }
        /// <summary>
        /// The rate is a double while the tax amount beside it is decimal, so deriving one from the
        /// other needs an explicit conversion.
        /// </summary>
        public double? AliqImpostoRenda { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(20)]
        public string CodigoDarf { get; set; }
        public decimal? ValorInssRetido { get; set; }
        public decimal? TotalQuantidades { get; set; }
        public decimal? TotalServicos { get; set; }
        public int? Origem { get; set; }
        public decimal? ValorBasePcc { get; set; }
        public decimal? ValorCsll { get; set; }
        [System.ComponentModel.DataAnnotations.RegularExpression("[SN]",
            ErrorMessage =
            "Permitido apenas os Valores válidos: 'S' ->  A nota fiscal e previsão" +
            "  'N' -> A nota fiscal não e previsão.")]
        public char? Previsao { get; set; }
        /// <summary>
        /// The range 0 to 9999999 allows seven digits, and null passes.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Range(0, 9999999, ErrorMessage = "O Número do Processo pode ter um máximo de 7 digitos")]
        public int? NroProcesso { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(6)]
        public string Cfps { get; set; }
        public decimal? DiferencaIcmsReduzido { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(17)]
        public string Chassi { get; set; }
        [System.ComponentModel.DataAnnotations.RegularExpression("[SN]",
            ErrorMessage =
            "Permitido apenas os Valores válidos: 'S' -> Sim" +
            "  'N' -> Não.")]
        public char? EhNotaConhec { get; set; }
        public string DataProcessamento { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(2)]
        public string UFCliente { get; set; }
        public decimal? BcOperPropria { get; set; }
        public decimal? ValorIcmsOperPropria { get; set; }
        public decimal? BaseIcmsAuxOutros { get; set; }
        public decimal? ValorIcmsAuxOutros { get; set; }
        [System.ComponentModel.DataAnnotations.RegularExpression("[SN]",
            ErrorMessage =
            "Permitido apenas os Valores válidos: 'S' -> Sim" +
            "  'N' -> Não.")]
        public char? SomouImpostosTotalNf { get; set; }
        /// <summary>
        /// MaxLength is only an upper bound. A shorter access key, including an empty string,
        /// passes, and NfseChaveAcesso below allows up to 250 characters.
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength(44)]
        public string NfeChaveAcesso { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(250)]
        public string NfseChaveAcesso { get; set; }
        [System.ComponentModel.DataAnnotations.RegularExpression("[SN]",
            ErrorMessage =
            "Permitido apenas os Valores válidos: 'S' -> Sim" +
            "  'N' -> Não.")]
        public char? NfDespesaAbateuIssqn { get; set; }
        [System.ComponentModel.DataAnnotations.RegularExpression("[SN]",
            ErrorMessage =
            "Permitido apenas os Valores válidos: 'S' -> Sim" +
            "  'N' -> Não.")]
        public char? NfDespesaValorLiquido { get; set; }
        /// <summary>
        /// Null passes. Otherwise only 'F', 'M' or 'D' are accepted.
        /// </summary>
        [System.ComponentModel.DataAnnotations.RegularExpression("[FMD]",
            ErrorMessage =
            "Permitido apenas os Valores válidos: 'F' -> Frete de Veiculo" +
            " 'M' -> Montagem de Maquinas" +
            "  'D' -> Outras Despesas.")]
        public char? TipoNfDespesa { get; set; }
        public int? CodigoRetencaoReceitaFederal { get; set; }
        public int? CodigoRetencaoReceitaFederalIr { get; set; }
        public decimal? ValorDeducao { get; set; }
        public decimal? ValorFrete { get; set; }
        public decimal? ValorSeguro { get; set; }

    }

    /// <summary>
    /// Status is a string preset to "200", so a result built without touching it reports that
    /// value. Any other outcome depends on code that overwrites Status and Descricao.
    /// </summary>
    public class NotasDespesasCapaResult
    {
        public string Descricao { get; set; }
        public string Status { get; set; } = "200";
    }
    #endregion NotasDespesasCapa

    #region NotasDespesasDescLivre
    /// <summary>
    /// Repeats the header's Empresa, Revenda, NumeroNotaFiscal, SerieNotaFiscal and TipoTransacao
    /// with the same limits, and adds Contador and Ordem. These seven fields are the same ones the
    /// delete request below carries.
    /// </summary>
    public class NotasDespesasDescLivreModel
    {
        [System.ComponentModel.DataAnnotations.Range(1, 999999, ErrorMessage = "Identificador de empresa pode ter um máximo de 6 digitos")]
        [System.ComponentModel.DataAnnotations.Required]
        public int Empresa { get; set; }
        [System.ComponentModel.DataAnnotations.Range(1, 99, ErrorMessage = "Identificador de revenda pode ter um máximo de 2 digitos")]
        [System.ComponentModel.DataAnnotations.Required]
        public int Revenda { get; set; }
        [System.ComponentModel.DataAnnotations.Range(1, 999999999999, ErrorMessage = "O Número da Nota Fiscal pode ter um máximo de 12 digitos")]
        [System.ComponentModel.DataAnnotations.Required]
        public long NumeroNotaFiscal { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(5)]
        [System.ComponentModel.DataAnnotations.Required]
        public string SerieNotaFiscal { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(3)]
        [System.ComponentModel.DataAnnotations.Required]
        public string TipoTransacao { get; set; }
        /// <summary>
        /// Required cannot fail on a non-nullable int, and there is no Range, so a Contador of 0 or
        /// a negative value passes.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public int Contador { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 99999, ErrorMessage = "O Campo Ordem pode ter um máximo de 5 digitos")]
        public int Ordem { get; set; }
        /// <summary>
        /// Required cannot reject a double or a decimal either, so a zero Quantidade or
        /// ValorTotalNotaItem passes validation.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public double Quantidade { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public decimal ValorTotalNotaItem { get; set; }
        /// <summary>
        /// The range starts at 0, so an omitted CodigoTributacao (bound as 0) passes despite
        /// Required.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Range(0, 99999, ErrorMessage = "O Código de Tributação pode ter um máximo de 5 digitos")]
        public int CodigoTributacao { get; set; }
        /// <summary>
        /// Descricao must hold 1 to 300 characters, and whitespace-only text is rejected by
        /// Required.
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength(300)]
        [System.ComponentModel.DataAnnotations.Required]
        public string Descricao { get; set; }
        /// <summary>
        /// Null passes. Otherwise only 'I' or 'S' are accepted.
        /// </summary>
        [System.ComponentModel.DataAnnotations.RegularExpression("[IS]",
            ErrorMessage =
            "Permitido apenas os Valores válidos: 'I' -> Item" +
            "  'S' -> Serviço.")]
        public char? Tipo { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(20)]
        public string CodigoItem { get; set; }
        [System.ComponentModel.DataAnnotations.RegularExpression("[SN]",
            ErrorMessage =
            "Permitido apenas os Valores válidos: 'S' -> Sim" +
            "  'N' -> Não.")]
        public char? Calculado { get; set; }
        [System.ComponentModel.DataAnnotations.Range(0, 9999, ErrorMessage = "O campo Código Fiscal de Operação pode ter um máximo de 4 digitos")]
        public int? CodigoFiscalOperacao { get; set; }
        public decimal? ValorDesconto { get; set; }
        public decimal? ValorDescontoIrrf { get; set; }
        public decimal? ValorEmbalagem { get; set; }
        public decimal? ValorFrete { get; set; }
        public decimal? ValorFretePf { get; set; }
        public decimal? ValorSeguro { get; set; }
        public decimal? ValorIpi { get; set; }
        public double? AliquotaIcms { get; set; }
        public decimal? BaseIcms { get; set; }
        public decimal? ValorIcms { get; set; }
        public decimal? ValorBaseIcmsRetido { get; set; }
        public decimal? ValorIcmsRetido { get; set; }
        public decimal? BasePis { get; set; }
        public double? PercentualPis { get; set; }
        public decimal? ValorPis { get; set; }
        public double? AliquotaIssqn { get; set; }
        public decimal? BaseIssqn { get; set; }
        public decimal? ValorIssqn { get; set; }
        public decimal? BaseCofins { get; set; }
        public double? PercentualCofins { get; set; }
        public decimal? ValorCofins { get; set; }
        public decimal? ValorIsento { get; set; }
        public decimal? ValorOutros { get; set; }
        public decimal? ValorInssRetido { get; set; }
        [System.ComponentModel.DataAnnotations.RegularExpression("[SN]",
            ErrorMessage =
            "Permitido apenas os Valores válidos: 'S' -> Sim" +
            "  'N' -> Não.")]
        public char? IncideIrrf { get; set; }
        public decimal? ValorPisSubTributaria { get; set; }
        public decimal? ValorCofinsSubTributaria { get; set; }
        public decimal? ValorCsll { get; set; }
        public decimal? ValorBaseIssqnRetido { get; set; }
        public decimal? ValorIssRetido { get; set; }
        /// <summary>
        /// TipoItem is checked on its own against four letters, and nothing ties it to the value
        /// chosen for Tipo above.
        /// </summary>
        [System.ComponentModel.DataAnnotations.RegularExpression("[SPVL]",
            ErrorMessage =
            "Permitido apenas os Valores válidos: " +
            " 'S' -> Serviço" +
            "  'P' -> Peça" +
            "  'V' -> Veículo" +
            "  'L' -> Descrição Livre.")]
        public char? TipoItem { get; set; }
        [System.ComponentModel.DataAnnotations.Range(0, 999, ErrorMessage = "O campo Categoria pode ter um máximo de 3 digitos")]
        public int? Categoria { get; set; }
        public decimal? DiferencaIcmsReduzido { get; set; }
        [System.ComponentModel.DataAnnotations.Range(0, 99, ErrorMessage = "O campo Seção Oficina pode ter um máximo de 2 digitos")]
        public int? SecaoOficina { get; set; }
        public decimal? BcOperPropria { get; set; }
        public decimal? ValorIcmsOperPropria { get; set; }
        /// <summary>
        /// CodMunOrig and CodMunDest both allow up to seven digits, and null passes.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Range(0, 9999999, ErrorMessage = "O campo Codigo do Municiopio Origem pode ter um máximo de 7 digitos")]
        public int? CodMunOrig { get; set; }
        [System.ComponentModel.DataAnnotations.Range(0, 9999999, ErrorMessage = "O campo Codigo do Municiopio Destino pode ter um máximo de 7 digitos")]
        public int? CodMunDest { get; set; }
        public decimal? ValDeducao { get; set; }
        /// <summary>
        /// Both lengths are upper bounds only, so empty strings pass.
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength(15)]
        public string PrefCodMunicipal { get; set; }
        [System.ComponentModel.DataAnnotations.MaxLength(150)]
        public string DesPrefCodMunicipal { get; set; }
        public decimal? ValorInssRetidoEmpresa { get; set; }
        public long? NroOsNfDespesa { get; set; }
        public long? OrdemLctoOsNfDespesa { get; set; }
        [System.ComponentModel.DataAnnotations.Range(0, 999999999, ErrorMessage = "O campo Tipo Serviço do Reinf pode ter um máximo de 9 digitos")]
        public int? TipoServicoReinf { get; set; }
        [System.ComponentModel.DataAnnotations.Range(0, 99, ErrorMessage = "O campo Serv do Reinf pode ter um máximo de 2 digitos")]
        public int? ServReinf { get; set; }
        public decimal? BaseInss { get; set; }
        /// <summary>
        /// At most two characters, with no check on which unit codes are valid.
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength(2)]
        public string UnidadeMedida { get; set; }
        public double? AliquotaDiferencaIcms { get; set; }
        public long? PosicaoFiscal { get; set; }
        public decimal? BaseIcmsAuxOutros { get; set; }
        public double? AliquotaIcmsAuxOutros { get; set; }
        public decimal? ValorIcmsAuxOutros { get; set; }
        /// <summary>
        /// Null passes. Otherwise only 'N' or 'I' are accepted.
        /// </summary>
        [System.ComponentModel.DataAnnotations.RegularExpression("[NI]",
            ErrorMessage =
            "Permitido apenas os Valores válidos: 'N' -> Nacional" +
            "  'I' -> Importado.")]
        public char? OrigemItem { get; set; }
        public decimal? ValorEncargosFinanceiros { get; set; }
        public decimal? BaseIcmsFsee { get; set; }
        public decimal? ValorIcmsFreteSeguro { get; set; }
        public decimal? ValorIsentoFsee { get; set; }
        public decimal? ValorOutrosFsee { get; set; }
        public decimal? DiferencaIcmsReduzFsee { get; set; }
        public decimal? BaseIcmsRetidoRecolher { get; set; }
        public decimal? ValorIcmsRetidoRecolher { get; set; }
        public decimal? BaseIcmsRetidoRessarcir { get; set; }
        public decimal? ValorIcmsRetidoRessarcir { get; set; }
        public decimal? BaseCalcFcpSt { get; set; }
        public double? AliquotaFcpSt { get; set; }
        public decimal? ValorFcpSt { get; set; }

    }

    public class NotasDespesasDescLivreResult
    {
        public string Descricao { get; set; }
        public string Status { get; set; } = "200";

    }
    #endregion NotasDespesasDescLivre

	#region AtualizaFatMovimentoDescLivreImprimeOs
	/// <summary>
	/// Has no validation attributes, and every amount is a double, while the line model uses
	/// decimal. C# has no implicit decimal-to-double conversion, so filling this from the line
	/// model takes explicit casts, and its nullable sources need a default.
	/// </summary>
	public class AtualizaFatMovimentoDescLivreImprimeOs
	{
		public int Empresa { get; set; }
		public int Revenda { get; set; }
		public long NumeroNotaFiscal { get; set; }
		public string SerieNotaFiscal { get; set; }
		public string TipoTransacao { get; set; }
		public string CodigoItem { get; set; }
		public double Quantidade { get; set; }
		public double ValIpi { get; set; }
		public int CodTributacaoCfo { get; set; }
		/// <summary>
		/// IndTotal is an int with no stated range, so whatever reads it sees 0 when it is not set.
		/// </summary>
		public int IndTotal { get; set; }
		/// <summary>
		/// PIS, COFINS, CSLL and the PCC base come in two parallel sets, one for services and one
		/// for parts. Nothing in this class adds them into ValTotal.
		/// </summary>
		public double ValPisServicos { get; set; }
		public double ValCofinsServicos { get; set; }
		public double ValCsllServicos { get; set; }
		public double ValBasePccServicos { get; set; }
		public double ValPisPecas { get; set; }
		public double ValCofinsPecas { get; set; }
		public double ValCsllPecas { get; set; }
		public double ValBasePccPecas { get; set; }
		public double ValTotal { get; set; }
		public double ValDesconto { get; set; }
		public double TotalIssRetido { get; set; }
	}
	#endregion AtualizaFatMovimentoDescLivreImprimeOs

	#region ExclusaoRegistroFatMovimentoDescLivreImprimirOs

	/// <summary>
	/// Carries the same seven fields as the line model but with no attributes, so a validator
	/// checks nothing here. An omitted number simply arrives as 0.
	/// </summary>
	public class DeletaRegistroFatMovimentoDescLivreRequestModel
	{
		public int Empresa { get; set; }
		public int Revenda { get; set; }
		public long NumeroNotaFiscal { get; set; }
		public string SerieNotaFiscal { get; set; }
		public string TipoTransacao { get; set; }
		public int Contador { get; set; }
		public int Ordem { get; set; }
	}
    #endregion

    #region PagamentoQRBeltaro
    /// <summary>
    /// Both parts are reference types with no initializer, so either is null when the sender omits
    /// it.
    /// </summary>
    public class PagamentoQRBeltaroModel
    {
        public PagamentoQRBeltaroCapa Capa { get; set; }
        public PagamentoQRBeltaroItem Item { get; set; }
    }

    /// <summary>
    /// PagamentoQRBeltaroItem does not derive from this base. Its Empresa, Revenda and Contato are
    /// therefore set separately from the header's, and nothing here keeps them equal.
    /// </summary>
    public class PagamentoQRBeltaroCapaBase
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int Cliente { get; set; }
        public char TipoAtendimento { get; set; }
    }

    /// <summary>
    /// ValorTotal is a double while the item's Valor is decimal, so comparing the header total with
    /// item values needs a conversion.
    /// </summary>
    public class PagamentoQRBeltaroCapa : PagamentoQRBeltaroCapaBase
    {
        public int Departamento { get; set; }
        public int Usuario { get; set; }
        public double ValorTotal { get; set; }
    }

    /// <summary>
    /// Items starts as an empty list through a target-typed new(), so it is not null unless
    /// assigned null, and a result with no items carries an empty list.
    /// </summary>
    public class PagamentoQRBeltaroResult
    {
        public List<PagamentoQRBeltaroItem> Items { get; set; } = new();
    }

    /// <summary>
    /// Inheriting PagamentoQRBeltaroInfo puts the request data (value, instalments, bank,
    /// condition) and the QR code, transaction id and status on one object.
    /// </summary>
    public class PagamentoQRBeltaroItem : PagamentoQRBeltaroInfo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        /// <summary>
        /// Tipo and Subtipo have no pattern, and as non-nullable chars they read '\0' when not set.
        /// </summary>
        public char Tipo { get; set; }
        public char Subtipo { get; set; }
        /// <summary>
        /// Valor is decimal and Parcelas is a non-nullable int, so an omitted instalment count
        /// arrives as 0 rather than null.
        /// </summary>
        public decimal Valor { get; set; }
        public int? Sequencia { get; set; }
        public int? Operacao { get; set; }
        public string PosId { get; set; }
        public int Parcelas { get; set; }
        public char? TipoServicoOS { get; set; }
        /// <summary>
        /// Unlike the dates in DI, DtaInclusao is nullable, so an unset inclusion date stays null.
        /// </summary>
        public DateTime? DtaInclusao { get; set; }
        public int? Usuario { get; set; }
        public string SolicitacoesOs { get; set; }
        public int? Banco { get; set; }
        public int? Condicao { get; set; }
        /// <summary>
        /// TaxaAdministradora is nullable, so a missing rate stays null rather than reading as
        /// zero.
        /// </summary>
        public decimal? TaxaAdministradora { get; set; }
    }

    /// <summary>
    /// Every string here defaults to null. Status is an enum, so an unset value is the enum's zero
    /// value.
    /// </summary>
    public class PagamentoQRBeltaroInfo
    {
        public string Identificador { get; set; }
        public string IdTransacao { get; set; }
        public string QRCode { get; set; }
        public string QRLink { get; set; }
        public string MetodoPagamento { get; set; }
        public string UrlPagamento { get; set; }
        public string Comprovante { get; set; }
        public SituacaoPagamentoQRBeltaro Status { get; set; }
        public string MensagemRetorno { get; set; }
    }

    /// <summary>
    /// CancelarEm is a DateTime whose Kind (Local, Utc or Unspecified) is whatever its producer
    /// set. Comparing it with the current time needs both values in the same kind.
    /// </summary>
    public class TimeoutQRBeltaroModel
    {
        public DateTime CancelarEm { get; set; }
        /// <summary>
        /// The item is a reference with no initializer, so a timeout entry can hold a null item.
        /// </summary>
        public PagamentoQRBeltaroItem Item { get; set; }
    }
    #endregion
}
