/*
 * Holds one row of vehicle and formula values as a record compared by value; every member except
 * Indice is init-only.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo.ConsultaCustoVeiculo.Strategies
{
    public record VeiculoIncidenciaRebateStrategyData
    {
        public string Veiculo { get; init; }
        public string Formula { get; init; }
        public int Empresa { get; init; }
        public int Revenda { get; init; }
        public int LinhaFormula { get; init; }
        public decimal ValorPercentualVariavel { get; init; }
        public DateTime DataProcessamento { get; init; }
        public decimal ValorHistoricoFormula { get; init; }
        public decimal ValorPresenteFormula { get; init; }
        /// <summary>
        /// Indice can be set after creation and is null until assigned. Because records compare by
        /// value, changing it changes the record's equality and hash code.
        /// </summary>
        public int? Indice { get; set; }
    }
}
