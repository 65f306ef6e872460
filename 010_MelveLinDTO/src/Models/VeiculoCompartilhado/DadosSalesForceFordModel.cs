/*
 * Holds optional payment, financing and trade-in data, with MaxLength on the strings and Range
 * checks on the three integer fields only.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class DadosSalesForceFordModel
    {
        [MaxLength(30)]
        public string FormaPagamento { get; set; }

        public decimal? Valor { get; set; }

        /// <summary>
        /// The trade-in value is text here, while Entrada and the financing amounts are double?.
        /// </summary>
        [MaxLength(30)]
        public string ValorVeiculoUsado { get; set; }

        public double? Entrada { get; set; }

        [MaxLength(30)]
        public string PlacaUsado { get; set; }

        [MaxLength(80)]
        public string AgenteFinanciador { get; set; }

        [MaxLength(30)]
        public string VeiculoUsado { get; set; }

        [MaxLength(30)]
        public string TipoFinanciamento { get; set; }

        public double? ValorFinanciamento { get; set; }

        public double? ValorParcelas { get; set; }

        public int? NumeroParcelas { get; set; }

        /// <summary>
        /// A single non-nullable char, so it reads '\0' when unset.
        /// </summary>
        public char ListaAcessorios { get; set; }

        /// <summary>
        /// 9999999999 is a long literal, so the double overload of RangeAttribute applies. A value
        /// of -1 fails with the given message, and an unset 0 passes.
        /// </summary>
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int AnoVeiculoUsado { get; set; }

        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int IdAtendimento { get; set; }

        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int SubOrigemOportunidade { get; set; }

    }
}
