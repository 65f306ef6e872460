namespace MelveLin.DTO.Requests.Veiculo
{
    /// <summary>
    /// Orders of the stock query (VeiVeiculoFiltroEstoqueModel.Ordenacao): 0 or 1 days in stock
    /// descending, 2 model year descending, 3 mileage ascending, 4 public price ascending, 5 public
    /// price descending. The names are those the stock query's cases use.
    /// </summary>
    public enum eVeiVeiculoFiltroEstoqueOrdenacao
    {
        Padrao = 0,
        MenorDias = 1,
        Recentes = 2,
        MenorQuilometragem = 3,
        MaiorPreco = 4,
        MenorPreco = 5
    }
}
