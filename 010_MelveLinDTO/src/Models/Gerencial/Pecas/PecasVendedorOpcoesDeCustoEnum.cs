namespace MelveLin.DTO.Models.Gerencial.Pecas
{
    /// <summary>
    /// Cost option of the parts-by-salesperson report: Calculado (1) takes the profitability cost
    /// (CUSTO_RENT) instead of the plain cost, as PecasVendedorExternoModulo reads opcoesDeCusto == 1.
    /// </summary>
    public enum PecasVendedorOpcoesDeCustoEnum
    {
        Calculado = 1
    }
}
