using System;

namespace MelveLin.DTO.Models.Veiculo.ConsultaCustoVeiculo.Strategies
{
    /// <summary>
    /// Keys, dates and formula settings of the generic incidence rule (every code without a
    /// dedicated strategy). DataFim and DataRecompra are null when absent.
    /// </summary>
    public record VeiculoIncidenciaGenericaStrategyData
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
        public DateTime DataAuxiliar { get; init; }
        public bool ConsideraDeflacao { get; init; }
        public DateTime? DataFim { get; init; }
        public DateTime? DataRecompra { get; init; }
        public DateTime DataVenda { get; init; }
        public int? DiasAdicionaisVendaFormula { get; init; }
        public string Incidencia { get; init; }
        public char Referencia { get; init; }
        public char Tipo { get; init; }
        public decimal? PercentualFormula { get; init; }
        public int? Indice { get; init; }
    }
}
