/*
 * Fetches the Segmento, Montadora, Modelo, Ano, Versao and Sistema lists from the Tordavo API and
 * reshapes them for paged grids and fixed-list selectors. Each kind has three entry points. A raw
 * overload reads the communication parameters for the Empresa and Revenda, builds the matching
 * request object, sends it through FraApiService.ObterDadosTordavo and deserializes the returned
 * JSON string with Newtonsoft. A paged overload repeats that fetch, then filters and slices the
 * whole list in memory before handing it to FraService.Paginacao. A SelRegistro method wraps the
 * raw result in a SelRegistroListaFixa. Later lists are requested with earlier choices as
 * arguments: Montadora takes a Segmento, Modelo takes Segmento and Montadora, and Ano and Versao
 * take all three.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

using System.Data;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.Tordavo;
using MelveLin.DTO.Requests.Tordavo;
using MelveLin.Utils.Model;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Responses.Tordavo;

namespace MelveLin.Application.Tordavo.Services
{
    /// <summary>
    /// Holds no per-call state. Every public method does its own remote fetch, so two calls never
    /// share a response and each grid page or selector refresh costs at least one API round trip.
    /// </summary>
    public class FraVeiculoDadosService : BaseModulo
    {
        /// <summary>
        /// Lets callers create the service without a database context by passing null to the base
        /// constructor. The Tordavo calls in this class don't use the context directly.
        /// </summary>
        public FraVeiculoDadosService() : this(null)
        { }

        /// <summary>
        /// Created once per service instance and used here only to read the communication
        /// parameters. The data requests themselves go through a separate FraApiService built
        /// inside each method.
        /// </summary>
        private readonly FraApiService fraApiService = new FraApiService();

        /// <summary>
        /// The context goes to BaseModulo unchanged. Nothing in this class reads it after
        /// construction.
        /// </summary>
        public FraVeiculoDadosService(IMelveLinDbContext dbContext) : base(dbContext)
        { }

        #region [ OBTER SEGMENTO ]

        /// <summary>
        /// Returns the full Segmento list for one Empresa and Revenda with no paging or filtering.
        /// SelRegistroSegmento builds its selector from this result.
        /// </summary>
        public FraSegmentoResponse ObterSegmento(FraMelveLinSegmentoRequest request, IDbTransaction transaction = null)
        {
            // The optional transaction is forwarded only to the parameter lookup. The remote
            // request that follows doesn't take part in it.
            FraParametroComunicacao parametrosTordavo = fraApiService.ObterParametrosComunicacaoTordavo(request.Empresa, request.Revenda, transaction);

            // The Segmento request needs only the communication parameters, because it is the
            // first list in the chain and depends on no earlier choice.
            FraSegmentoRequest fraSegmentoRequest = new FraSegmentoRequest(parametrosTordavo);

            FraApiService apiService = new FraApiService();
            string resultado = apiService.ObterDadosTordavo(parametrosTordavo, fraSegmentoRequest);

            // The whole response body is mapped onto FraSegmentoResponse, whose Segmentos list of
            // strings the other methods read.
            FraSegmentoResponse fraSegmentoResponse = JsonConvert.DeserializeObject<FraSegmentoResponse>(resultado);

            return fraSegmentoResponse;
        }

        /// <summary>
        /// Serves a grid page of Segmento values. The full list is fetched on every call and then
        /// filtered and paged locally, so the cost doesn't shrink with a smaller page.
        /// </summary>
        public SQLPaginacaoResultado<SegmentoCod> ObterSegmento(SQLPaginacaoRequest<FraMelveLinSegmentoFiltro, FraMelveLinSegmentoRequest> request)
        {
            // This overload passes no transaction, so the parameter lookup runs outside any caller
            // transaction.
            FraParametroComunicacao parametrosTordavo = fraApiService.ObterParametrosComunicacaoTordavo(request.DadosAdicionais.Empresa, request.DadosAdicionais.Revenda);

            FraSegmentoRequest fraSegmentoRequest = new FraSegmentoRequest(parametrosTordavo);

            FraApiService apiService = new FraApiService();
            string resultado = apiService.ObterDadosTordavo(parametrosTordavo, fraSegmentoRequest);
            FraSegmentoResponse fraSegmentoResponse = JsonConvert.DeserializeObject<FraSegmentoResponse>(resultado);

            List<FraSegmento> registros;
            // Starts as the size of the whole list. It stays that way when no filter applies, and
            // is replaced by the match count when one does.
            int count = fraSegmentoResponse.Segmentos.Count;
            // The unfiltered branch is taken only when both the column filter and the global
            // FiltrarTodos text are empty. A null Filtro counts as empty through the
            // null-conditional.
            if (string.IsNullOrEmpty(request.Filtro?.Segmento) && string.IsNullOrEmpty(request.FiltrarTodos))
            {
                // Pagina counts from 1. For example, Pagina 3 with ItensPorPagina 10 skips 20
                // items and takes the next 10, which are items 21 to 30. A Pagina of 1 or less
                // gives Skip zero or a negative count, and Skip then skips nothing.
                registros = fraSegmentoResponse.Segmentos.Skip((request.Pagina - 1) * request.ItensPorPagina).Take(request.ItensPorPagina).ToList()
                    .ConvertAll(x => new FraSegmento
                    {
                        Segmento = x
                    });
            }
            else
            {
                // A non-empty FiltrarTodos wins over any column filter. Its text replaces
                // request.Filtro on the caller's request object, so the caller sees the replaced
                // filter after the call returns.
                if (!string.IsNullOrEmpty(request.FiltrarTodos))
                {
                    request.Filtro = new FraMelveLinSegmentoFiltro
                    {
                        Segmento = request.FiltrarTodos
                    };
                }
                // Matching is a case-insensitive substring test done by lowercasing both sides.
                // For example, the filter "pes" matches a Segmento "Pesados".
                registros = fraSegmentoResponse.Segmentos.Where(x => x.ToLower().Contains(request.Filtro.Segmento.ToLower())).ToList()
                    .ConvertAll(x => new FraSegmento
                    {
                        Segmento = x
                    });
                // The total is taken after filtering but before paging, so Paginacao can report
                // how many pages the matches fill.
                count = registros.Count;
                // Paging is applied to the filtered list with the same Skip and Take arithmetic as
                // the unfiltered branch.
                registros = registros.Skip((request.Pagina - 1) * request.ItensPorPagina).Take(request.ItensPorPagina).ToList();
            }
            SegmentoResponse segmentoResponse = new SegmentoResponse();
            List<SegmentoCod> registrosFiltrados = new List<SegmentoCod>();
            // Copies each page entry into the SegmentoCod shape that the paged result is typed
            // with.
            foreach (var registro in registros)
            {
                registrosFiltrados.Add(new SegmentoCod
                {
                    Segmento = registro.Segmento
                });
            }
            segmentoResponse.Segmentos = registrosFiltrados;
            // Only the current page's items are passed, together with the separately computed
            // total. Paginacao receives the request so it can read the page settings.
            return FraService.Paginacao(count, registrosFiltrados, request);
        }

        /// <summary>
        /// Builds a single-choice selector over every Segmento returned for the Empresa and
        /// Revenda, with no paging or filtering.
        /// </summary>
        public SelRegistroListaFixa<SegmentoCod> SelRegistroSegmento(FraMelveLinSegmentoRequest request, IDbTransaction transaction = null)
        {
            // The raw overload is called with a null transaction.
            FraSegmentoResponse response = ObterSegmento(request, null);

            // Segmento serves as both the key and the description field and is the only column.
            // Fields are separated by "." and records by ",". The key is flagged as not a string
            // type.
            SelRegistroListaFixa<SegmentoCod> selector = new SelRegistroListaFixa<SegmentoCod>
            {
                fChaveTipoString = false,
                fCampoChave = "Segmento",
                fCampoDescricao = "Segmento",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Segmento" },
                fIndice = 1,
                fMultiplaEscolha = false
            };

            List<SegmentoCod> listaSegmentos = new List<SegmentoCod>();
            // Each plain string from the API becomes one SegmentoCod row, keeping the API's order
            // and any duplicates.
            foreach (var item in response.Segmentos)
            {
                listaSegmentos.Add(new SegmentoCod { Segmento = item });
            }
            // The selector receives the in-memory rows, the list of column names and itself as the
            // configuration argument.
            return selector.SelRegistroDadosMocados(listaSegmentos, new List<string> { "Segmento" }, selector);
        }

        #endregion [ OBTER SEGMENTO ]

        #region [ OBTER MONTADORA ]

        /// <summary>
        /// Returns the full Montadora list for the given Segmento, so the caller must already know
        /// the Segmento choice.
        /// </summary>
        public FraMontadoraResponse ObterMontadora(FraMelveLinMontadoraRequest request, IDbTransaction transaction = null)
        {
            FraParametroComunicacao parametrosTordavo = fraApiService.ObterParametrosComunicacaoTordavo(request.Empresa, request.Revenda, transaction);

            // The Segmento from the caller narrows the remote query. The other fields of the
            // request only select the communication parameters.
            FraMontadoraRequest fraMontadoraRequest = new FraMontadoraRequest(parametrosTordavo,request.Segmento);

            FraApiService apiService = new FraApiService();
            string resultado = apiService.ObterDadosTordavo(parametrosTordavo, fraMontadoraRequest);

            FraMontadoraResponse fraMontadoraResponse = JsonConvert.DeserializeObject<FraMontadoraResponse>(resultado);

            return fraMontadoraResponse;
        }

        /// <summary>
        /// Serves a grid page of Montadora values for the Segmento carried in DadosAdicionais. The
        /// paging and total rules are the same as for Segmento.
        /// </summary>
        public SQLPaginacaoResultado<MontadoraCod> ObterMontadora(SQLPaginacaoRequest<FraMelveLinMontadoraFiltro, FraMelveLinMontadoraRequest> request)
        {
            FraParametroComunicacao parametrosTordavo = fraApiService.ObterParametrosComunicacaoTordavo(request.DadosAdicionais.Empresa, request.DadosAdicionais.Revenda);

            FraMontadoraRequest fraMontadoraRequest = new FraMontadoraRequest(parametrosTordavo, request.DadosAdicionais.Segmento);

            FraApiService apiService = new FraApiService();
            string resultado = apiService.ObterDadosTordavo(parametrosTordavo, fraMontadoraRequest);
            FraMontadoraResponse fraMontadoraResponse = JsonConvert.DeserializeObject<FraMontadoraResponse>(resultado);

            List<FraMontadora> registros;
            int count = fraMontadoraResponse.Montadoras.Count;
            // This branch test matches the Segmento version, but the filtered branch below handles
            // FiltrarTodos differently.
            if (string.IsNullOrEmpty(request.Filtro?.Montadora) && string.IsNullOrEmpty(request.FiltrarTodos))
            {
                registros = fraMontadoraResponse.Montadoras.Skip((request.Pagina - 1) * request.ItensPorPagina).Take(request.ItensPorPagina).ToList()
                    .ConvertAll(x => new FraMontadora
                    {
                        Montadora = x
                    });
            }
            else
            {
                // The chosen filter text is held in a local variable instead of being written back
                // to request.Filtro, so the caller's request is left unchanged here.
                var filtro = "";
                if (string.IsNullOrEmpty(request.FiltrarTodos))
                {
                    filtro = request.Filtro.Montadora;
                }
                else
                {
                    filtro = request.FiltrarTodos;
                }
                // This uses the same lowercase substring match as Segmento. For example, "FOR"
                // matches "Ford".
                registros = fraMontadoraResponse.Montadoras.Where(x => x.ToLower().Contains(filtro.ToLower())).ToList()
                    .ConvertAll(x => new FraMontadora
                    {
                        Montadora = x
                    });
                // The total is the match count before the page is sliced.
                count = registros.Count;
                registros = registros.Skip((request.Pagina - 1) * request.ItensPorPagina).Take(request.ItensPorPagina).ToList();
            }
            MontadoraResponse montadoraResponse = new MontadoraResponse();
            List<MontadoraCod> registrosFiltrados = new List<MontadoraCod>();
            foreach (var registro in registros)
            {
                registrosFiltrados.Add(new MontadoraCod
                {
                    Montadora = registro.Montadora
                });
            }
            montadoraResponse.Montadoras = registrosFiltrados;
            return FraService.Paginacao(count, registrosFiltrados, request);
        }

        /// <summary>
        /// Builds a single-choice selector over all Montadora values for the request's Segmento.
        /// Montadora is both key and description.
        /// </summary>
        public SelRegistroListaFixa<MontadoraCod> SelRegistroMontadora(FraMelveLinMontadoraRequest request, IDbTransaction transaction = null)
        {
            FraMontadoraResponse response = ObterMontadora(request, null);

            SelRegistroListaFixa<MontadoraCod> selector = new SelRegistroListaFixa<MontadoraCod>
            {
                fChaveTipoString = false,
                fCampoChave = "Montadora",
                fCampoDescricao = "Montadora",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Montadora" },
                fIndice = 1,
                fMultiplaEscolha = false
            };

            List<MontadoraCod> listaMontadoras = new List<MontadoraCod>();
            foreach (var item in response.Montadoras)
            {
                listaMontadoras.Add(new MontadoraCod { Montadora = item });
            }
            return selector.SelRegistroDadosMocados(listaMontadoras, new List<string> { "Montadora" }, selector);
        }

        #endregion [ OBTER MONTADORA ]

        #region [ OBTER MODELO ]

        /// <summary>
        /// Returns the full Modelo list for a Segmento and Montadora pair.
        /// </summary>
        public FraVeiculoModeloResponse ObterVeiculoModelo(FraMelveLinVeiculoModeloRequest request, IDbTransaction transaction = null)
        {
            FraParametroComunicacao parametrosTordavo = fraApiService.ObterParametrosComunicacaoTordavo(request.Empresa, request.Revenda, transaction);

            // The two earlier choices are passed in the order Segmento, then Montadora.
            FraVeiculoModeloRequest fraVeiculModeloRequest = new FraVeiculoModeloRequest(parametrosTordavo, request.Segmento, request.Montadora);
            FraApiService apiService = new FraApiService();
            string resultado = apiService.ObterDadosTordavo(parametrosTordavo, fraVeiculModeloRequest);

            FraVeiculoModeloResponse fraVeiculoModeloResponse = JsonConvert.DeserializeObject<FraVeiculoModeloResponse>(resultado);

            return fraVeiculoModeloResponse;
        }

        /// <summary>
        /// Serves a grid page of Modelo values. Unlike Segmento and Montadora, the paged
        /// FraVeiculoModelo objects go straight to Paginacao without a second copy.
        /// </summary>
        public SQLPaginacaoResultado<FraVeiculoModelo> ObterVeiculoModelo(SQLPaginacaoRequest<FraMelveLinVeiculoModeloFiltro, FraMelveLinVeiculoModeloRequest> request)
        {
            FraParametroComunicacao parametrosTordavo = fraApiService.ObterParametrosComunicacaoTordavo(request.DadosAdicionais.Empresa, request.DadosAdicionais.Revenda);

            FraVeiculoModeloRequest fraVeiculModeloRequest = new FraVeiculoModeloRequest(parametrosTordavo, request.DadosAdicionais.Segmento, request.DadosAdicionais.Montadora);

            FraApiService apiService = new FraApiService();
            string resultado = apiService.ObterDadosTordavo(parametrosTordavo, fraVeiculModeloRequest);
            FraVeiculoModeloResponse fraVeiculoModeloResponse = JsonConvert.DeserializeObject<FraVeiculoModeloResponse>(resultado);

            List<FraVeiculoModelo> registros;
            int count = fraVeiculoModeloResponse.VeiculoModelos.Count;
            // The list stays unfiltered only when both Filtro.Modelo and FiltrarTodos are empty.
            if (string.IsNullOrEmpty(request.Filtro?.Modelo) && string.IsNullOrEmpty(request.FiltrarTodos))
            {
                registros = fraVeiculoModeloResponse.VeiculoModelos.Skip((request.Pagina - 1) * request.ItensPorPagina).Take(request.ItensPorPagina).ToList()
                    .ConvertAll(x => new FraVeiculoModelo
                    {
                        Modelo = x
                    });
            }
            else
            {
                // As with Segmento, FiltrarTodos overwrites request.Filtro on the caller's object.
                if (!string.IsNullOrEmpty(request.FiltrarTodos))
                {
                    request.Filtro = new FraMelveLinVeiculoModeloFiltro
                    {
                        Modelo = request.FiltrarTodos
                    };
                }
                // The Modelo match is case-insensitive through ToLower on both the value and the
                // filter.
                registros = fraVeiculoModeloResponse.VeiculoModelos.Where(x => x.ToLower().Contains(request.Filtro.Modelo.ToLower())).ToList()
                    .ConvertAll(x => new FraVeiculoModelo
                    {
                        Modelo = x
                    });
                count = registros.Count;
                registros = registros.Skip((request.Pagina - 1) * request.ItensPorPagina).Take(request.ItensPorPagina).ToList();
            }
            // The total sent here is the full list size when unfiltered, or the match count when
            // filtered.
            return FraService.Paginacao(count, registros, request);
        }

        /// <summary>
        /// Builds a single-choice selector over all Modelo values for the given Segmento and
        /// Montadora.
        /// </summary>
        public SelRegistroListaFixa<FraVeiculoModelo> SelRegistroModelo(FraMelveLinVeiculoModeloRequest request, IDbTransaction transaction = null)
        {
            FraVeiculoModeloResponse response = ObterVeiculoModelo(request, null);

            SelRegistroListaFixa<FraVeiculoModelo> selector = new SelRegistroListaFixa<FraVeiculoModelo>
            {
                fChaveTipoString = false,
                fCampoChave = "Modelo",
                fCampoDescricao = "Modelo",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Modelo" },
                fIndice = 1,
                fMultiplaEscolha = false
            };

            List<FraVeiculoModelo> listaSegmentos = new List<FraVeiculoModelo>();
            foreach (var item in response.VeiculoModelos)
            {
                listaSegmentos.Add(new FraVeiculoModelo { Modelo = item });
            }
            return selector.SelRegistroDadosMocados(listaSegmentos, new List<string> { "Modelo" }, selector);
        }

        #endregion [ OBTER MODELO ]

        #region [ OBTER ANO ]

        /// <summary>
        /// Returns the full Ano list for a Segmento, Montadora and Modelo. This overload takes no
        /// transaction, so the parameter lookup always runs without one.
        /// </summary>
        public FraAnoResponse ObterAno(FraMelveLinAnoRequest request)
        {
            FraParametroComunicacao parametrosTordavo = fraApiService.ObterParametrosComunicacaoTordavo(request.Empresa, request.Revenda);

            // All three earlier choices narrow the query, in the order Segmento, Montadora,
            // Modelo.
            FraAnoRequest fraAnoRequest = new FraAnoRequest(parametrosTordavo, request.Segmento, request.Montadora, request.Modelo);

            FraApiService apiService = new FraApiService();
            string resultado = apiService.ObterDadosTordavo(parametrosTordavo, fraAnoRequest);

            FraAnoResponse fraAnoResponse = JsonConvert.DeserializeObject<FraAnoResponse>(resultado);

            return fraAnoResponse;
        }

        /// <summary>
        /// Serves a grid page of Ano values using the same skip, take and total rules as the other
        /// lists.
        /// </summary>
        public SQLPaginacaoResultado<FraAno> ObterAno(SQLPaginacaoRequest<FraMelveLinAnoFiltro, FraMelveLinAnoRequest> request)
        {
            FraParametroComunicacao parametrosTordavo = fraApiService.ObterParametrosComunicacaoTordavo(request.DadosAdicionais.Empresa, request.DadosAdicionais.Revenda);

            FraAnoRequest fraAnoRequest = new FraAnoRequest(parametrosTordavo, request.DadosAdicionais.Segmento, request.DadosAdicionais.Montadora, request.DadosAdicionais.Modelo);

            FraApiService apiService = new FraApiService();
            string resultado = apiService.ObterDadosTordavo(parametrosTordavo, fraAnoRequest);
            FraAnoResponse fraAnoResponse = JsonConvert.DeserializeObject<FraAnoResponse>(resultado);

            List<FraAno> registros;
            int count = fraAnoResponse.Anos.Count;
            if (string.IsNullOrEmpty(request.Filtro?.Ano) && string.IsNullOrEmpty(request.FiltrarTodos))
            {
                registros = fraAnoResponse.Anos.Skip((request.Pagina - 1) * request.ItensPorPagina).Take(request.ItensPorPagina).ToList()
                    .ConvertAll(x => new FraAno
                    {
                        Ano = x
                    });
            }
            else
            {
                if (!string.IsNullOrEmpty(request.FiltrarTodos))
                {
                    request.Filtro = new FraMelveLinAnoFiltro
                    {
                        Ano = request.FiltrarTodos
                    };
                }
                // Unlike Segmento, Montadora and Modelo, this match is case-sensitive because
                // neither side is lowercased. It is a substring test, so "20" matches both "2019"
                // and "2020".
                registros = fraAnoResponse.Anos.Where(x => x.Contains(request.Filtro.Ano)).ToList()
                    .ConvertAll(x => new FraAno
                    {
                        Ano = x
                    });
                count = registros.Count;
                registros = registros.Skip((request.Pagina - 1) * request.ItensPorPagina).Take(request.ItensPorPagina).ToList();
            }
            return FraService.Paginacao(count, registros, request);
        }

        /// <summary>
        /// Builds a single-choice selector over all Ano values for the chosen Segmento, Montadora
        /// and Modelo.
        /// </summary>
        public SelRegistroListaFixa<FraAno> SelRegistroAno(FraMelveLinAnoRequest request)
        {
            FraAnoResponse response = ObterAno(request);

            SelRegistroListaFixa<FraAno> selector = new SelRegistroListaFixa<FraAno>
            {
                fChaveTipoString = false,
                fCampoChave = "Ano",
                fCampoDescricao = "Ano",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Ano" },
                fIndice = 1,
                fMultiplaEscolha = false
            };

            List<FraAno> listaAnos = new List<FraAno>();
            foreach (var item in response.Anos)
            {
                listaAnos.Add(new FraAno { Ano = item });
            }
            return selector.SelRegistroDadosMocados(listaAnos, new List<string> { "Ano" }, selector);
        }
        #endregion [ OBTER ANO ]

        #region [ OBTER VERSAO ]

        /// <summary>
        /// Returns the full Versao list. Its request takes the same three earlier choices as Ano,
        /// not an Ano value.
        /// </summary>
        public FraVersaoResponse ObterVersao(FraMelveLinVersaoRequest request)
        {
            FraParametroComunicacao parametrosTordavo = fraApiService.ObterParametrosComunicacaoTordavo(request.Empresa, request.Revenda);

            // The arguments match the FraAnoRequest call: Segmento, Montadora, then Modelo.
            FraVersaoRequest fraVersaoRequest = new FraVersaoRequest(parametrosTordavo, request.Segmento, request.Montadora, request.Modelo);

            FraApiService apiService = new FraApiService();
            string resultado = apiService.ObterDadosTordavo(parametrosTordavo, fraVersaoRequest);

            FraVersaoResponse fraVersaoResponse = JsonConvert.DeserializeObject<FraVersaoResponse>(resultado);

            return fraVersaoResponse;
        }

        /// <summary>
        /// Serves a grid page of Versao values with the same filter and paging flow as Ano.
        /// </summary>
        public SQLPaginacaoResultado<FraVersao> ObterVersao(SQLPaginacaoRequest<FraMelveLinVersaoFiltro, FraMelveLinVersaoRequest> request)
        {
            FraParametroComunicacao parametrosTordavo = fraApiService.ObterParametrosComunicacaoTordavo(request.DadosAdicionais.Empresa, request.DadosAdicionais.Revenda);

            FraVersaoRequest fraVersaoRequest = new FraVersaoRequest(parametrosTordavo, request.DadosAdicionais.Segmento, request.DadosAdicionais.Montadora, request.DadosAdicionais.Modelo);

            FraApiService apiService = new FraApiService();
            string resultado = apiService.ObterDadosTordavo(parametrosTordavo, fraVersaoRequest);
            FraVersaoResponse fraVersaoResponse = JsonConvert.DeserializeObject<FraVersaoResponse>(resultado);

            List<FraVersao> registros;
            int count = fraVersaoResponse.Versoes.Count;
            if (string.IsNullOrEmpty(request.Filtro?.Versao) && string.IsNullOrEmpty(request.FiltrarTodos))
            {
                registros = fraVersaoResponse.Versoes.Skip((request.Pagina - 1) * request.ItensPorPagina).Take(request.ItensPorPagina).ToList()
                    .ConvertAll(x => new FraVersao
                    {
                        Versao = x
                    });
            }
            else
            {
                if (!string.IsNullOrEmpty(request.FiltrarTodos))
                {
                    request.Filtro = new FraMelveLinVersaoFiltro
                    {
                        Versao = request.FiltrarTodos
                    };
                }
                // The Versao match is a case-sensitive substring test, like Ano.
                registros = fraVersaoResponse.Versoes.Where(x => x.Contains(request.Filtro.Versao)).ToList()
                    .ConvertAll(x => new FraVersao
                    {
                        Versao = x
                    });
                count = registros.Count;
                registros = registros.Skip((request.Pagina - 1) * request.ItensPorPagina).Take(request.ItensPorPagina).ToList();
            }
            return FraService.Paginacao(count, registros, request);
        }

        /// <summary>
        /// Builds a single-choice selector over all Versao values for the chosen Segmento,
        /// Montadora and Modelo.
        /// </summary>
        public SelRegistroListaFixa<FraVersao> SelRegistroVersao(FraMelveLinVersaoRequest request)
        {
            FraVersaoResponse response = ObterVersao(request);

            SelRegistroListaFixa<FraVersao> selector = new SelRegistroListaFixa<FraVersao>
            {
                fChaveTipoString = false,
                fCampoChave = "Versao",
                fCampoDescricao = "Versao",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Versao" },
                fIndice = 1,
                fMultiplaEscolha = false
            };

            List<FraVersao> listaSegmentos = new List<FraVersao>();
            foreach (var item in response.Versoes)
            {
                listaSegmentos.Add(new FraVersao { Versao = item });
            }
            return selector.SelRegistroDadosMocados(listaSegmentos, new List<string> { "Versao" }, selector);
        }

        #endregion [ OBTER VERSAO ]

        #region [ OBTER SISTEMA ]

        /// <summary>
        /// Returns Sistema records, each with an id and a name. This overload sends only the single
        /// request with 0 and 100 and never re-requests, so Sistemas can hold fewer rows than the
        /// Count the service reports.
        /// </summary>
        public FraSistemaResponse ObterSistema(FraMelveLinSistemaRequest request)
        {
            FraParametroComunicacao parametrosTordavo = fraApiService.ObterParametrosComunicacaoTordavo(request.Empresa, request.Revenda);

            // Sistema needs none of the earlier choices, only the communication parameters and the
            // two numeric arguments.
            FraSistemaRequest fraSistemaRequest = new FraSistemaRequest(parametrosTordavo, 0,100);

            FraApiService apiService = new FraApiService();
            string resultado = apiService.ObterDadosTordavo(parametrosTordavo, fraSistemaRequest);

            FraSistemaResponse fraSistemaResponse = JsonConvert.DeserializeObject<FraSistemaResponse>(resultado);

            return fraSistemaResponse;
        }

        /// <summary>
        /// Serves a grid page of Sistema records. It can make two remote calls so that filtering
        /// and paging work on the complete list.
        /// </summary>
        public SQLPaginacaoResultado<FraSistema> ObterSistema(SQLPaginacaoRequest<FraMelveLinSistemaFiltro, FraMelveLinSistemaRequest> request)
        {
            FraParametroComunicacao parametrosTordavo = fraApiService.ObterParametrosComunicacaoTordavo(request.DadosAdicionais.Empresa, request.DadosAdicionais.Revenda);

            // The call first asks for a window of 0 and 100; when the service reports more rows
            // than that, the whole list is requested again so paging and filtering see every row.
            FraSistemaRequest fraSistemaRequest = new FraSistemaRequest(parametrosTordavo, 0, 100);

            FraApiService apiService = new FraApiService();
            string resultado = apiService.ObterDadosTordavo(parametrosTordavo, fraSistemaRequest);
            FraSistemaResponse fraSistemaResponse = JsonConvert.DeserializeObject<FraSistemaResponse>(resultado);
            // For example, if Count is 250 and 100 rows came back, the request is rebuilt with 0
            // and 250 and sent again. The same apiService instance is reused for the second call.
            if (fraSistemaResponse.Count > fraSistemaResponse.Sistemas.Count())
            {
                fraSistemaRequest = new FraSistemaRequest(parametrosTordavo, 0, fraSistemaResponse.Count);
                resultado = apiService.ObterDadosTordavo(parametrosTordavo, fraSistemaRequest);
                fraSistemaResponse = JsonConvert.DeserializeObject<FraSistemaResponse>(resultado);
            }

            List<FraSistema> registros = new List<FraSistema>();
            // In the unfiltered branch the total is the service-reported Count, not the length of
            // the local list.
            int count = fraSistemaResponse.Count;
            // The unfiltered branch needs SistemaId, SistemaNome and FiltrarTodos all empty. A
            // filter on either column is enough to switch to the filtered branch.
            if (string.IsNullOrEmpty(request?.Filtro?.SistemaId) && string.IsNullOrEmpty(request?.Filtro?.SistemaNome) && string.IsNullOrEmpty(request.FiltrarTodos))
            {
                registros = fraSistemaResponse.Sistemas.Skip((request.Pagina - 1) * request.ItensPorPagina).Take(request.ItensPorPagina).ToList()
                    .ConvertAll(x => new FraSistema
                    {
                        SistemaId = x.SistemaId,
                        SistemaNome = x.SistemaNome
                    });
            }
            else
            {
                // FiltrarTodos puts the same text into both SistemaId and SistemaNome, replacing
                // request.Filtro on the caller's object.
                if (!string.IsNullOrEmpty(request.FiltrarTodos))
                {
                    request.Filtro = new FraMelveLinSistemaFiltro
                    {
                        SistemaId = request.FiltrarTodos,
                        SistemaNome = request.FiltrarTodos
                    };
                }
                // The id filter runs first as a case-sensitive substring test on SistemaId.
                if (!string.IsNullOrEmpty(request.Filtro.SistemaId))
                {
                    registros = fraSistemaResponse.Sistemas.Where(x => x.SistemaId.Contains(request.Filtro.SistemaId)).ToList()
                        .ConvertAll(x => new FraSistema
                        {
                            SistemaId = x.SistemaId,
                            SistemaNome = x.SistemaNome
                        });
                }
                // The name filter is applied only when the id filter produced no rows. For
                // example, FiltrarTodos "12" returns id matches when any exist, and falls back to
                // names containing "12" only when no id contains it. Results are never merged from
                // both columns.
                if (!string.IsNullOrEmpty(request.Filtro.SistemaNome))
                {
                    // The name search also runs when the id filter was empty and the list is still
                    // the initial empty list.
                    if (registros == null || registros.Count == 0)
                    {
                        registros = fraSistemaResponse.Sistemas.Where(x => x.SistemaNome.Contains(request.Filtro.SistemaNome)).ToList()
                            .ConvertAll(x => new FraSistema
                            {
                                SistemaId = x.SistemaId,
                                SistemaNome = x.SistemaNome
                            });
                    }
                }
                if(registros == null)
                {
                    count = 0;
                }else
                {
                    // The total is the number of matches before paging.
                    count = registros.Count;
                }
                // The page is sliced from the matches with the same Skip and Take formula used
                // elsewhere.
                registros = registros.Skip((request.Pagina - 1) * request.ItensPorPagina).Take(request.ItensPorPagina).ToList();
            }
            return FraService.Paginacao(count, registros, request);
        }

        /// <summary>
        /// Builds a selector over the Sistema records from the single-request overload, so it
        /// covers only the rows that one call returned.
        /// </summary>
        public SelRegistroListaFixa<FraSistema> SelRegistroSistema(FraMelveLinSistemaRequest request)
        {
            FraSistemaResponse response = ObterSistema(request);

            // This is the only selector with different key and description fields: SistemaId is
            // the key and SistemaNome is shown. Both are listed as columns.
            SelRegistroListaFixa<FraSistema> selector = new SelRegistroListaFixa<FraSistema>
            {
                fChaveTipoString = false,
                fCampoChave = "SistemaId",
                fCampoDescricao = "SistemaNome",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "SistemaId", "SistemaNome" },
                fIndice = 1,
                fMultiplaEscolha = false
            };

            List<FraSistema> listaFraVeiculoSistema = new List<FraSistema>();
            // Copies id and name into new FraSistema objects in the API's order.
            foreach (var item in response.Sistemas)
            {
                listaFraVeiculoSistema.Add(new FraSistema { SistemaId = item.SistemaId, SistemaNome = item.SistemaNome });
            }
            return selector.SelRegistroDadosMocados(listaFraVeiculoSistema, new List<string> { "SistemaId", "SistemaNome" }, selector);
        }

        #endregion [ OBTER SISTEMA ]
    }
}
