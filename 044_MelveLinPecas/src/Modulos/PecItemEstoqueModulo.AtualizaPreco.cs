/*
 * Recalculates and rewrites part prices for a company, in two ways: rebuilding one price table
 * from another source, or repricing the item records themselves. MontaSqlAtualizaPecItemEstoque
 * selects the items that match the request's filters, joined to the chosen price table.
 * CopiaExcluiTabelaPreco deletes the matched table rows, then inserts new ones whose prices come
 * either from a source column or from a cost calculation. CalculaPrecoPecItemEstoque computes new
 * prices for each item, writes them to PEC_ITEM_ESTOQUE, records price history, and ends with a
 * single GER_OPERACAO entry. Every database call is given the caller's transaction, so the whole
 * batch commits or rolls back together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using static MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo;


namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {

        /// <summary>
        /// Asks for confirmation before a price table that already has rows is overwritten.
        /// Scheduled requests skip the question and return the incoming answer as it is.
        /// </summary>
        private string PerguntaSimNaoExcluiTabelaPreco(string perguntaAutorizacaoExcluir, AtualizaPrecoPecItemEstoqueRequest request)
        {
            if (!request.EhAgendamento)
            {
                // An empty answer means the user has not been asked yet. The question built by
                // PerguntaSimNao travels inside the exception rather than being returned, so
                // nothing further runs in this request.
                if (string.IsNullOrEmpty(perguntaAutorizacaoExcluir))
                {
                    var ret = PerguntaSimNao("Já existem registros nesta tabela de preços. Deseja recadastrar?'");

                    throw new BeltaroException(OP_CONF, "", null, 208, "", ret);
                }

                // "N" is returned as is, and any other non-empty answer falls through to the same
                // return, so both cases give back exactly what came in.
                if (perguntaAutorizacaoExcluir == "N")
                {
                    return "N";
                }
            }

            return perguntaAutorizacaoExcluir;
        }

        /// <summary>
        /// Adds one audit row for a repricing run. Its number comes from BuscaProximoNumeroTran
        /// inside the same transaction, so the number and the insert stay consistent.
        /// </summary>
        private void GeraOperacaoAtualizaPreco(int Empresa, int Revenda, int Usuario, IDbTransaction Transacao)
        {
            var operacao = funcoesGerais.BuscaProximoNumeroTran(Empresa, Revenda, "GER_OPERACAO", "OPERACAO", 1, "", 0, Transacao);

            string sql = @"INSERT INTO GER_OPERACAO
                           (EMPRESA, REVENDA, OPERACAO, DTA_OPERACAO, DES_OPERACAO, USUARIO) 
                           VALUES
                           (:Empresa, :Revenda, :Operacao ,:DataOperacao, 'REAJUSTE DE PRECOS', :Usuario)";

            DbContext.Execute(sql, new { Empresa, Revenda, Operacao = operacao, Usuario, DataOperacao = DateTime.Now }, Transacao);

        }

        /// <summary>
        /// Turns an update request into the model that AtualizarPrecoPecItemEstoque expects, and
        /// stamps the current time as the new price date. Revenda is copied, but the update's WHERE
        /// clause does not use it.
        /// </summary>
        private void AlteraPecItemEstoque(PecItemEstoqueAtualizaRequest request, IDbTransaction transaction = null)
        {
            var item = new PecItemEstoqueAtualizaModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                ItemEstoque = request.ItemEstoque,
                CoeficienteBeltaroCommerce = request.CoeficienteBeltaroCommerce,
                PrecoPublicoAnter = request.PrecoPublicoAnter,
                PrecoPublicoAtual = request.PrecoPublicoAtual,
                PrecoAVista = request.PrecoAVista,
                PrecoAlternativo = request.PrecoAlternativo,
                PrecoGarantia = request.PrecoGarantia,
                Preco = request.Preco,
                DtaPrecoAtual = DateTime.Now
            };

            AtualizarPrecoPecItemEstoque(item, transaction);
        }

        /// <summary>
        /// Writes every price column of one item, matched by company and item code only. Preco and
        /// Revenda on the model are not part of this statement.
        /// </summary>
        public string AtualizarPrecoPecItemEstoque(PecItemEstoqueAtualizaModel registro, IDbTransaction transaction = null)
        {
            string sql = "update PEC_ITEM_ESTOQUE set ";

            sql += " INDICE_LINXCOMMERCE = :CoeficienteBeltaroCommerce ";
            sql += " , PRECO_PUBLICO_ANTER  = :PrecoPublicoAnter ";
            sql += " , PRECO_PUBLICO_ATUAL = :PrecoPublicoAtual ";
            sql += " , PRECO_A_VISTA = :PrecoAVista ";
            sql += " , PRECO_ALTERNATIVO = :PrecoAlternativo ";
            sql += " , PRECO_GARANTIA = :PrecoGarantia ";
            sql += " , DTA_PRECO_ATUAL = :DtaPrecoAtual ";
            sql += " where EMPRESA = :Empresa and ITEM_ESTOQUE = :ItemEstoque ";

            int qtde = DbContext.Execute(sql, registro, transaction);

            // Execute returns how many rows the statement changed. Zero means no PEC_ITEM_ESTOQUE
            // row matched, and the caller receives a message rather than an exception.
            if (qtde <= 0)
            {
                return "Nenhum registro foi alterado";
            }

            return "Registro alterado com sucesso";
        }

        /// <summary>
        /// Returns the state (UF) of the request's revenda. That value picks the per-state index in
        /// ObterIndicePublico.
        /// </summary>
        private string ObterUfRevenda(AtualizaPrecoPecItemEstoqueRequest request, IDbTransaction transaction = null)
        {
            string sql = @"select UF from GER_REVENDA where EMPRESA = :Empresa and REVENDA = :Revenda";

            var param = new
            {
                request.Empresa,
                request.Revenda
            };

            return DbContext.Obter<string>(sql, param, transaction);
        }

        /// <summary>
        /// Builds and runs the item query for both callers. "inner" gives only the items that
        /// already have a row in the target table (the rows to delete), and any other value gives
        /// all filtered items with their current table price or none.
        /// </summary>
        private List<ConsultaPecItemEstoquePreAtualizaResponse> MontaSqlAtualizaPecItemEstoque(AtualizaPrecoPecItemEstoqueRequest request, string innerOrLeft ,IDbTransaction transaction = null)
        {
            // Validates the request filters first, so an invalid filter stops the run before any
            // SQL runs.
            pecItemEstoqueFuncoes.ConsisteFiltroAtualizaPecItemEstoque(request);

            string sql;


            if (innerOrLeft == "inner")
            {
                innerOrLeft = " INNER JOIN ";
            }
            else
            {
                // With a LEFT JOIN, table 0 becomes -1. This changes the request itself, so code
                // that reads TabelaPreco afterwards sees -1 instead of 0.
                request.TabelaPreco = request.TabelaPreco == 0 ? -1 : request.TabelaPreco;
                innerOrLeft = " LEFT JOIN ";
            }

            sql = @"SELECT
                            PIE.EMPRESA Empresa,
	                        PIE.ITEM_ESTOQUE ItemEstoque,
                            '' Marca,
	                        COALESCE(PIE.GRUPO, 0) Grupo,
	                        COALESCE(PIE.CATEGORIA, 0) Categoria, 
	                        '' ItemEstoquePub,
	                        '' DesItemEstoque,
	                        PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
	                        PIE.PRECO_A_VISTA PrecoAVista,
	                        PIE.PRECO_GARANTIA PrecoGarantia,
	                        PIE.PRECO_ALTERNATIVO PrecoAlternativo,
	                        PIE.GRUPO_DESCONTO GrupoDesconto,
	                        PIE.INDICE_LINXCOMMERCE IndiceBeltaroCommerce,
                            PIE.DTA_PRECO_ATUAL DtaPrecoAtual,
                            PIE.PRECO_PUBLICO_ANTER PrecoPublicoAnterior,
                            PTP.PRECO Preco,
                            COALESCE(PIE.INDICE_DE_PRECO, 0) IndiceDePreco
 	                        FROM PEC_ITEM_ESTOQUE PIE ";

            sql = sql + innerOrLeft + @" PEC_TABELA_PRECO_ITEM PTP ON
	                              (PIE.EMPRESA = PTP.EMPRESA
	                               AND PIE.ITEM_ESTOQUE = PTP.ITEM_ESTOQUE
	                               AND PTP.TABELA = :tabelaPreco)
                            WHERE PIE.EMPRESA = :empresa ";

            // SeparaCodigos receives FiltroGrupos for both the group list and the brand list. Both
            // IN clauses are therefore built from the same text, with a different label.
            if (!string.IsNullOrWhiteSpace(request.FiltroGrupos))
            {
                sql = sql + " and PIE.GRUPO IN ("
                    + funcoesGerais.SeparaCodigos("GRUPOS", request.FiltroGrupos) + ")";
                sql = sql + " and PIE.MARCA IN ("
                                    + funcoesGerais.SeparaCodigos("MARCAS", request.FiltroGrupos) + ")";
            }
                


            if (!string.IsNullOrEmpty(request.FiltroCategoria))
            {
                // Category codes are run through SQLHigenizaInParametroInt before being placed
                // inside the IN list, because that list is concatenated into the SQL text and not
                // passed as a parameter.
                sql = sql + " AND PIE.CATEGORIA IN (" + request.FiltroCategoria.SQLHigenizaInParametroInt("Categorias") + ")";
                
            }
                if (!string.IsNullOrEmpty(request.FiltroGrupoDesconto))
            {
                string filtroGD = CNPUtils.RetornaFiltroStringParaIn(request.FiltroGrupoDesconto);

                sql += $" AND PIE.GRUPO_DESCONTO IN ({filtroGD})";
                
            }

            // The manufacturer code is bound as a parameter. It is always present in the parameter
            // object, but the clause is added only when the code is non-empty.
            if (!string.IsNullOrEmpty(request.CodigoFabricante))
            {
                sql += " AND PIE.ITEM_ESTOQUE_PUB = :codigoFabricante";
            }

            sql += " ORDER BY PIE.ITEM_ESTOQUE ";

            var listaItens = DbContext.ObterLista<ConsultaPecItemEstoquePreAtualizaResponse>(sql, new
            {
                request.Empresa,
                tabelaPreco = request.TabelaPreco,
                request.CodigoFabricante
            }, transaction);

            // innerOrLeft has been replaced by the join text at this point, so it is compared
            // against that text here, not against the argument the caller passed.
            if ((listaItens.Count == 0) && innerOrLeft == "left" && (request.TabelaPreco == -1))
            {
                throw new BeltaroException("Nenhum registro encontrado com base nos filtros selecionados!", "", null, 412, "", null);
                
            }
            return listaItens;
        }

        /// <summary>
        /// Finds the public-price percentage for a discount group. A per-state value from
        /// PEC_GRUPO_DESCONTO_UF wins over the group's own PCT_PRECO_PUBLICO, and 0 is used when
        /// neither is set.
        /// </summary>
        private decimal ObterIndicePublico(int? empresa, string ufRevenda, string grupoDesconto, IDbTransaction transaction = null)
        {
            string sql = @"SELECT COALESCE(GDU.PCT_INDICE_PUBLICO, PGD.PCT_PRECO_PUBLICO, 0)
                                                FROM PEC_GRUPO_DESCONTO PGD
                                                LEFT OUTER JOIN PEC_GRUPO_DESCONTO_UF GDU
                                                ON (GDU.EMPRESA = PGD.EMPRESA AND
                                                    GDU.GRUPO_DESCONTO = PGD.GRUPO_DESCONTO AND
                                                    GDU.UF = :ufRevenda)
                                                WHERE PGD.EMPRESA = :empresa
                                                  AND PGD.GRUPO_DESCONTO = :grupoDesconto";

            var resultado = DbContext.Obter<String>(sql,
                new {
                    empresa,
                    ufRevenda,
                    grupoDesconto
                }, transaction);

            // No matching row gives null, which is returned as 0. A value is parsed with
            // Convert.ToDecimal and the current culture's number format.
            if (String.IsNullOrEmpty(resultado))
            {
                return 0.0M;
            }

            return Convert.ToDecimal(resultado);
        }

        /// <summary>
        /// Rebuilds the target price table for the filtered items. Existing rows are deleted first,
        /// so the inserts that follow cannot collide with them.
        /// </summary>
        private void CopiaExcluiTabelaPreco(AtualizaPrecoPecItemEstoqueRequest request, IDbTransaction transaction = null) 
        {
            string ufRevenda = ObterUfRevenda(request, transaction);

            // The inner query lists only items that already exist in the target table. Each of
            // those rows is deleted inside the transaction.
            var listaItens = MontaSqlAtualizaPecItemEstoque(request, "inner", transaction);
            listaItens.ToList().ForEach(item =>
            {
                pecTabelaPrecoItemModulo.ExcluiRegistroPecTabelaPrecoItem(item.Empresa.Value, request.TabelaPreco.Value, item.ItemEstoque.Value, transaction);
            });


            // The query runs again with a LEFT JOIN so that every filtered item gets a new row,
            // including items that had none before.
            listaItens = MontaSqlAtualizaPecItemEstoque(request, "left", transaction);

            // Sources below 4 are price columns chosen by RetornaPreco. Sources 4 and above are
            // computed costs.
            if (request.CopiarTabelaDe < 4)
            {
                CopiaTabelaPrecoMenorQueQuatro(ufRevenda, request, listaItens, transaction);
            }
            else
            {
                CopiaTabelaPrecoMaiorQueQuatro(request, listaItens, transaction);
            }

            
        }

        /// <summary>
        /// Inserts one table row per item, whether or not the computed price is zero.
        /// </summary>
        private void CopiaTabelaPrecoMenorQueQuatro(string ufRevenda, AtualizaPrecoPecItemEstoqueRequest request, List<ConsultaPecItemEstoquePreAtualizaResponse> listaItens, IDbTransaction transaction = null)
        {
            decimal valor = 0.0M;
            listaItens.ToList().ForEach(item =>
            {
                if (request.UtilizarIndexacaoPorUf)
                {
                    // A zero ICMS coefficient is treated as 1 so that the multiplication below
                    // does not zero every price. This also changes the request for the remaining
                    // items.
                    if (request.CoeficienteICMS == 0)
                    {
                        request.CoeficienteICMS = 1;
                    }

                    // Items with no price index use the plain source column, even when per-state
                    // indexing is on.
                    if(item.IndiceDePreco == 0)
                    {
                        valor = pecItemEstoqueFuncoes.RetornaPreco(request.CopiarTabelaDe, item);
                    }
                    else
                    {
                        // Example: IndiceDePreco 1.5, public percentage 100 and coefficient 1 give
                        // 1.5 × 100 × 1 = 150.00, rounded to two places.
                        var precoPublico = ObterIndicePublico(request.Empresa, ufRevenda, item.GrupoDesconto, transaction);
                        var calcGrupoDesconto = item.IndiceDePreco * precoPublico;
                        var resultado = calcGrupoDesconto * request.CoeficienteICMS;
                        valor = Math.Round((decimal)resultado, 2);
                    }
                    
                }
                else
                {
                    valor = pecItemEstoqueFuncoes.RetornaPreco(request.CopiarTabelaDe, item);
                }
                
               

                
                var registro = new PecTabelaPrecoItemModel
                {
                    Empresa = (int)request.Empresa,
                    Tabela = (int)request.TabelaPreco,
                    ItemEstoque = (int)item.ItemEstoque,
                    Preco = valor,
                    DtaPrecoAtual = DateTime.Now
                };
                pecTabelaPrecoItemModulo.CriaRegistroPecTabelaPrecoItem(registro, transaction);
            });
        }

        /// <summary>
        /// Source 4 takes the replacement cost and source 5 takes the cost price. Other source
        /// values leave valor at 0, so nothing is inserted for them.
        /// </summary>
        private void CopiaTabelaPrecoMaiorQueQuatro(AtualizaPrecoPecItemEstoqueRequest request, List<ConsultaPecItemEstoquePreAtualizaResponse> listaItens, IDbTransaction transaction = null)
        {
            decimal valor = 0.0M;
            listaItens.ToList().ForEach(item =>
            {
                if (request.CopiarTabelaDe == 4)
                {
                    valor = Convert.ToDecimal(funcoesGerais.CalculaCustoReposicao((int)item.Empresa, (int)request.Revenda, (int)item.ItemEstoque, transaction));
                }

                if (request.CopiarTabelaDe == 5)
                {
                    PecPrecoCustoModulo preçoCustoModulo = new PecPrecoCustoModulo();
                    valor = Convert.ToDecimal(preçoCustoModulo.CalculaPrecoCusto((int)item.Empresa, (int)request.Revenda, (int)item.ItemEstoque, "", true, 0, transaction));
                }

                // Items whose computed cost is zero or negative get no row. Because the old rows
                // were already deleted, those items end up absent from the table.
                if ((request.CopiarTabelaDe >= 4) && (valor > 0))
                {
                    var registro = new PecTabelaPrecoItemModel
                    {
                        Empresa = (int)request.Empresa,
                        Tabela = (int)request.TabelaPreco,
                        ItemEstoque = (int)item.ItemEstoque,
                        Preco = valor,
                        DtaPrecoAtual = DateTime.Now
                    };
                    pecTabelaPrecoItemModulo.CriaRegistroPecTabelaPrecoItem(registro, transaction);
                }
            });
        }

        /// <summary>
        /// Reprices each item in memory, then saves it. Every price starts from the item's current
        /// stored value, so a branch that computes nothing writes the old price back with a new
        /// date.
        /// </summary>
        private void CalculaPrecoPecItemEstoque(AtualizaPrecoPecItemEstoqueRequest request, List<ConsultaPecItemEstoquePreAtualizaResponse> listaItens, IDbTransaction transaction = null)
        {
            decimal vReposicao = 0.0M;
            decimal vCustoMedio = 0.0M;
            decimal precoPublicoAnter = 0.0M;
            decimal precoPublicoAtual = 0.0M;
            decimal precoAVista = 0.0M;
            decimal precoGarantia = 0.0M;
            decimal precoAlternativo = 0.0M;
            decimal preco = 0.0M;

            // These running values are declared outside the loop and shared by all iterations.
            // rLcPrecoPublicoAnter is not reset per item, so in the BeltaroCommerce branch it
            // keeps the previous item's value.
            decimal rLcPrecoPublicoAnter = 0.0M;
            decimal rLcPrecoPublico = 0.0M;
            double? coeficienteBeltaroCommerce = null;


            bool atualizaItem = true;

            listaItens.ToList().ForEach(item =>
            {
                coeficienteBeltaroCommerce = item.IndiceLinxcommerce;
                precoPublicoAnter = item.PrecoPublicoAnterior;
                precoPublicoAtual = item.PrecoPublicoAtual;
                precoAVista = item.PrecoAVista;
                precoAlternativo = item.PrecoAlternativo;
                precoGarantia = item.PrecoGarantia;
                preco = item.Preco;

                // When only the BeltaroCommerce coefficient is being updated, the prices are not
                // recalculated. Only the coefficient changes, and the current prices are written
                // back as they are.
                if (request.AtualizarPrecoBeltaroComerce.GetValueOrDefault())
                {
                    coeficienteBeltaroCommerce = (double)request.CoeficienteBeltaroCommerce.Value;
                }
                else
                {
                    rLcPrecoPublico = 0.0M;
                    var custo = CalculaCustoReposicaoMedio(request, item, transaction);

                    vReposicao = custo.VReposicao;
                    vCustoMedio = custo.VCustoMedio;
                    atualizaItem = custo.AtualizaItem;

                    // AtualizaItem is false only when average cost is requested and comes out as
                    // zero. Such an item keeps its current prices.
                    if (atualizaItem)
                    {
                        // ReajustePorFaixaValores is read with .Value, so a null flag throws
                        // InvalidOperationException here.
                        if (request.ReajustePorFaixaValores.Value)
                        {
                            var preco_publico = pecItemEstoqueFuncoes.CalcFaixaPrecoPublico(request, item);
                            precoPublicoAnter = preco_publico.PrecoPublicoAnter;
                            rLcPrecoPublicoAnter = preco_publico.RLcPrecoPublicoAnter;
                            precoPublicoAtual = preco_publico.PrecoPublicoAtual;
                            rLcPrecoPublico = preco_publico.RLcPrecoPublico;

                            precoAVista = pecItemEstoqueFuncoes.CalcFaixaPrecoAVista(request, item);
                            precoGarantia = pecItemEstoqueFuncoes.CalcFaixaPrecoGarantia(request, item);
                            precoAlternativo = pecItemEstoqueFuncoes.CalcFaixaPrecoAlternativo(request, item);
                            preco = CalcFaixaPreco(request, item, transaction);
                        }
                        else
                        {
                            // Without value bands, each price is derived from the replacement cost
                            // and average cost from CalculaCustoReposicaoMedio. A flag that is off
                            // contributes 0.
                            var preco_publico = pecItemEstoqueFuncoes.CalcSemFaixaPrecoPublico(vReposicao, vCustoMedio, request, item);
                            precoPublicoAnter = preco_publico.PrecoPublicoAnter;
                            rLcPrecoPublicoAnter = preco_publico.RLcPrecoPublicoAnter;
                            precoPublicoAtual = preco_publico.PrecoPublicoAtual;
                            rLcPrecoPublico = preco_publico.RLcPrecoPublico;

                            precoAVista = pecItemEstoqueFuncoes.CalcSemFaixaPrecoAVista(vReposicao, vCustoMedio, request, item);
                            precoGarantia = pecItemEstoqueFuncoes.CalcSemFaixaPrecoGarantia(vReposicao, vCustoMedio, request, item);
                            precoAlternativo = pecItemEstoqueFuncoes.CalcSemFaixaPrecoAlternativo(vReposicao, vCustoMedio, request, item);
                            preco = CalcSemFaixaPreco(vReposicao, vCustoMedio, request, item, transaction);
                        }
                    }

                }

                var dados = new PecItemEstoqueAtualizaRequest
                {
                    Empresa = item.Empresa.Value,
                    Revenda = (int)request.Revenda,
                    ItemEstoque = item.ItemEstoque.Value,
                    CoeficienteBeltaroCommerce = coeficienteBeltaroCommerce,
                    PrecoPublicoAnter = precoPublicoAnter,
                    PrecoPublicoAtual = precoPublicoAtual,
                    PrecoAVista = precoAVista,
                    PrecoAlternativo = precoAlternativo,
                    PrecoGarantia = precoGarantia,
                    Preco = preco
                };

                // The item row is updated first, then price history is recorded from the before
                // and after public prices that the calculation reported.
                AlteraPecItemEstoque(dados, transaction);
                
                AtualizaPrecoHistorico(rLcPrecoPublicoAnter, rLcPrecoPublico, item, transaction);

            });
            // One operation record covers the whole batch. It is written after the loop even when
            // the item list is empty.
            GeraOperacaoAtualizaPreco((int)request.Empresa, (int) request.Revenda, (int)request.Usuario, transaction);
        }

        /// <summary>
        /// Writes history only when both the old and new public prices are positive. The stored
        /// value is the previous public price, dated with today's date and no time part.
        /// </summary>
        private void AtualizaPrecoHistorico(decimal rLcPrecoPublicoAnter, decimal rLcPrecoPublico, ConsultaPecItemEstoquePreAtualizaResponse item, IDbTransaction transaction = null)
        {
            if ((rLcPrecoPublicoAnter > 0) && (rLcPrecoPublico > 0))
            {

                var registro = new PecPrecoHistoricoModel
                {
                    Empresa = (int)item.Empresa,
                    CodigoItem = (int)item.ItemEstoque,
                    PrecoPublico = (double)rLcPrecoPublicoAnter,
                    DataPreco = DateTime.Now.Date
                };
                
                pecPrecoHistoricoModulo.GravaPrecoHistorico(registro.Empresa, registro.CodigoItem, (decimal)registro.PrecoPublico, registro.DataPreco, transaction);

            }
        }

        /// <summary>
        /// Gathers the costs for one item. Each cost is computed only when its flag is set, so a
        /// disabled cost stays 0.
        /// </summary>
        public CalcCustoReposicaoMedio CalculaCustoReposicaoMedio(AtualizaPrecoPecItemEstoqueRequest request, ConsultaPecItemEstoquePreAtualizaResponse item, IDbTransaction transaction = null)
        {
            PecPrecoCustoModulo pecPrecoCustoModulo = new PecPrecoCustoModulo();

            var result = new CalcCustoReposicaoMedio() { VReposicao = 0.0M, VCustoMedio = 0.0M, AtualizaItem = true };
            // Both flags are read with .Value, so the request must set them, or an
            // InvalidOperationException is thrown.
            if (request.ReajusteSobreCustoReposicao.Value)
            {
                result.VReposicao = Convert.ToDecimal(funcoesGerais.CalculaCustoReposicao((int)item.Empresa, (int)request.Revenda, (int)item.ItemEstoque, transaction));
            }
            if (request.ReajusteSobreCustoCustoMedio.Value)
            {
                result.VCustoMedio = Convert.ToDecimal(pecPrecoCustoModulo.CalculaPrecoCusto((int)item.Empresa, (int)request.Revenda, (int)item.ItemEstoque, "", true, 0, transaction));
            }
            // Example: average cost requested and CalculaPrecoCusto returns 0, so AtualizaItem
            // becomes false and the item's prices are left unchanged. With the flag off, a zero
            // cost does not block the update.
            if (request.ReajusteSobreCustoCustoMedio.Value && (result.VCustoMedio == 0))
            {
                result.AtualizaItem = false;
            }

            return result;
        }

    }
}
