/*
 * Two validation models describe one atendimento record. The base class carries the four Required
 * fields that identify it. The derived class adds optional contact, address, vehicle, order and
 * invoice data, plus return fields. String limits use System.ComponentModel.DataAnnotations
 * MaxLength, which counts characters and lets null pass. Validating a derived instance also checks
 * the inherited attributes, so a record needs only the base's fields set to pass.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    /// <summary>
    /// Holds the key fields only; ChrSalesAtendimentoModel inherits these attributes along with the
    /// properties.
    /// </summary>
    public class ChrSalesAtendimentoBaseModel
    {
        /// <summary>
        /// Required rejects null, empty and whitespace-only strings, and a 21-character code fails
        /// MaxLength(20).
        /// </summary>
        [Required]
        [MaxLength(20)]
        public string CodConcessionaria { get; set; }

        /// <summary>
        /// Required never fails on a non-nullable char, because it cannot be null; an unset value
        /// stays '\0' and still passes.
        /// </summary>
        [Required]
        public char Metodo { get; set; }

        [Required]
        [MaxLength(18)]
        public string IdAtendimento { get; set; }

        /// <summary>
        /// As with Metodo, an unset date is DateTime.MinValue and still passes Required.
        /// </summary>
        [Required]
        public DateTime DtaInclusao { get; set; }
    }

    public class ChrSalesAtendimentoModel : ChrSalesAtendimentoBaseModel
    {
        /// <summary>
        /// Non-nullable, unlike Sexo and ReceberContato, so it reads '\0' when unset rather than
        /// null.
        /// </summary>
        public char StatusEnvio { get; set; }

        [MaxLength(10)]
        public string TipoAtendimento { get; set; }

        [MaxLength(20)]
        public string VeiculoInteresse { get; set; }

        [MaxLength(20)]
        public string MidiaOrigem { get; set; }

        [MaxLength(30)]
        public string Nome { get; set; }

        [MaxLength(50)]
        public string Sobrenome { get; set; }

        [MaxLength(80)]
        public string NomeEmpresa { get; set; }

        [MaxLength(200)]
        public string InscricaoMunicipal { get; set; }

        [MaxLength(14)]
        public string CpfCnpj { get; set; }

        [MaxLength(60)]
        public string Email { get; set; }

        [MaxLength(60)]
        public string Rua { get; set; }

        [MaxLength(10)]
        public string Numero { get; set; }

        [MaxLength(20)]
        public string Complemento { get; set; }

        [MaxLength(20)]
        public string Bairro { get; set; }

        [MaxLength(30)]
        public string Cidade { get; set; }

        [MaxLength(2)]
        public string Uf { get; set; }

        [MaxLength(8)]
        public string Cep { get; set; }

        [MaxLength(14)]
        public string TelefoneResidencial { get; set; }

        [MaxLength(14)]
        public string TelefoneComercial { get; set; }

        [MaxLength(14)]
        public string TelefoneCelular { get; set; }

        [MaxLength(14)]
        public string Fax { get; set; }

        public char? Sexo { get; set; }

        [MaxLength(20)]
        public string EstadoCivil { get; set; }

        public DateTime? DtaNascimento { get; set; }

        public char? ReceberContato { get; set; }

        public DateTime? DtaFundacao { get; set; }

        [MaxLength(20)]
        public string Chassi { get; set; }

        [MaxLength(20)]
        public string CodigoVendedor { get; set; }

        /// <summary>
        /// Nullable double: null means no amount was given, which is distinct from 0.
        /// </summary>
        public double? Sinal { get; set; }

        [MaxLength(2)]
        public string TipoPedido { get; set; }

        [MaxLength(20)]
        public string Status { get; set; }

        [MaxLength(10)]
        public string CodPedidoFuturo { get; set; }

        [MaxLength(10)]
        public string NumeroPedidoComercial { get; set; }

        [MaxLength(10)]
        public string NumeroPedido { get; set; }

        [MaxLength(10)]
        public string NumeroProposta { get; set; }

        [MaxLength(255)]
        public string Observacao { get; set; }

        public DateTime? DtaAtendimento { get; set; }

        public DateTime? DtaProposta { get; set; }

        public DateTime? DtaPedido { get; set; }

        [MaxLength(20)]
        public string NumeroNotaFiscal { get; set; }

        public double? ValorNotaFiscal { get; set; }

        [MaxLength(20)]
        public string SerieNotaFiscal { get; set; }

        public DateTime? DataNotaFiscal { get; set; }

        public DateTime? DataEntrega { get; set; }

        [MaxLength(250)]
        public string Mensagem { get; set; }

        [MaxLength(250)]
        public string CodError { get; set; }

        /// <summary>
        /// Only two characters are allowed, so a three-character code fails, while the CodError and
        /// DesRetorno text beside it allow 250.
        /// </summary>
        [MaxLength(2)]
        public string CodRetorno { get; set; }

        [MaxLength(250)]
        public string DesRetorno { get; set; }
    }
}
