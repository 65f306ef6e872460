/*
 * Models the receipt flow for vehicle proposal payments. VeiParametrosReciboPropostaModel filters
 * the search. VeiIdentificadorReciboPropostaModel holds five keys. VeiReciboPropostaModel extends
 * those keys with proposal, payment, client, approval, receipt and title details.
 * VeiPostReciboPropostaModel extends the same keys with the values submitted to record a receipt.
 * Because both derived models share this base, their keys are validated against the same ranges.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo.Atendimento
{
    /// <summary>
    /// Only Empresa and Revenda are required; the other filters are nullable or strings, so each
    /// can be left null.
    /// </summary>
    public class VeiParametrosReciboPropostaModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        public int? Proposta { get; set; }

        public string NomeCliente { get; set; }

        public DateTime? DataInicial { get; set; }

        public DateTime? DataFinal { get; set; }

        /// <summary>
        /// Department is a string here, while the receipt model holds it as a ranged int.
        /// </summary>
        public string Departamento { get; set; }
    }

    /// <summary>
    /// Empresa, Revenda, Proposta, Negociacao and NumeroPagamento form the key that both receipt
    /// models inherit, each bounded by its digit-count Range.
    /// </summary>
    public class VeiIdentificadorReciboPropostaModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Proposta { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Negociacao { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NumeroPagamento { get; set; }
    }

    public class VeiReciboPropostaModel : VeiIdentificadorReciboPropostaModel
    {
        [MaxLength(20)]
        public string Veiculo { get; set; }

        [Required]
        public char Situacao { get; set; }

        [Required]
        public DateTime DtaEmissao { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Condicao { get; set; }

        [Required]
        [MaxLength(10)]
        public string Identificacao { get; set; }

        [Required]
        public decimal ValPagamento { get; set; }

        public DateTime? DtaVencimento { get; set; }

        [MaxLength(40)]
        public string DesPagamento { get; set; }

        [Required]
        public char SituacaoPag { get; set; }

        public long? Titulo { get; set; }

        [MaxLength(2)]
        public string Tipo { get; set; }

        public int? ClienteTitulo { get; set; }

        public int? Recibo { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Departamento { get; set; }

        [Required]
        [MaxLength(70)]
        public string NomeCliente { get; set; }

        public int? DDDTelefone { get; set; }

        public long? Telefone { get; set; }

        public int? Ramal { get; set; }

        public long? Celular { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }

        [Required]
        [MaxLength(50)]
        public string NomeVendedor { get; set; }

        [Required]
        public char AprGerencial { get; set; }

        [Required]
        public char AprFinanceira { get; set; }

        /// <summary>
        /// The receipt fields are nullable, so the same model can hold a payment that has no
        /// receipt data.
        /// </summary>
        public DateTime? DtaRecibo { get; set; }

        public decimal? ValDinheiro { get; set; }

        public decimal? ValCheque { get; set; }

        public int? ClienteRecibo { get; set; }

        [MaxLength(70)]
        public string NomeClienteRecibo { get; set; }

        public int? UsuarioRecibo { get; set; }

        [MaxLength(250)]
        public string Observacao { get; set; }

        [MaxLength(2)]
        public string Status { get; set; }

        public decimal? ValTitulo { get; set; }

        [MaxLength(70)]
        public string NomeClienteTitulo { get; set; }

        /// <summary>
        /// Pago is a required string, so validation rejects null or empty even though ValPago holds
        /// the amount.
        /// </summary>
        [Required]
        public string Pago { get; set; }

        public decimal? ValPago { get; set; }  

        [MaxLength(20)]
        public string Modelo { get; set; }

        public char? NovoUsado { get; set; }

        [MaxLength(100)]
        public string DesModelo { get; set; }
    }

    public class VeiPostReciboPropostaModel : VeiIdentificadorReciboPropostaModel
    {
        public DateTime? DtaRecibo { get; set; }

        /// <summary>
        /// Unlike the nullable pair in VeiReciboPropostaModel, these are plain decimals, so an
        /// omitted amount arrives as 0.
        /// </summary>
        public decimal ValDinheiro { get; set; }

        public decimal ValCheque { get; set; }

        [MaxLength(250)]
        public string Observacao { get; set; }

        /// <summary>
        /// Defaults to false when the caller omits it; the flag concerns a paid total that differs
        /// from the amount to pay.
        /// </summary>
        public bool ConfirmaTotalPagoDiferentePagar { get; set; }

    }
}
