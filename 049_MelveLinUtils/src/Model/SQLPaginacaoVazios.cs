namespace MelveLin.Utils.Model
{
    /// <summary>
    /// The additional data of a paged request that has none.
    /// </summary>
    public class SQLPaginacaoDadosAdicionaisVazio
    {
    }

    /// <summary>
    /// The filter of a paged request that filters no column.
    /// </summary>
    public class SQLPaginacaoFiltroModel
    {
    }
}
