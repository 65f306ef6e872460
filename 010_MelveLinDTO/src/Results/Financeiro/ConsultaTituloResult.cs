/*
 * Carries one receivable title from a lookup, with its customer contact data, company and reseller
 * keys, department, bank and a breakdown of interest, fines and fees. The class has no
 * serialization attributes, so whatever fills it must use these property names.
 */
namespace MelveLin.DTO.Results.Financeiro;

    public class ConsultaTituloResult
    {
        public string CpfCnpj { get; set; }
        public string TipoCliente { get; set; }
        public string NomeCliente { get; set; }
        public string NomeFantasiaCliente { get; set; }
        public string DDDTelefoneCliente { get; set; }
        public string TelefoneCliente { get; set; }
        public string DDDCelularCliente { get; set; }
        public string CelularCliente { get; set; }
        public string EmailCliente { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string CnpjRevenda { get; set; }
        public long Titulo { get; set; }
        public string Duplicata { get; set; }
        public string DescricaoDepartamento { get; set; }
        public string OrigemDepartamento { get; set; }
        public string Portador { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// DataPagamento, DataEmissao and DataVencimento are non-nullable, so when one is not set
        /// it shows DateTime.MinValue, not null.
        /// </summary>
        public DateTime DataPagamento { get; set; }
        public DateTime DataEmissao { get; set; }
        public DateTime DataVencimento { get; set; }
        /// <summary>
        /// ValorPagamento is a plain double and reads 0 when unset, while the monetary fields below
        /// are nullable, so an absent value stays distinct from zero.
        /// </summary>
        public double ValorPagamento { get; set; }
        public int? Departamento { get; set; }
        public double? JurosRemessa { get; set; }
        public double? MultaRemessa { get; set; }
        public double? Juros { get; set; }
        public double? MultaAtraso { get; set; }
        public double? ValorMulta { get; set; }
        public double? ValorJuros { get; set; }
        public double? ValorTitulo { get; set; }
        public double? ValorUltimaNegociacao { get; set; }
        public DateTime? DataUltimaNegociacao { get; set; }
        public int Origem { get; set; }
        /// <summary>
        /// The Val* fields are nullable ints, unlike the double Valor* fields above, so they cannot
        /// hold fractional amounts.
        /// </summary>
        public int? ValMulta { get; set; }
        public int? ValDesconto { get; set; }
        public int? ValDespesaCartorio { get; set; }
        public int? ValSpc { get; set; }
        public int? ValSerasa { get; set; }
        public int? ValNotificacaoJudicial { get; set; }
        public int? Banco { get; set; }
        public int? Transacao { get; set; }
        public int? Grupo { get; set; }
        public int? Caixa { get; set; }
        public int CodigoCliente { get; set; }
        public string DescricaoBanco { get; set; }
        public double? SaldoTitulo { get; set; }
        public int? Operacao { get; set; }
        public string Tipo { get; set; }
        public int? Usuario { get; set; }
        public int RefCruzada { get; set; }
        public int? PropostaAd { get; set; }
        /// <summary>
        /// LinhaDigitavelBoleto is the only string here declared as nullable.
        /// </summary>
        public string? LinhaDigitavelBoleto { get; set; }
        public string TipoCobranca { get; set; }
    }
