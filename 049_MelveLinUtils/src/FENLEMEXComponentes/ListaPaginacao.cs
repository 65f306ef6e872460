/*
 * Pages an in-memory list the way a SQL pagination request would. PaginarLista first filters with
 * Filtro, then sorts with OrdenarLista, then slices one page with CalculaItensPagina. It fills a
 * SQLPaginacaoResultado with the totals and the neighbouring page numbers. Filtering and sorting
 * work by reflection, matching request values to public property names of T and comparing their
 * ToString text. Page 1 has its own shortcut, and pages past the end come back empty but still
 * carry totals.
 */
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MelveLin.Utils.FENLEMEXComponentes
{
    public class ListaPaginacao : BaseModulo
    {
        public static SQLPaginacaoResultado<T> PaginarLista<T, K, R>(List<T> itens, SQLPaginacaoRequest<K, R> request)
             where T : class
             where K : class
             where R : class
        {
            // Zero items per page puts the whole list on one page, and page 0 is read as page 1.
            var itensPorPagina = request.ItensPorPagina == 0 ? itens.Count : request.ItensPorPagina;
            var pagina = request.Pagina == 0 ? 1 : request.Pagina;

            var listaOrdenada = OrdenarLista(Filtro(itens, request), request);

            // Example: 23 filtered items at 10 per page gives ceiling(2.3) = 3 pages. An empty
            // list with ItensPorPagina 0 gives 0 pages.
            var totalPagina = itensPorPagina == 0 ? 0 : CalculaTotalPaginas(Convert.ToDecimal(listaOrdenada.Count), Convert.ToDecimal(itensPorPagina));

            var itensPaginados = new List<T>();

            // The shortcut tests the unfiltered itens count, not the filtered one. With 8 items,
            // 10 per page and a filter that keeps 3, it returns those 3 with TotalPaginas 1.
            if (pagina == 1)
            {
                if (itens.Count <= itensPorPagina)
                {
                    itensPaginados = listaOrdenada;
                    return new SQLPaginacaoResultado<T>
                    {
                        Registros = itensPaginados,
                        TotalRegistros = itensPaginados.Count(),
                        TotalPaginas = 1,
                        TotalRegistrosPaginaAtual = itensPaginados.Count,
                        PrimeiraPagina = 1,
                        PaginaAtual = 1,
                        BrirazoPagina = 1,
                        PaginaAnterior = 1
                    };
                }

                // Otherwise page 1 is the first slice. BrirazoPagina is 2 unless there is only one
                // page, and PaginaAnterior stays 1.
                itensPaginados = CalculaItensPagina(listaOrdenada, itensPorPagina, pagina);
                return new SQLPaginacaoResultado<T>
                {
                    Registros = itensPaginados,
                    TotalRegistros = listaOrdenada.Count(),
                    TotalPaginas = totalPagina,
                    TotalRegistrosPaginaAtual = itensPaginados.Count,
                    PrimeiraPagina = 1,
                    PaginaAtual = pagina,
                    BrirazoPagina = pagina == totalPagina ? pagina : pagina + 1,
                    PaginaAnterior = pagina,
                };
            }

            // A page beyond the last, e.g. page 5 of 3, leaves Registros empty while the totals
            // are still reported.
            if (pagina <= totalPagina)
            {
                itensPaginados = CalculaItensPagina(listaOrdenada, itensPorPagina, pagina);
            }

            return new SQLPaginacaoResultado<T>
            {

                Registros = itensPaginados,
                TotalRegistros = listaOrdenada.Count(),
                TotalPaginas = totalPagina,
                TotalRegistrosPaginaAtual = itensPaginados.Count,
                PrimeiraPagina = 1,
                PaginaAtual = pagina,
                BrirazoPagina = pagina == totalPagina ? pagina : pagina + 1,
                PaginaAnterior = pagina == 1 ? pagina : pagina - 1,
            };


        }

        /// <summary>
        /// Decimal division keeps the fraction so that Ceiling can round up; integer division would
        /// drop it.
        /// </summary>
        private static int CalculaTotalPaginas(decimal ItensTotal, decimal ItensPorPagina = 1)
        {
            return (int)Math.Ceiling(ItensTotal / ItensPorPagina);
        }

        private static List<T> CalculaItensPagina<T>(List<T> itens, int qtdeItensPagina, int pagina) where T : class
        {
            List<T> itensPaginados = new();
            // Example: page 3 at 10 per page over 23 items gives indices 20 to 29, clamped to 22,
            // so 3 items. A start past the end leaves the end index below it, and the loop adds
            // nothing.
            int indiceInicial = qtdeItensPagina * (pagina - 1);
            int indiceFinal = (indiceInicial + (qtdeItensPagina - 1));
            indiceFinal = indiceFinal <= itens.Count - 1 ? indiceFinal : itens.Count - 1;

            for (int i = indiceInicial; i <= indiceFinal; i++)
            {
                itensPaginados.Add(itens[i]);
            }
            return itensPaginados;
        }

        private static List<T> OrdenarLista<T, K, R>(List<T> itens, SQLPaginacaoRequest<K, R> request)
          where T : class
          where K : class
          where R : class
        {

            // Sorting needs both a column and an order; otherwise the filtered order is kept.
            if (request?.Ordenar != null)
            {
                if (request.Ordenar?.Coluna != null && request.Ordenar.Ordem != null)
                {
                    return Sort(itens, request.Ordenar.Coluna, request.Ordenar.Ordem);

                }
            }
            return itens;


        }

        private static List<T> Filtro<T, K, R>(List<T> itens, SQLPaginacaoRequest<K, R> request)
          where T : class
          where K : class
          where R : class
        {

            // FiltrarTodos takes precedence: when it has text, the per-field Filtro object is
            // ignored. Whitespace-only text counts as no text.
            if (!string.IsNullOrWhiteSpace(request?.FiltrarTodos))
                return FiltrarTodos(itens, request.FiltrarTodos.ToString());
            if (request?.Filtro != null)
            {

                var teste = FiltrarLista(itens, request);

                return teste;

            }
            return itens;

        }

        private static List<T> Sort<T>(List<T> input, string property, string order) where T : class
        {
            var type = typeof(T);
            // GetProperty matches the name case-sensitively. An unknown name leaves sortProperty
            // null and existProperty false, so the input comes back unchanged, as it also does for
            // an order other than ASC or DESC in any letter case.
            var sortProperty = type.GetProperty(property);

            var existProperty = type.GetProperties().Any(prop => prop.Name == sortProperty?.Name);
            if (existProperty)
            {
                if (!string.IsNullOrEmpty(order) && order.ToUpper() == "ASC")
                {
                    return input.OrderBy(p => sortProperty.GetValue(p, null)).ToList();
                }
                else if (!string.IsNullOrEmpty(order) && order.ToUpper() == "DESC")
                {
                    return input.OrderByDescending(p => sortProperty.GetValue(p, null)).ToList();
                }
            }

            return input;
        }
        private static List<T> FiltrarTodos<T>(List<T> items, string value) where T : class
        {

            var filtredList = new List<T>();


            // An item is kept when any public property of its runtime type, rendered with
            // ToString, contains the text regardless of case. Null values are skipped, and break
            // adds the item once even when several properties match.
            foreach (var model in items)
            {
                var properties = model.GetType().GetProperties();
                foreach (var property in properties)
                {
                    if (property != null)
                    {
                        var propertyValue = property.GetValue(model)?.ToString();
                        if (propertyValue != null)
                        {
                            if (propertyValue.Contains(value, StringComparison.InvariantCultureIgnoreCase))
                            {
                                filtredList.Add(model);
                                break;
                            }
                        }
                    }
                }
            }
            return filtredList;
        }
        private static List<T> FiltrarLista<T, K, R>(List<T> items, SQLPaginacaoRequest<K, R> request)
          where T : class
          where K : class
          where R : class
        {
            var filtro = request.Filtro;

            // Only filter properties with a non-null value take part. A null nullable field is
            // ignored, while a non-nullable one such as an int always takes part.
            var props = filtro.GetType().GetProperties().Where(item => item.GetValue(filtro) != null).ToList();



            var teste = new List<T>();

            var TType = typeof(T);

            if (props.Count == 0)
            {
                return items;
            }

            // Every active filter must match. Each is looked up by name on T, and the item is
            // dropped as soon as T lacks that property, its value is null, or its value does not
            // contain the filter text regardless of case. v1 is set only when the loop reaches the
            // last filter without breaking. Example: a filter with Nome = "ana" keeps an item
            // whose Nome is "Mariana".
            foreach (var item in items)
            {
                bool v1 = false;
                foreach (var p in props)
                {
                    var filter = p.GetValue(filtro)?.ToString();

                    var value = TType.GetProperty(p.Name)?.GetValue(item)?.ToString();

                    if (value == null)
                    {
                        break;
                    }

                    if (!value.Contains(filter, StringComparison.InvariantCultureIgnoreCase))
                    {
                        break;
                    }

                    if (props.Last() == p)
                    {
                        v1 = true;

                    }

                }

                if (v1)
                {
                    teste.Add(item);
                }
            }

            return teste;
        }
    }
}
