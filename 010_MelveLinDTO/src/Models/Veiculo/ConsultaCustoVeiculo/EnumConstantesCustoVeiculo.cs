namespace MelveLin.DTO.Models.Veiculo.ConsultaCustoVeiculo;

/// <summary>
/// Constate que indica se a referência da formula não é de data
/// </summary>
public static class VeiFormulaLinhaReferenciaConstantes
{
    /// <summary>
    /// Sem Referência
    /// </summary>
    public const char SemReferencia = '*';

    /// <summary>
    /// Referência da data de fim de correção
    /// </summary>
    public const char DataFimCorrecao = 'B';

    /// <summary>
    /// Mês corrente venda
    /// </summary>
    public const char MesCorrenteVenda = 'C';

    /// <summary>
    /// Data de Compra
    /// </summary>
    public const char DataCompra = 'F';

    /// <summary>
    /// Mês subsequente compra
    /// </summary>
    public const char MesSubsequenteCompra = 'G';

    /// <summary>
    /// Mês corrente compra
    /// </summary>
    public const char MesCorrenteCompra = 'H';

    /// <summary>
    /// Data inicio da correção
    /// </summary>
    public const char DataInicioCorrecao = 'I';

    /// <summary>
    /// Data recompra
    /// </summary>
    public const char DataRecompra = 'R';

    /// <summary>
    /// Mês subsequente venda
    /// </summary>
    public const char MesSubsequenteVenda = 'S';

    /// <summary>
    /// Data venda
    /// </summary>
    public const char DataVenda = 'V';
}

/// <summary>
/// CondicaoPagamento and Normal share the char 'N', so a stored 'N' cannot tell them apart and a
/// switch over these constants cannot list both.
/// </summary>
public static class VeiFormulaLinhaTipoConstantes
{
    public const char Basico = 'B';
    public const char CondicaoPagamento = 'N';
    public const char CustoEstoque = 'E';
    public const char Normal = 'N';
}
