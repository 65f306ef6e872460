/*
 * Models one negotiation. The base class holds three Required keys, the same three that open the
 * payment-link model. The derived class adds seller, vehicle, customer, pricing and financing
 * data. Every derived member is a string or nullable, so an instance with only the keys set passes
 * validation.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class VwbDdxNegociacaoBaseModel
    {
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// A non-nullable int under Required, so 0 passes when the value is missing.
        /// </summary>
        [Required]
        public int Revenda { get; set; }

        [Required]
        [MaxLength(10)]
        public string IdNegociacao { get; set; }
    }

    public class VwbDdxNegociacaoModel : VwbDdxNegociacaoBaseModel
    {

        public int? Proposta { get; set; }

        [MaxLength(11)]
        public string CpfVendedor { get; set; }

        [MaxLength(17)]
        public string Vin { get; set; }

        [MaxLength(6)]
        public string IdVeiculo { get; set; }

        /// <summary>
        /// Allows 14 characters, while CpfVendedor above allows 11.
        /// </summary>
        [MaxLength(14)]
        public string ClienteCpf { get; set; }

        [MaxLength(200)]
        public string DescricaoPadrao { get; set; }

        [MaxLength(50)]
        public string Iniciativa { get; set; }

        [MaxLength(2)]
        public string FormaContato { get; set; }

        [MaxLength(200)]
        public string OrigemTrafego { get; set; }

        [MaxLength(50)]
        public string Situacao { get; set; }

        [MaxLength(50)]
        public string Interesse { get; set; }

        /// <summary>
        /// Money fields are decimal?, unlike the double amounts in the order models, so mixing them
        /// requires explicit casts.
        /// </summary>
        public decimal? ValorEntrada { get; set; }

        public decimal? ValorBasico { get; set; }

        public decimal? ValorCor { get; set; }

        public decimal? ValorPacote { get; set; }

        public decimal? ValorOpcionais { get; set; }

        public decimal? ValorBonus { get; set; }

        public decimal? ValorDesconto { get; set; }

        public decimal? ValorTotal { get; set; }

        public decimal? ValorFinanciado { get; set; }

        public decimal? ValorSinal { get; set; }

        public int? NumParcelas { get; set; }

        [MaxLength(50)]
        public string Financeira { get; set; }

        /// <summary>
        /// Fator and ValorParcela are stored side by side, and nothing here derives one from the
        /// other.
        /// </summary>
        public decimal? Fator { get; set; }

        public decimal? ValorParcela { get; set; }

        public decimal? ValorResidual { get; set; }

        [MaxLength(50)]
        public string TipoFinanciamento { get; set; }

        [MaxLength(50)]
        public string CondPagamento { get; set; }

        [MaxLength(400)]
        public string Comments { get; set; }

        /// <summary>
        /// Observacao allows 2000 characters and Comments 400; longer text fails MaxLength, while
        /// null passes.
        /// </summary>
        [MaxLength(2000)]
        public string Observacao { get; set; }

        public decimal? ValUsado { get; set; }
    }
}
