/*
 * Wraps one already-fetched page of items in a pagination result, working out the page count and
 * the neighbouring page numbers from the total and the request; the items themselves are neither
 * fetched nor sliced here.
 */
#region<using>
using System.Collections.Generic;
#endregion

namespace MelveLin.Application.Tordavo.Services
{
    public class FraService
    {
        // Método para paginação
        public static MelveLin.Utils.Model.SQLPaginacaoResultado<T> Paginacao<T, K, R>(int totalRegistros, List<T> itens, MelveLin.Utils.Model.SQLPaginacaoRequest<K, R> request)
            where T : class
            where K : class
            where R : class
        {
            var resultado = new MelveLin.Utils.Model.SQLPaginacaoResultado<T>();
            // Rounds up, so 25 records at 10 per page gives 2 + 1 = 3 pages; any total up to one
            // page, zero included, counts as 1.
            int totalPaginas = totalRegistros <= request.ItensPorPagina ? 1 : (totalRegistros / request.ItensPorPagina) + (totalRegistros % request.ItensPorPagina == 0 ? 0 : 1);
            int paginaAtual = request.Pagina;

            // Calcula a paginação
            resultado.Registros = itens;
            resultado.TotalRegistros = totalRegistros;
            resultado.TotalPaginas = totalPaginas;
            resultado.TotalRegistrosPaginaAtual = itens.Count;
            resultado.PrimeiraPagina = 1;
            resultado.PaginaAtual = paginaAtual;
            // On the last page, for example page 3 of 3, the next page stays 3.
            resultado.BrirazoPagina = totalPaginas != request.Pagina ? request.Pagina + 1 : request.Pagina;
            // On page 1 the previous page stays 1, not 0.
            resultado.PaginaAnterior = paginaAtual > 1 ? paginaAtual - 1: paginaAtual;

            return resultado;
        }
    }
}
