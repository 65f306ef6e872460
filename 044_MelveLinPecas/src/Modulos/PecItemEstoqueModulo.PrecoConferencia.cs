/*
 * Holds two groups of stock item operations. The price group filters items for a mass price change
 * and computes each item's new price, either by value bands or by a flat percentage or value. It
 * writes changed prices into the chosen price table through the price-table module and reports
 * which price functions the user may use. The check group closes the check of invoice items. For
 * each item, LiberaItensConferencia moves any shortfall into litigation, resets and adds to the
 * line's checked quantity, and rewrites the branch's checking quantity and, if the branch commits
 * pending items, its committed quantity. Each step uses the results of the one before, so their
 * order matters.
 */
using Dapper;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using static MelveLin.DTO.Models.Pecas.PecItemEstoqueModel;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {
        #region Calcular fator de Preço

        /// <summary>
        /// There are three bands by upper limit. Band 1 takes prices up to F1, band 2 prices above
        /// F1 up to F2, band 3 prices above F2 up to F3. A band applies only when its value or
        /// percentage is above 0.001, and the 0.001 margin makes each limit inclusive. Example:
        /// limits 10, 50 and 100 with 5, 10 and 15 percent turn price 40 into 40 × 1.10 = 44. In
        /// value mode the band value replaces the price outright. A price above F3, or a zero
        /// table, keeps the old price. If the limits are not ascending, a later matching band
        /// overwrites an earlier one.
        /// </summary>
        private decimal CalcFaixaPreco(AtualizaPrecoPecItemEstoqueRequest request, ConsultaPecItemEstoquePreAtualizaResponse item, IDbTransaction transaction = null)
        {
            var preco = item.Preco;

            if (request.ReajustePrecosPorFaixa.ValorOuPercentTabelaPrecosF1 > 0.001M && item.Preco < request.ReajustePrecosPorFaixa.FaixaValorTabelaPrecosF1 + 0.001M)
            {
                if(request.TabelaPreco > 0)
                {
                    preco = request.ReajustePorValor.Value ? request.ReajustePrecosPorFaixa.ValorOuPercentTabelaPrecosF1 : item.Preco * ((request.ReajustePrecosPorFaixa.ValorOuPercentTabelaPrecosF1 / 100) + 1);
                }
            }

            if (request.ReajustePrecosPorFaixa.ValorOuPercentTabelaPrecosF2 > 0.001M && item.Preco > request.ReajustePrecosPorFaixa.FaixaValorTabelaPrecosF1 && item.Preco < request.ReajustePrecosPorFaixa.FaixaValorTabelaPrecosF2 + 0.001M)
            {
                if (request.TabelaPreco > 0)
                {
                    preco = request.ReajustePorValor.Value ? request.ReajustePrecosPorFaixa.ValorOuPercentTabelaPrecosF2 : item.Preco * ((request.ReajustePrecosPorFaixa.ValorOuPercentTabelaPrecosF2 / 100) + 1);
                }
            }

            if (request.ReajustePrecosPorFaixa.ValorOuPercentTabelaPrecosF3 > 0.001M && item.Preco > request.ReajustePrecosPorFaixa.FaixaValorTabelaPrecosF2 && item.Preco < request.ReajustePrecosPorFaixa.FaixaValorTabelaPrecosF3 + 0.001M)
            {
                if (request.TabelaPreco > 0)
                {
                    preco = request.ReajustePorValor.Value ? request.ReajustePrecosPorFaixa.ValorOuPercentTabelaPrecosF3 : item.Preco * ((request.ReajustePrecosPorFaixa.ValorOuPercentTabelaPrecosF3 / 100) + 1);
                }
            }

            // Only a positive price that differs from the current one is written, dated now, into
            // the request's table for this item. The computed price is returned either way.
            if (preco > 0.00M && preco != item.Preco && request.TabelaPreco > 0)
            {
                PecTabelaPrecoItemModel pecTabelaPrecoItemModel = new()
                {
                    Preco = preco,
                    DtaPrecoAtual = DateTime.Now
                };
                PecTabelaPrecoItemBaseModel pecTabelaPrecoItemBase = new()
                {
                    Empresa = (int)request.Empresa,
                    Tabela = (int)request.TabelaPreco,
                    ItemEstoque = (int)item.ItemEstoque
                };
                pecTabelaPrecoItemModulo.AlteraRegistroPecTabelaPrecoItem(pecTabelaPrecoItemModel, pecTabelaPrecoItemBase, transaction);
            }

            return preco;
        }

        #endregion



        #region Calcular sem fator de Preço
        /// <summary>
        /// The result starts as the cash price, which is returned unchanged when the percentage is
        /// zero or there is no table. The base is the item price, replaced by the replacement cost
        /// and then by the average cost when those switches are on, so average cost wins when both
        /// are on. Example: base 80 with 25 percent gives 80 × 1.25 = 100, while in value mode 25
        /// itself becomes the price.
        /// </summary>
        private decimal CalcSemFaixaPreco(decimal vReposicao, decimal vCustoMedio, AtualizaPrecoPecItemEstoqueRequest request, ConsultaPecItemEstoquePreAtualizaResponse item, IDbTransaction transaction = null)
        {
            var preco = item.PrecoAVista;

            if (request.ReajustePercentual != 0.00M)
            {
                if (request.TabelaPreco > 0)
                {
                    var preCalculo = item.Preco;

                    if (request.ReajusteSobreCustoReposicao.Value)
                    {
                        preCalculo = vReposicao;
                    }

                    if (request.ReajusteSobreCustoCustoMedio.Value)
                    {
                        preCalculo = vCustoMedio;
                    }

                    preco = !request.ReajustePorValor.Value ? preCalculo * ((request.ReajustePercentual.Value / 100) + 1) : request.ReajustePercentual.Value;

                    // Unlike the band calculation, any positive result is written, even when it
                    // equals the current price.
                    if (preco > 0.00M)
                    {
                        PecTabelaPrecoItemModel pecTabelaPrecoItemModel = new()
                        {
                            Preco = preco,
                            DtaPrecoAtual = DateTime.Now
                        };
                        PecTabelaPrecoItemBaseModel pecTabelaPrecoItemBase = new()
                        {
                            Empresa = (int)request.Empresa,
                            Tabela = (int)request.TabelaPreco,
                            ItemEstoque = (int)item.ItemEstoque
                        };
                        pecTabelaPrecoItemModulo.AlteraRegistroPecTabelaPrecoItem(pecTabelaPrecoItemModel, pecTabelaPrecoItemBase, transaction);
                    }
                }
            }

            return preco;
        }


        #endregion


        public List<ConsultaPecItemEstoquePreAtualizaResponse> ConsultaPecItemEstoquePreAtualiza(ConsultaPecItemEstoquePreAtualizaResquest request)
        {
            string erros = ""; 

            // All missing inputs are gathered into one message and thrown together with status
            // 412, instead of stopping at the first one.
            if (request.Empresa == 0)
                erros += "\r\n - Informe código da empresa.";
            if (request.Revenda == 0)
                erros += "\r\n - Informe código da revenda.";
            // At least one of the four filters must be set; company and branch alone are not
            // enough.
            if (string.IsNullOrWhiteSpace(request.FiltroGrupos) && string.IsNullOrEmpty(request.FiltroCategoria) && string.IsNullOrEmpty(request.FiltroGrupoDesconto) && string.IsNullOrEmpty(request.CodigoFabricante))
                erros += "\r\n - Não foram informados filtros para seleção de itens de estoque.";

            if (!string.IsNullOrEmpty(erros))
            {
                erros = $"Preencha os campos abaixo para realizar a pesquisa: {erros}";
                throw new ExceptionManager.BeltaroException(erros, null, 412, "", null);
            }

            // Each of the four prices comes from the item's row in the price table that the branch
            // parameters assign to that price kind. When no such row exists, the item's own column
            // is used. DtaPrecoAtual, PrecoPublicoAnterior and Preco are returned as null, and a
            // null price index becomes 0.
            string strSQL = $@"SELECT
                            EMPRESA Empresa,
	                        ITEM_ESTOQUE ItemEstoque,
	                        MARCA Marca,
	                        GRUPO Grupo,
	                        CATEGORIA Categoria,
	                        ITEM_ESTOQUE_PUB ItemEstoquePub,
	                        DES_ITEM_ESTOQUE DesItemEstoque,
	                        COALESCE((SELECT PRECO FROM PEC_TABELA_PRECO_ITEM ZZY INNER JOIN PEC_PARAMETRO PPZ ON (PPZ.EMPRESA = ZZY.EMPRESA AND PPZ.REVENDA = {request.Revenda} AND PPZ.PRECO_PUBLICO_ATUAL = ZZY.TABELA) WHERE ZZY.EMPRESA = PEC_ITEM_ESTOQUE.EMPRESA AND ZZY.ITEM_ESTOQUE = PEC_ITEM_ESTOQUE.ITEM_ESTOQUE), PEC_ITEM_ESTOQUE.PRECO_PUBLICO_ATUAL) PrecoPublicoAtual,
	                        COALESCE((SELECT PRECO FROM PEC_TABELA_PRECO_ITEM ZZY INNER JOIN PEC_PARAMETRO PPZ ON (PPZ.EMPRESA = ZZY.EMPRESA AND PPZ.REVENDA = {request.Revenda} AND PPZ.PRECO_A_VISTA = ZZY.TABELA) WHERE ZZY.EMPRESA = PEC_ITEM_ESTOQUE.EMPRESA AND ZZY.ITEM_ESTOQUE = PEC_ITEM_ESTOQUE.ITEM_ESTOQUE), PEC_ITEM_ESTOQUE.PRECO_A_VISTA) PrecoAVista,
	                        COALESCE((SELECT PRECO FROM PEC_TABELA_PRECO_ITEM ZZY INNER JOIN PEC_PARAMETRO PPZ ON (PPZ.EMPRESA = ZZY.EMPRESA AND PPZ.REVENDA = {request.Revenda} AND PPZ.PRECO_GARANTIA = ZZY.TABELA) WHERE ZZY.EMPRESA = PEC_ITEM_ESTOQUE.EMPRESA AND ZZY.ITEM_ESTOQUE = PEC_ITEM_ESTOQUE.ITEM_ESTOQUE), PEC_ITEM_ESTOQUE.PRECO_GARANTIA) PrecoGarantia,
	                        COALESCE((SELECT PRECO FROM PEC_TABELA_PRECO_ITEM ZZY INNER JOIN PEC_PARAMETRO PPZ ON (PPZ.EMPRESA = ZZY.EMPRESA AND PPZ.REVENDA = {request.Revenda} AND PPZ.PRECO_ALTERNATIVO = ZZY.TABELA) WHERE ZZY.EMPRESA = PEC_ITEM_ESTOQUE.EMPRESA AND ZZY.ITEM_ESTOQUE = PEC_ITEM_ESTOQUE.ITEM_ESTOQUE), PEC_ITEM_ESTOQUE.PRECO_ALTERNATIVO) PrecoAlternativo,
	                        GRUPO_DESCONTO GrupoDesconto,
	                        INDICE_LINXCOMMERCE IndiceBeltaroCommerce,
                            null DtaPrecoAtual,
                            null PrecoPublicoAnterior,
                            null Preco,
                            COALESCE(INDICE_DE_PRECO, 0) IndiceDePreco
                            FROM PEC_ITEM_ESTOQUE 
                            WHERE EMPRESA = {request.Empresa} ";

            if (!string.IsNullOrWhiteSpace(request.FiltroGrupos))
            {
                // The same FiltroGrupos text goes to the helper twice, once for GRUPOS and once
                // for MARCAS, and an item must match both lists.
                strSQL += " and GRUPO IN (" + funcoesGerais.SeparaCodigos("GRUPOS", request.FiltroGrupos) + ")";
                strSQL += " and MARCA IN (" + funcoesGerais.SeparaCodigos("MARCAS", request.FiltroGrupos) + ")";
            }

            if (!string.IsNullOrEmpty(request.FiltroCategoria))
            {
                strSQL += " AND CATEGORIA IN (" + CNPUtils.SQLHigenizaInParametroInt(request.FiltroCategoria, "Categorias", ",", ",") + ")";
            }

            if (!string.IsNullOrEmpty(request.FiltroGrupoDesconto))
            {
                string filtroGrupoDesconto = CNPUtils.RetornaFiltroStringParaIn(request.FiltroGrupoDesconto, ',');

                strSQL += " AND GRUPO_DESCONTO IN (" + filtroGrupoDesconto + ")";
            }

            if (!string.IsNullOrEmpty(request.CodigoFabricante))
            {
                // The manufacturer code is bound as a parameter and must match exactly.
                strSQL += " AND ITEM_ESTOQUE_PUB = :codigoFabricante";
            }

            strSQL += " ORDER BY ITEM_ESTOQUE ";

            var retorno = DbContext.ObterLista<ConsultaPecItemEstoquePreAtualizaResponse>(strSQL, new { Empresa = request.Empresa, CodigoFabricante = request.CodigoFabricante });

            // An empty result is an error with status 412, so this method never returns an empty
            // list.
            if(retorno.Count == 0)
                throw new ExceptionManager.BeltaroException("Nenhum registro encontrado com base nos filtros selecionados!", "", null, 412, "", null);

            return retorno;
        }

        public InicializaManutPrecosModel InicializaManutPrecos(int empresa, int revenda, int usuario)
        {
            InicializaManutPrecosModel retorno = new();

            var strSql = @"SELECT ATIVO ativo, 
                                STATUS status
                        FROM GER_USUARIO
                        WHERE USUARIO = :usuario";

            var usuarioResult = DbContext.Obter<BuscaUsuarioModel>(strSql, new { usuario = usuario });

            // A user id with no row stops here with status 412, before permissions are read.
            if( usuarioResult == null) 
                throw new ExceptionManager.BeltaroException("Usuário não encontrado.", null, 412, "", null);

            char usuarioAtivo = usuarioResult.Ativo;
            char usuarioStatus = usuarioResult.Status;

            List<int> PermissoesUsuarioLogado = funcoesGerais.ObterPermissoesUsuario(usuario);

            // An inactive user gets no price-change right but is flagged as administrator, and
            // TemPermissao326 keeps its default. An active user gets price changes from permission
            // 3, TemPermissao326 from permission 326, and administrator from status 'A'.
            if (usuarioAtivo == 'N')
            {
                retorno.ReajustePrecos = 'N';
                retorno.EhUsuarioAdm = 'S';
            }
            else
            {
                retorno.ReajustePrecos = (PermissoesUsuarioLogado.Contains(3)) ? 'S' : 'N';
                retorno.TemPermissao326 = (PermissoesUsuarioLogado.Contains(326)) ? 'S' : 'N';
                retorno.EhUsuarioAdm = (usuarioStatus == 'A') ? 'S' : 'N';
            }

            // The e-commerce pricing setting of the branch is read for every user, active or not.
            retorno.InformaBeltaroECommerce = moduloGerRevenda.ObterPrecificacaoBeltaroEcommerce(empresa, revenda.ToString());

            return retorno;
        }

        public void AtualizaQtdLitigio(ObtemRegistroItensEmConferenciaResult item, int Empresa, int Revenda)
        {
            // Only an unchecked line (Conferido "N") with less counted than was under check adds
            // to litigation, and the shortfall is added to the branch's current value. Example: 10
            // under check and 7 counted turn a litigation quantity of 2 into 2 + 3 = 5.
            if ((item.ItensEmConferencia > item.QtdConferida) && (item.Conferido == "N"))
            {
                StringBuilder strSQL = new StringBuilder();
                double nQtdLitigio = item.ItensEmConferencia - item.QtdConferida;

                strSQL.Append(@"Select  QTD_LITIGIO from PEC_ITEM_REVENDA
                                    where EMPRESA = :Empresa
                                      and REVENDA = :Revenda
                                      and ITEM_ESTOQUE = :ItemEstoque");

                double? qtdLitigio = DbContext.ObterScalar<double?>(strSQL.ToString(), new { Empresa = Empresa, Revenda = Revenda, ItemEstoque = item.ItemEstoque });

                // When the scalar read comes back null, nothing is written.
                if (qtdLitigio != null)
                {
                    double? QtdLitigio = nQtdLitigio + qtdLitigio;
                    decimal nQtdLitigio2 = (decimal)QtdLitigio;

                    strSQL.Clear();
                    // The total is formatted with three decimals and any comma becomes a dot, so
                    // the SQL number is valid under a comma-decimal culture; 5 becomes 5.000.
                    strSQL.Append($@"update PEC_ITEM_REVENDA
                           set QTD_LITIGIO = {nQtdLitigio2.ToString("F3").Replace(",", ".")}
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and ITEM_ESTOQUE = :ItemEstoque");

                    DbContext.Execute(strSQL.ToString(), new { Empresa = Empresa, Revenda = Revenda, ItemEstoque = item.ItemEstoque });
                }
            }
        }

        public void ZerarQtdConferida(ObtemRegistroItensEmConferenciaResult item, int Empresa, int Revenda)
        {
            string strSQL = "";

            var parametros = new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NumeroNotaFiscal = item.NotaFiscal,
                SerieNotaFiscal = item.Serie,
                TipoTransacao = item.TipoTransacao,
                Contador = item.Contador,
                ItemEstoque = item.ItemEstoque,
                Ordem = item.Ordem,
                Caixa = item.Caixa
            };


            strSQL = @"select QTD_CONFERIDA from FAT_MOVIMENTO_ITEM
                                where EMPRESA = :Empresa
                                  and REVENDA = :Revenda
                                  and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                  and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                  and TIPO_TRANSACAO = :TipoTransacao
                                  and CONTADOR = :Contador
                                  and ITEM_ESTOQUE = :ItemEstoque
                                  and ORDEM = :Ordem";
            // The box condition is added only when the item has a box. Without one, the line
            // matches whatever its caillos caixa_entrega holds.
            if (item.Caixa != null)
            {
                strSQL += " and caixa_entrega = :Caixa ";
            }

            int? QtdConferida = DbContext.ObterScalar<int?>(strSQL, parametros);

            // The reset runs only when the read returns null. Any stored value, zero included, is
            // left as it is.
            if (QtdConferida is null)
            {
                strSQL = @"Update FAT_MOVIMENTO_ITEM
                                    set QTD_CONFERIDA = 0
                                    where EMPRESA = :Empresa
                                      and REVENDA = :Revenda
                                      and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                      and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                      and TIPO_TRANSACAO = :TipoTransacao
                                      and CONTADOR = :Contador
                                      and ITEM_ESTOQUE = :ItemEstoque
                                      and ORDEM = :Ordem";

                if (item.Caixa != null)
                {
                    strSQL += " and caixa_entrega = :Caixa";
                }

                DbContext.Execute(strSQL, parametros);
            }
        }

        public int AtualizaQtdConferida(ObtemRegistroItensEmConferenciaResult item, int Empresa, int Revenda)
        {
            StringBuilder strSQL = new StringBuilder();
            var banco = BancoDeDados;
            string Set;
            var parametros = new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NumeroNotaFiscal = item.NotaFiscal,
                SerieNotaFiscal = item.Serie,
                TipoTransacao = item.TipoTransacao,
                Contador = item.Contador,
                ItemEstoque = item.ItemEstoque,
                Ordem = item.Ordem,
                Caixa = item.Caixa
            };
            double nQtdConferida = item.QtdConferida;
            double nQuantidade = item.Quantidade;

            strSQL.Clear();
            strSQL.Append(@"select QTD_CONFERIDA from FAT_MOVIMENTO_ITEM
                                where EMPRESA = :Empresa
                                  and REVENDA = :Revenda
                                  and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                  and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                  and TIPO_TRANSACAO = :TipoTransacao
                                  and CONTADOR = :Contador
                                  and ITEM_ESTOQUE = :ItemEstoque
                                  and ORDEM = :Ordem");
            if (item.Caixa != null)
            {
                strSQL.Append("   and caixa_entrega = :Caixa ");
            }

            // The value read before the update is what this method returns, so the caller gets the
            // previous checked quantity, not the new one.
            int QtdConferida = DbContext.ObterScalar<int>(strSQL.ToString(), parametros);

            strSQL.Clear();
            // When the counted amount equals the line's quantity it replaces the stored value;
            // otherwise it is added to it. Example: quantity 10 with 4 stored and 3 counted gives
            // 7, while 10 counted gives 10.
            if (nQuantidade.Equals(nQtdConferida))
            {
                Set = " set QTD_CONFERIDA = " + nQtdConferida.ToString("F3").Replace(",", ".");
            }
            else
            {
                Set = " set QTD_CONFERIDA = QTD_CONFERIDA + " + nQtdConferida.ToString("F3").Replace(",", ".");
            }

            strSQL.Clear();
            strSQL.Append($@"Update FAT_MOVIMENTO_ITEM {Set}
                                where EMPRESA = :Empresa
                                   and REVENDA = :Revenda
                                   and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                   and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                   and TIPO_TRANSACAO = :TipoTransacao
                                   and CONTADOR = :Contador
                                   and ITEM_ESTOQUE = :ItemEstoque
                                   and ORDEM = :Ordem");
            if (item.Caixa != null)
            {
                strSQL.Append("   and caixa_entrega = :Caixa ");
            }

            DbContext.Execute(strSQL.ToString(), parametros);

            strSQL.Clear();
            // After the quantity update, the line's check flag is set to "N" and its check date to
            // now. The date literal is built by DataPSql for the current database kind.
            strSQL.Append($@"Update FAT_MOVIMENTO_ITEM
                                      set CONFERENCIA = 'N',
                                          DTA_CONFERENCIA = {CNPUtils.DataPSql(DateTime.Now, banco)}
                                    where EMPRESA = :Empresa
                                      and REVENDA = :Revenda
                                      and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                      and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                      and TIPO_TRANSACAO = :TipoTransacao
                                      and CONTADOR = :Contador
                                      and ITEM_ESTOQUE = :ItemEstoque
                                      and ORDEM = :Ordem ");
            if (item.Caixa != null)
            {
                strSQL.Append(" and caixa_entrega = :Caixa ");
            }

            DbContext.Execute(strSQL.ToString(), parametros);

            return QtdConferida;
        }

        public string CriaCamposPecItemRevenda(ObtemRegistroItensEmConferenciaResult item, int Empresa, int Revenda)
        {
            double nQtdConferida = item.QtdConferida;
            int? QtdPendente;
            QtdPendente = null;
            StringBuilder strSQL = new StringBuilder();

            // This reads the pending quantity for this order and item among pending parts whose
            // provision status is 0, 2, 3 or 5.
            strSQL.Append(@"SELECT IP.QTDE_PEDIDA QtdePedida, 
                                                   PP.QUANTIDADE Quantidade
                                                 FROM PEC_ITEM_PEDIDO IP, OFI_PECA_PENDENTE PP
                                                 WHERE IP.EMPRESA = :Empresa
                                                   AND IP.REVENDA = :Revenda
                                                   AND IP.PEDIDO = :Pedido
                                                   AND IP.ITEM_ESTOQUE = :ItemEstoque
                                                   AND PP.EMPRESA = IP.EMPRESA
                                                   AND PP.REVENDA = IP.REVENDA
                                                   AND PP.PEDIDO = IP.PEDIDO
                                                   AND PP.ITEM_ESTOQUE = IP.ITEM_ESTOQUE
                                                   AND PP.STATUS_PROVIDENCIA IN ('0','2','3', '5')");
            PecItemPedidoPecaPendenteResult qtd = DbContext.Obter<PecItemPedidoPecaPendenteResult>(strSQL.ToString(), new { Empresa = Empresa, Revenda = Revenda, Pedido = item.Pedido, ItemEstoque = item.ItemEstoque });

            if (qtd != null)
            {
                QtdPendente = qtd.Quantidade;
            }

            // With no positive pending quantity the method returns an empty fragment, so the
            // caller's update leaves the committed quantity alone.
            if (QtdPendente != null && QtdPendente > 0)
            {
                strSQL.Clear();
                strSQL.Append(@"SELECT SUM(PP.QUANTIDADE) TOTAL
                                                 FROM PEC_ITEM_PEDIDO IP, OFI_PECA_PENDENTE PP
                                                 WHERE IP.EMPRESA = :Empresa
                                                   AND IP.REVENDA = :Revenda
                                                   AND IP.ITEM_ESTOQUE = :ItemEstoque
                                                   AND PP.EMPRESA = IP.EMPRESA
                                                   AND PP.REVENDA = IP.REVENDA
                                                   AND PP.PEDIDO = IP.PEDIDO
                                                   AND PP.ITEM_ESTOQUE = IP.ITEM_ESTOQUE
                                                   AND PP.STATUS_PROVIDENCIA IN ('0','2','3', '5')");
                // The pending total over all orders of the branch for this item replaces the
                // order's own figure when it is larger.
                int Nqtd = (int)DbContext.ObterScalar<int>(strSQL.ToString(), new { Empresa = Empresa, Revenda = Revenda, ItemEstoque = item.ItemEstoque });

                if (Nqtd > QtdPendente)
                {
                    QtdPendente = Nqtd;
                }
                strSQL.Clear();
                strSQL.Append(@"SELECT QTD_COMPROMETIDA
                                             FROM PEC_ITEM_REVENDA  
                                             WHERE EMPRESA = :Empresa
                                               AND REVENDA = :Revenda
                                               AND ITEM_ESTOQUE = :ItemEstoque ");
                int? QtdComprometima = DbContext.ObterScalar<int>(strSQL.ToString(), new { Empresa = Empresa, Revenda = Revenda, ItemEstoque = item.ItemEstoque });
                double QtdCompTotal = (int)QtdComprometima + nQtdConferida;

                // When committed plus counted exceeds the pending quantity, committed plus pending
                // is written; otherwise committed plus counted is written. Example: committed 4
                // and pending 5 with 3 counted give 7 > 5, so 9 is written; with 1 counted, 5 is
                // written.
                if (QtdCompTotal > (double?)QtdPendente)
                {
                    // The fragment starts with a comma so it can follow the caller's SET clause,
                    // and the value has two decimals with a dot.
                    return ", QTD_COMPROMETIDA =  " + ((int)QtdPendente + (int)QtdComprometima).ToString("F2").Replace(',', '.');
                }
                else
                {
                    return ", QTD_COMPROMETIDA =  " + (nQtdConferida + (int)QtdComprometima).ToString("F2").Replace(',', '.');
                }
            }
            return "";
        }

        public void AtualizaPecItemRevenda(ObtemRegistroItensEmConferenciaResult item, int Empresa, int Revenda, double qtdConf)
        {
            string strSQL;

            var parametros = new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                ItemEstoque = item.ItemEstoque
            };

            // Quantities of 0.1 or less are written as zero, and larger ones with two decimals, so
            // 3.456 becomes 3.46.
            if (qtdConf > 0.1)
            {
                //Atualiza PecItemRevenda
                strSQL = "   set QTD_CONFERENCIA = " + qtdConf.ToString("F2").Replace(",", ".");
            }
            else
            {
                strSQL = "   set QTD_CONFERENCIA = 0 ";
            }

            string compPendente = DbContext.ObterScalar<string>(@"  Select  COMPROMETE_ITEM_PENDENTE
                                                                            from    PEC_PARAMETRO
                                                                            where   EMPRESA = :Empresa
                                                                            and     REVENDA = :Revenda",
                                                                            new
                                                                            {
                                                                                Empresa = Empresa,
                                                                                Revenda = Revenda
                                                                            });
            if (compPendente != null)
            {
                // The update runs only when the branch parameter COMPROMETE_ITEM_PENDENTE is "S".
                // Otherwise nothing is written, not even the checking quantity, and that includes
                // a missing parameter row.
                if (compPendente == "S")
                {
                    // Only items tied to an order get the committed-quantity fragment added after
                    // the SET.
                    if (!String.IsNullOrEmpty(item.Pedido))
                    {
                        strSQL += CriaCamposPecItemRevenda(item, Empresa, Revenda);
                    }

                    strSQL = "Update PEC_ITEM_REVENDA " + strSQL + " \n" + "                                            where EMPRESA = :Empresa\n" +
                             "                                            and REVENDA = :Revenda\n" + "                                            and ITEM_ESTOQUE = :ItemEstoque ";

                    DbContext.Execute(strSQL, parametros);
                }
            }
        }

        public void LiberaItensConferencia(EncerraItensEmConferenciaModel model)
        {
            double qtdConf;

            if (model.ListaItens != null)
            {
                foreach (ObtemRegistroItensEmConferenciaResult item in model.ListaItens)
                {
                    // SemQuantidade is set to "S" first, so the second half of the condition below
                    // accepts every item counted as zero, checked or not.
                    item.SemQuantidade = "S";

                    if ((item.Conferencia == "S" && item.QtdConferida > 0.0001) || (item.QtdConferida < 0.0001 && item.SemQuantidade == "S"))
                    {
                        AtualizaQtdLitigio(item, model.Empresa, model.Revenda);

                        // The branch's checking quantity is read after litigation is updated, and
                        // an item with none skips the remaining steps.
                        qtdConf = QtdConferencia(model.Empresa, model.Revenda, item.ItemEstoque);

                        if (qtdConf > 0.0001)
                        {
                            // Zeroing runs first, so a line with a null checked quantity holds 0
                            // before AtualizaQtdConferida reads it and adds to it.
                            ZerarQtdConferida(item, model.Empresa, model.Revenda);

                            // The new checking quantity is the current one, minus this line's
                            // quantity, plus the line's checked quantity read before the update.
                            // Example: 12 in checking, a line of 5 and 2 previously checked give
                            // 9.
                            qtdConf = (qtdConf - item.Quantidade) + AtualizaQtdConferida(item, model.Empresa, model.Revenda);

                            AtualizaPecItemRevenda(item, model.Empresa, model.Revenda, qtdConf);
                        }
                    }
                }
            }
        }

        public double QtdConferencia(int Empresa, int Revenda, int ItemEstoque)
        {
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            var parametros = new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                ItemEstoque = ItemEstoque
            };
            strSQL.Append(@" select QTD_CONFERENCIA
                                   from PEC_ITEM_REVENDA
                                  where EMPRESA =  :Empresa
                                    and REVENDA =  :Revenda
                                    and ITEM_ESTOQUE = :ItemEstoque ");
            // The quantity is read by company, branch and item; LiberaItensConferencia treats
            // 0.0001 or less as none.
            return DbContext.ObterScalar<double>(strSQL.ToString(), parametros);
        }
    }
}
