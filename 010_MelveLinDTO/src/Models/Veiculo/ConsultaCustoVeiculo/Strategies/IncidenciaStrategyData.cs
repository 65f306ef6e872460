namespace MelveLin.DTO.Models.Veiculo.ConsultaCustoVeiculo.Strategies
{
    /// <summary>
    /// What the strategy factory copies into each incidence strategy: the costing figures, the
    /// formula line, the request (read only by the net profit rule) and the percentage.
    /// </summary>
    public record IncidenciaStrategyData
    {
        public DadosCalculoCusteioModel DadosCalculoCusteio { get; init; }
        public VeiFormulaCusteioRequestModel DadosRequest { get; init; }
        public VeiculoFormulaCusteioModel Formula { get; init; }
        public int LinhaFormula { get; init; }
        public decimal PercentualVariavel { get; init; }
        public bool ConsiderarDeflacao { get; init; }
    }
}
