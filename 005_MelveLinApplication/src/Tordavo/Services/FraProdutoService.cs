using MelveLin.DTO.Models.Tordavo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Tordavo;
using MelveLin.DTO.Responses.Tordavo;
using MelveLin.ExceptionManager;
using MelveLin.Tordavo.Interfaces;
using MelveLin.Tordavo.Modulos;
using MelveLin.Geral;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Application.Tordavo.Services
{
    public class FraProdutoService
    {
        private const int PAGE_SIZE = 1000;
        private readonly FraItemEstoqueModulo fraItemEstoqueModulo = new FraItemEstoqueModulo();
        private readonly FraProdutoModulo fraProdutoModulo = new FraProdutoModulo();        
        private readonly FraApiService tordavoApiModulo = new FraApiService();
        private readonly CompartilhadoPecasFaturamentoModulo compartilhadoPecasFaturamentoModulo = new CompartilhadoPecasFaturamentoModulo();
        private readonly IFraMarcaModulo fraMarcaModulo = new FraMarcaModulo();
        private readonly FuncoesGerais funcoesGerais = new FuncoesGerais();
        private readonly FraParametroModulo fraParametroModulo = new FraParametroModulo();

        /// <summary>
        /// Monta um filtro para pesquisa de peça no MelveLin com base no filtro informado gerando uma lista de peças pai
        /// </summary>
        /// <param name="filtro">Filtro de dados da empresa e revenda com dados da transação</param>
        /// <param name="produtosTordavo">Item retornado pelo Catálogo de Peças</param>
        /// <returns>Retorna os dados de pesquisa para buscas no MelveLin</returns>
        private FiltroSelPecaPaiModel MontaFiltroSelPecaPaiModel(FraBeltaroDadosFiltroPecas filtro, FraProdutoResponse produtosTordavo) => new FiltroSelPecaPaiModel
        {
            TipoPesquisa = "E",
            TipoTransacao = filtro.TipoTransacao,
            ConfiguracaoBase = new IdentificadorBaseAtendimentoModel
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                Usuario = filtro.Usuario,
                CodigoOrigem = filtro.CodigoOrigem,
            },
            ListaIdProdutosTordavo = produtosTordavo?.Produtos?.ConvertAll(x => x.Id),
            Contato = filtro.Contato,
        };

        /// <summary>
        /// Integra as peças do Catálogo de peças e do Sis Motos com dados da empresa e revenda para gerar uma lista de peças pai
        /// </summary>
        /// <param name="filtro">Filtro de dados da empresa e revenda com dados da transação</param>
        /// <param name="produtosTordavo">Item retornado pelo Catálogo de Peças</param>
        /// <returns>Registros retornados do Sis Motos com dados do Catálogo de Peças</returns>
        private SQLPaginacaoResultado<SelPecaPaiModel> IntegraProdutosBeltaroTordavo(FraBeltaroDadosFiltroPecas filtro, FraProdutoResponse produtosTordavo, int pageIndex, int pageSize)
        {
            FiltroSelPecaPaiModel filtroConsulta = MontaFiltroSelPecaPaiModel(filtro, produtosTordavo);
            List<SelPecaPaiModel> listaPecaBeltaro = new CompartilhadoPecasFaturamentoModulo().ConsultaItens(new SelPecaPaiModulo(), filtroConsulta, null, filtro.CodigoDepartamento);
            List<SelPecaPaiModel> listaPecaBeltaroComProdutoTordavo = new List<SelPecaPaiModel>();
            foreach (TordavoProduto item in produtosTordavo.Produtos)
            {
                // A catalog product with no matching stock record still produces a row. An empty
                // model is used so the result lists every product returned by the catalog.
                SelPecaPaiModel peca = listaPecaBeltaro.Find(x => x.TordavoIdProduto == item.Id) ?? new SelPecaPaiModel();
                peca.ProdutoTordavo = item;
                // Only rows with no stock item behind them take the catalog description, so stock
                // descriptions are never replaced.
                if (string.IsNullOrEmpty(peca.TordavoIdProduto) && peca.CodigoEstoque == 0)
                {
                    peca.DescricaoItemEstoque = item.Descricao;
                }
                listaPecaBeltaroComProdutoTordavo.Add(peca);
            }

            // Records with the highest available quantity come first. Records with equal quantity
            // are ordered by description. Null quantities, which belong to catalog products
            // without a stock item, fall according to the nullable ordering.
            List<SelPecaPaiModel> retorno = listaPecaBeltaroComProdutoTordavo.OrderByDescending(x => x?.QuantidadeDisponivel).ThenBy(x => x.QuantidadeDisponivel > 0).ThenBy(x => x.DescricaoItemEstoque).ToList();

            // Page index and size below 1 are raised to 1, so the call from the alternatives
            // lookup, which passes 0 and 0, does not divide by zero.
            pageIndex = pageIndex > 0 ? pageIndex : 1;
            pageSize = pageSize > 0 ? pageSize : 1;

            return new SQLPaginacaoResultado<SelPecaPaiModel>
            {
                PaginaAnterior = pageIndex,
                PaginaAtual = pageIndex,
                PrimeiraPagina = 1,
                BrirazoPagina = pageIndex + 1,
                TotalPaginas = (int)((produtosTordavo.Count + pageSize - 1) / pageSize),
                TotalRegistros = (int)produtosTordavo.Count,
                TotalRegistrosPaginaAtual = produtosTordavo.Produtos.Count,
                Registros = retorno,
            };
        }

        /// <summary>
        /// Busca o produto do catálogo de peças e verifica o item para a integração com o MelveLin
        /// </summary>
        /// <param name="filtro">Filtro de dados da empresa e revenda com dados da transação</param>
        /// <returns>Registros do MelveLin com dados do Catálogo de peças</returns>
        public List<SelPecaPaiModel> ProdutosPorDadosVeiculoBalcao(FiltroSelPecaPaiModel filtro)
        {
            SQLPaginacaoRequest<SelPecaPaiAutoShopModelFiltroModel, FiltroSelPecaPaiModel> request = new SQLPaginacaoRequest<SelPecaPaiAutoShopModelFiltroModel, FiltroSelPecaPaiModel>
            {
                Filtro = null,
                FiltrarTodos = null,
                ItensPorPagina = PAGE_SIZE,
                Pagina = 1,
                Ordenar = null,
                DadosAdicionais = filtro,
            };

            if (!string.IsNullOrEmpty(filtro.FiltroCatalogo?.ItensRelacionados?.FamiliaId))
            {
                // With a family filter, a page of 50 is enough to find the related parts. The rest
                // of the family can be skipped when there are no other parts.
                request.ItensPorPagina = 50; //foi reduzido o numero de registros por conta que se não existir outras peças com essa familia pode desconsiderar o resto
            }

            // A null result becomes an empty list. Note that "no product found" is raised as an
            // exception further down rather than returned empty.
            return ProdutosPorDadosVeiculo(request)?.Registros ?? new List<SelPecaPaiModel>();
        }

        /// <summary>
        /// Busca o produto do catálogo de peças e verifica o item para a integração com o MelveLin
        /// </summary>
        /// <param name="filtro">Filtro de dados do catálogo com dados da transação e posição atual</param>
        /// <returns>Registros do MelveLin com dados do Catálogo de peças</returns>
        public SQLPaginacaoResultado<SelPecaPaiModel> ProdutosPorDadosVeiculo(SQLPaginacaoRequest<SelPecaPaiAutoShopModelFiltroModel, FiltroSelPecaPaiModel> filtro)
        {
            FraBeltaroProdutosDadosVeiculoRequest request = new FraBeltaroProdutosDadosVeiculoRequest
            {
                FiltroPecas = new FraBeltaroDadosFiltroPecas
                {
                    CodigoDepartamento = filtro.DadosAdicionais?.CodigoDepartamento,
                    CodigoOrigem = filtro.DadosAdicionais.ConfiguracaoBase.CodigoOrigem,
                    Empresa = filtro.DadosAdicionais.ConfiguracaoBase.Empresa,
                    Revenda = filtro.DadosAdicionais.ConfiguracaoBase.Revenda,
                    Usuario = filtro.DadosAdicionais.ConfiguracaoBase.Usuario,
                    TipoTransacao = filtro.DadosAdicionais?.TipoTransacao,
                    Contato = filtro.DadosAdicionais?.Contato,
                },
                PageIndex = filtro.Pagina,
                PageSize = filtro.ItensPorPagina,
                Pesquisa = filtro.DadosAdicionais?.FiltroCatalogo?.Pesquisa,
                Segmento = filtro.DadosAdicionais?.FiltroCatalogo?.Segmento,
                Montadora = filtro.DadosAdicionais?.FiltroCatalogo?.Montadora,
                Modelo = filtro.DadosAdicionais?.FiltroCatalogo?.Modelo,
                Ano = filtro.DadosAdicionais?.FiltroCatalogo?.Ano,
                Versao = filtro.DadosAdicionais?.FiltroCatalogo?.Versao,
                Placa = filtro.DadosAdicionais?.FiltroCatalogo?.Placa,
                SistemaId = filtro.DadosAdicionais?.FiltroCatalogo?.SistemaId,
            };

            if (!string.IsNullOrWhiteSpace(filtro.FiltrarTodos))
            {
                // The free-text filter is appended to the catalog search text after a space. An
                // empty Pesquisa leaves a leading space.
                request.Pesquisa = $"{request.Pesquisa} {filtro.FiltrarTodos}";
            }

            if (!string.IsNullOrEmpty(filtro.DadosAdicionais?.FiltroCatalogo?.ItensRelacionados?.FamiliaId))
            {
                request.ItensRelacionados = new FraBeltaroItensRelacionados
                {
                    FamiliaId = filtro.DadosAdicionais?.FiltroCatalogo?.ItensRelacionados?.FamiliaId,
                };
            }

            if (!string.IsNullOrEmpty(filtro.DadosAdicionais?.Marcas))
            {
                // The brand filter is sent only when the stock brand is linked to a catalog brand.
                // An unlinked brand searches across all brands.
                FraMarcaModel fraMarcaModel = fraMarcaModulo.ObterMarcaVinculadaCatalogo(filtro.DadosAdicionais.Marcas);
                if (fraMarcaModel is object)
                    request.FraMarcaId = new List<string> { fraMarcaModel.MarcaId };
            }

            return ProdutosPorDadosVeiculo(request);
        }

        /// <summary>
        /// Busca o produto do catálogo de peças e verifica o item para a integração com o MelveLin
        /// </summary>
        /// <param name="filtro">Filtro do catálogo de peças</param>
        /// <returns>Registros do MelveLin com dados do Catálogo de peças</returns>
        private SQLPaginacaoResultado<SelPecaPaiModel> ProdutosPorDadosVeiculo(FraBeltaroProdutosDadosVeiculoRequest filtro)
        {
            // The communication parameters are resolved per company and dealer on every call, and
            // they are used both to build the request and to send it.
            FraParametroComunicacao comunicacao = tordavoApiModulo.ObterParametrosComunicacaoTordavo(filtro.FiltroPecas.Empresa, filtro.FiltroPecas.Revenda);
            FraProdutoResponse listaProdutosTordavo;
            // The search modes are exclusive and checked in this order: related family first, then
            // plate (with the search text), and only then vehicle data. A family id therefore
            // overrides the plate and the vehicle fields.
            if (!string.IsNullOrEmpty(filtro.ItensRelacionados?.FamiliaId))
            {
                FraProdutosRelacionadosRequest fraPecasRequest = new FraProdutosRelacionadosRequest(comunicacao, filtro.PageIndex, filtro.PageSize, filtro.ItensRelacionados.FamiliaId);
                listaProdutosTordavo = JsonConvert.DeserializeObject<FraProdutoResponse>(tordavoApiModulo.ObterDadosTordavo(comunicacao, fraPecasRequest));
            }
            else
            if (!string.IsNullOrEmpty(filtro.Placa))
            {
                FraProdutosPorPlacaRequest request = new FraProdutosPorPlacaRequest(comunicacao, filtro.PageIndex, filtro.PageSize, filtro.Placa, filtro.Pesquisa);
                listaProdutosTordavo = JsonConvert.DeserializeObject<FraProdutoResponse>(tordavoApiModulo.ObterDadosTordavo(comunicacao, request));
            }
            else
            {
                FraDadosVeiculoModel dadosVeiculo = new FraDadosVeiculoModel
                {
                    Segmento = filtro.Segmento,
                    Montadora = filtro.Montadora,
                    Modelo = filtro.Modelo,
                    Ano = filtro.Ano,
                    Versao = filtro.Versao,
                    SistemaId = filtro.SistemaId,
                };
                FraProdutosPorDadosVeiculoRequest fraPecasRequest = new FraProdutosPorDadosVeiculoRequest(comunicacao, filtro.PageIndex, filtro.PageSize, filtro.Pesquisa, dadosVeiculo, filtro.FraMarcaId);
                listaProdutosTordavo = JsonConvert.DeserializeObject<FraProdutoResponse>(tordavoApiModulo.ObterDadosTordavo(comunicacao, fraPecasRequest));
            }

            // An empty catalog result is reported as an invalid request, so callers get the
            // message instead of an empty page.
            if (listaProdutosTordavo.Count == 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum produto encontrado no catálogo de peças para o filtro aplicado, realize um novo filtro!");
            }

            return IntegraProdutosBeltaroTordavo(filtro.FiltroPecas, listaProdutosTordavo, filtro.PageIndex, filtro.PageSize);
        }

        /// <summary>
        /// Obtém a aplicação do produto informada pela base do catálogo de peças
        /// </summary>
        /// <param name="filtro">Filtro de comunicação para a API</param>
        /// <returns>Lista de aplicação e uso do produto informados pela base do catalogo</returns>
        public FraBeltaroProdutoUtilizacaoResponse ObterProdutoUtilizacao(FraBeltaroUtilizacaoRequest filtro)
        {
            FraBeltaroProdutoUtilizacaoResponse response = new FraBeltaroProdutoUtilizacaoResponse();
            //Aplicação do produto
            FraParametroComunicacao comunicacao = tordavoApiModulo.ObterParametrosComunicacaoTordavo(filtro.Empresa, filtro.Revenda);
            FraProdutoUtilizacaoRequest requestUtilizacao = new FraProdutoUtilizacaoRequest(comunicacao, filtro.TordavoIdProduto);
            FraBeltaroProdutoUtilizacaoResponse listaUtilizacaoTordavo = JsonConvert.DeserializeObject<FraBeltaroProdutoUtilizacaoResponse>(tordavoApiModulo.ObterDadosTordavo(comunicacao, requestUtilizacao));
            response.Utilizacao = listaUtilizacaoTordavo.Utilizacao;
            return response;
        }

        /// <summary>
        /// Obtém a lista de produtos alternativos do produto informado pela base do catálogo de peças
        /// </summary>
        /// <param name="filtro">Filtro do catálogo de peças</param>
        /// <returns>Lista de modelos com peças alternativas do Catálogo de Peças</returns>
        public SQLPaginacaoResultado<SelPecaPaiModel> ObterProdutosAlternativos(SQLPaginacaoRequest<SelPecaPaiAutoShopModelFiltroModel, FiltroSelPecaPaiModel> filtro)
        {
            // The alternatives lookup needs the catalog product id. It is rejected up front,
            // before any catalog parameters are read.
            if (string.IsNullOrEmpty(filtro.DadosAdicionais?.FiltroCatalogo?.TordavoIdProduto))
            {
                throw new ArgumentException("ID do produto do catálogo de peças não informado(DadosAdicionais.FiltroCatalogo.TordavoIdProduto)!");
            }
            FraBeltaroProdutoRequest request = new FraBeltaroProdutoRequest
            {
                TordavoIdProduto = filtro.DadosAdicionais.FiltroCatalogo.TordavoIdProduto,
                filtroPecas = new FraBeltaroDadosFiltroPecas
                {
                    CodigoDepartamento = filtro.DadosAdicionais?.CodigoDepartamento,
                    CodigoOrigem = filtro.DadosAdicionais.ConfiguracaoBase.CodigoOrigem,
                    Empresa = filtro.DadosAdicionais.ConfiguracaoBase.Empresa,
                    Revenda = filtro.DadosAdicionais.ConfiguracaoBase.Revenda,
                    Usuario = filtro.DadosAdicionais.ConfiguracaoBase.Usuario,
                    TipoTransacao = filtro.DadosAdicionais?.TipoTransacao,
                    Contato = filtro.DadosAdicionais?.Contato,
                },
            };
            return ObterProdutosAlternativos(request);
        }

        /// <summary>
        /// Obtém a lista de produtos alternativos do produto informado pela base do catálogo de peças
        /// </summary>
        /// <param name="filtro">Filtro do catálogo de peças</param>
        /// <returns>Lista com modelos com peças alternativas do Catálogo de Peças</returns>
        public SQLPaginacaoResultado<SelPecaPaiModel> ObterProdutosAlternativos(FraBeltaroProdutoRequest filtro)
        {
            FraParametroComunicacao comunicacao = tordavoApiModulo.ObterParametrosComunicacaoTordavo(filtro.filtroPecas.Empresa, filtro.filtroPecas.Revenda);
            FraProdutosAlternativosRequest request = new FraProdutosAlternativosRequest(comunicacao, filtro.TordavoIdProduto);
            FraProdutoResponse listaProdutosTordavo = JsonConvert.DeserializeObject<FraProdutoResponse>(tordavoApiModulo.ObterDadosTordavo(comunicacao, request));
            // Zero page values are passed on purpose. The integration step normalizes them to 1.
            return IntegraProdutosBeltaroTordavo(filtro.filtroPecas, listaProdutosTordavo, 0, 0);
        }

        /// <summary>
        /// Obtém os ítens da busca informada no catálogo de peças para serem adicionados na cesta
        /// </summary>
        /// <param name="filtro">Filtro de dados da empresa e revenda com dados do item</param>
        /// <returns>Lista de ítens do Catálogo de Peças</returns>
        public List<TordavoProdutoCesta> ObterProdutosPorIdsCesta(FraBeltaroProdutosPorIdsRequest filtro)
        {
            // Any failure, whether in communication or deserialization, yields an empty basket
            // list instead of an exception.
            try
            {
                FraParametroComunicacao comunicacao = tordavoApiModulo.ObterParametrosComunicacaoTordavo(filtro.Empresa, filtro.Revenda);
                FraProdutosPorIdsRequest request = new FraProdutosPorIdsRequest(comunicacao, filtro.TordavoIdProduto);
                return JsonConvert.DeserializeObject<List<TordavoProdutoCesta>>(tordavoApiModulo.ObterDadosTordavo(comunicacao, request));
            }
            catch
            {
                return new List<TordavoProdutoCesta>();
            }
        }

        /// <summary>
        /// Obtém a lista de produtos do catálogo de peças pela marca
        /// </summary>
        /// <param name="fraParametroComunicacao">Dados de comunicação com o catálogo de peças</param>
        /// <param name="fraMarcaId">Identificador da marca de peças no catálogo</param>
        /// <param name="pageIndex">Página atual da consulta</param>
        /// <returns>Lista de itens do catálogo de peças</returns>
        private FraProdutoResponse ObterListaItensTordavo(FraParametroComunicacao fraParametroComunicacao, string fraMarcaId, int pageIndex)
        {
            // Brand pages always use PAGE_SIZE. VerificaVinculoItemCatalogoPaginas relies on this
            // same size to work out the page count.
            FraProdutosPorMarcaRequest request = new FraProdutosPorMarcaRequest(fraParametroComunicacao, fraMarcaId, PAGE_SIZE, pageIndex);
            return JsonConvert.DeserializeObject<FraProdutoResponse>(tordavoApiModulo.ObterDadosTordavo(fraParametroComunicacao, request));
        }

        /// <summary>
        /// Insere o produto no MelveLin para integração com o catálogo de peças
        /// </summary>
        /// <param name="tordavoProduto">Produto do catálogo de peças</param>
        /// <param name="IdFraMarca">Id da marca do produto</param>
        /// <param name="itemPorMarca">Item do MelveLin</param>
        private void InsereProdutoTordavo(TordavoProduto tordavoProduto, int IdFraMarca, ItemPorMarca itemPorMarca)
        {
            // Lookup is by the catalog Id. An existing row keeps its IdFraProduto and has its
            // fields overwritten, while a missing one is created. This makes repeated linking runs
            // idempotent for the product table.
            FraProdutoModel fraProdutoModelBD = fraProdutoModulo.ObterRegistroFraProduto(tordavoProduto.Id);

            FraProdutoModel fraProdutoModel = new FraProdutoModel
            {
                IdFraProduto = 0,
                Id = tordavoProduto.Id,
                ProdutoId = tordavoProduto.ProdutoId,
                Partnumber = tordavoProduto.PartNumber,
                IdFraMarca = IdFraMarca,
                Descricao = tordavoProduto.Descricao,
                DescricaoAplicacao = tordavoProduto.AplicacaoResumo,
            };
            if (fraProdutoModelBD is null)
            {
                fraProdutoModel.IdFraProduto = fraProdutoModulo.CriaRegistroFraProduto(fraProdutoModel);
            }
            else
            {
                fraProdutoModel.IdFraProduto = fraProdutoModelBD.IdFraProduto;
                fraProdutoModulo.AlteraRegistroFraProduto(fraProdutoModel, new FraProdutoBaseModel { IdFraProduto = fraProdutoModelBD.IdFraProduto });
            }

            FraItemEstoqueModel fraItemEstoqueModel = new FraItemEstoqueModel
            {
                Empresa = itemPorMarca.Empresa,
                ItemEstoque = itemPorMarca.ItemEstoque,
                IdFraProduto = fraProdutoModel.IdFraProduto,
            };

            // The stock link is created only when absent. An existing link for the same company,
            // item and product is left untouched, so repeated runs add no duplicates.
            FraItemEstoqueModel fraItemModeloBD = fraItemEstoqueModulo.ObterRegistroFraItemEstoque(fraItemEstoqueModel);
            if (fraItemModeloBD is null)
            {
                fraItemEstoqueModulo.CriaRegistroFraItemEstoque(fraItemEstoqueModel);
            }
        }

        /// <summary>
        /// Varifica, em uma lista de produtos do catálogo de peças, se o produto já está vinculado ao item do MelveLin
        /// </summary>
        /// <param name="marcaVinculada">Marca do catálogo de peças</param>
        /// <param name="listaItemPorMarca">Itens do MelveLin para verificação e vínculo do produto</param>
        /// <param name="listaProdutosTordavo">Lista de produtos do catálogo de peças</param>
        /// <param name="fraAtualizaItem">Tipo de atualização do item do MelveLin com os dados do catálogo quando vinculado</param>
        private void VerificaVinculoItemCatalogo(FraMarcaVinculada marcaVinculada, List<ItemPorMarca> listaItemPorMarca, FraProdutoResponse listaProdutosTordavo, FraAtualizaItem fraAtualizaItem, FraParametroModel fraParam)
        {
            listaItemPorMarca.ForEach(item =>
            {
                // The match is first tried on ItemEstoquePub. CodigoReferenciaFabrica is tried
                // only when that fails. Comparison is an exact, case-sensitive string match
                // against PartNumber, and when several products share a part number, the first in
                // the page wins.
                TordavoProduto produtoTordavo = listaProdutosTordavo.Produtos.Find(x => x.PartNumber == item.ItemEstoquePub); //verifica ItemEstoquePub para buscar o item no catalogo...
                if (produtoTordavo is null)  //ItemEstoquePub pode estar em Branco, logo a busca n retorna...
                {
                    produtoTordavo = listaProdutosTordavo.Produtos.Find(x => x.PartNumber == item.CodigoReferenciaFabrica); //tentar buscar pelo CodigoReferenciaFabrica caso ItemEstoquePub dar n em nada
                }

                if (produtoTordavo is object)
                {
                    // The product row is upserted and the stock link is created before any item
                    // update, so the update always refers to a product that is already linked.
                    InsereProdutoTordavo(produtoTordavo, marcaVinculada.IdFraMarca, item);
                    if (fraAtualizaItem is object) //adciona para tambem atualizar o item se a config for enviada
                        AtualizaItemEstoqueCatalogo(fraParam, item.ItemEstoque, produtoTordavo, fraAtualizaItem);
                }
            });
        }

        /// <summary>
        /// Varifica, em uma lista de produtos do catálogo de peças e com paginação da API do cat, se o produto já está vinculado ao item do MelveLin
        /// </summary>
        /// <param name="marcaVinculada">Marca do catálogo de peças</param>
        /// <param name="listaItemPorMarca">Itens do MelveLin para verificação e vínculo do produto</param>
        /// <param name="listaProdutosTordavo">Lista de produtos da página atual do catálogo de peças</param>
        private void VerificaVinculoItemCatalogoPaginas(FraMarcaVinculada marcaVinculada, List<ItemPorMarca> listaItemPorMarca, FraProdutoResponse listaProdutosTordavo, FraParametroComunicacao fraParametroComunicacao, FraAtualizaItem fraAtualizaItem, FraParametroModel fraParam)
        {
            // Page 1 has already been read and processed by the caller. This method only fetches
            // pages 2 onward, using the total Count reported by that first response.
            long page1 = listaProdutosTordavo.Count;

            // With Count up to PAGE_SIZE, everything came in the first page and there is nothing
            // more to fetch.
            if (page1 <= PAGE_SIZE)
                return;

            // Worked numbers with PAGE_SIZE 1000 and Count 2500: pageInteira is 2, the remainder
            // is 500, so pageTotal is 3 and the loop fetches pages 2 and 3. With Count 2000 the
            // remainder is 0, so pageTotal is 2 and only page 2 is fetched.
            long pageInteira = page1 / PAGE_SIZE;
            long pageTotal = page1 % PAGE_SIZE > 0 ? pageInteira + 1 : pageInteira;

            for (int i = 1; i < pageTotal; i++)
            {
                // The loop index starts at 1, and i + 1 is the 1-based page number sent to the
                // catalog. Each page is matched against the same full list of stock items of the
                // brand.
                listaProdutosTordavo = ObterListaItensTordavo(fraParametroComunicacao, marcaVinculada.FraMarcaId, i + 1);
                VerificaVinculoItemCatalogo(marcaVinculada, listaItemPorMarca, listaProdutosTordavo, fraAtualizaItem, fraParam);
            }
        }

        /// <summary>
        /// Atualiza os dados do MelveLin com os dados do catálogo de peças
        /// </summary>
        /// <param name="fraParam">Parâmetro de vinculação do catálogo de peças</param>
        /// <param name="itemEstoque">Código do item no MelveLin</param>
        /// <param name="tordavoProduto">Produto do catálogo de peças</param>
        /// <param name="fraAtualizaItem">Tipo de atualização do item do MelveLin com os dados do catálogo</param>
        private void AtualizaItemEstoqueCatalogo(FraParametroModel fraParam, int itemEstoque, TordavoProduto tordavoProduto, FraAtualizaItem fraAtualizaItem)
        {
            // The shallow copy carries the common catalog fields across. Ncm, EanCode, Empresa and
            // ItemEstoque are then set explicitly because they are not plain properties of the
            // catalog product.
            TordavoProdutoAtualizaItem tordavoProdutoAtualizaItem = funcoesGerais.CopiaSuperficial<TordavoProdutoAtualizaItem>(tordavoProduto);
            // Ncm comes from a fixed specification id, while the EAN id comes from the company
            // parameters. Ids are compared case-insensitively, and a missing specification leaves
            // the field null.
            tordavoProdutoAtualizaItem.Ncm = tordavoProduto.Especificacoes.Find(x => x.EspecificacaoId.Equals("ec5ba745-def1-45c9-a7be-a7289414cd6b", StringComparison.InvariantCultureIgnoreCase))?.Valor;
            tordavoProdutoAtualizaItem.EanCode = tordavoProduto.Especificacoes.Find(x => x.EspecificacaoId.Equals(fraParam.EspecificacaoIdEan, StringComparison.InvariantCultureIgnoreCase))?.Valor;
            tordavoProdutoAtualizaItem.Empresa = fraParam.Empresa;
            tordavoProdutoAtualizaItem.ItemEstoque = itemEstoque;
            fraItemEstoqueModulo.AtualizaItemEstoqueCatalogo(fraAtualizaItem, tordavoProdutoAtualizaItem);
        }

        /// <summary>
        /// Vincula/Desvincula um ítem no MelveLin
        /// </summary>
        /// <param name="filtro">Filtro de dados para vinculo/desvincula do ítem</param>
        /// <param name="fraParam">Parâmetros de vínculo com o catálogo de peças</param>
        /// <returns>O resultado da ação</returns>
        private FraVinculaItemEstoqueCatalogo VinculaItem(FraVinculaItemEstoqueCatalogoRequest filtro, FraParametroModel fraParam)
        {
            // The checks run in this order: brand code, catalog brand id (resolved from the brand
            // code when absent), item and product ids, then the brand pair link. Each failure
            // stops the link before anything is written.
            if (string.IsNullOrEmpty(filtro.MarcaCod))
            {
                throw new BeltaroException("Obrigatório informar o campo MarcaCod para vincular o item!", new System.Diagnostics.StackTrace(true));
            }
            if (string.IsNullOrEmpty(filtro.VinculaItem.FraMarcaId))
            {
                // When the request carries no catalog brand id, it is taken from the brand linked
                // to MarcaCod. The resolved id is written back into the request, so later steps
                // use it.
                filtro.VinculaItem.FraMarcaId = fraMarcaModulo.ObterMarcaVinculadaCatalogo(filtro.MarcaCod).MarcaId;
                if (string.IsNullOrEmpty(filtro.VinculaItem.FraMarcaId))
                {
                    throw new BeltaroException($"Marca {filtro.MarcaCod} não vinculada ao Catálogo de peças!", new System.Diagnostics.StackTrace(true));
                }
            }
            if (filtro.VinculaItem.ItemEstoque == 0 || string.IsNullOrEmpty(filtro.VinculaItem.TordavoProdutoId))
            {
                throw new BeltaroException($"Obrigatório informar os Códigos do item e o TordavoProdutoId para vincular o item!", new System.Diagnostics.StackTrace(true));
            }
            // The stock brand and the catalog brand must be linked to each other. An empty list
            // means the pair is not linked, and the item is rejected.
            List<int> listaIdMarca = fraMarcaModulo.ObterIdMarcasVinculasCatalogo(filtro.MarcaCod, filtro.VinculaItem.FraMarcaId);
            if (listaIdMarca.Count == 0)
            {
                throw new BeltaroException($"As marcas dos itens não estão vinculadas: {filtro.MarcaCod} e {filtro.VinculaItem.FraMarcaId}!", new System.Diagnostics.StackTrace(true));
            }
            TordavoProduto produtoTordavo = ObterProdutoPorId(filtro.Empresa, filtro.Revenda, filtro.VinculaItem.TordavoProdutoId);
            var marcaVinculada = fraMarcaModulo.ObterMarcaVinculadaCatalogo(filtro.MarcaCod);

            ItemPorMarca itemPorMarca = new ItemPorMarca
            {
                Empresa = filtro.Empresa,
                ItemEstoque = filtro.VinculaItem.ItemEstoque,
            };

            InsereProdutoTordavo(produtoTordavo, marcaVinculada.IdFraMarca, itemPorMarca);
            if (filtro.AtualizaItem is object)
                AtualizaItemEstoqueCatalogo(fraParam, filtro.VinculaItem.ItemEstoque, produtoTordavo, filtro.AtualizaItem);

            // A single-item link always reports one linked item. TotalItensMarca is 0 because the
            // brand totals are not counted on this path.
            return new FraVinculaItemEstoqueCatalogo
            {
                MarcaCod = filtro.MarcaCod,
                MarcaNome = marcaVinculada.MarcaNome,
                TotalItensMarca = 0,
                TotalItensVinculados = 1,
            };
        }

        /// <summary>
        /// Vincula/Desvincula os ítens no MelveLin
        /// </summary>
        /// <param name="filtro">Filtro de dados para vinculo/desvincula dos ítens</param>
        /// <returns>O resultado da ação de vincula/desvincula ítens</returns>
        public FraVinculaItemEstoqueCatalogoResponse VinculaItemEstoqueCatalogo(FraVinculaItemEstoqueCatalogoRequest filtro)
        {
            FraVinculaItemEstoqueCatalogoResponse resultado = new FraVinculaItemEstoqueCatalogoResponse();
            resultado.DadosItens = new List<FraVinculaItemEstoqueCatalogo>();
            FraParametroBaseModel paramBase = new FraParametroBaseModel
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
            };
            FraParametroModel fraParam = fraParametroModulo.ObterRegistroFraParametro(paramBase);
            
            FraParametroComunicacao comunicacao = tordavoApiModulo.ObterParametrosComunicacaoTordavo(filtro.Empresa, filtro.Revenda);
            // When VinculaItem is present, only that one item is handled. A VinculaDesvincula of
            // 'V' links it, and any other character unlinks it. Without VinculaItem, every stock
            // item of every catalog-linked brand for MarcaCod is processed.
            if (filtro.VinculaItem is object)
            {
                if (filtro.VinculaItem.VinculaDesvincula == 'V')
                {
                    resultado.DadosItens.Add(VinculaItem(filtro, fraParam));
                    resultado.MensagemVinculoItem = $"Item {filtro.VinculaItem.ItemEstoque} vinculado com sucesso!";
                }
                else
                {
                    fraItemEstoqueModulo.ExcluiRegistroFraItemEstoque(filtro.Empresa, filtro.VinculaItem.ItemEstoque);
                    resultado.DadosItens.Add(new FraVinculaItemEstoqueCatalogo());
                    resultado.MensagemVinculoItem = $"Item {filtro.VinculaItem.ItemEstoque} desvinculado com sucesso!";
                }
            }
            else
            {
                List<FraMarcaVinculada> listaMarcasVinculadas = fraMarcaModulo.ObterMarcaVinculada(filtro.MarcaCod);
                listaMarcasVinculadas.ForEach(marcaVinculada =>
                {
                    List<ItemPorMarca> listaItemPorMarca = fraItemEstoqueModulo.ObterListaItensPorMarca(filtro.Empresa, marcaVinculada.MarcaCod);
                    // The catalog is queried only for brands that have stock items. The totals
                    // below are still reported for brands with none.
                    if (listaItemPorMarca.Count > 0)
                    {
                        FraProdutoResponse listaProdutosTordavo = ObterListaItensTordavo(comunicacao, marcaVinculada.FraMarcaId, 1);
                        VerificaVinculoItemCatalogo(marcaVinculada, listaItemPorMarca, listaProdutosTordavo, filtro.AtualizaItem, fraParam);
                        VerificaVinculoItemCatalogoPaginas(marcaVinculada, listaItemPorMarca, listaProdutosTordavo, comunicacao, filtro.AtualizaItem, fraParam);
                    }

                    FraVinculaItemEstoqueCatalogo resultadoMarca = new FraVinculaItemEstoqueCatalogo
                    {
                        MarcaCod = marcaVinculada.MarcaCod,
                        MarcaNome = marcaVinculada.MarcaNome,
                        TotalItensMarca = fraItemEstoqueModulo.ObterTotalItensMarca(filtro.Empresa, marcaVinculada.MarcaCod),
                        TotalItensVinculados = fraItemEstoqueModulo.ObterTotalItensVinculadosMarca(filtro.Empresa, marcaVinculada.MarcaCod),
                    };
                    resultado.DadosItens.Add(resultadoMarca);
                });
            }
            return resultado;
        }

        /// <summary>
        /// Faz um teste de comunicação com o Catálogo de Peças
        /// </summary>
        /// <param name="filtro">Filtro de dados de comunicação com o catálogo</param>
        /// <returns>True - comunicação OK | False - comunicação com erro</returns>
        public bool TesteComunicacao(FraBeltaroTesteComunicacaoRequest filtro)
        {
            FraParametroComunicacao comunicacao = tordavoApiModulo.ObterParametrosComunicacaoTordavo(filtro.Empresa, filtro.Revenda);
            FraTesteComunicacaoRequest request = new FraTesteComunicacaoRequest(comunicacao);
            // The catalog answer is deserialized directly as a boolean.
            return JsonConvert.DeserializeObject<bool>(tordavoApiModulo.ObterDadosTordavo(comunicacao, request));
        }

        /// <summary>
        /// Obtém os dados de um produto de peças do catálogo pelo Id informado
        /// </summary>
        /// <param name="filtro">Filtro de dados da empresa e revenda com dados do item</param>
        /// <returns>Um produto do catálogo de peças</returns>
        public TordavoProduto ObterProdutoPorId(FraBeltaroProdutoRequest filtro) => ObterProdutoPorId(filtro.filtroPecas.Empresa, filtro.filtroPecas.Revenda, filtro.TordavoIdProduto);

        /// <summary>
        /// Consulta um item no serviço do catálogo de peças.
        /// </summary>
        /// <param name="empresa">Codigo da empresa do item</param>
        /// <param name="revenda">Codigo da revenda do item</param>        
        /// <param name="tordavoIdProduto">Id do produto</param>
        /// <returns>Um item do catálogo de peças</returns>
        private TordavoProduto ObterProdutoPorId(int empresa, int revenda, string tordavoIdProduto)
        {
            FraParametroComunicacao comunicacao = tordavoApiModulo.ObterParametrosComunicacaoTordavo(empresa, revenda);
            FraProdutoPorIdRequest request = new FraProdutoPorIdRequest(comunicacao, tordavoIdProduto);
            return JsonConvert.DeserializeObject<TordavoProduto>(tordavoApiModulo.ObterDadosTordavo(comunicacao, request));
        }

        /// <summary>
        /// Integra os ítens do Catálogo de Peças com os dados do Sis Motos
        /// </summary>
        /// <param name="produtosBeltaro">Produtos do Sis Motos</param>
        /// <param name="produtosTordavo">Produtos do Catálogo de Peças</param>
        /// <returns>Lista de modelos com ambos os dados</returns>
        private SQLPaginacaoResultado<SelPecaPaiModel> IntegraProdutosTordavoBeltaro(SQLPaginacaoResultado<SelPecaPaiModel> produtosBeltaro, List<TordavoProduto> produtosTordavo)
        {
            List<SelPecaPaiModel> listaProdutos = new List<SelPecaPaiModel>();
            foreach (SelPecaPaiModel itemBeltaro in produtosBeltaro.Registros)
            {
                // A stock record whose product is absent from the catalog response gets a null
                // ProdutoTordavo.
                TordavoProduto itemTordavo = produtosTordavo.Find(x => x.Id == itemBeltaro.TordavoIdProduto);
                itemBeltaro.ProdutoTordavo = itemTordavo;
                listaProdutos.Add(itemBeltaro);
            }            
            return new SQLPaginacaoResultado<SelPecaPaiModel>
            {
                PaginaAnterior = produtosBeltaro.PaginaAnterior,
                PaginaAtual = produtosBeltaro.PaginaAtual,
                PrimeiraPagina = 1,
                BrirazoPagina = produtosBeltaro.BrirazoPagina,
                TotalPaginas = produtosBeltaro.TotalPaginas,
                TotalRegistros = produtosBeltaro.TotalRegistros,
                TotalRegistrosPaginaAtual = produtosBeltaro.TotalRegistrosPaginaAtual,
                Registros = produtosBeltaro.Registros,
            };
        }

        /// <summary>
        /// Faz uma busca de ítens no Autoshop com os dados do catálogo
        /// </summary>
        /// <param name="selPecaPaiModulo">Módulo de busca do ítem</param>
        /// <param name="filtro">Filtro de parâmetros com o código do ítem</param>
        /// <returns>Lista de modelos com peças do Sis Motos com os dados do Catálogo de Peças</returns>
        public SQLPaginacaoResultado<SelPecaPaiModel> BuscaItens(SelPecaPaiModulo selPecaPaiModulo, SQLPaginacaoRequest<SelPecaPaiAutoShopModelFiltroModel, FiltroSelPecaPaiModel> filtro)
        {
            SQLPaginacaoResultado<SelPecaPaiModel> listaPecas = compartilhadoPecasFaturamentoModulo.ConsultaItensAutoshop(selPecaPaiModulo, filtro);
            // An empty stock search is reported as an invalid request before the catalog is
            // contacted.
            if (listaPecas.Registros.Count == 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum produto encontrado para o filtro aplicado, realize um novo filtro!");
            }
            List<string> fraIdProduto = new List<string>();
            foreach (SelPecaPaiModel peca in listaPecas.Registros)
            {
                if (!string.IsNullOrEmpty(peca.TordavoIdProduto))
                {
                    fraIdProduto.Add(peca.TordavoIdProduto);
                }

                if (!string.IsNullOrEmpty(peca.UtilizacaoItem))
                {
                    // Each "; " separator in the usage text becomes ";" plus a line break, for
                    // multi-line display.
                    peca.UtilizacaoItem = peca.UtilizacaoItem.Replace("; ", ";\n");
                }
            }
            if (fraIdProduto.Count > 0)
            {
                List<TordavoProduto> listaProdutosTordavo = new List<TordavoProduto>();
                try
                {
                    var comunicacao = tordavoApiModulo.ObterParametrosComunicacaoTordavo(filtro.DadosAdicionais.ConfiguracaoBase.Empresa, filtro.DadosAdicionais.ConfiguracaoBase.Revenda);
                    FraProdutosPorIdsRequest requestCatalogoPeca = new FraProdutosPorIdsRequest(comunicacao, fraIdProduto);
                    listaProdutosTordavo = JsonConvert.DeserializeObject<List<TordavoProduto>>(tordavoApiModulo.ObterDadosTordavo(comunicacao, requestCatalogoPeca));
                    return IntegraProdutosTordavoBeltaro(listaPecas, listaProdutosTordavo);
                }
                catch (Exception ex)
                {
                    // A single record plus a "notfound" message means that product id no longer
                    // exists in the catalog. The stock item is unlinked (VinculaDesvincula 'D'),
                    // and its TordavoIdProduto is cleared so the response does not show a link that
                    // was just removed. Any other failure, or a failure on a multi-record result,
                    // leaves the links as they are and returns the records without catalog data.
                    if (listaPecas.Registros.Count == 1 && ex.Message.Contains("notfound"))
                    {
                        FraVinculaItemEstoqueCatalogoRequest request = new FraVinculaItemEstoqueCatalogoRequest
                        {
                            AtualizaItem = new FraAtualizaItem(),
                            Empresa = filtro.DadosAdicionais.ConfiguracaoBase.Empresa,
                            Revenda = filtro.DadosAdicionais.ConfiguracaoBase.Revenda,
                            MarcaCod = listaPecas.Registros[0].Marca,
                            VinculaItem = new FraVinculoItemCatalogo
                            {
                                TordavoProdutoId = listaPecas.Registros[0].TordavoIdProduto,
                                ItemEstoque = listaPecas.Registros[0].ItemEstoque.ToInt(),
                                VinculaDesvincula = 'D',
                                FraMarcaId = ""
                            }
                        };
                        // With 'D', VinculaItemEstoqueCatalogo only deletes the link for Empresa
                        // and ItemEstoque. MarcaCod, FraMarcaId and AtualizaItem are not used on
                        // that path.
                        VinculaItemEstoqueCatalogo(request);
                        listaPecas.Registros[0].TordavoIdProduto = "";
                    }                    
                    // Any exception here still returns the stock records, only without catalog
                    // products, so a catalog outage does not empty the search.
                    return IntegraProdutosTordavoBeltaro(listaPecas, new List<TordavoProduto>());                    
                }
            }
            else
            {
                return IntegraProdutosTordavoBeltaro(listaPecas, new List<TordavoProduto>());
            }
        }

        /// <summary>
        /// Buscas os dados de uma especificação no retorno de múmeros
        /// </summary>
        /// <param name="especificacoes">Lista de especificações do Catálogo de Peças</param>
        /// <param name="especificacaoId">Id da especificação</param>
        /// <returns>Valor da especificação com a possibilidade de ser a conversão de milímetros para centímetros</returns>
        private double BuscaEspecificacaoDoubleMmCm(List<FraProdutoEspecificacao> especificacoes, string especificacaoId)
        {
            var valorLimpo = BuscaEspecificacaoDouble(especificacoes, especificacaoId);
            // Positive values are divided by 10, for example 150 becomes 15. Zero, which also
            // results from a failed parse, and negative values pass through unchanged.
            return valorLimpo > 0 ? valorLimpo / 10 : valorLimpo;
        }

        /// <summary>
        /// Buscas os dados de uma especificação no retorno de múmeros
        /// </summary>
        /// <param name="especificacoes">Lista de especificações do Catálogo de Peças</param>
        /// <param name="especificacaoId">Id da especificação</param>
        private double BuscaEspecificacaoDouble(List<FraProdutoEspecificacao> especificacoes, string especificacaoId)
        {
            // Dots are stripped, and only the text before the first space is parsed. For example,
            // "1.250 g" becomes 1250. The parse uses the current culture, and unparsable text
            // gives 0.
            var valor = especificacoes?.Find(x => x.EspecificacaoId == especificacaoId)
                        ?.Valor
                        ?.Replace(".", "");
            if (valor is null)
                return 0;
            string[] valorNumero = valor.Split(" ");

            if (valorNumero.Length > 0)
                valor = valorNumero[0];

            if (double.TryParse(valor, out double valorLimpo))
                return valorLimpo;
            else
                return 0;
        }

        /// <summary>
        /// This returns the raw specification value with dots removed, or null when the product
        /// lacks it. The value is not parsed.
        /// </summary>
        private string BuscaEspecificacaoNumeros(List<FraProdutoEspecificacao> especificacoes, string especificacaoId) => especificacoes
                                                                                                                            ?.Find(x => x.EspecificacaoId == especificacaoId)
                                                                                                                            ?.Valor
                                                                                                                            ?.Replace(".", "");

        /// <summary>
        /// Busca um produto pelo PartNumber e marca do Catálogo de peças com a conversão para o padrão de API do BeltaRo
        /// </summary>
        /// <param name="filtro">Dados de empresa e revenda com o PartNumber e Marca de pesquisa</param>
        /// <returns>Dados enviados pelo Catálogo de Peças com dada do produto</returns>
        public FraProdutoDados ProdutoPorPartNumberMarca(FraBeltaroProdutoPartNumberMarcaoRequest filtro)
        {
            FraParametroComunicacao comunicacao = tordavoApiModulo.ObterParametrosComunicacaoTordavo(filtro.Empresa, filtro.Revenda);
            // Only the first linked catalog brand is queried, since the loop returns on its first
            // pass. With no linked brand, an empty FraProdutoDados is returned.
            foreach (var marcaVinculada in fraMarcaModulo.ObterMarcaVinculada(filtro.MarcaCod))
            {
                FraProdutoPartNumberMarcaRequest requestPecaPartNumberMarca = new FraProdutoPartNumberMarcaRequest(comunicacao, filtro.PartNumber, marcaVinculada.FraMarcaId);
                if (requestPecaPartNumberMarca is object)
                {
                    FraProdutoResponse produtoTordavoResponse = JsonConvert.DeserializeObject<FraProdutoResponse>(tordavoApiModulo.ObterDadosTordavo(comunicacao, requestPecaPartNumberMarca));
                    if ((produtoTordavoResponse?.Produtos?.Count ?? 0) == 0)
                        return new FraProdutoDados();
                    // Every field comes from the first product in the response. Measurements go
                    // through the mm-to-cm conversion, while gross weight is kept as read.
                    return new FraProdutoDados()
                    {
                        TordavoProdutoId = produtoTordavoResponse.Produtos[0]?.Id,
                        PartNumber = produtoTordavoResponse.Produtos[0]?.PartNumber,
                        Descricao = produtoTordavoResponse.Produtos[0]?.Descricao,
                        AplicacaoResumo = produtoTordavoResponse.Produtos[0]?.AplicacaoResumo,
                        MarcaId = produtoTordavoResponse.Produtos[0]?.MarcaId,
                        MarcaNome = produtoTordavoResponse.Produtos[0]?.MarcaNome,
                        NCM = BuscaEspecificacaoNumeros(produtoTordavoResponse.Produtos[0]?.Especificacoes, "ec5ba745-def1-45c9-a7be-a7289414cd6b"),
                        EanCod = produtoTordavoResponse.Produtos[0]?.Especificacoes?.Find(x => x.EspecificacaoId == "436107d5-479b-4cc3-9936-ca40983a6122")
                        ?.Valor,
                        EmbalagemAltura = BuscaEspecificacaoDoubleMmCm(produtoTordavoResponse.Produtos[0]?.Especificacoes, "66e304ea-e5c7-468e-9256-cee87d61cb83"),
                        EmbalagemComprimento = BuscaEspecificacaoDoubleMmCm(produtoTordavoResponse.Produtos[0]?.Especificacoes, "f35311f0-d5dd-44d5-bcf1-26eeed691249"),
                        EmbalagemLargura = BuscaEspecificacaoDoubleMmCm(produtoTordavoResponse.Produtos[0]?.Especificacoes, "c9e0494b-46a5-4e85-b940-cf8161e4ede5"),
                        PesoBruto = BuscaEspecificacaoDouble(produtoTordavoResponse.Produtos[0]?.Especificacoes, "91a8a7c0-d49a-4d36-9a5d-0a4081322211"),
                        QuantidadePecasEmbalagem = BuscaEspecificacaoDouble(produtoTordavoResponse.Produtos[0]?.Especificacoes, "8454e74c-706d-4b5f-b7e8-f3148f558a6b"),
                    };
                }
            }
            return new FraProdutoDados();

        }
    }
}
