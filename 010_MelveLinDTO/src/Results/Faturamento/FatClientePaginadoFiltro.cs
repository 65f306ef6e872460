/*
 * Maps Cliente and Nome to SQL columns CLIENTE and NOME through SQLPaginacaoFiltro attributes for
 * paged client queries.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Results.Faturamento
{
    public class FatClientePaginadoFiltro
    {
        [SQLPaginacaoFiltro(coluna: "CLIENTE")]
        public int Cliente { get; set; }

        [SQLPaginacaoFiltro(coluna: "NOME")]
        public string Nome { get; set; }
    }
}
