/*
 * Fetches a page of service-order parts through OfiAtendimentoModulo, then fills in extra data on
 * each row in place and returns the same result object. The regular listing first attaches
 * simplified transfer data with one query per row. It then replaces product data with catalog
 * entries that FraProdutoService returns in one batch call by id. The rejected-parts listing
 * performs only the catalog step. An empty page is returned as it came, so neither the per-row
 * queries nor the catalog call run for it.
 */
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Model;
using MelveLin.Oficina.Modulo;
using System.Linq;
using MelveLin.Application.Tordavo.Services;
using MelveLin.DTO.Models.Tordavo;
using MelveLin.DTO.Requests.Tordavo;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using MelveLin.DTO.Models;

namespace MelveLin.Application.Oficina.Modulo
{
    public class OfiAtendimentoServiceModulo : BaseModulo
    {
        /// <summary>
        /// This must be an instance method because the transfer lookup it calls reads the inherited
        /// DbContext. ObterPecasRejeitadasPaginado skips that lookup and is static.
        /// </summary>
        public SQLPaginacaoResultado<ManutencaoAtendimentoPecasItemPaginado> ObterPecasPaginado(SQLPaginacaoRequest<ManutencaoAtendimentoPecasItemFiltro, DadosAdicionaisManutencaoAtendimentoPecas> request)
        {
            var modulo = new OfiAtendimentoModulo();
            var fraProdutoService = new FraProdutoService();

            var listaItens = modulo.ObterPecasPaginado(request);

            if (listaItens.Registros.Count == 0)
            {
                return listaItens;
            }

            // Runs one query per row on the page, so a page of 20 rows costs 20 round trips. It
            // sets only ItemTransferencia and leaves ProdutoTordavo to the catalog step that
            // follows.
            ObterDadosTransferenciaSimplificada(listaItens.Registros);

            return ObterDadosCatalogaNosItens(request, fraProdutoService, listaItens);
        }

        public static SQLPaginacaoResultado<ManutencaoAtendimentoPecasItemPaginado> ObterPecasRejeitadasPaginado(SQLPaginacaoRequest<ManutencaoAtendimentoPecasItemFiltro, DadosAdicionaisManutencaoAtendimentoPecas> request)
        {
            var modulo = new OfiAtendimentoModulo();
            var fraProdutoService = new FraProdutoService();

            var listaItens = modulo.ObterPecasRejeitadas(request);

            // Rejected parts get catalog data but no ItemTransferencia lookup.
            if (listaItens.Registros.IsAny())
            {
                return ObterDadosCatalogaNosItens(request, fraProdutoService, listaItens);
            }

            return listaItens;
        }

        /// <summary>
        /// Shared by both listings. It changes the rows of listaItens and returns that same object,
        /// and the company and dealer from request.DadosAdicionais scope the catalog query.
        /// </summary>
        private static SQLPaginacaoResultado<ManutencaoAtendimentoPecasItemPaginado> ObterDadosCatalogaNosItens(SQLPaginacaoRequest<ManutencaoAtendimentoPecasItemFiltro, DadosAdicionaisManutencaoAtendimentoPecas> request, FraProdutoService fraProdutoService, SQLPaginacaoResultado<ManutencaoAtendimentoPecasItemPaginado> listaItens)
        {
            var fraProdutoIdsRequest = new FraBeltaroProdutosPorIdsRequest
            {
                Empresa = request.DadosAdicionais.Empresa,
                Revenda = request.DadosAdicionais.Revenda,
                TordavoIdProduto = new List<string>(),
            };

            // Rows with a null product id are left out of the request. An id shared by several
            // rows is sent once per row.
            fraProdutoIdsRequest.TordavoIdProduto.AddRange(listaItens.Registros.Where(item => item.TordavoIdProduto != null).Select(item => item.TordavoIdProduto));

            // With no ids the catalog is never called and every row keeps its existing
            // ProdutoTordavo.
            if (fraProdutoIdsRequest.TordavoIdProduto.Count == 0)
            {
                return listaItens;
            }

            // Each row is then matched by id against this list; rows whose id the catalog does not
            // return keep ProdutoTordavo as it was.
            var listaProdutosTordavo = fraProdutoService.ObterProdutosPorIdsCesta(fraProdutoIdsRequest);

            foreach (var item in listaItens.Registros)
            {
                // Find scans the whole list for each row and takes the first entry with an equal
                // Id, so 20 rows against 15 products cost up to 300 comparisons.
                var produtoTordavoCatalogo = listaProdutosTordavo.Find(x => x.Id == item.TordavoIdProduto);

                if (produtoTordavoCatalogo is not null)
                {
                    // The row gets a new TordavoProdutoCesta holding only Id, Imagens and
                    // Especificacoes. Any other data on the catalog entry or on the previous
                    // ProdutoTordavo is dropped.
                    item.ProdutoTordavo = new TordavoProdutoCesta()
                    {
                        Id = produtoTordavoCatalogo.Id,
                        Imagens = produtoTordavoCatalogo.Imagens,
                        Especificacoes = produtoTordavoCatalogo.Especificacoes,
                    };
                }
            }

            return listaItens;
        }

        /// <summary>
        /// Fills ItemTransferencia on each row in place by running the same statement once per row.
        /// </summary>
        private void ObterDadosTransferenciaSimplificada(List<ManutencaoAtendimentoPecasItemPaginado> registros)
        {
            // Keeps transfers whose STATUS is not '4' and whose NOVO_ID is null or zero. A
            // matching GER_REVENDA row for the destination dealer is required, since it supplies
            // the trade name. FMCT picks the highest STATUS 'F' invoice number per company, dealer
            // and contact, and FMC fetches that invoice's header. FME then finds a STATUS 'F'
            // movement that names that invoice as its original transfer. Each flag is the string
            // 'TRUE' when its invoice number is above zero, otherwise 'FALSE'.
            var sql = @" select PPTS.ID,
                                   PPTS.ITEM_ESTOQUE ItemEstoque,
                                   PPTS.EMPRESA EmpresaTransf,
                                   PPTS.REVENDA_TRANSF RevendaTransf,
                                   PPTS.QTD_PEDIDO QtdPedido,
                                   coalesce(PPTS.QTD_TRANSF,0) QtdTransf,
                                   PPTS.STATUS,
                                   case When coalesce(FMCT.NUMERO_NOTA_FISCAL,0) > 0 then 'TRUE' else 'FALSE' end NfTransferenciaEmitida,
                                   case When coalesce(FME.NUMERO_NOTA_FISCAL,0) > 0 then 'TRUE' else 'FALSE' end NfEntradaEfetivada,
                                   GR.NOME_FANTASIA NomeFantasiaTransf
                              from PEC_PEDIDO_TRANSF_SIMPLIFICADA PPTS
                              inner join GER_REVENDA GR on (GR.EMPRESA = PPTS.EMPRESA and GR.REVENDA = PPTS.REVENDA_TRANSF)
                              LEFT OUTER JOIN (SELECT  MAX(FMC.NUMERO_NOTA_FISCAL) AS NUMERO_NOTA_FISCAL,
                                                       FMC.EMPRESA,
                                                       FMC.REVENDA,
                                                       FMC.CONTATO
                                                  FROM FAT_MOVIMENTO_CAPA FMC
                                                  WHERE FMC.STATUS = 'F'
                                                 GROUP BY FMC.EMPRESA, FMC.REVENDA, FMC.CONTATO
                                              ) FMCT  ON (FMCT.EMPRESA = PPTS.EMPRESA
 					                                  and FMCT.REVENDA = PPTS.REVENDA_TRANSF
 						                              and FMCT.CONTATO = PPTS.CONTATO_TRANSF)
                              LEFT OUTER JOIN  FAT_MOVIMENTO_CAPA FMC  ON( FMC.EMPRESA = PPTS.EMPRESA AND FMC.REVENDA = PPTS.REVENDA_TRANSF AND FMC.CONTATO = PPTS.CONTATO_TRANSF AND FMC.NUMERO_NOTA_FISCAL= FMCT.NUMERO_NOTA_FISCAL)
                              LEFT OUTER JOIN (SELECT FMC.NUMERO_NOTA_FISCAL,
			                                          FMC.EMPRESA_ORIGINAL_TRANS,
			                                          FMC.REVENDA_ORIGINAL_TRANS,
			                                          FMC.OPERACAO_ORIGINAL_TRANS,
			                                          FMC.NF_ORIGINAL_TRANS
                                                 FROM FAT_MOVIMENTO_CAPA FMC
                                                WHERE FMC.STATUS = 'F'
                                              ) FME ON (FME.EMPRESA_ORIGINAL_TRANS = FMC.EMPRESA
			                                        AND FME.REVENDA_ORIGINAL_TRANS = FMC.REVENDA
			                                        AND FME.OPERACAO_ORIGINAL_TRANS = FMC.OPERACAO
			                                        AND FME.NF_ORIGINAL_TRANS = FMC.NUMERO_NOTA_FISCAL)
                              Where PPTS.EMPRESA = :Empresa
                              and PPTS.REVENDA = :Revenda
                              and PPTS.CONTATO_PEDIDO = :Contato
                              and PPTS.NRO_SOLICITACAO = :NroSolicitacao
                              and PPTS.NRO_LANCAMENTO = :NroLancamento
                              and PPTS.STATUS != '4'
                              and coalesce(PPTS.NOVO_ID, 0) = 0";

            foreach (var registro in registros)
            {
                // The anonymous object's property names bind to the :Empresa, :Revenda, :Contato,
                // :NroSolicitacao and :NroLancamento placeholders, so renaming either side breaks
                // the binding.
                registro.ItemTransferencia = DbContext.Obter<DadosTransferenciaSimplificadaModel>(sql, new
                {
                    registro.Empresa,
                    registro.Revenda,
                    registro.Contato,
                    registro.NroSolicitacao,
                    registro.NroLancamento
                });
            }
        }

    }
}
