/*
 * Models one order record. The base class holds the method code, the numeric NumeroDn, the order
 * number and the inclusion date. The derived class adds customer, seller, payment, trade-in and
 * return data. No member carries Required, so validation checks only string lengths, and null
 * strings pass. Non-nullable value fields such as CpfCnpj, Valor and the creation and validity
 * dates always hold a value, their type default when unset.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    /// <summary>
    /// Unlike the other base models in this namespace, none of these fields carry Required, so an
    /// empty or null NumeroPedido passes validation.
    /// </summary>
    public class RenSalesPedidoBaseModel
    {
        public char Metodo { get; set; }

        public int NumeroDn { get; set; }

        [MaxLength(10)]
        public string NumeroPedido { get; set; }

        public DateTime DataInclusao { get; set; }
    }

    public class RenSalesPedidoModel : RenSalesPedidoBaseModel
    {
        public char StatusEnvio { get; set; }

        /// <summary>
        /// Held as long, so leading zeros are lost: 01234567890 is stored as 1234567890. The
        /// atendimento model keeps CpfCnpj as a string of up to 14 characters instead.
        /// </summary>
        public long CpfCnpj { get; set; }

        /// <summary>
        /// Limited to 17 characters here, against 20 for Chassi in the atendimento model.
        /// </summary>
        [MaxLength(17)]
        public string Chassi { get; set; }

        [MaxLength(20)]
        public string Status { get; set; }

        [MaxLength(100)]
        public string NumeroPedidoDms { get; set; }

        /// <summary>
        /// DataCriacao and DataValidade are not nullable, so unset they read DateTime.MinValue,
        /// while DataNascimento and DataUltimaAtualizacao may be null.
        /// </summary>
        public DateTime DataCriacao { get; set; }

        public DateTime DataValidade { get; set; }

        [MaxLength(100)]
        public string NomeCliente { get; set; }

        [MaxLength(50)]
        public string Logradouro { get; set; }

        [MaxLength(35)]
        public string Bairro { get; set; }

        [MaxLength(35)]
        public string Cidade { get; set; }

        [MaxLength(8)]
        public string Cep { get; set; }

        [MaxLength(35)]
        public string Estado { get; set; }

        [MaxLength(35)]
        public string Pais { get; set; }

        [MaxLength(50)]
        public string EmailCliente { get; set; }

        [MaxLength(50)]
        public string PaisResidencia { get; set; }

        [MaxLength(20)]
        public string EstadoCivil { get; set; }

        public char? Sexo { get; set; }

        public DateTime? DataNascimento { get; set; }

        [MaxLength(15)]
        public string RgInscricaoEstadual { get; set; }

        [MaxLength(50)]
        public string Ocupacao { get; set; }

        [MaxLength(50)]
        public string FaixaSalarial { get; set; }

        [MaxLength(30)]
        public string GrauInstrucao { get; set; }

        /// <summary>
        /// Phone fields allow 11 characters, fewer than the 14 in the atendimento model, so a value
        /// valid there can fail here.
        /// </summary>
        [MaxLength(11)]
        public string TelefoneResidencial { get; set; }

        [MaxLength(11)]
        public string TelefoneComercial { get; set; }

        [MaxLength(11)]
        public string TelefoneCelular { get; set; }

        [MaxLength(11)]
        public string Fax { get; set; }

        public int? NumeroFilhos { get; set; }

        [MaxLength(50)]
        public string IdentificacaoHobby { get; set; }

        [MaxLength(100)]
        public string NomeVendedor { get; set; }

        [MaxLength(50)]
        public string EmailVendedor { get; set; }

        [MaxLength(11)]
        public string TelefoneVendedor { get; set; }

        /// <summary>
        /// Text of up to 1000 characters, whereas the same-named field in the payment data model is
        /// a single char.
        /// </summary>
        [MaxLength(1000)]
        public string ListaAcessorios { get; set; }

        /// <summary>
        /// A non-nullable double, while Valor in the payment data model is decimal?, so copying
        /// across needs a cast and a null check.
        /// </summary>
        public double Valor { get; set; }

        [MaxLength(100)]
        public string FormaPagamento { get; set; }

        public double? Entrada { get; set; }

        [MaxLength(100)]
        public string VeiculoUsado { get; set; }

        /// <summary>
        /// Nullable here but a non-nullable int in the payment data model, where null would become
        /// 0.
        /// </summary>
        public int? AnoVeiculoUsado { get; set; }

        /// <summary>
        /// A double? here but a string in the payment data model, so moving it between the two
        /// needs parsing or formatting.
        /// </summary>
        public double? ValorVeiculoUsado { get; set; }

        [MaxLength(100)]
        public string AgenteFinanciador { get; set; }

        [MaxLength(20)]
        public string TipoFinanciamento { get; set; }

        public double? ValorFinanciamento { get; set; }

        public int? NumeroParcelas { get; set; }

        public double? ValorParcelas { get; set; }

        [MaxLength(2)]
        public string CodRetorno { get; set; }

        [MaxLength(250)]
        public string DesRetorno { get; set; }

        [MaxLength(11)]
        public string CpfVendedor { get; set; }

        [MaxLength(7)]
        public string PlacaUsado { get; set; }

        public DateTime? DataUltimaAtualizacao { get; set; }

        [MaxLength(1000)]
        public string Observacoes { get; set; }

        [MaxLength(80)]
        public string Rua { get; set; }

        /// <summary>
        /// Up to 5 characters, so '123456' fails.
        /// </summary>
        [MaxLength(5)]
        public string Numero { get; set; }

        [MaxLength(80)]
        public string Complemento { get; set; }

        /// <summary>
        /// Allows 50 characters, while Bairro above allows 35.
        /// </summary>
        [MaxLength(50)]
        public string BairroF { get; set; }

        [MaxLength(30)]
        public string FaseOportunidade { get; set; }

        /// <summary>
        /// Text here but an int in the payment data model.
        /// </summary>
        [MaxLength(30)]
        public string SubOrigemOportunidade { get; set; }

    }
}
