/*
 * Flat negotiation record in which every string field has a MaxLength limit, IdNegociacao is the
 * only required field, and every monetary value is a nullable decimal, so an absent amount stays
 * null instead of 0.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RetornaDdxVW
    {
        /// <summary>
        /// Required rejects null and, by default, empty or whitespace-only strings.
        /// </summary>
        [Required]
        [MaxLength(10)]
        public string IdNegociacao { get; set; }

        /// <summary>
        /// CpfVendedor allows 11 characters while ClienteCpf allows 14, so the client field can
        /// hold a CNPJ-length value as well as a CPF.
        /// </summary>
        [MaxLength(11)]
        public string CpfVendedor { get; set; }

        /// <summary>
        /// Vin is capped at 17, the standard length of a vehicle identification number.
        /// </summary>
        [MaxLength(17)]
        public string Vin { get; set; }

        [MaxLength(6)]
        public string IdVeiculo { get; set; }

        [MaxLength(14)]
        public string ClienteCpf { get; set; }

        [MaxLength(200)]
        public string DescricaoPadrao { get; set; }

        [MaxLength(50)]
        public string Iniciativa { get; set; }

        [MaxLength(200)]
        public string OrigemTrafego { get; set; }

        [MaxLength(50)]
        public string Situacao { get; set; }

        [MaxLength(50)]
        public string Interesse { get; set; }
        /// <summary>
        /// These amounts use decimal rather than the double used in the other models, so values
        /// such as 0.1 add exactly.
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

        /// <summary>
        /// NumParcelas and the financing fields that follow are each nullable and may be left
        /// unset.
        /// </summary>
        public int? NumParcelas { get; set; }

        [MaxLength(50)]
        public string Financeira { get; set; }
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
        /// Observacao allows up to 2000 characters, the largest limit in this model, and longer
        /// text fails MaxLength validation.
        /// </summary>
        [MaxLength(2000)]
        public string Observacao { get; set; }
        public decimal? ValUsado { get; set; }

        [MaxLength(12)]
        public string DesFormaContato { get; set; }
    }
}
