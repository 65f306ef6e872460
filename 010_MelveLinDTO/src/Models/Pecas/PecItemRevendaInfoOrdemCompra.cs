/*
 * Carries reorder parameters and classifications for purchase orders. Every number is nullable, so
 * a missing value stays null instead of reading as 0. The classes are limited to one character.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemRevendaInfoOrdemCompra
    {
        public double? TaxaEsgotamento { get; set; }

        public double? QuantidadeReserva { get; set; }

        public double? PontoReposicao { get; set; }

        public double? EstoqueMedio { get; set; }

        public double? EstoqueMaximo { get; set; }        

        [MaxLength(1)]
        public string ClassificacaoABC { get; set; }

        [MaxLength(1)]
        public string Classificacao123 { get; set; }

        public int? PrazoEntrega { get; set; }

        public double? Giro { get; set; }
    }
}
