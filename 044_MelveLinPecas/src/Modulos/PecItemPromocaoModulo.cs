/*
 * Manages the items of a parts promotion. It inserts, updates and deletes rows of
 * PEC_ITEM_PROMOCAO, and each write is followed by a history row from
 * PecItemPromocaoHistoricoModulo and usually a change log entry from FuncoesGerais. A selection
 * flow builds UNION queries that propose candidate parts by one of five selection types, tagging
 * each row with the filter slot that matched it. ConfirmarSelecaoPecas later uses that slot to
 * pick each part's discount. AlterarPreco recomputes every item's promotional price from a chosen
 * cost base and adjustment, and all date SQL follows the database kind captured in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Model;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Every query runs through the DbContext inherited from BaseModulo. All fields are readonly
    /// and set when the instance is created, and the helper modules are shared by every method of
    /// the instance.
    /// </summary>
    public class PecItemPromocaoModulo : BaseModulo
    {
        /// <summary>
        /// Holds either "ORACLE" or "SQLSERVER", fixed in the constructor. It is passed to
        /// CNPUtils.DataPSql so date literals match the engine, and ValoresPermanencia switches on
        /// it to choose the day-difference syntax.
        /// </summary>
        private readonly string bancoDeDados;
        /// <summary>
        /// Writes the change log entry that ends the insert, update and delete paths.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais = new FuncoesGerais();
        private readonly PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo();
        private readonly PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();
        /// <summary>
        /// Computes the cost for, and stores, the history rows written after each change to a
        /// promotion item.
        /// </summary>
        private readonly PecItemPromocaoHistoricoModulo pecItemPromocaoHistoricoModulo = new PecItemPromocaoHistoricoModulo();
        /// <summary>
        /// Supplies the per-revenda IPI parameter. Together with the marca, it decides whether
        /// repricing uses PrecoAlternativo or CustoReposicao.
        /// </summary>
        private readonly GmcParametroPrecoModulo gmcParametroPrecoModulo = new GmcParametroPrecoModulo();
        /// <summary>
        /// Supplies the lote-econômico discount percentage, read only by base 5 in AlterarPreco.
        /// </summary>
        private readonly PecLoteEconomicoModulo pecLoteEconomicoModulo = new PecLoteEconomicoModulo();
        /// <summary>
        /// Shared SELECT head for every candidate query. It ends with a comma on purpose: each
        /// builder appends a literal such as '1' Criterio as the last column and then its FROM
        /// clause. The branches are joined with UNION and sorted with ORDER BY 3, so every branch
        /// must reuse this exact column list, whose third column is ItemEstoquePub.
        /// </summary>
        private readonly string sqlSelectPecPromo = @"SELECT PIE.ITEM_ESTOQUE AS ItemEstoque,
                                     PIE.DES_ITEM_ESTOQUE AS DesItemEstoque,
                                     PIE.ITEM_ESTOQUE_PUB AS ItemEstoquePub,
                                     PIE.PRECO_PUBLICO_ATUAL AS PrecoPublicoAtual,
                                     PIE.CODIGO_TRIBUTACAO_S AS CodigoTributacaoS,
                                     PIR.TIPO_BLOQUEIO AS TipoBloqueio,
                                     PIR.DTA_SAIDA AS DtaSaida,
                                     PIR.DTA_ULT_COMPRA AS DtaUltCompra,
                                     PIR.CLASS_ABC AS ClassABC,
                                    " + FormulasGerais.FormulaDisponivelBalcao + " AS Disponivel,";

        /// <summary>
        /// Reads the engine kind once from DbContext.IsOracle. Anything that is not Oracle is
        /// treated as SQL Server by all SQL this instance builds.
        /// </summary>
        public PecItemPromocaoModulo()
        {
            this.bancoDeDados = this.DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
        }

        /// <summary>
        /// Inserts one promotion item and records it. The item must exist in the revenda rows for
        /// its empresa, revenda and item. When ObterItemRevenda returns null nothing happens: there
        /// is no insert, history, log or exception, so callers cannot tell from the return that the
        /// item was skipped.
        /// </summary>
        public void IncluirItemPromocao(PecPromocaoItemModel item)
        {
            // The revenda row serves both as the existence check and as the source of the cost
            // recorded in history.
            PecItemRevendaModel itemRevenda = this.pecItemRevendaModulo.ObterItemRevenda(item.Empresa, item.Revenda, item.ItemEstoque);

            if (itemRevenda != null)
            {
                // The :names match properties of item, which is passed whole as the parameter
                // object. QtdVendida and the price are stored exactly as the caller set them,
                // without recalculation.
                string sql = @"INSERT INTO PEC_ITEM_PROMOCAO (
                                            EMPRESA,
                                            REVENDA,
                                            PROMOCAO,
                                            ITEM_ESTOQUE,
                                            PCT_PROMOCAO,
                                            PRECO_PROMOCAO,
                                            QTD_VENDIDA) VALUES (
                                            :Empresa,
                                            :Revenda,
                                            :Promocao,
                                            :ItemEstoque,
                                            :PctPromocao,
                                            :PrecoPromocao,
                                            :QtdVendida)";

                // The insert runs before the history and log calls, so an exception here leaves no
                // history row or log entry behind.
                this.DbContext.Execute(sql, item);

                // An insert's history stores the promotional price as both the historic and the
                // current price. Its cost comes from ValEstoque and QtdContabil of the revenda row
                // fetched above, and TipoHistorico 'I' marks the insert.
                var pecItemPromocaoHistoricoModel = new PecItemPromocaoHistoricoModel
                {
                    Empresa = item.Empresa,
                    Revenda = item.Revenda,
                    Promocao = item.Promocao,
                    ItemEstoque = item.ItemEstoque,
                    DtaAlteracao = DateTime.Now,
                    PrecoHistorico = item.PrecoPromocao,
                    PrecoAtual = item.PrecoPromocao,
                    PrecoCusto = this.pecItemPromocaoHistoricoModulo.CalculaPrecoCusto(itemRevenda.ValEstoque, itemRevenda.QtdContabil),
                    NomeUsuario = GerUsuario.BuscaNome(item.Usuario),
                    TipoHistorico = 'I',
                };

                this.pecItemPromocaoHistoricoModulo.AtualizaHistorico(pecItemPromocaoHistoricoModel);
                // The log key is empresa-revenda-promocao-item, for example 1-2-30-4500. The same
                // object is given as the old and the new value because there was no previous row.
                this.funcoesGerais.GravaLogAlteracao(item.Empresa, item.Revenda, "I", "PEC_ITEM_PROMOCAO", $"{item.Empresa}-{item.Revenda}-{item.Promocao}-{item.ItemEstoque}", item, item);
            }
        }

        /// <summary>
        /// Returns the items of one promotion joined with PEC_ITEM_ESTOQUE to add description,
        /// public code and tax code. The join is inner, so an item without a stock row for that
        /// empresa is left out. A promotion with no items gives an empty list.
        /// </summary>
        public List<PecPromocaoItemReturnModel> ListarItensPromocao(int empresa, int revenda, int promocao)
        {
            string sql = @" SELECT PIP.EMPRESA AS Empresa,
                                        PIP.REVENDA AS Revenda,
                                        PIP.PROMOCAO AS Promocao,
                                        PIE.ITEM_ESTOQUE AS ItemEstoque,
                                        PIE.DES_ITEM_ESTOQUE AS DesItemEstoque,
                                        PIE.ITEM_ESTOQUE_PUB AS ItemEstoquePub,
                                        PIE.CODIGO_TRIBUTACAO_S AS CodigoTributacaoS,
                                        PIP.PCT_PROMOCAO AS PctPromocao,
                                        PIP.PRECO_PROMOCAO AS PrecoPromocao
                                  FROM PEC_ITEM_PROMOCAO PIP, PEC_ITEM_ESTOQUE PIE 
                                  WHERE PIE.ITEM_ESTOQUE = PIP.ITEM_ESTOQUE 
                                  AND PIE.EMPRESA = PIP.EMPRESA
                                  AND PIP.EMPRESA = :empresa 
                                  AND PIP.REVENDA = :revenda 
                                  AND PIP.PROMOCAO = :promocao";

            return this.DbContext.ObterLista<PecPromocaoItemReturnModel>(sql, new { empresa, revenda, promocao });
        }

        /// <summary>
        /// Overload that reads only PEC_ITEM_PROMOCAO columns, with no join. It binds :Empresa,
        /// :Revenda and :Promocao from the properties of the PecPromocaoModel passed in.
        /// </summary>
        public List<PecPromocaoItemModel> ListarItensPromocao(PecPromocaoModel promocao)
        {
            string sql = @" SELECT EMPRESA AS Empresa,
                                        REVENDA AS Revenda,
                                        PROMOCAO AS Promocao,
                                        ITEM_ESTOQUE AS ItemEstoque,
                                        PCT_PROMOCAO AS PctPromocao,
                                        PRECO_PROMOCAO AS PrecoPromocao
                                  FROM PEC_ITEM_PROMOCAO PIP
                                  WHERE EMPRESA = :Empresa 
                                  AND REVENDA = :Revenda 
                                  AND PROMOCAO = :Promocao";

            return this.DbContext.ObterLista<PecPromocaoItemModel>(sql, promocao);
        }

        /// <summary>
        /// Turns the parts a user picked from the candidate list into promotion items, one part at
        /// a time. Each part's discount comes from the filter slot that selected it, and its price
        /// is derived from that discount. The insert goes through IncluirItemPromocao, so history
        /// and log are written as well.
        /// </summary>
        public void ConfirmarSelecaoPecas(ConfirmarSelecaoPecasModel request)
        {
            foreach (var peca in request.Pecas)
            {
                // Criterio is the slot of the selection filter that matched the part. A
                // combination CaculaValoresTipoSelecao does not handle yields 0, and the part is
                // then inserted at its full public price.
                decimal pctPromocao = this.CaculaValoresTipoSelecao(request.TipoSelecaoParametros, peca.Criterio);
                // PrecoPromocao is the public price reduced by the percentage. With PctPromocao 20
                // and PrecoPublicoAtual 150 it is (1 - 0.20) * 150 = 120. QtdVendida always starts
                // at 0 here.
                var pecaPromocao = new PecPromocaoItemModel
                {
                    Empresa = peca.Empresa,
                    Revenda = peca.Revenda,
                    Promocao = peca.Promocao,
                    ItemEstoque = peca.ItemEstoque,
                    PctPromocao = pctPromocao,
                    PrecoPromocao = (1 - (pctPromocao / 100)) * peca.PrecoPublicoAtual,
                    QtdVendida = 0,
                    Usuario = request.Usuario,
                };

                // Going through IncluirItemPromocao means a part with no revenda row is skipped
                // without an error.
                this.IncluirItemPromocao(pecaPromocao);

                // Applies when the user chose not to keep buying the selected items and the item's
                // TipoBloqueio is currently 'N': it is switched to 'P'. Items with any other block
                // type, or with no revenda row (the ?. then yields null), are left alone. The
                // revenda row is read again here instead of being reused from the insert.
                if (request.ContinuarComprandoItens == 'N' && this.pecItemRevendaModulo.ObterItemRevenda(peca.Empresa, peca.Revenda, peca.ItemEstoque)?.TipoBloqueio == 'N')
                {
                    this.pecItemRevendaModulo.AtualizaTipoBloqueio(peca.Empresa, peca.ItemEstoque, "P");
                }
            }
        }

        /// <summary>
        /// Maps an item from another selection flow into a promotion item. It then inserts it when
        /// operacao is "I" or updates it through the recording path when operacao is "A". Any other
        /// operacao value leaves the database unchanged.
        /// </summary>
        public void FormataIncluiItemPromocao(SelPecaPaiInsereNaSelecaoModel dadosDoItem, int promocao, int usuario, string operacao)
        {
            // Empresa and Revenda come from the origin configuration, not from the item. The price
            // is ValorUnitario minus Desconto, so 200 with a Desconto of 30 gives 170. QtdVendida
            // takes the source quantity.
            var pecaParaPromocao = new PecPromocaoItemModel
            {
                Empresa = dadosDoItem.dadosOrigem.configuracaoOrigem.Empresa,
                Revenda = dadosDoItem.dadosOrigem.configuracaoOrigem.Revenda,
                Promocao = promocao,
                ItemEstoque = dadosDoItem.dadosDoItem.ItemEstoque,
                PrecoPromocao = (decimal)(dadosDoItem.dadosDoItem.ValorUnitario - dadosDoItem.dadosDoItem.Desconto),
                PctPromocao = (decimal)dadosDoItem.detalhesDesconto.descontoPercentual,
                QtdVendida = (decimal)dadosDoItem.dadosDoItem.Quantidade,
                Usuario = usuario
            };

            // String.Equals here is ordinal and case-sensitive, so only the exact upper-case codes
            // act.
            if ("I".Equals(operacao))
            {
                this.IncluirItemPromocao(pecaParaPromocao);
            }
            else if ("A".Equals(operacao))
            {
                this.AlterarItemPromocaoRequest(pecaParaPromocao);
            }
        }

        /// <summary>
        /// Picks the discount percentage for a selected part. TipoSelecao chooses which filter of
        /// the request is read, and criterio '1' to '4' chooses the slot within it. For example,
        /// TipoSelecao 1 with criterio '2' returns ExcessosEstoqueFiltro.Porcentagem2. A listed
        /// slot holding null makes .Value throw InvalidOperationException, and a null filter object
        /// throws NullReferenceException.
        /// </summary>
        public decimal CaculaValoresTipoSelecao(TipoSelecaoParametrosModel request, char criterio)
        {
            // The decimal default is 0, which is the result for any TipoSelecao or criterio not
            // handled below.
            decimal pctPromocao = default;

            if (request.TipoSelecao == 0)
            {
                switch (criterio)
                {
                    case '1':
                        pctPromocao = request.TempoPermanenciaFiltro.PctDesconto1.Value;
                        break;
                    case '2':
                        pctPromocao = request.TempoPermanenciaFiltro.PctDesconto2.Value;
                        break;
                    case '3':
                        pctPromocao = request.TempoPermanenciaFiltro.PctDesconto3.Value;
                        break;
                    case '4':
                        pctPromocao = request.TempoPermanenciaFiltro.PctDesconto4.Value;
                        break;
                }
            }

            // These blocks are separate ifs, but TipoSelecao holds a single value, so at most one
            // of them assigns.
            if (request.TipoSelecao == 1)
            {
                switch (criterio)
                {
                    case '1':
                        pctPromocao = request.ExcessosEstoqueFiltro.Porcentagem1.Value;
                        break;
                    case '2':
                        pctPromocao = request.ExcessosEstoqueFiltro.Porcentagem2.Value;
                        break;
                    case '3':
                        pctPromocao = request.ExcessosEstoqueFiltro.Porcentagem3.Value;
                        break;
                    case '4':
                        pctPromocao = request.ExcessosEstoqueFiltro.Porcentagem4.Value;
                        break;
                }
            }

            // For the ABC type, slots '1' to '4' map to PorcentagemA to PorcentagemD. PorcentagemN
            // is not read here.
            if (request.TipoSelecao == 2)
            {
                switch (criterio)
                {
                    case '1':
                        pctPromocao = request.ClassicacaoABCFiltro.PorcentagemA.Value;
                        break;
                    case '2':
                        pctPromocao = request.ClassicacaoABCFiltro.PorcentagemB.Value;
                        break;
                    case '3':
                        pctPromocao = request.ClassicacaoABCFiltro.PorcentagemC.Value;
                        break;
                    case '4':
                        pctPromocao = request.ClassicacaoABCFiltro.PorcentagemD.Value;
                        break;
                }
            }

            // The no-movement type has a single percentage, which is returned only for criterio
            // '1'.
            if (request.TipoSelecao == 3)
            {
                if (criterio == '1')
                {
                    pctPromocao = request.MovimentoSaidaFiltro.PorcentagemSaida.Value;
                }
            }

            // Demand slots '1' to '4' pair with PercDemanda1 to PercDemanda4.
            if (request.TipoSelecao == 4)
            {
                switch (criterio)
                {
                    case '1':
                        pctPromocao = request.PorDemandaFiltro.PercDemanda1.Value;
                        break;
                    case '2':
                        pctPromocao = request.PorDemandaFiltro.PercDemanda2.Value;
                        break;
                    case '3':
                        pctPromocao = request.PorDemandaFiltro.PercDemanda3.Value;
                        break;
                    case '4':
                        pctPromocao = request.PorDemandaFiltro.PercDemanda4.Value;
                        break;
                }
            }

            return pctPromocao;
        }

        /// <summary>
        /// Deletes by first reading the stored row. The history written by ExcluirItemPromocao
        /// therefore records the stored price, not values a caller might pass. A missing row raises
        /// BeltaroException instead of being ignored.
        /// </summary>
        public void PreparaExcluirItemPromocao(int empresa, int revenda, int promocao, int itemEstoque)
        {
            PecPromocaoItemModel peca = this.RetornaItemPromocao(empresa, revenda, promocao, itemEstoque);

            if (peca == null)
            {
                throw new BeltaroException("Peça não lançada para a Promoção informada.");
            }

            this.ExcluirItemPromocao(peca);
        }

        /// <summary>
        /// Updates only the percentage and the price, keyed by all four identifying columns.
        /// QtdVendida is untouched and no history or log is written. Callers that need those use
        /// AlterarItemPromocaoRequest. A key with no matching row updates zero rows.
        /// </summary>
        public void AlterarItemPromocao(PecPromocaoItemModel item)
        {
            string sql = @"UPDATE PEC_ITEM_PROMOCAO SET
                                        PCT_PROMOCAO = :PctPromocao,
                                        PRECO_PROMOCAO = :PrecoPromocao
                                        WHERE EMPRESA = :Empresa
                                        AND REVENDA = :Revenda
                                        AND PROMOCAO = :Promocao
                                        AND ITEM_ESTOQUE = :ItemEstoque";

            this.DbContext.Execute(sql, item);
        }

        /// <summary>
        /// Reads one item by its full key, and callers treat a null result as "no such item".
        /// Usuario is not selected, so it stays at its default in the returned model.
        /// </summary>
        public PecPromocaoItemModel RetornaItemPromocao(int empresa, int revenda, int promocao, int itemEstoque)
        {
            string sql = @" SELECT EMPRESA AS Empresa,
                                        REVENDA AS Revenda,
                                        PROMOCAO AS Promocao,
                                        ITEM_ESTOQUE AS ItemEstoque,
                                        PCT_PROMOCAO AS PctPromocao,
                                        PRECO_PROMOCAO AS PrecoPromocao
                                  FROM PEC_ITEM_PROMOCAO PIP
                                  WHERE EMPRESA = :empresa 
                                  AND REVENDA = :revenda 
                                  AND PROMOCAO = :promocao
                                  AND ITEM_ESTOQUE = :itemEstoque";

            return this.DbContext.Obter<PecPromocaoItemModel>(sql, new { empresa, revenda, promocao, itemEstoque });
        }

        /// <summary>
        /// Updates an item and records the change. The stored row is read first because it is the
        /// "before" value for the change log. Reading it after AlterarItemPromocao would log the
        /// new values on both sides.
        /// </summary>
        public void AlterarItemPromocaoRequest(PecPromocaoItemModel item)
        {
            PecPromocaoItemModel itemPromocaoOriginal = this.RetornaItemPromocao(item.Empresa, item.Revenda, item.Promocao, item.ItemEstoque);

            // Recovers the public price the promotion was based on. With PctPromocao 10 and
            // PrecoPromocao 90, pctDesconto is 0.10 and precoPublico is 90 / 0.90 = 100. A
            // PctPromocao of 100 makes the divisor zero, and decimal division then throws
            // DivideByZeroException.
            decimal pctDesconto = item.PctPromocao / 100;
            decimal precoPublico = item.PrecoPromocao / (1 - pctDesconto);

            // When the current public price from stock is positive, it replaces the recovered one.
            // A null result or a price of 0 keeps the value derived above.
            PrecoPecaModel precoPeca = new PecItemEstoqueModulo().ObterPrecos(item.Empresa, item.ItemEstoque, null);

            if (precoPeca != null && precoPeca.PrecoPublicoAtual > 0)
            {
                precoPublico = precoPeca.PrecoPublicoAtual;
            }

            // From here on, pctDesconto holds an amount rather than a rate. With rate 0.10 and
            // public price 120 it becomes 12, so PrecoAtual below is 120 - 12 = 108.
            pctDesconto = pctDesconto * precoPublico;

            this.AlterarItemPromocao(item);

            // Loaded only for the history cost: ValEstoque and QtdContabil of this row feed
            // CalculaPrecoCusto.
            PecItemRevendaModel itemRevenda = this.pecItemRevendaModulo.ObterItemRevenda(item.Empresa, item.Revenda, item.ItemEstoque);

            var pecItemPromocaoHistoricoModel = new PecItemPromocaoHistoricoModel
            {
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                Promocao = item.Promocao,
                ItemEstoque = item.ItemEstoque,
                DtaAlteracao = DateTime.Now,
                PrecoHistorico = item.PrecoPromocao,
                PrecoAtual = precoPublico - pctDesconto,
                PrecoCusto = this.pecItemPromocaoHistoricoModulo.CalculaPrecoCusto(itemRevenda.ValEstoque, itemRevenda.QtdContabil),
                NomeUsuario = GerUsuario.BuscaNome(item.Usuario),
                TipoHistorico = 'A',
            };

            this.pecItemPromocaoHistoricoModulo.AtualizaHistorico(pecItemPromocaoHistoricoModel);

            // Asks PecItemEstoqueModulo to refresh the item's e-commerce data once the new price
            // is stored. In this class, only this update path calls it.
            this.pecItemEstoqueModulo.AtualizaECommerceData(item.Empresa, item.ItemEstoque);
            // The log gets the stored row as the old value and the request as the new value.
            this.funcoesGerais.GravaLogAlteracao(item.Empresa, item.Revenda, "A", "PEC_ITEM_PROMOCAO", $"{item.Empresa}-{item.Revenda}-{item.Promocao}-{item.ItemEstoque}", itemPromocaoOriginal, item);
        }

        /// <summary>
        /// Deletes one item by its full key and then writes a history row with TipoHistorico 'E'.
        /// That row holds the deleted price as both the historic and the current price. The change
        /// log entry is written last.
        /// </summary>
        public void ExcluirItemPromocao(PecPromocaoItemModel item)
        {
            string sql = @"DELETE FROM PEC_ITEM_PROMOCAO 
                                        WHERE EMPRESA = :Empresa
                                        AND REVENDA = :Revenda
                                        AND PROMOCAO = :Promocao
                                        AND ITEM_ESTOQUE = :ItemEstoque";

            // The delete runs first, so an exception here leaves no history row or log entry.
            this.DbContext.Execute(sql, item);

            // The revenda row is read only to compute the cost for the history row.
            PecItemRevendaModel itemRevenda = this.pecItemRevendaModulo.ObterItemRevenda(item.Empresa, item.Revenda, item.ItemEstoque);

            var pecItemPromocaoHistoricoModel = new PecItemPromocaoHistoricoModel
            {
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                Promocao = item.Promocao,
                ItemEstoque = item.ItemEstoque,
                DtaAlteracao = DateTime.Now,
                PrecoHistorico = item.PrecoPromocao,
                PrecoAtual = item.PrecoPromocao,
                PrecoCusto = this.pecItemPromocaoHistoricoModulo.CalculaPrecoCusto(itemRevenda.ValEstoque, itemRevenda.QtdContabil),
                NomeUsuario = GerUsuario.BuscaNome(item.Usuario),
                TipoHistorico = 'E',
            };

            this.pecItemPromocaoHistoricoModulo.AtualizaHistorico(pecItemPromocaoHistoricoModel);

            this.funcoesGerais.GravaLogAlteracao(item.Empresa, item.Revenda, "E", "PEC_ITEM_PROMOCAO", $"{item.Empresa}-{item.Revenda}-{item.Promocao}-{item.ItemEstoque}", item, item);
        }

        /// <summary>
        /// Reprices every item of a promotion. BasePrecoPromocao picks each item's starting price:
        /// 0 current promotional price, 1 precoCustoReposicao with optional IPI, 2 average entry
        /// value, 3 CusUltCompra, 4 CusUltCompra plus IPI, 5 lote-econômico price plus IPI. The
        /// adjustment is applied to that base, and the result is stored with its percentage
        /// relative to the public price. History is written before each update, and no change log
        /// entry is made.
        /// </summary>
        public void AlterarPreco(PecPromocaoAlteraPrecoRequest request)
        {
            // The revenda's marca and the IPI parameter decide, for bases 1 and 5, whether the
            // cost comes from PrecoAlternativo or CustoReposicao.
            string marca = new GerRevendaModulo(request.Empresa, request.Revenda).Marca;
            string descontoIpi = this.gmcParametroPrecoModulo.ObterParametroDescontaIpi(request.Empresa, request.Revenda);
            // Turns the adjustment into a negative fraction: PctAjuste 10 becomes -0.1, reducing
            // every base below by 10%. A negative PctAjuste therefore raises the price instead.
            double pctAjuste = (double)(request.PctAjuste / 100) * -1;

            // An adjustment within ±0.0001 of zero is rejected, except for base 5. That base's
            // lote discount changes the price even with no adjustment.
            if (pctAjuste > -0.0001 && pctAjuste < 0.0001 && request.BasePrecoPromocao != 5)
            {
                throw new BeltaroException("Nenuhma Promoção foi encontrada com os dados informados");
            }

            // Only items already in the promotion are repriced. The inner join in
            // ListarItensPromocao leaves out items without a stock row.
            IList<PecPromocaoItemReturnModel> itensPromocao = this.ListarItensPromocao(request.Empresa, request.Revenda, request.Promocao);

            if (itensPromocao != null)
            {
                foreach (var peca in itensPromocao)
                {
                    // Fetches current stock data for the item: public price, IPI rate and
                    // alternative price. A null result skips the item and leaves its stored values
                    // unchanged.
                    PecPromocaoItemReturnModel pacaOriginal = this.pecItemEstoqueModulo.ObterDadosItemPromocao(request.Empresa, peca.ItemEstoque, request.CodigoTributacaoS);

                    if (pacaOriginal != null)
                    {
                        decimal precoOriginal = pacaOriginal.PrecoPublicoAtual;
                        decimal novoValorAliquotaIpi = pacaOriginal.AliquotaIPI;

                        decimal precoAlternativo = pacaOriginal.PrecoAlternativo;

                        PecItemRevendaModel itemRevenda = this.pecItemRevendaModulo.ObterItemRevenda(request.Empresa, request.Revenda, peca.ItemEstoque);
                        // Bases 2 to 5 need the revenda row for their costs, so for those bases an
                        // item without one is skipped.
                        if (request.BasePrecoPromocao > 1 && itemRevenda == null)
                        {
                            continue;
                        }

                        decimal custoUltimaCompra = itemRevenda.CusUltCompra;

                        decimal precoMedioEntrada = 0;
                        // Base 2 divides stock value by accounting quantity, for example 1000 / 20
                        // = 50. A quantity of 0 or less skips the item, which also avoids a
                        // division by zero.
                        if (request.BasePrecoPromocao == 2)
                        {
                            if (itemRevenda.QtdContabil <= 0)
                            {
                                continue;
                            }

                            precoMedioEntrada = itemRevenda.ValEstoque / (decimal)itemRevenda.QtdContabil;
                        }

                        decimal precoCustoReposicao = 0;
                        decimal precoGerado = 0;
                        // Base 0 applies the adjustment to the current promotional price: 80 with
                        // -0.1 gives 80 + (-8) = 72.
                        if (request.BasePrecoPromocao == 0)
                        {
                            precoGerado = peca.PrecoPromocao;
                            precoGerado = precoGerado * (decimal)pctAjuste;
                            precoGerado = peca.PrecoPromocao + precoGerado;
                        }

                        // Base 1 starts from PrecoAlternativo when the marca matches the fixed
                        // brand code checked by CNPMarcas.VerificaMarca, or when the IPI parameter
                        // is null or "N". Otherwise it starts from CustoReposicao. A cost of 50
                        // with -0.1 becomes 45.
                        if (request.BasePrecoPromocao == 1)
                        {
                            if (CNPMarcas.VerificaMarca(marca, "GM") || descontoIpi == null || descontoIpi == "N")
                            {
                                precoCustoReposicao = precoAlternativo;
                            }
                            else
                            {
                                precoCustoReposicao = (decimal)PecItemRevendaModulo.CustoReposicao(request.Empresa, request.Revenda, peca.ItemEstoque).Value;
                            }

                            precoGerado = precoCustoReposicao;
                            precoGerado = precoGerado * (decimal)pctAjuste;
                            precoGerado = precoCustoReposicao + precoGerado;
                            if (request.AdicionarIPI == 'S')
                            {
                                // AdicionarIPI 'S' applies the item's IPI rate after the
                                // adjustment: 45 at 10% becomes 49.5.
                                precoGerado = precoGerado * (1 + (novoValorAliquotaIpi / 100));
                            }
                        }

                        if (request.BasePrecoPromocao == 2)
                        {
                            precoGerado = precoMedioEntrada;
                            precoGerado = precoGerado * (decimal)pctAjuste;
                            precoGerado = precoMedioEntrada + precoGerado;
                        }

                        // Base 3 adjusts CusUltCompra as it is.
                        if (request.BasePrecoPromocao == 3)
                        {
                            precoGerado = custoUltimaCompra;
                            precoGerado = precoGerado * (decimal)pctAjuste;
                            precoGerado = custoUltimaCompra + precoGerado;
                        }

                        if (request.BasePrecoPromocao == 4)
                        {
                            // Base 4 adds IPI before adjusting: 40 at 5% becomes 42, then 37.8
                            // after -0.1.
                            custoUltimaCompra = custoUltimaCompra * (1 + (novoValorAliquotaIpi / 100));
                            precoGerado = custoUltimaCompra;
                            precoGerado = precoGerado * (decimal)pctAjuste;
                            precoGerado = custoUltimaCompra + precoGerado;
                        }

                        // Base 5 requires a LoteEconomico. It chooses the cost the same way base 1
                        // does. It then multiplies the base by the lote discount percentage from
                        // PecLoteEconomicoModulo divided by 100, subtracts the base, adds IPI and
                        // applies the adjustment.
                        if (request.BasePrecoPromocao == 5)
                        {
                            if (!request.LoteEconomico.HasValue)
                            {
                                throw new BeltaroException(@"Quando Base para o Percentual for igual a Lote Econômico + IPI,
                                                      é obrigatório selecionar um Lote Econômico");
                            }

                            if (CNPMarcas.VerificaMarca(marca, "GM") || descontoIpi == null || descontoIpi == "N")
                            {
                                precoCustoReposicao = precoAlternativo;
                            }
                            else
                            {
                                precoCustoReposicao = (decimal)PecItemRevendaModulo.CustoReposicao(request.Empresa, request.Revenda, peca.ItemEstoque).Value;
                            }

                            // Costs of 0.009 or less count as missing, and base 5 then starts from
                            // the public price instead.
                            if ((double)precoCustoReposicao > 0.009)
                            {
                                precoGerado = precoCustoReposicao * (this.pecLoteEconomicoModulo.DescontoLoteEconomico(request.Empresa, peca.ItemEstoque, request.LoteEconomico.Value) / 100);
                                precoGerado = precoGerado - precoCustoReposicao;
                            }
                            else
                            {
                                precoGerado = precoOriginal * (this.pecLoteEconomicoModulo.DescontoLoteEconomico(request.Empresa, peca.ItemEstoque, request.LoteEconomico.Value) / 100);
                                precoGerado = precoGerado - precoOriginal;
                            }

                            // IPI is added before the adjustment, so the adjustment also scales
                            // the IPI portion.
                            precoGerado = precoGerado * (1 + (novoValorAliquotaIpi / 100));
                            decimal precoBaseLote = precoGerado;
                            precoGerado = precoGerado * (decimal)pctAjuste;
                            precoGerado = precoBaseLote + precoGerado;
                        }

                        // Calculo de percentual = Porcentual de promoção = (1 - (preco promocao / preco praticado)) * 100
                        if (precoOriginal > 0)
                        {
                            // Here precoOriginal stops being a price and becomes the percentage:
                            // 72 against a public price of 100 gives (1 - 0.72) * 100 = 28. When
                            // the public price is 0 or less no division is done, and that value
                            // itself, rounded, is stored as the percentage.
                            precoOriginal = (1 - (precoGerado / precoOriginal)) * 100;
                        }

                        // Rounded to two decimals before it is stored as PctPromocao. precoGerado
                        // itself is not rounded.
                        precoOriginal = Math.Round(precoOriginal, 2);

                        // History is written before the update. It holds the previous promotional
                        // price as PrecoHistorico and the new one as PrecoAtual.
                        var pecItemPromocaoHistoricoModel = new PecItemPromocaoHistoricoModel
                        {
                            Empresa = peca.Empresa,
                            Revenda = peca.Revenda,
                            Promocao = peca.Promocao,
                            ItemEstoque = peca.ItemEstoque,
                            DtaAlteracao = DateTime.Now,
                            PrecoHistorico = peca.PrecoPromocao,
                            PrecoAtual = precoGerado,
                            PrecoCusto = this.pecItemPromocaoHistoricoModulo.CalculaPrecoCusto(itemRevenda.ValEstoque, itemRevenda.QtdContabil),
                            NomeUsuario = GerUsuario.BuscaNome(request.usuario),
                            TipoHistorico = 'A',
                        };

                        this.pecItemPromocaoHistoricoModulo.AtualizaHistorico(pecItemPromocaoHistoricoModel);

                        // Only key, percentage and price are set. AlterarItemPromocao updates just
                        // those two columns, so QtdVendida keeps its stored value.
                        var pecPromocaoItemModel = new PecPromocaoItemModel
                        {
                            Revenda = peca.Revenda,
                            Empresa = peca.Empresa,
                            Promocao = peca.Promocao,
                            ItemEstoque = peca.ItemEstoque,
                            PctPromocao = precoOriginal,
                            PrecoPromocao = precoGerado
                        };

                        this.AlterarItemPromocao(pecPromocaoItemModel);
                    }
                }
            }
        }

        /// <summary>
        /// Builds and runs the candidate query for a promotion. First a common filter fragment is
        /// built from the screen options. Then one SELECT per filled slot of the chosen TipoSelecao
        /// is produced, each followed by that same fragment, and the SELECTs are joined with UNION.
        /// Each row carries its slot in the Criterio column. A result with no rows raises
        /// BeltaroException instead of returning an empty list.
        /// </summary>
        public List<PecPromocaoItemReturnModel> ListarItensParaSelecao(PecPromocaoItemFiltroModel item)
        {
            // At least one selection-type filter object must be present, whichever TipoSelecao is
            // chosen.
            if (!this.ValidaTipoSelecao(item))
            {
                throw new BeltaroException("Ao menos um 'Tipo de Seleção' deve ser selecionado.");
            }

            var sql = string.Empty;
            string marca = new GerRevendaModulo(item.Empresa, item.Revenda).Marca;

            // The trailing % turns the code into a prefix match, so "AB12" becomes "AB12%". The
            // change is made on the caller's object, which keeps the % afterwards. :ItemEstoquePub
            // appears in the SQL only in this case.
            if (!string.IsNullOrEmpty(item.ItemEstoquePub))
            {
                item.ItemEstoquePub += "%";
                sql = " AND PIE.ITEM_ESTOQUE_PUB LIKE :ItemEstoquePub ";
            }

            // The same Grupos text feeds both the GRUPO list and the MARCA list, split by
            // FuncoesGerais.SeparaCodigos under different keys.
            if (!string.IsNullOrWhiteSpace(item.Grupos))
            {
                sql += " AND PIE.GRUPO IN (" + this.funcoesGerais.SeparaCodigos("GRUPOS", item.Grupos) + ")";
                sql += " AND PIE.MARCA IN (" + this.funcoesGerais.SeparaCodigos("MARCAS", item.Grupos) + ")";
            }

            if (!string.IsNullOrEmpty(item.Categorias))
            {
                // Categories, fornecedores and tax codes pass through
                // CNPUtils.SQLHigenizaInParametroInt before being placed inside IN (...).
                // Grupo-desconto and lote lists are built by CNPUtils.AjustaInSelect instead.
                sql += " AND PIE.CATEGORIA IN (" + CNPUtils.SQLHigenizaInParametroInt(item.Categorias, "Categorias", ",") + ")";
            }

            if (!string.IsNullOrEmpty(item.GrupoDescontos))
            {
                sql += " AND " + CNPUtils.AjustaInSelect("PIE.GRUPO_DESCONTO", item.GrupoDescontos, "IN");
            }

            // The fornecedor filter applies only when the revenda's marca equals one specific
            // value. For any other marca, Fornecedores is ignored.
            if (marca == "FORD")
            {
                if (!string.IsNullOrEmpty(item.Fornecedores))
                {
                    sql += " AND PIE.FORNECEDOR IN (" + CNPUtils.SQLHigenizaInParametroInt(item.Fornecedores, "Fornecedores", ",") + ")";
                }
            }

            if (!string.IsNullOrEmpty(item.LotesEconomicos))
            {
                sql += " AND " + CNPUtils.AjustaInSelect("PIE.LOTE_ECONOMICO", item.LotesEconomicos, "IN");
            }

            if (!string.IsNullOrEmpty(item.CodigoTributacaoS))
            {
                sql += " AND PIE.CODIGO_TRIBUTACAO_S IN (" + CNPUtils.SQLHigenizaInParametroInt(item.CodigoTributacaoS, "CodigoTributacaoS", ",") + ")";
            }

            // Each ABC flag other than 'S' excludes that class. Once any such exclusion is
            // present, rows with a NULL CLASS_ABC are dropped too, because a comparison with NULL
            // is not true in SQL.
            if (item.ClassificacaoABCA != 'S')
            {
                sql += " AND PIR.CLASS_ABC <> 'A'";
            }

            if (item.ClassificacaoABCB != 'S')
            {
                sql += " AND PIR.CLASS_ABC <> 'B'";
            }

            if (item.ClassificacaoABCC != 'S')
            {
                sql += " AND PIR.CLASS_ABC <> 'C'";
            }

            if (item.ClassificacaoABCD != 'S')
            {
                sql += " AND PIR.CLASS_ABC <> 'D'";
            }

            if (item.ClassificacaoABCN != 'S')
            {
                sql += " AND PIR.CLASS_ABC <> 'N'";
            }

            // SomenteAtivos 'S' keeps only rows where PIE.SITUACAO is 'A'. Any other value leaves
            // the situation unfiltered.
            if (item.SomenteAtivos == 'S')
            {
                sql += " AND PIE.SITUACAO = 'A'";
            }

            // The fragment is empty only when no list filter is set, all five ABC flags are 'S'
            // and SomenteAtivos is not 'S'. A query with no restriction is refused.
            if (string.IsNullOrEmpty(sql))
            {
                throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            }

            var sqlTemp = string.Empty;

            // Builds the first SELECT, for slot 1 (slot "41" for demand). For types 0 to 4 the
            // builders throw when that slot has no values, so every accepted query has this first
            // branch.
            switch (item.TipoSelecao)
            {
                case 0:
                    sqlTemp = this.ValoresPermanencia("1", item.EstoqueZero, item.TempoPermanenciaFiltro);
                    break;
                case 1:
                    sqlTemp = this.ExcessosEstoque("1", item.ExcessosEstoqueFiltro);
                    break;
                case 2:
                    sqlTemp = this.ClassificacaoABC("1", item.EstoqueZero, item.ClassicacaoABCFiltro);
                    break;
                case 3:
                    sqlTemp = this.MovimentoSaida("1", item.EstoqueZero, item.TempoPermanenciaFiltro?.Mes1A, item.MovimentoSaidaFiltro, item.PorDemandaFiltro);
                    break;
                case 4:
                    sqlTemp = this.PorDemanda("41", item.EstoqueZero, item.TempoPermanenciaFiltro?.Mes1A, item.MovimentoSaidaFiltro, item.PorDemandaFiltro);
                    break;
            }

            // The filter fragment starts with AND, so appending it extends the WHERE clause of the
            // SELECT it follows.
            var sqlTotal = sqlTemp + sql;

            // Later slots are added only when their builder returns text; for an unfilled later
            // slot the builders return an empty string instead of throwing. The ABC and
            // no-movement types have a single branch. The fragment is repeated after each branch
            // because every SELECT of a UNION needs its own WHERE conditions.
            switch (item.TipoSelecao)
            {
                case 0:
                    sqlTemp = this.ValoresPermanencia("2", item.EstoqueZero, item.TempoPermanenciaFiltro);
                    if (!string.IsNullOrEmpty(sqlTemp))
                    {
                        sqlTotal = sqlTotal + " UNION " + sqlTemp + " " + sql;
                    }

                    sqlTemp = this.ValoresPermanencia("3", item.EstoqueZero, item.TempoPermanenciaFiltro);
                    if (!string.IsNullOrEmpty(sqlTemp))
                    {
                        sqlTotal = sqlTotal + " UNION " + sqlTemp + " " + sql;
                    }

                    sqlTemp = this.ValoresPermanencia("4", item.EstoqueZero, item.TempoPermanenciaFiltro);
                    if (!string.IsNullOrEmpty(sqlTemp))
                    {
                        sqlTotal = sqlTotal + " UNION " + sqlTemp + " " + sql;
                    }

                    break;
                case 1:
                    sqlTemp = this.ExcessosEstoque("2", item.ExcessosEstoqueFiltro);
                    if (!string.IsNullOrEmpty(sqlTemp))
                    {
                        sqlTotal = sqlTotal + " UNION " + sqlTemp + " " + sql;
                    }

                    sqlTemp = this.ExcessosEstoque("3", item.ExcessosEstoqueFiltro);
                    if (!string.IsNullOrEmpty(sqlTemp))
                    {
                        sqlTotal = sqlTotal + " UNION " + sqlTemp + " " + sql;
                    }

                    sqlTemp = this.ExcessosEstoque("4", item.ExcessosEstoqueFiltro);
                    if (!string.IsNullOrEmpty(sqlTemp))
                    {
                        sqlTotal = sqlTotal + " UNION " + sqlTemp + " " + sql;
                    }

                    break;
                case 4:
                    // Demand slots 2 to 4 call MovimentoSaida directly with semResultado true, so
                    // an unfilled slot comes back as an empty string. The demand filter was
                    // already validated by PorDemanda for slot "41".
                    sqlTemp = this.MovimentoSaida("42", item.EstoqueZero, item.TempoPermanenciaFiltro?.Mes1A, item.MovimentoSaidaFiltro, item.PorDemandaFiltro, true, true);
                    if (!string.IsNullOrEmpty(sqlTemp))
                    {
                        sqlTotal = sqlTotal + " UNION " + sqlTemp + " " + sql;
                    }

                    sqlTemp = this.MovimentoSaida("43", item.EstoqueZero, item.TempoPermanenciaFiltro?.Mes1A, item.MovimentoSaidaFiltro, item.PorDemandaFiltro, true, true);
                    if (!string.IsNullOrEmpty(sqlTemp))
                    {
                        sqlTotal = sqlTotal + " UNION " + sqlTemp + " " + sql;
                    }

                    sqlTemp = this.MovimentoSaida("44", item.EstoqueZero, item.TempoPermanenciaFiltro?.Mes1A, item.MovimentoSaidaFiltro, item.PorDemandaFiltro, true, true);
                    if (!string.IsNullOrEmpty(sqlTemp))
                    {
                        sqlTotal = sqlTotal + " UNION " + sqlTemp + " " + sql;
                    }

                    break;
            }

            // ORDER BY 3 sorts the whole UNION by its third column, ItemEstoquePub. UNION drops
            // only fully identical rows; rows from different slots differ in Criterio, so both are
            // kept.
            sqlTotal += " ORDER BY 3";

            // Only Empresa, Revenda and ItemEstoquePub are bound as parameters; every other value
            // was written into the SQL text.
            var registros = this.DbContext.ObterLista<PecPromocaoItemReturnModel>(sqlTotal, new { item.Empresa, item.Revenda, item.ItemEstoquePub });

            if (!registros.Any())
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.");
            }

            return registros;
        }

        /// <summary>
        /// Returns true when any selection-type filter object is present. It does not check that
        /// the present one matches TipoSelecao.
        /// </summary>
        public bool ValidaTipoSelecao(PecPromocaoItemFiltroModel item)
        {
            return item.TempoPermanenciaFiltro != null || item.ExcessosEstoqueFiltro != null || item.ExcessosEstoqueFiltro != null || item.ClassicacaoABCFiltro != null || item.MovimentoSaidaFiltro != null || item.PorDemandaFiltro != null;
        }

        /// <summary>
        /// Builds the SELECT for one time-in-stock slot. It picks items whose months since last
        /// purchase, the day difference from today to dta_ult_compra divided by 30, lie between
        /// MesNA and MesNB inclusive. Items with available quantity 0 or less are left out unless
        /// estoqueZero is 'S'. Slot 1 with no values throws; slots 2 to 4 then return an empty
        /// string.
        /// </summary>
        public string ValoresPermanencia(string criterio, char estoqueZero, TempoPermanenciaFiltroModel permanenciaFiltro)
        {
            // Only slot 1 is validated here: if either of its month bounds is set, its percentage
            // must be set too.
            if (!this.VerificaPermanenciaPeenchidoCorreto(permanenciaFiltro))
            {
                throw new BeltaroException("[Erro 2056] Intervalo inicial/final e/ou percentual incorretos.");
            }

            var sqlSelect = string.Empty;
            // The initial text is the Oracle form, which subtracts dates directly. The switch
            // below rebuilds it for each engine.
            var sqlMeses = " and ("
                + CNPUtils.DataPSql(DateTime.Now, this.bancoDeDados)
                + " - dta_ult_compra)/30 >= ";
            var sqlMeses2 = " and ("
                + CNPUtils.DataPSql(DateTime.Now, this.bancoDeDados)
                + " - dta_ult_compra)/30 <= ";

            switch (this.bancoDeDados)
            {
                case "ORACLE":
                    sqlMeses = " and ("
                        + CNPUtils.DataPSql(DateTime.Now, this.bancoDeDados)
                        + " - dta_ult_compra)/30 >= ";
                        sqlMeses2 = " and ("
                        + CNPUtils.DataPSql(DateTime.Now, this.bancoDeDados)
                        + " - dta_ult_compra)/30 <= ";
                    break;
                case "SQLSERVER":
                    // SQL Server computes whole days with datediff and divides that integer by 30,
                    // which truncates: 95 days counts as 3 months.
                    sqlMeses = " and datediff(day,dta_ult_compra,"
                        + CNPUtils.DataPSql(DateTime.Now, this.bancoDeDados)
                        + ")/30 >= ";
                        sqlMeses2 = " and datediff(day,dta_ult_compra,"
                        + CNPUtils.DataPSql(DateTime.Now, this.bancoDeDados)
                        + ")/30 <= ";
                    break;
            }

            // Joins the stock and revenda rows of the same item. :Empresa and :Revenda are bound
            // once by the caller and reused in the subquery below.
            var sqlWhere = " FROM PEC_ITEM_ESTOQUE PIE,\n                                           PEC_ITEM_REVENDA PIR "
                                         + " WHERE PIE.EMPRESA =  :Empresa  "
                                         + " AND PIR.EMPRESA = PIE.EMPRESA\n                                       AND PIR.REVENDA =  :Revenda"
                                         + " AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE ";

            // With estoqueZero 'S', items with no available quantity stay in the selection.
            if (estoqueZero != 'S')
            {
                sqlWhere += $" AND {FormulasGerais.FormulaDisponivelBalcao} > 0 ";
            }

            // Excludes items already in a promotion of this empresa and revenda whose DTA_FIM is
            // today or later, so the candidate list does not offer them again.
            sqlWhere += $" AND (PIR.ITEM_ESTOQUE NOT IN " +
                $"                                    (select ITEM_ESTOQUE from PEC_ITEM_PROMOCAO " +
                $"                                        where PROMOCAO IN " +
                $"                                            (select PROMOCAO from PEC_PROMOCAO " +
                $"                                            where DTA_FIM >= {CNPUtils.DataPSql(DateTime.Now, this.bancoDeDados)} " +
                $"                                            AND EMPRESA = :Empresa " +
                $"                                            AND REVENDA = :Revenda) " +
                $"                                        AND EMPRESA = :Empresa " +
                $"                                        AND REVENDA = :Revenda))";

            switch (criterio)
            {
                case "1":
                    {
                        if (!this.VerificaPermanenciaVazio(permanenciaFiltro.Mes1A, permanenciaFiltro.Mes1B, permanenciaFiltro.PctDesconto1))
                        {
                            // Both bounds are inclusive: Mes1A 3 and Mes1B 6 select items whose
                            // last purchase is 3 to 6 months old. A slot is used only when its two
                            // bounds and its percentage are all set.
                            sqlSelect = this.sqlSelectPecPromo + " '1' Criterio " + sqlWhere;
                            sqlSelect = sqlSelect
                                + sqlMeses + permanenciaFiltro.Mes1A.ToString();
                            sqlSelect = sqlSelect
                                + sqlMeses2 + permanenciaFiltro.Mes1B.ToString();
                        }

                        break;
                    }

                case "2":
                    {
                        if (!this.VerificaPermanenciaVazio(permanenciaFiltro.Mes2A, permanenciaFiltro.Mes2B, permanenciaFiltro.PctDesconto2))
                        {
                            // Because both ends are inclusive, a slot starting where the previous
                            // one ends would match items of that boundary month in both. Those
                            // items would then appear twice in the UNION with different Criterio
                            // values.
                            if (permanenciaFiltro.Mes1B == permanenciaFiltro.Mes2A)
                            {
                                throw new BeltaroException("[Erro 2055] Intervalo final de um periodo não pode ser igual ao início de outro pois haverá seleção de itens em ambos periodos.");
                            }

                            sqlSelect = this.sqlSelectPecPromo + " '2' Criterio " + sqlWhere;
                            sqlSelect = sqlSelect
                                + sqlMeses + permanenciaFiltro.Mes2A.ToString();
                            sqlSelect = sqlSelect
                                + sqlMeses2 + permanenciaFiltro.Mes2B.ToString();
                        }

                        break;
                    }

                case "3":
                    {
                        if (!this.VerificaPermanenciaVazio(permanenciaFiltro.Mes3A, permanenciaFiltro.Mes3B, permanenciaFiltro.PctDesconto3))
                        {
                            if (permanenciaFiltro.Mes2B == permanenciaFiltro.Mes3A)
                            {
                                throw new BeltaroException("[Erro 2055] Intervalo final de um periodo não pode ser igual ao início de outro pois haverá seleção de itens em ambos periodos.");
                            }

                            sqlSelect = this.sqlSelectPecPromo + " '3' Criterio " + sqlWhere;
                            sqlSelect = sqlSelect
                                + sqlMeses + permanenciaFiltro.Mes3A.ToString();
                            sqlSelect = sqlSelect
                                + sqlMeses2 + permanenciaFiltro.Mes3B.ToString();
                        }

                        break;
                    }

                case "4":
                    {
                        if (!this.VerificaPermanenciaVazio(permanenciaFiltro.Mes4A, permanenciaFiltro.Mes4B, permanenciaFiltro.PctDesconto4))
                        {
                            if (permanenciaFiltro.Mes3B == permanenciaFiltro.Mes4A)
                            {
                                throw new BeltaroException("[Erro 2055] Intervalo final de um periodo não pode ser igual ao início de outro pois haverá seleção de itens em ambos periodos.");
                            }

                            sqlSelect = this.sqlSelectPecPromo + " '4' Criterio " + sqlWhere;
                            sqlSelect = sqlSelect
                                + sqlMeses + permanenciaFiltro.Mes4A.ToString();
                            sqlSelect = sqlSelect
                                + sqlMeses2 + permanenciaFiltro.Mes4B.ToString();
                        }

                        break;
                    }
            }

            // Only slot 1 is mandatory; the caller skips empty later slots.
            if (string.IsNullOrEmpty(sqlSelect) && criterio == "1")
            {
                throw new BeltaroException("Selecionado Tipo de Promoção por tempo de permanênica, mas não existem valores para os parâmetros de permanência.");
            }

            return sqlSelect;
        }

        /// <summary>
        /// Returns true when any of the three values is missing, so a slot counts as filled only
        /// with start, end and percentage.
        /// </summary>
        public bool VerificaPermanenciaVazio(int? mesA, int? mesB, decimal? pctDesconto)
        {
            return !mesA.HasValue || !mesB.HasValue || !pctDesconto.HasValue;
        }

        /// <summary>
        /// Checks slot 1 only. Incomplete slots 2 to 4 are not reported and are simply dropped by
        /// VerificaPermanenciaVazio.
        /// </summary>
        public bool VerificaPermanenciaPeenchidoCorreto(TempoPermanenciaFiltroModel permanenciaFiltro)
        {
            if (permanenciaFiltro.Mes1A.HasValue || permanenciaFiltro.Mes1B.HasValue)
            {
                return permanenciaFiltro.PctDesconto1.HasValue;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Builds the SELECT for one stock-excess slot, where excess is available quantity minus
        /// PIR.ESTOQUE_MAXIMO. Each slot takes items above its own value, up to the next filled
        /// value. For example, with Valor1 10 and Valor2 50, slot 1 covers excesses above 10 up to
        /// 50. Unlike the other builders, this one has no estoqueZero option.
        /// </summary>
        public string ExcessosEstoque(string criterio, ExcessosEstoqueFiltroModel excessosEstoqueFiltro)
        {
            // Each value that is set must have its percentage. A slot with a percentage but no
            // value passes.
            if (!this.VerificaExcessoEstoquePreenchioCorreto(excessosEstoqueFiltro))
            {
                throw new BeltaroException("[Erro 2057] Valor do excesso e/ou percentual incorretos.");
            }

            var sqlSelect = string.Empty;
            var sqlWhere = @" FROM PEC_ITEM_ESTOQUE PIE,
                                           PEC_ITEM_REVENDA PIR 
                                     WHERE PIE.EMPRESA = :Empresa  
                                       AND PIR.EMPRESA = PIE.EMPRESA
                                       AND PIR.REVENDA = :Revenda
                                       AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE 
                                       AND (PIR.ITEM_ESTOQUE NOT IN  
                                               (SELECT ITEM_ESTOQUE FROM PEC_ITEM_PROMOCAO 
                                                WHERE PROMOCAO IN 
                                                    (SELECT PROMOCAO FROM PEC_PROMOCAO 
                                                    WHERE DTA_FIM >= "

                                                    + CNPUtils.DataPSql(DateTime.Now, this.bancoDeDados)
                                                    + @" AND EMPRESA = :Empresa 
                                                    AND REVENDA = :Revenda)
                                                AND EMPRESA = :Empresa 
                                                AND REVENDA = :Revenda)) ";

            if (criterio == "1" && excessosEstoqueFiltro.Valor1.HasValue)
            {
                sqlSelect = this.sqlSelectPecPromo + " '1' Criterio " + sqlWhere + " ";
                sqlSelect += $" AND ({FormulasGerais.FormulaDisponivelBalcao} - PIR.ESTOQUE_MAXIMO) > {excessosEstoqueFiltro.Valor1} ";

                // The upper bound is the next value that is set, skipping gaps: with Valor2 empty
                // and Valor3 30, slot 1 ends at 30.
                if (excessosEstoqueFiltro.Valor2.HasValue)
                {
                    sqlSelect += $" AND ({FormulasGerais.FormulaDisponivelBalcao} - PIR.ESTOQUE_MAXIMO) <= {excessosEstoqueFiltro.Valor2} ";
                }
                else if (excessosEstoqueFiltro.Valor3.HasValue)
                {
                    sqlSelect += $" AND ({FormulasGerais.FormulaDisponivelBalcao} - PIR.ESTOQUE_MAXIMO) <= {excessosEstoqueFiltro.Valor3} ";
                }
                else if (excessosEstoqueFiltro.Valor4.HasValue)
                {
                    sqlSelect += $" AND ({FormulasGerais.FormulaDisponivelBalcao} - PIR.ESTOQUE_MAXIMO) <= {excessosEstoqueFiltro.Valor4} ";
                }
            }

            if (criterio == "2" && excessosEstoqueFiltro.Valor2.HasValue)
            {
                sqlSelect = this.sqlSelectPecPromo + " '2' Criterio " + sqlWhere + " ";
                sqlSelect += $" AND ({FormulasGerais.FormulaDisponivelBalcao} - PIR.ESTOQUE_MAXIMO) > {excessosEstoqueFiltro.Valor2} ";

                if (excessosEstoqueFiltro.Valor3.HasValue)
                {
                    sqlSelect += $" AND ({FormulasGerais.FormulaDisponivelBalcao} - PIR.ESTOQUE_MAXIMO) <= {excessosEstoqueFiltro.Valor3} ";
                }
                else if (excessosEstoqueFiltro.Valor4.HasValue)
                {
                    sqlSelect += $" AND ({FormulasGerais.FormulaDisponivelBalcao} - PIR.ESTOQUE_MAXIMO) <= {excessosEstoqueFiltro.Valor4} ";
                }
            }

            if (criterio == "3" && excessosEstoqueFiltro.Valor3.HasValue)
            {
                sqlSelect = this.sqlSelectPecPromo + " '3' Criterio " + sqlWhere + " ";

                sqlSelect += $" AND ({FormulasGerais.FormulaDisponivelBalcao} - PIR.ESTOQUE_MAXIMO) > {excessosEstoqueFiltro.Valor3} ";

                if (excessosEstoqueFiltro.Valor4.HasValue)
                {
                    sqlSelect += $" AND ({FormulasGerais.FormulaDisponivelBalcao} - PIR.ESTOQUE_MAXIMO) <= {excessosEstoqueFiltro.Valor4} ";
                }
            }

            // The last slot has no upper bound.
            if (criterio == "4" && excessosEstoqueFiltro.Valor4.HasValue)
            {
                sqlSelect = this.sqlSelectPecPromo + " '4' Criterio " + sqlWhere + " ";

                sqlSelect += $" AND ({FormulasGerais.FormulaDisponivelBalcao} - PIR.ESTOQUE_MAXIMO) > {excessosEstoqueFiltro.Valor4} ";
            }

            // Slot "5" has no bounds and takes every item with positive available quantity.
            if (criterio == "5")
            {
                sqlSelect = this.sqlSelectPecPromo + " '5' Criterio " + sqlWhere + " ";
                sqlSelect = sqlSelect + " AND (" + FormulasGerais.FormulaDisponivelBalcao + ") > 0 ";
            }

            // Only slot 1 is mandatory; empty later slots return an empty string.
            if (string.IsNullOrEmpty(sqlSelect) && criterio == "1")
            {
                throw new BeltaroException("Selecionado Tipo de Promoção por excesso de estoque, mas não existem valores para os parâmetros de excesso.");
            }

            return sqlSelect;
        }

        /// <summary>
        /// Returns false at the first slot whose value is set but whose percentage is not.
        /// </summary>
        public bool VerificaExcessoEstoquePreenchioCorreto(ExcessosEstoqueFiltroModel excessosEstoqueFiltro)
        {
            if (excessosEstoqueFiltro.Valor1.HasValue && !excessosEstoqueFiltro.Porcentagem1.HasValue)
            {
                return false;
            }

            if (excessosEstoqueFiltro.Valor2.HasValue && !excessosEstoqueFiltro.Porcentagem2.HasValue)
            {
                return false;
            }

            if (excessosEstoqueFiltro.Valor3.HasValue && !excessosEstoqueFiltro.Porcentagem3.HasValue)
            {
                return false;
            }

            if (excessosEstoqueFiltro.Valor4.HasValue && !excessosEstoqueFiltro.Porcentagem4.HasValue)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the single SELECT for ABC selection: items whose PIR.CLASS_ABC is one of the
        /// classes that have a percentage. For example, PorcentagemA and PorcentagemC set give
        /// CLASS_ABC in ('A', 'C'). Only criterio "1" produces text; any other criterio ends in the
        /// exception below.
        /// </summary>
        public string ClassificacaoABC(string criterio, char estoqueZero, ClassicacaoABCFiltroModel classicacaoABCFiltro)
        {
            // At least one of the five percentages must be set, which also keeps the IN list below
            // from being empty.
            if (!this.VerificaClassicacaoABCPreenchioCorreto(classicacaoABCFiltro))
            {
                throw new BeltaroException("[Erro 2337] Nenhum valor de percentual informado.");
            }

            var sqlSelect = string.Empty;
            var sqlWhere = @" FROM PEC_ITEM_ESTOQUE PIE, 
                                       PEC_ITEM_REVENDA PIR 
                                  WHERE PIE.EMPRESA = :Empresa  
                                       AND PIR.EMPRESA = PIE.EMPRESA
                                       AND PIR.REVENDA = :Revenda
                                       AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE ";

            if (estoqueZero != 'S')
            {
                sqlWhere = sqlWhere + " AND " + FormulasGerais.FormulaDisponivelBalcao + " > 0 ";
            }

            sqlWhere = sqlWhere + @" AND (PIR.ITEM_ESTOQUE NOT IN 
                                    (select ITEM_ESTOQUE from PEC_ITEM_PROMOCAO 
                                        WHERE PROMOCAO IN 
                                            (select PROMOCAO from PEC_PROMOCAO 
                                            where DTA_FIM >= "

                                            + CNPUtils.DataPSql(DateTime.Now, this.bancoDeDados)
                                            + @" AND EMPRESA = :Empresa 
                                            AND REVENDA = :Revenda) 
                                        AND EMPRESA = :Empresa 
                                        AND REVENDA = :Revenda))";
            if (criterio == "1")
            {
                sqlSelect = this.sqlSelectPecPromo + " '1' Criterio " + sqlWhere;
                var pctA = string.Empty;

                if (classicacaoABCFiltro.PorcentagemA.HasValue)
                {
                    pctA = "'A', ";
                }

                if (classicacaoABCFiltro.PorcentagemB.HasValue)
                {
                    pctA += "'B', ";
                }

                if (classicacaoABCFiltro.PorcentagemC.HasValue)
                {
                    pctA += "'C', ";
                }

                if (classicacaoABCFiltro.PorcentagemD.HasValue)
                {
                    pctA += "'D', ";
                }

                if (classicacaoABCFiltro.PorcentagemN.HasValue)
                {
                    pctA += "'N', ";
                }

                if (!string.IsNullOrEmpty(pctA))
                {
                    // Removes the trailing comma and space left after the last class.
                    pctA = pctA.Substring(0, pctA.Length - 2);
                }

                sqlSelect = sqlSelect + " AND PIR.CLASS_ABC in (" + pctA + ") ";
            }

            if (string.IsNullOrEmpty(sqlSelect))
            {
                throw new BeltaroException("Selecionado Tipo de Promoção por classificacao de estoque, mas não existem valores para os percentuais.");
            }

            return sqlSelect;
        }

        /// <summary>
        /// The nested checks amount to this: false only when all five percentages are null.
        /// </summary>
        public bool VerificaClassicacaoABCPreenchioCorreto(ClassicacaoABCFiltroModel classicacaoABCFiltro)
        {
            if (!classicacaoABCFiltro.PorcentagemA.HasValue)
            {
                if (!classicacaoABCFiltro.PorcentagemB.HasValue)
                {
                    if (!classicacaoABCFiltro.PorcentagemC.HasValue)
                    {
                        if (!classicacaoABCFiltro.PorcentagemD.HasValue)
                        {
                            if (!classicacaoABCFiltro.PorcentagemN.HasValue)
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the SELECT for the no-movement type (criterio "1") and for the demand slots ("41"
        /// to "44"). No-movement keeps items whose PIR.DTA_SAIDA falls before DtaUltimaSaidaIni or
        /// after DtaUltimaSaidaFim. Demand slots compare available quantity with PIR.DEMANDA_MEDIA
        /// times NroDemandaN. With semResultado set an unfilled slot returns an empty string;
        /// otherwise an empty result throws, with a message chosen by usaDemanda.
        /// </summary>
        public string MovimentoSaida(string criterio, char estoqueZero, int? mes1A, MovimentoSaidaFiltroModel movimentoSaidaFiltro, PorDemandaFiltroModel porDemandaFiltro, bool usaDemanda = false, bool semResultado = false)
        {
            // This is a lifted comparison of nullable dates: if either date is null it is false
            // and nothing is thrown.
            if (movimentoSaidaFiltro.DtaUltimaSaidaIni > movimentoSaidaFiltro.DtaUltimaSaidaFim)
            {
                throw new BeltaroException("Data final inferior a data inicial informada.");
            }

            // A start date without the percentage is rejected up front, and this check runs for
            // the demand slots as well.
            if (movimentoSaidaFiltro.DtaUltimaSaidaIni.HasValue && !movimentoSaidaFiltro.PorcentagemSaida.HasValue)
            {
                throw new BeltaroException("Selecionado Tipo de Promoção por tempo sem movimentação de saída, mas não existem valores para os parâmetros.");
            }

            var sqlSelect = string.Empty;
            var sqlMesCreterio = string.Empty;
            var sqlWhere = @" FROM PEC_ITEM_ESTOQUE PIE, 
                                       PEC_ITEM_REVENDA PIR 
                                  WHERE PIE.EMPRESA = :Empresa  
                                       AND PIR.EMPRESA = PIE.EMPRESA
                                       AND PIR.REVENDA = :Revenda
                                       AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE ";

            // As in the other builders, estoqueZero 'S' keeps items with no available quantity.
            if (estoqueZero != 'S')
            {
                sqlWhere = sqlWhere + " AND " + FormulasGerais.FormulaDisponivelBalcao + " > 0 ";
            }

            sqlWhere = sqlWhere + @" AND (PIR.ITEM_ESTOQUE NOT IN 
                                    (select ITEM_ESTOQUE from PEC_ITEM_PROMOCAO 
                                        WHERE PROMOCAO IN 
                                            (select PROMOCAO from PEC_PROMOCAO 
                                            where DTA_FIM >= "
                                            + CNPUtils.DataPSql(DateTime.Now, this.bancoDeDados)
                                            + @" AND EMPRESA = :Empresa 
                                            AND REVENDA = :Revenda) 
                                        AND EMPRESA = :Empresa 
                                        AND REVENDA = :Revenda))";

            // A NULL DTA_SAIDA satisfies neither comparison, so items with no recorded exit never
            // match this date condition.
            sqlMesCreterio = "  AND (PIR.DTA_SAIDA < " + CNPUtils.DataPSql(movimentoSaidaFiltro.DtaUltimaSaidaIni, this.bancoDeDados)
                        + " OR PIR.DTA_SAIDA > " + CNPUtils.DataPSql(movimentoSaidaFiltro.DtaUltimaSaidaFim, this.bancoDeDados) + ")";

            // ConsiderarComSaida 'S' also requires DTA_SAIDA to be set and different from the
            // fixed date built from the literal.
            if (movimentoSaidaFiltro.ConsiderarComSaida == 'S')
            {
                sqlMesCreterio = sqlMesCreterio + " AND ((NOT PIR.DTA_SAIDA  IS NULL) and "
                    + "                                    (PIR.DTA_SAIDA <> " + CNPUtils.DataPSql(Convert.ToDateTime("01/01/1900"), this.bancoDeDados) + "))";
            }

            // The no-movement branch needs both the start date and the percentage. The date
            // condition is added only here, not to the demand slots.
            if (criterio == "1" && movimentoSaidaFiltro.DtaUltimaSaidaIni.HasValue && movimentoSaidaFiltro.PorcentagemSaida.HasValue)
            {
                sqlSelect = this.sqlSelectPecPromo + " '1' Criterio " + sqlWhere;
                sqlSelect = sqlSelect + $" {sqlMesCreterio}";
            }

            // Slot "41" takes items whose available quantity is above DEMANDA_MEDIA times
            // NroDemanda1 and at most that times the next filled NroDemanda. With DEMANDA_MEDIA
            // 10, NroDemanda1 3 and NroDemanda2 6, that means quantities above 30 up to 60.
            if (criterio == "41" && porDemandaFiltro.NroDemanda1.HasValue)
            {
                sqlSelect = this.sqlSelectPecPromo + " '41' Criterio " + sqlWhere;
                sqlSelect = sqlSelect + $" AND {FormulasGerais.FormulaDisponivelBalcao} > (PIR.DEMANDA_MEDIA  * {porDemandaFiltro.NroDemanda1})";
                if (porDemandaFiltro.NroDemanda2.HasValue)
                {
                    sqlSelect = sqlSelect + $" AND {FormulasGerais.FormulaDisponivelBalcao} <= (PIR.DEMANDA_MEDIA  * {porDemandaFiltro.NroDemanda2})";
                }
                else if (porDemandaFiltro.NroDemanda3.HasValue)
                {
                    sqlSelect = sqlSelect + $" AND {FormulasGerais.FormulaDisponivelBalcao} <= (PIR.DEMANDA_MEDIA  * {porDemandaFiltro.NroDemanda3})";
                }
                else if (porDemandaFiltro.NroDemanda4.HasValue)
                {
                    sqlSelect = sqlSelect + $" AND {FormulasGerais.FormulaDisponivelBalcao} <= (PIR.DEMANDA_MEDIA  * {porDemandaFiltro.NroDemanda4})";
                }
            }

            if (criterio == "42" && porDemandaFiltro.NroDemanda2.HasValue)
            {
                sqlSelect = this.sqlSelectPecPromo + " '42' Criterio " + sqlWhere;
                sqlSelect = sqlSelect + $" AND {FormulasGerais.FormulaDisponivelBalcao} > (PIR.DEMANDA_MEDIA  * {porDemandaFiltro.NroDemanda2})";
                if (porDemandaFiltro.NroDemanda3.HasValue)
                {
                    sqlSelect = sqlSelect + $" AND {FormulasGerais.FormulaDisponivelBalcao} <= (PIR.DEMANDA_MEDIA  * {porDemandaFiltro.NroDemanda3})";
                }
                else if (porDemandaFiltro.NroDemanda4.HasValue)
                {
                    sqlSelect = sqlSelect + $" AND {FormulasGerais.FormulaDisponivelBalcao} <= (PIR.DEMANDA_MEDIA  * {porDemandaFiltro.NroDemanda4})";
                }
            }

            if (criterio == "43" && porDemandaFiltro.NroDemanda3.HasValue)
            {
                sqlSelect = this.sqlSelectPecPromo + " '43' Criterio " + sqlWhere;
                sqlSelect = sqlSelect + $" AND {FormulasGerais.FormulaDisponivelBalcao} > (PIR.DEMANDA_MEDIA  * {porDemandaFiltro.NroDemanda3})";

                if (porDemandaFiltro.NroDemanda4.HasValue)
                {
                    sqlSelect = sqlSelect + $" AND {FormulasGerais.FormulaDisponivelBalcao} <= (PIR.DEMANDA_MEDIA  * {porDemandaFiltro.NroDemanda4})";
                }
            }

            // Slot "44" has only a lower bound.
            if (criterio == "44" && porDemandaFiltro.NroDemanda4.HasValue)
            {
                sqlSelect = this.sqlSelectPecPromo + " '44' Criterio " + sqlWhere;
                sqlSelect = sqlSelect + $" AND {FormulasGerais.FormulaDisponivelBalcao} > (PIR.DEMANDA_MEDIA  * {porDemandaFiltro.NroDemanda4})";
            }

            // Used for demand slots 42 to 44, where an unfilled slot is normal and must not throw.
            if (semResultado)
            {
                return sqlSelect;
            }

            if (string.IsNullOrEmpty(sqlSelect))
            {
                if (!usaDemanda)
                {
                    throw new BeltaroException("Selecionado Tipo de Promoção por tempo sem movimentação de saída, mas não existem valores para os parâmetros.");
                }
                else
                {
                    throw new BeltaroException("Selecionado Tipo de Promoção por demanda, mas não existem valores para os parâmetros.");
                }
            }

            return sqlSelect;
        }

        /// <summary>
        /// Entry point for demand slot "41". It validates that each demand count has its
        /// percentage, then builds through MovimentoSaida with usaDemanda set, so an empty slot 41
        /// throws the demand message.
        /// </summary>
        public string PorDemanda(string criterio, char estoqueZero, int? mes1A, MovimentoSaidaFiltroModel movimentoSaidaFiltro, PorDemandaFiltroModel porDemandaFiltro)
        {
            if (!this.VerificaPorDemandaPreenchioCorreto(porDemandaFiltro))
            {
                throw new BeltaroException("[Erro 2643] Valor da demanda e/ou percentual incorretos.");
            }

            return this.MovimentoSaida(criterio, estoqueZero, mes1A, movimentoSaidaFiltro, porDemandaFiltro, true);
        }

        /// <summary>
        /// Same rule as for excess: a set NroDemandaN without PercDemandaN fails.
        /// </summary>
        public bool VerificaPorDemandaPreenchioCorreto(PorDemandaFiltroModel porDemandaFiltro)
        {
            if (porDemandaFiltro.NroDemanda1.HasValue && !porDemandaFiltro.PercDemanda1.HasValue)
            {
                return false;
            }

            if (porDemandaFiltro.NroDemanda2.HasValue && !porDemandaFiltro.PercDemanda2.HasValue)
            {
                return false;
            }

            if (porDemandaFiltro.NroDemanda3.HasValue && !porDemandaFiltro.PercDemanda3.HasValue)
            {
                return false;
            }

            if (porDemandaFiltro.NroDemanda4.HasValue && !porDemandaFiltro.PercDemanda4.HasValue)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The codes are the TipoSelecao values switched on in ListarItensParaSelecao and
        /// CaculaValoresTipoSelecao, so changing a code means changing those switches too.
        /// </summary>
        public List<TipoSelecao> ListarTipoSelecao()
        {
            return new List<TipoSelecao>()
            {
                new TipoSelecao{ Codigo = 0, Descricao = "Por Tempo de Permanência" },
                new TipoSelecao{ Codigo = 1, Descricao = "Por Excessos de Estoque" },
                new TipoSelecao{ Codigo = 2, Descricao = "Por Classificação ABC" },
                new TipoSelecao{ Codigo = 3, Descricao = "Sem Movimentação de Saída" },
                new TipoSelecao{ Codigo = 4, Descricao = "Por Demanda" },
            };
        }

        /// <summary>
        /// Returns the items of every promotion of the revenda whose period contains dataPromocao,
        /// both ends inclusive. The empresa, revenda and date conditions sit in the ON clause of
        /// the last inner join, which for inner joins filters the same way a WHERE would.
        /// </summary>
        public List<PecPromocaoItemReturnModel> ListarItensPromocaoData(int empresa, int revenda, DateTime dataPromocao)
        {
            string sql = @" SELECT PIP.EMPRESA AS Empresa,
                                        PIP.REVENDA AS Revenda,
                                        PIP.PROMOCAO AS Promocao,
                                        PIP.ITEM_ESTOQUE AS ItemEstoque,
                                        PIE.DES_ITEM_ESTOQUE AS DesItemEstoque,
                                        PIE.ITEM_ESTOQUE_PUB AS ItemEstoquePub,
                                        PIE.CODIGO_TRIBUTACAO_S AS CodigoTributacaoS,
                                        PIP.PCT_PROMOCAO AS PctPromocao,
                                        PIP.PRECO_PROMOCAO AS PrecoPromocao
                                  FROM PEC_ITEM_PROMOCAO PIP 
                                  INNER JOIN PEC_PROMOCAO PP ON (PP.EMPRESA = PIP.EMPRESA
                                                             AND PP.REVENDA = PIP.REVENDA
                                                             AND PP.PROMOCAO = PIP.PROMOCAO)
                                  INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PIP.EMPRESA
                                                                  AND PIE.ITEM_ESTOQUE = PIP.ITEM_ESTOQUE)                                  
                                  AND PIP.EMPRESA = :empresa 
                                  AND PIP.REVENDA = :revenda 
                                  AND PP.DTA_INICIO <= :dataPromocao
                                  AND PP.DTA_FIM >= :dataPromocao ";

            return this.DbContext.ObterLista<PecPromocaoItemReturnModel>(sql, new { empresa, revenda, dataPromocao });
        }

        /// <summary>
        /// Returns true when the item belongs to at least one promotion of the revenda whose period
        /// includes today. The comparison uses today's date at midnight, so a DTA_INICIO with a
        /// time later today does not count yet. The optional transaction is passed to ObterScalar
        /// with the query.
        /// </summary>
        public bool ItemEmPromocao(int empresa, int revenda, int itemEstoque, DbTransaction transaction = null)
        {
            var sql = @"SELECT COUNT(*)
                          FROM PEC_ITEM_PROMOCAO IP, PEC_PROMOCAO PP
                         WHERE IP.EMPRESA = PP.EMPRESA
                           AND IP.REVENDA = PP.REVENDA
                           AND IP.PROMOCAO = PP.PROMOCAO
                           AND IP.EMPRESA = :empresa
                           AND IP.REVENDA = :revenda
                           AND IP.ITEM_ESTOQUE = :itemEstoque
                           AND PP.DTA_INICIO <= :data
                           AND PP.DTA_FIM >= :data";

            return this.DbContext.ObterScalar<int>(sql, new { empresa, revenda, itemEstoque, data = DateTime.Now.Date }, transaction) > 0;
        }
    }
}
