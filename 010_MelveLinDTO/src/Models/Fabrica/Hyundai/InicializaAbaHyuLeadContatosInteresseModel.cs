/*
 * Flat record of one lead contact: personal and delivery data, identifier and error code and
 * message fields, contact details, financing answers and sales follow-up values. It holds no
 * logic, and nullable types mark the values that may be absent.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Hyundai
{
    public class InicializaAbaHyuLeadContatosInteresseModel
    {
        public string Nome { get; set; }
        public string Sexo { get; set; }
        /// <summary>
        /// Nullable, so an unknown DtaNascimento stays null instead of reading as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? DtaNascimento { get; set; }
        public string DddTelefone { get; set; }
        public string Telefone { get; set; }
        public string EmailCasa { get; set; }
        public string Cpf { get; set; }
        public string CepEntrega { get; set; }
        public string LogradouroEntrega { get; set; }

        public string IdSiebel { get; set; }
        public DateTime? DtaFechamento { get; set; }
        public string ActionId { get; set; }
        public string ErrorSpcCode { get; set; }
        public string ErrorSpcMessage { get; set; }
        public string DesContato { get; set; }
        public string Cor { get; set; }
        public decimal? Preco { get; set; }
        public string Protocolo { get; set; }
        public string CodConcessionaria { get; set; }
        public string DesSubtipo { get; set; }
        public string Metodo { get; set; }
        /// <summary>
        /// Unlike the other dates here, DtaContato is not nullable, so an unset value reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DtaContato { get; set; }
        public string PessoaContato { get; set; }
        public string Situacao { get; set; }
        public string Prioridade { get; set; }
        /// <summary>
        /// A single nullable char rather than a string, so it holds at most one character or null.
        /// </summary>
        public char? IndicadorPcd { get; set; }
        public string DesTipoContato { get; set; }
        public string ClienteMarca { get; set; }
        public string UsadoNaTroca { get; set; }
        public string OptInCotacao { get; set; }
        public string OptInContato { get; set; }
        public string NomeConcessionaria { get; set; }
        public string StatusConcessionaria { get; set; }
        public string MetodoContato { get; set; }
        public string DadosCampanha { get; set; }
        public string QuerFinanciar { get; set; }
        public string TipoFinanciamento { get; set; }
        /// <summary>
        /// ValorEntradaFin is kept as a string while QtdParcelaFin is int?, so the entry value is
        /// not parsed or range-checked here.
        /// </summary>
        public string ValorEntradaFin { get; set; }
        public int? QtdParcelaFin { get; set; }
        public int? PossibilidadeFechar { get; set; }
        public DateTime? FirstInteractionDate { get; set; }
        public string SalesStatus { get; set; }
        public string Reason { get; set; }
        public string SaleCpf { get; set; }
        public DateTime? EndDate { get; set; }
        public string SaleResult { get; set; }
        public DateTime? DlrReceiveDate { get; set; }
        /// <summary>
        /// Nullable decimal, so a missing DlrResponseTime stays null rather than reading as zero.
        /// </summary>
        public decimal? DlrResponseTime { get; set; }
    }

}
