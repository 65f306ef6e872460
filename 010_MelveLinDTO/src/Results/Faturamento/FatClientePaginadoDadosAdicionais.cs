/*
 * Maps Nome to the NOME column through SQLPaginacaoFiltro for paged client queries.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Results.Faturamento
{
    public class FatClientePaginadoDadosAdicionais
    {
        [SQLPaginacaoFiltro(coluna: "NOME")]
        public string Nome { get; set; }
    }
}
