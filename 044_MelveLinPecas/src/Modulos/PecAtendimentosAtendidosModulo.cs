/*
 * Queries a dealer's completed service records (attendances) and their items, computes totals and
 * profitability, and moves an attendance's Auto Busca status forward. Every query starts from
 * SqlConsultaAtendimentosAtendidos, which builds one base SELECT and takes the caller's filter
 * text. The detail lookup and the status change pass the same four-key filter; the list lookup
 * builds its filter from whichever parameters are filled. Each entry point first asks
 * PecAutoBuscaModulo whether the dealer integrates Auto Busca, and that answer decides both the
 * extra columns and joins and which Auto Busca filters may be added.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Every method here that reads or writes goes through DbContext with named bind parameters
    /// (":Name"), so values are never concatenated into the SQL text.
    /// </summary>
    public class PecAtendimentosAtendidosModulo : BaseModulo
    {
        /// <summary>
        /// Origin code sent in every RevendaIntegraAutoBusca call made by the methods here;
        /// VerificaConfiguracao passes the caller's identifier instead.
        /// </summary>
        const int CodigoOrigem = 3;

        /// <summary>
        /// Monta a string da consulta para atendimentos atendidos-
        /// </summary>
        /// <param name="sPvAutoBusca">True (PV_AUTO_BUSCA = 'S') - False (PV_AUTO_BUSCA['N' || 'NULL']) define se vai usar os parametros do pv auto busaca</param>
        /// <param name="sqlConsulta"></param>
        /// <returns></returns>
        public string SqlConsultaAtendimentosAtendidos(bool sPvAutoBusca, string sqlConsulta)
        {
            // Base column list, always selected; columns are aliased to PascalCase names for the
            // result rows.
            var sql = @"SELECT 
                                FMC.EMPRESA Empresa,
	                            FMC.REVENDA Revenda,
	                            FMC.CONTATO Contato,
	                            CLI.NOME NomeCliente,
	                            FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida,
	                            FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
	                            FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
	                            FMC.TIPO_TRANSACAO TipoTransacao,
	                            FMC.CONTADOR Contador,
	                            USU.NOME NomeUsuario,
	                            TPT.DES_TIPO_TRANSACAO DescricaoTipoTransacao,
	                            FMC.TOT_NOTA_FISCAL TotalNotaFiscal,
	                            FMC.NUMERO_COO_CUPOM NumeroCooCupom,
	                            FMC.CONTADOR_CUPOM_FISCAL ContadorCupomFiscal,
	                            FMC.DEPARTAMENTO Departamento,
	                            FMC.CLIENTE Cliente";
            // The Auto Busca columns are added only when the dealer integrates, because they come
            // from the CC and FAP aliases that are joined only in that case.
            if (sPvAutoBusca)
            {
                sql += @", CC.ORDER_ID_AUTO_BUSCA OrderIdAutoBusca,
                                CC.STATUS_AUTO_BUSCA StatusAutoBusca,
	                            FAP.PUBLIC_ID PublicId,
	                            FAP.SHIPMENT_CODE ShipmentCode";
            }
            // Left joins keep an attendance in the result even when its user, customer or
            // transaction type has no matching row; those names then come back null.
            sql += @"  FROM 
                                FAT_MOVIMENTO_CAPA FMC
                                LEFT OUTER JOIN GER_USUARIO USU ON (FMC.USUARIO = USU.USUARIO)
                                LEFT OUTER JOIN FAT_CLIENTE CLI ON (FMC.CLIENTE = CLI.CLIENTE)
                                LEFT OUTER JOIN FAT_TIPO_TRANSACAO TPT ON (FMC.TIPO_TRANSACAO = TPT.TIPO_TRANSACAO)";
            // Must use the same flag as the column block above, or the SELECT would reference CC
            // and FAP without their joins.
            if (sPvAutoBusca)
            {
                // FAP is joined through CC's order id, so an attendance with no Auto Busca order
                // still appears, with null Auto Busca columns.
                sql += @"  LEFT OUTER JOIN CAC_CONTATO CC ON (
		                                        CC.EMPRESA = FMC.EMPRESA
		                                        AND CC.REVENDA = FMC.REVENDA
		                                        AND CC.CONTATO = FMC.CONTATO
		                                        )
                                LEFT OUTER JOIN FOR_AUTO_BUSCA_PEDIDO FAP ON (
		                                            FAP.EMPRESA = CC.EMPRESA
		                                            AND FAP.REVENDA = CC.REVENDA
		                                            AND FAP.ORDER_ID = CC.ORDER_ID_AUTO_BUSCA)";
            }
            // The filter text is inserted right after the Revenda condition, so it must start with
            // " AND" and hold only placeholders; ORDER BY CONTATO is always appended last.
            sql = sql + @"  WHERE 
                                FMC.EMPRESA = :Empresa
                                AND FMC.REVENDA = :Revenda" + sqlConsulta + @" ORDER BY FMC.CONTATO";

            return sql;
        }

        /// <summary>
        /// Retorna uma lista com as informações partir dos parametros informados.
        /// Informe os parametros "Usuario" e "Cliente" para um consulta rapida indexada.
        /// </summary>
        /// <param name="parametros"></param>
        /// <returns></returns>
        public List<PecAtendimentosAtendidosModel> ConsultaAtendimentosAtendidos(PecParametrosAtendimentosAtendidosModel parametros)
        {
            // Starts empty so that, with no optional filter, the query is limited only by Empresa
            // and Revenda.
            string sqlFiltro = "";
            string SqlFinal;

            // The integration flag is resolved before building the filter, because the Auto Busca
            // conditions below reference CC, which exists only when this is true.
            bool sPvAutoBusca = new PecAutoBuscaModulo().RevendaIntegraAutoBusca(new IdentificadorBaseAtendimentoModel()
            {
                CodigoOrigem = CodigoOrigem,
                Empresa = parametros.Empresa,
                Revenda = parametros.Revenda,
                Usuario = 0
            });

            // Rejects a search where Usuario, Cliente and DataInicial are all null,
            // ListarTodosAtendimentosAutoBusca is false and OrderIdAutoBusca is null; any one of
            // those lets the search run.
            if (parametros.Usuario == null && parametros.Cliente == null && parametros.DataInicial == null && (parametros.ListarTodosAtendimentosAutoBusca == false && parametros.OrderIdAutoBusca == null))
                throw new BeltaroParametrosRequestInvalidos("Para realizar a pesquisa, preencha um dos campos disponíveis requiridos (Usuário, Data inicial, Listar todos os atendimentos Auto Busca, Order ID).");

            // Each filled parameter adds one fixed condition; the conditions are ANDed, so filling
            // Usuario and Cliente returns only attendances matching both.
            if (parametros.Usuario != null)
            {
                sqlFiltro += " AND FMC.USUARIO = :Usuario";
            }
            if (parametros.Cliente != null)
            {
                sqlFiltro += " AND FMC.CLIENTE = :Cliente";
            }
            // The contact range needs ContatoInicial: with both bounds it is inclusive (e.g. 10
            // and 20 keep 10 through 20); with only ContatoInicial it is an exact match;
            // ContatoFinal alone is ignored.
            if (parametros.ContatoInicial != null)
            {
                if (parametros.ContatoFinal != null)
                {
                    sqlFiltro += " AND FMC.CONTATO >= :ContatoInicial";
                    sqlFiltro += " AND FMC.CONTATO <= :ContatoFinal";
                }
                else
                {
                    sqlFiltro += " AND FMC.CONTATO = :ContatoInicial";
                }
            }
            // Dates follow the same rule: DataInicial with DataFinal gives an inclusive BETWEEN,
            // DataInicial alone an exact match, and DataFinal alone is ignored.
            if (parametros.DataInicial != null)
            {
                if (parametros.DataFinal != null)
                {
                    sqlFiltro += " AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DataInicial AND :DataFinal";
                }
                else
                {
                    sqlFiltro += " AND FMC.DTA_ENTRADA_SAIDA = :DataInicial";
                }
            }
            // Auto Busca filters are added only for integrating dealers, since they reference CC.
            if (sPvAutoBusca)
            {
                // Listing all Auto Busca attendances takes precedence; when it is true,
                // OrderIdAutoBusca is not applied even if it is filled.
                if (parametros.ListarTodosAtendimentosAutoBusca == true)
                {
                    sqlFiltro += " AND CC.ORDER_ID_AUTO_BUSCA is not null";
                }
                else if (parametros.OrderIdAutoBusca != null)
                {
                    sqlFiltro += " AND CC.ORDER_ID_AUTO_BUSCA = :OrderIdAutoBusca";
                }
            }

            // The filter built above goes into the shared base query, which adds the Auto Busca
            // columns and joins under the same flag.
            SqlFinal = SqlConsultaAtendimentosAtendidos(sPvAutoBusca, sqlFiltro);

            // Every parameter is passed whether or not its condition was added; only the
            // placeholders present in the final SQL are used.
            return DbContext.ObterLista<PecAtendimentosAtendidosModel>(SqlFinal, new
            {
                parametros.Empresa,
                parametros.Revenda,
                parametros.Usuario,
                parametros.Cliente,
                parametros.ContatoInicial,
                parametros.ContatoFinal,
                parametros.DataInicial,
                parametros.DataFinal,
                parametros.OrderIdAutoBusca
            });
        }

        /// <summary>
        /// Retorna os detalhes do atendimento
        /// </summary>
        /// <param name="parametros"></param>
        /// <returns></returns>
        public PecAtendimentosAtendidosDetalhesModel ConsultaAtendimentosAtendidosDetalhes(PecParametrosAtendimentosAtendidosDetalhesModel parametros)
        {
            string SqlFiltroDetalhes, SqlFinal;

            // Same integration check as the list query, so the detail row carries the Auto Busca
            // columns when the dealer integrates.
            bool sPvAutoBusca = new PecAutoBuscaModulo().RevendaIntegraAutoBusca(new IdentificadorBaseAtendimentoModel()
            {
                CodigoOrigem = CodigoOrigem,
                Empresa = parametros.Empresa,
                Revenda = parametros.Revenda,
                Usuario = 0
            });

            // Note number, series, transaction type and counter, together with Empresa and
            // Revenda, select a single movement header.
            SqlFiltroDetalhes = @" AND FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                    AND FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                    AND FMC.TIPO_TRANSACAO = :TipoTransacao
                                    AND FMC.CONTADOR = :Contador";
            SqlFinal = SqlConsultaAtendimentosAtendidos(sPvAutoBusca, SqlFiltroDetalhes);

            // Obter reads a single header; a null result is handled below.
            var atendimentosAtendidosDetalhes = DbContext.Obter<PecAtendimentosAtendidosDetalhesModel>(SqlFinal, new
            {
                parametros.Empresa,
                parametros.Revenda,
                parametros.NumeroNotaFiscal,
                parametros.SerieNotaFiscal,
                parametros.TipoTransacao,
                parametros.Contador
            });
            // Stops before loading items when no header matches the keys.
            if (atendimentosAtendidosDetalhes == null)
                throw new BeltaroParametrosRequestInvalidos("Não foi possível localizar os dados dos detalhes do atendimento. Revise as configurações de filtro especificadas.");

            // Items are read with the same keys as the header, then the totals are computed from
            // them and copied onto the header.
            atendimentosAtendidosDetalhes.ItensDoAtendimento = ConsultaAtendimentosAtendidosDetalhesItens(parametros);

            // For example, an empty item list leaves Total, Rentabilidade and
            // RentabilidadePercentual at 0.
            var calculoItensDoAtendimento = CalculoAtendimentosAtendidosDetalhesItens(atendimentosAtendidosDetalhes.ItensDoAtendimento);
            atendimentosAtendidosDetalhes.Rentabilidade = calculoItensDoAtendimento.Rentabilidade;
            atendimentosAtendidosDetalhes.RentabilidadePercentual = calculoItensDoAtendimento.RentabilidadePercentual;
            atendimentosAtendidosDetalhes.Total = calculoItensDoAtendimento.Total;

            return atendimentosAtendidosDetalhes;
        }

        /// <summary>
        /// Retorna os itens e valores do atendimento atendido
        /// </summary>
        /// <param name="parametros"></param>
        /// <returns></returns>
        public List<PecAtendimentosAtendidosDetalhesItens> ConsultaAtendimentosAtendidosDetalhesItens(PecParametrosAtendimentosAtendidosDetalhesModel parametros)
        {
            string SqlFinal;

            // Items link to stock through PEC_ITEM_RELACAO on the public item code; both joins are
            // outer, so an item with no relation still returns, with null ItemEstoquePub and
            // DesItemEstoque. ValIcms is computed in SQL, e.g. base 200 at rate 18 gives 200 * 18
            // / 100 = 36.
            SqlFinal = @"SELECT
	                                PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
	                                PIE.DES_ITEM_ESTOQUE DesItemEstoque,
	                                FMI.QUANTIDADE Quantidade,	
	                                FMI.VAL_DESCONTO ValDesconto,
	                                FMI.VAL_TOTAL_REAL_ITEM ValTotalRealItem,
	                                (FMI.BASE_ICMS * FMI.ALIQUOTA_ICMS / 100) ValIcms,
	                                FMI.VAL_PIS ValPis,
	                                FMI.VAL_COFINS ValCofins,
	                                FMI.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
                                    FMI.VAL_CUSTO_MEDIO ValCustoMedio,
	                                FMI.VAL_FRETE ValFrete
                                FROM
	                                FAT_MOVIMENTO_ITEM FMI
                                LEFT OUTER JOIN PEC_ITEM_RELACAO PIR ON
	                                (FMI.EMPRESA = PIR.EMPRESA)
	                                AND (FMI.ITEM_ESTOQUE = PIR.ITEM_PUBLICO)
                                LEFT OUTER JOIN PEC_ITEM_ESTOQUE PIE ON
	                                (PIR.EMPRESA = PIE.EMPRESA)
	                                AND (PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                                WHERE
	                                FMI.EMPRESA = :Empresa
	                                AND FMI.REVENDA = :Revenda   
                                    AND FMI.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                    AND FMI.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                    AND FMI.TIPO_TRANSACAO = :TipoTransacao
                                    AND FMI.CONTADOR = :Contador";

            // Uses the same six keys as the header lookup, on FAT_MOVIMENTO_ITEM instead of
            // FAT_MOVIMENTO_CAPA.
            var atendimentosAtendidosDetalhesItens = DbContext.ObterLista<PecAtendimentosAtendidosDetalhesItens>(SqlFinal, new
            {
                parametros.Empresa,
                parametros.Revenda,
                parametros.NumeroNotaFiscal,
                parametros.SerieNotaFiscal,
                parametros.TipoTransacao,
                parametros.Contador
            });

            return atendimentosAtendidosDetalhesItens;
        }

        /// <summary>
        /// Calcula o Total, Rentabilidade e Rentabilidade percentual.
        /// </summary>
        /// <param name="itensDoAtendimento"></param>
        /// <returns></returns>
        public PecCalculoAtendimentosAtendidosDetalhesItens CalculoAtendimentosAtendidosDetalhesItens(List<PecAtendimentosAtendidosDetalhesItens> itensDoAtendimento)
        {
            // Starts every result at zero, which is what is returned when the items give no
            // positive total or cost.
            PecCalculoAtendimentosAtendidosDetalhesItens item = new PecCalculoAtendimentosAtendidosDetalhesItens()
            {
                Rentabilidade = 0,
                RentabilidadePercentual = 0,
                Total = 0
            };

            // Running sums over all items: net sale value, average cost, and taxes (ICMS + PIS +
            // COFINS).
            double totalAtendimentoAtendido = 0, custoTotalAtendimentoAtendido = 0, totalIcmsPisCofins = 0;


            foreach (var itemAtendAtendido in itensDoAtendimento)
            {
                // Taxes are kept apart from cost and only subtracted when profitability is
                // computed.
                totalIcmsPisCofins += (double)(itemAtendAtendido.ValIcms + itemAtendAtendido.ValPis + itemAtendAtendido.ValCofins);
                custoTotalAtendimentoAtendido += (double)itemAtendAtendido.ValCustoMedio;

                // An item's value is real total minus discount minus franchise discount plus
                // freight; e.g. 100 - 10 - 5 + 15 = 100.
                totalAtendimentoAtendido += 
                    (double)(((itemAtendAtendido.ValTotalRealItem - itemAtendAtendido.ValDesconto) - itemAtendAtendido.ValDescontoFranquia) + itemAtendAtendido.ValFrete);
            }

            // Total is set whether or not profitability is computed below.
            item.Total = totalAtendimentoAtendido.Arredonda(2);

            // Profitability needs both a positive total and a positive cost; this also keeps the
            // percentage from dividing by zero.
            if (totalAtendimentoAtendido > 0 && custoTotalAtendimentoAtendido > 0)
            {
                // The cost variable is reused to hold the profit: total - (cost + taxes). With
                // total 100, cost 60 and taxes 12 + 1.65 + 7.6 = 21.25, profit is 18.75.
                item.Rentabilidade = custoTotalAtendimentoAtendido = totalAtendimentoAtendido - (custoTotalAtendimentoAtendido + totalIcmsPisCofins);
                // Percentage of profit over total, passed through Arredonda(2): 18.75 / 100 * 100
                // = 18.75. Rentabilidade itself is stored without Arredonda.
                item.RentabilidadePercentual = (custoTotalAtendimentoAtendido / totalAtendimentoAtendido * 100).Arredonda(2);
            }

            return item;
        }

        /// <summary>
        /// Altera o status do atendimento autobusca.
        /// </summary>
        /// <param name="parametros"></param>
        /// <param name="statusAutoBuscaNovo"></param>
        /// <exception cref="BeltaroParametrosRequestInvalidos"></exception>
        public void AlterarStatusAutoBusca(PecParametrosAtendimentosAtendidosDetalhesModel parametros, string statusAutoBuscaNovo)
        {
            // The accepted statuses; the status is checked against these before any database
            // access.
            var statusList = new string[] { "pronto_para_entrega", "saiu_para_entrega", "entregue_finalizado" };

            // A status is accepted when it contains one of the three values as a substring.
            if (!statusList.Any(s => statusAutoBuscaNovo.Contains(s)))
                throw new BeltaroParametrosRequestInvalidos("Status Auto Busca não disponível. Revise as configurações de parâmetros especificados.");

            string SqlFinal, SqlFiltroDetalhes;

            // The flag decides whether the header query selects StatusAutoBusca and
            // OrderIdAutoBusca; without it those columns are not read.
            bool sPvAutoBusca = new PecAutoBuscaModulo().RevendaIntegraAutoBusca(new IdentificadorBaseAtendimentoModel()
            {
                CodigoOrigem = CodigoOrigem,
                Empresa = parametros.Empresa,
                Revenda = parametros.Revenda,
                Usuario = 0
            });

            SqlFiltroDetalhes = @" AND FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                    AND FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                    AND FMC.TIPO_TRANSACAO = :TipoTransacao
                                    AND FMC.CONTADOR = :Contador";
            SqlFinal = SqlConsultaAtendimentosAtendidos(sPvAutoBusca, SqlFiltroDetalhes);

            // Reuses the detail query and filter so the status is read from the same joined row
            // that the detail screen shows.
            PecAtendimentosAtendidosModel atendimentosAtendidosDetalhes = DbContext.Obter<PecAtendimentosAtendidosDetalhesModel>(SqlFinal, new
            {
                parametros.Empresa,
                parametros.Revenda,
                parametros.NumeroNotaFiscal,
                parametros.SerieNotaFiscal,
                parametros.TipoTransacao,
                parametros.Contador
            });
            // Nothing is written when the header cannot be found.
            if (atendimentosAtendidosDetalhes == null)
                throw new BeltaroParametrosRequestInvalidos("Não foi possível localizar os dados do atendimento. Revise as configurações de filtro especificadas.");

            // Setting the current status again returns without writing anything, so no duplicate
            // history row is created.
            if (atendimentosAtendidosDetalhes.StatusAutoBusca == statusAutoBuscaNovo)
                return;

            //retorna o tipo de entrega do pedido
            SqlFinal = @"   SELECT
                                FABP.SHIPMENT_CODE
                            FROM

                                FOR_AUTO_BUSCA_PEDIDO FABP
                            WHERE

                                FABP.EMPRESA = :Empresa
                                AND FABP.REVENDA = :Revenda
                                AND FABP.ORDER_ID = :OrderId";

            // A missing order id is sent as 0, and a missing shipment code becomes an empty
            // string, so the Equals checks below never see null.
            string ShipmentCode = DbContext.ObterScalar<string>(SqlFinal, new
            {
                atendimentosAtendidosDetalhes.Empresa,
                atendimentosAtendidosDetalhes.Revenda,
                OrderId = atendimentosAtendidosDetalhes.OrderIdAutoBusca.GetValueOrDefault()
            }) ?? string.Empty;

            // Orders shipped as loggi_expressa may only be set to pronto_para_entrega; the other
            // two statuses are refused.
            if ((statusAutoBuscaNovo.Equals("entregue_finalizado")
                | statusAutoBuscaNovo.Equals("saiu_para_entrega")) && ShipmentCode.Equals("loggi_expressa"))
                throw new BeltaroParametrosRequestInvalidos("Status não permitido para pedidos com entrega do tipo <LOGGI EXPRESSA>.");

            // Orders picked up locally cannot be set to saiu_para_entrega. The comparisons are
            // exact, so an empty shipment code passes both checks.
            if (statusAutoBuscaNovo.Equals("saiu_para_entrega") && ShipmentCode.Equals("retirada_local"))
                throw new BeltaroParametrosRequestInvalidos("Status não permitido para pedidos com entrega do tipo <RETIRADA LOCAL>.");

            //insere o novo status autobusca
            SqlFinal = @"   SELECT
	                            FABPS.STATUS
                            FROM
	                            FOR_AUTO_BUSCA_PEDIDO_STATUS FABPS
                            WHERE
	                            FABPS.EMPRESA = :Empresa
	                            AND FABPS.REVENDA = :Revenda
	                            AND FABPS.ORDER_ID = :OrderId
	                            AND FABPS.STATUS = :Status";
            // A status row that already exists for this order, even one that is not the current
            // status, counts as registered.
            bool statusExiste = !string.IsNullOrEmpty(DbContext.ObterScalar<string>(SqlFinal, new
            {
                atendimentosAtendidosDetalhes.Empresa,
                atendimentosAtendidosDetalhes.Revenda,
                OrderId = atendimentosAtendidosDetalhes.OrderIdAutoBusca.GetValueOrDefault(),
                Status = statusAutoBuscaNovo
            }) ?? string.Empty);

            // Refuses to record the same status twice for an order, e.g. going back to a status
            // that was registered earlier.
            if (statusExiste)
                throw new BeltaroParametrosRequestInvalidos($"O status [{statusAutoBuscaNovo}] já foi registrado para este pedido.");

            // The history row is inserted before the contact is updated, so if the insert throws,
            // CAC_CONTATO keeps its old status.
            new ForAutoBuscaPedidoStatusModulo(
                atendimentosAtendidosDetalhes.Empresa,
                atendimentosAtendidosDetalhes.Revenda,
                statusAutoBuscaNovo,
                atendimentosAtendidosDetalhes.OrderIdAutoBusca.GetValueOrDefault()).Insert();

            //atualiza o status autobusca no atendimento.
            SqlFinal = @"   UPDATE
	                            CAC_CONTATO
                            SET
	                            STATUS_AUTO_BUSCA = :StatusAutoBusca,
	                            DTA_STATUS_AUTO_BUSCA = :DtaStatusAutoBusca
                            WHERE
	                            EMPRESA = :Empresa
	                            AND REVENDA = :Revenda
	                            AND CONTATO = :Contato";

            // Stores the new status with the server's local time on the contact row, found by
            // Empresa, Revenda and Contato from the header.
            DbContext.Execute(SqlFinal, new
            {
                atendimentosAtendidosDetalhes.Empresa,
                atendimentosAtendidosDetalhes.Revenda,
                atendimentosAtendidosDetalhes.Contato,
                StatusAutoBusca = statusAutoBuscaNovo,
                DtaStatusAutoBusca = DateTime.Now
            });
        }

        public PecConfiguracaoAtendimentosAtendidos VerificaConfiguracao(IdentificadorBaseAtendimentoModel parametros)
        {
            // Reports only whether the dealer integrates Auto Busca, using the identifier exactly
            // as the caller supplied it.
            PecConfiguracaoAtendimentosAtendidos configuracaoAtendimento = new()
            {
                RevendaUsaAutoBusca = new PecAutoBuscaModulo().RevendaIntegraAutoBusca(parametros)
            };

            return configuracaoAtendimento;
        }
    }
}
