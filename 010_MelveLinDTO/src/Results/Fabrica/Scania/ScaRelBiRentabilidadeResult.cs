/*
 * One record with order, customer, item, vehicle and tax values, annotated so a DataAnnotations
 * validator can bound digits and lengths. Range and MaxLength treat null as valid, so nullable
 * members and null strings pass; only present values are checked.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaRelBiRentabilidadeResult
    {
        /// <summary>
        /// MaxLength(20): null passes, 21 characters fail.
        /// </summary>
        [MaxLength(20)]
        public string DealerId { get; set; }

        /// <summary>
        /// Range(0, 99): 99 passes, while 100 or -1 fails with the 2-digit message.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Matriz { get; set; }

        /// <summary>
        /// This is a string, so Required rejects only null, empty or blank text; no date format is
        /// checked.
        /// </summary>
        [Required]
        public string DataEmissaoFatura { get; set; }

        /// <summary>
        /// The bound exceeds int, so RangeAttribute's double overload applies. 999999999999 passes
        /// and 1000000000000 fails.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long NumeroNf { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NumeroOs { get; set; }

        public char? TipoOS { get; set; }
        public long? NumeroPedido { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int CodigoCliente { get; set; }

        [Required]
        [MaxLength(11)]
        public string ClienteLp { get; set; }
        public char? TipoFatura { get; set; }

        [MaxLength(9)]
        public string StatusNf { get; set; }

        /// <summary>
        /// Amounts mix decimal members, which hold base-10 values exactly, with double members such
        /// as Pis and Cofins, which may round.
        /// </summary>
        public decimal? Icms { get; set; }

        [MaxLength(7)]
        public string TipoModuloVenda { get; set; }

        [MaxLength(50)]
        public string Vendedor { get; set; }

        [MaxLength(30)]
        public string SiglaVendedor { get; set; }

        [MaxLength(20)]
        public string CodigoItem { get; set; }
        public int? Linha { get; set; }

        [MaxLength(180)]
        public string DescricaoItem { get; set; }

        [MaxLength(12)]
        public string TipoItem { get; set; }

        [MaxLength(17)]
        public string Chassis { get; set; }

        [Required]
        public double Quantidade { get; set; }
        public decimal? ValorLiquido { get; set; }
        public decimal? CustoLiquido { get; set; }

        [MaxLength(100)]
        public string Modelo { get; set; }

        [Required]
        [MaxLength(50)]
        public string Categoria { get; set; }

        [MaxLength(21)]
        public string Motor { get; set; }
        public int? AnoFabricacao { get; set; }

        [MaxLength(50)]
        public string TipoVeiculo { get; set; }
        public double? Pis { get; set; }
        public double? Cofins { get; set; }
        public decimal? Iss { get; set; }
        public decimal? Ipi { get; set; }
        public int? Irrf { get; set; }

        [MaxLength(3)]
        public string Cortesia { get; set; }
        public int? Fatura { get; set; }
    }
}
