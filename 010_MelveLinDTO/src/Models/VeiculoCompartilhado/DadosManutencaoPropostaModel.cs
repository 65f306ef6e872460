/*
 * Wide read model of a proposal under maintenance, identified by empresa, revenda, proposta and
 * negociacao. It holds vehicle data as code and description pairs, the clients involved, the
 * seller, approval flags and dates, invoice data, observations and the price breakdown.
 * Status-like fields are single chars, amounts are decimals and the two percentages are doubles.
 * Nullable members mark data a proposal may lack, such as approval dates or an invoice number;
 * non-nullable ones read as 0, '\0' or DateTime.MinValue when never filled.
 */
using System;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public  class DadosManutencaoPropostaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public string Veiculo { get; set; }
        public string NovoUsado { get; set; }
        public DateTime DtaEmissao { get; set; }
        /// <summary>
        /// SituacaoCodigo is the char form and Situacao a string, and nothing in this type ties the
        /// two together.
        /// </summary>
        public char SituacaoCodigo { get; set; }
        public string Situacao { get; set; }
        public DateTime? DtaAprovacaoGerente { get; set; }
        public DateTime? DtaAprovacaoFinanceiro { get; set; }
        public string Modelo { get; set; }
        public string DesModelo { get; set; }
        public string Chassi { get; set; }
        public int? AnoFabrica { get; set; }
        public int? AnoModelo { get; set; }
        public string CorExterna { get; set; }
        public string DesCorExterna { get; set; }
        public string CorInterna { get; set; }
        public string DesCorInterna { get; set; }
        public string Combustivel { get; set; }
        public string DesCombustivel { get; set; }
        public int? Pedido { get; set; }
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public int? ClienteProprietario { get; set; }
        public string NomeClienteProprietario { get; set; }
        public int? ClienteResponsavel { get; set; }
        public string NomeClienteResponsavel { get; set; }
        public int? EmpresaVeiculo { get; set; }
        /// <summary>
        /// Contato is a long here but an int in DadosPropostaModel, so copying it there needs a
        /// narrowing conversion.
        /// </summary>
        public long Contato { get; set; }
        /// <summary>
        /// FirmOrder is a nullable char here but a string in DadosPropostaModel.
        /// </summary>
        public char? FirmOrder { get; set; }
        public int Vendedor { get; set; }
        public string NomeVendedor { get; set; }
        public int Negociacao { get; set; }
        public decimal ValVeiculo { get; set; }
        public char Status { get; set; }
        public DateTime DtaNegociacao { get; set; }
        public decimal? ValFrete { get; set; }
        public decimal? ValSeguro { get; set; }
        public decimal? ValBonus { get; set; }
        public decimal? ValFinanciado { get; set; }
        public decimal? ValDesconto { get; set; }
        /// <summary>
        /// The three Apr flags are non-nullable chars, so an unset flag reads as '\0' rather than a
        /// letter.
        /// </summary>
        public char AprFinanciamento { get; set; }
        public char AprGerencial { get; set; }
        public char AprFinanceira { get; set; }
        public string TipoTransacao { get; set; }
        public long? NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public DateTime? DtaEntradaSaida { get; set; }
        public int? Contador { get; set; }
        public string Observacao { get; set; }
        public string ObservacaoInterna { get; set; }
        public string Pacote { get; set; }
        /// <summary>
        /// ValPacote, ValModelo and ValBase default to 0 when unset, while ValAcessorios stays
        /// null.
        /// </summary>
        public decimal ValPacote { get; set; }
        public decimal ValModelo { get; set; }
        public decimal ValBase { get; set; }
        public decimal? ValAcessorios { get; set; }
        public decimal SubTotal { get; set; }
        public decimal TotalEntrada { get; set; }
        /// <summary>
        /// PerEntrada and PerDesconto are doubles, while the amounts beside them are decimals, so
        /// C# will not mix them in arithmetic without an explicit cast.
        /// </summary>
        public double PerEntrada { get; set; }
        public decimal ValEntrada { get; set; }
        public double PerDesconto { get; set; }
        public decimal ValTotal { get; set; }
    }
}
