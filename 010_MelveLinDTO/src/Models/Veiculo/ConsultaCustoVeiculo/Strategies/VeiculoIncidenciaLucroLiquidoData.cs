namespace MelveLin.DTO.Models.Veiculo.ConsultaCustoVeiculo.Strategies
{
    /// <summary>
    /// Figures of the net profit incidence ("K"): the sale total of the request against the
    /// costing's historic and present costs, and the variable percentage (-999999999 when absent).
    /// </summary>
    public record VeiculoIncidenciaLucroLiquidoData
    {
        public decimal ValorVenda { get; init; }
        public decimal PercentualVariavel { get; init; }
        public decimal CustoHistoricoCusteio { get; init; }
        public decimal CustoPresenteCusteio { get; init; }
        public decimal ValorPresenteCusteio { get; init; }
        public decimal ValorHistoricoFormula { get; init; }
        public decimal ValorPresenteFormula { get; init; }
    }
}
