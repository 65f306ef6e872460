/*
 * Records one vehicle expense, keyed by Empresa and Veiculo, with its date, amount and sign.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class DespesaVeiculoModel
    {
        public int Empresa { get; set; }
        public string Veiculo { get; set; }
        public char? CompoeCustoContabil { get; set; }
        public DateTime DtaDespesaVeiculo { get; set; }
        public int? Indice { get; set; }
        public decimal ValDespesaVeiculo { get; set; }
        /// <summary>
        /// Sinal is a non-nullable char, so an unset value holds the null character.
        /// </summary>
        public char Sinal { get; set; }
    }
}
