/*
 * Reads, totals and updates service-visit records in OFI_ATENDIMENTO and its request tables, keyed
 * by empresa, revenda and contato. The summary lookup runs the VerificaClienteLGPD check on the
 * client it finds. The paginated history builds its SQL from a base query plus filters, while the
 * situation list is built in memory and paged. MostraTotais and MostraTotalPorTipo sum service and
 * part lines from OFI_SERVICO_SOLICITADO and OFI_PECA_SOLICITADA. MostraTotalPorTipo also hands
 * the part lines to CalculaTotalPecas, which fills in a profitability percentage. The other
 * methods are single-statement reads and updates that take an optional transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Oficina.Atendimento;
using MelveLin.DTO.Results.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Model;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.DTO.Models.Oficina.ConsultaOsEncerradaPeriodo;

namespace MelveLin.Oficina.Modulo
{

    public partial class OfiAtendimentoModulo : BaseModulo, IOfiAtendimentoModulo
    {
        /// <summary>
        /// Loads the visit summary with the SQL from SqlObterResumoAtendimento. The client check
        /// then runs on the Empresa, Revenda and Cliente taken from the returned row, not on the
        /// parameters, with the key "LIBERA_ATENDOFICINA".
        /// </summary>
        public ObterVisaoGeralAtendimentoResult ObterVisaoGeralAtendimento(int empresa, int revenda, long contato)
        {
            ObterVisaoGeralAtendimentoResult atendimento = DbContext.Obter<ObterVisaoGeralAtendimentoResult>(SqlObterResumoAtendimento(),
                new { empresa, revenda, contato });

            // When no row matches, the summary is null and the check is skipped, so a missing
            // visit returns null without touching the client module.
            if(atendimento != null)
            {
                _fatClienteModulo.VerificaClienteLGPD(atendimento.Empresa, atendimento.Revenda, atendimento.Cliente, "LIBERA_ATENDOFICINA");
            }

            return atendimento;
        }

        public SQLPaginacaoResultado<ProcurarAtendimentoResult> RetornarClienteAtendimentoHistoricoPaginado(SQLPaginacaoRequest<AtendimentoAutoshopRequestFiltroModel, FiltroAtendimentoAutoshopPaginadoRequest> request)
        {
            // A null TeleVendas counts as false here and again on the next line, so the base query
            // and its filters are always built for the same mode.
            string sql = RetornarSqlConsultaProcurarAtendimento(request.DadosAdicionais.TeleVendas ?? false);

            sql += RetornarFiltrosConsultaProcurarAtendimentoPaginado(request.DadosAdicionais, request.DadosAdicionais.TeleVendas ?? false);

            // This replaces any ordering the caller sent, so the history always comes back newest
            // contact first, on the CcDtaContato column.
            request.Ordenar = new SQLPaginacaoRequestOrdenar { Coluna = CcDtaContato, Ordem = " DESC " };


            // Runs the composed SQL through the shared pagination helper. The request carries the
            // filters and the ordering set above.
            return new SQLPaginacao().SQLPaginationExecute<AtendimentoAutoshopRequestFiltroModel, FiltroAtendimentoAutoshopPaginadoRequest, ProcurarAtendimentoResult>(request, sql, true, "OA.CONTATO");
        }

        /// <summary>
        /// OBTÉM BASE DE TIPOS DE SITUAÇÕES DE ATENDIMENTO
        /// </summary>    
        /// <returns>
        /// Lista de 'TipoSituacaoResult', representando os registros encontrados.
        /// </returns>
        public SQLPaginacaoResultado<TipoSituacaoResult> ObterTiposSituacoesPaginado(SQLPaginacaoRequest<TipoSituacaoSelRegistroModel, SQLPaginacaoDadosAdicionaisVazio> request)
        {
            // The situation codes are a fixed list in memory, not read from the database. Code 6
            // (ORÇADO) is inserted right after code 1.
            var tiposSituacoes = new List<TipoSituacaoResult>();
            tiposSituacoes.Add(new TipoSituacaoResult(0, "TODOS"));
            tiposSituacoes.Add(new TipoSituacaoResult(1, "ABERTO"));
            tiposSituacoes.Add(new TipoSituacaoResult(6, "ORÇADO"));
            tiposSituacoes.Add(new TipoSituacaoResult(2, "ORDEM DE SERVIÇO"));
            tiposSituacoes.Add(new TipoSituacaoResult(3, "ENCERRADO"));
            tiposSituacoes.Add(new TipoSituacaoResult(4, "CANCELADO"));
            tiposSituacoes.Add(new TipoSituacaoResult(5, "FRENTE DE CAIXA"));

            // This ordering replaces the one in the request before PaginarLista runs. The order
            // shown therefore follows the Situacao value rather than the insertion order above.
            request.Ordenar = new SQLPaginacaoRequestOrdenar { Coluna = "Situacao", Ordem = "ASC" };

            return ListaPaginacao.PaginarLista(tiposSituacoes, request);
        }

        /// <summary>
        /// Método responsável por excluir os registros do atendimento, não existindo nenhuma vinculação ao movimento do caixa 
        /// </summary>    
        /// <param name="empresa, revenda e contato">Chaves primárias da tabela.(empresa, revenda e contato da Ordem de Serviço selecionada).
        /// Propriedades de tela.</param>
        /// <returns>
        /// Void, sem retorno.
        /// </returns>
        public void ExcluirAtendimento(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Only the OFI_ATENDIMENTO row that matches all three key parts is deleted. Rows in
            // other tables are left for the caller to handle.
            string sql = @"DELETE FROM OFI_ATENDIMENTO
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda
                                  AND CONTATO = :contato";

            // Pass the caller's transaction so the delete commits or rolls back together with the
            // caller's other steps.
            DbContext.Execute(sql, new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// OBTÉM TOTAIS GERAIS (SERVIÇOS / PEÇAS)
        /// </summary>    
        /// <returns>
        /// Retorna um objeto modelo 'MostraTotaisResult'
        /// </returns>
        public MostraTotaisResult MostraTotais(MostraTotaisRequest request)
        {
            MostraTotaisResult retorno = new MostraTotaisResult();
            // The revenda's brand decides below whether warranty and revision service lines are
            // truncated or rounded.
            string marca = new GerRevendaModulo(request.Empresa, request.Revenda).Marca;
            // UNION ALL keeps duplicate rows, so two identical lines are both counted. Tipo 'S'
            // marks service lines and 'P' marks part lines. The join to OFI_SOLICITACAO adds each
            // line's TipoServicoOs. The named parameters are bound from the request's Empresa,
            // Revenda and Contato properties.
            const string aux = @"Select 'S' Tipo, 
                        SO.TIPO_SERVICO_OS TipoServicoOs, 
                        SE.VAL_UNITARIO ValUnitario, 
                        SE.QUANTIDADE Quantidade, 
                        SE.VAL_DESCONTO ValDesconto
                     from OFI_SERVICO_SOLICITADO SE, OFI_SOLICITACAO SO
                    where SO.EMPRESA = SE.EMPRESA
                      and SO.REVENDA = SE.REVENDA
                      and SO.CONTATO = SE.CONTATO
                      and SO.NRO_SOLICITACAO = SE.NRO_SOLICITACAO
                      and SE.EMPRESA = :Empresa
                      and SE.REVENDA = :Revenda
                      and SE.CONTATO = :Contato
                    union all 
                   Select 'P' Tipo, 
                        SO.TIPO_SERVICO_OS TipoServicoOs, 
                        PE.VAL_UNITARIO ValUnitario, 
                        PE.QUANTIDADE Quantidade, 
                        PE.VAL_DESCONTO ValDesconto
                     from OFI_PECA_SOLICITADA PE, OFI_SOLICITACAO SO
                    where SO.EMPRESA = PE.EMPRESA
                      and SO.REVENDA = PE.REVENDA
                      and SO.CONTATO = PE.CONTATO
                      and SO.NRO_SOLICITACAO = PE.NRO_SOLICITACAO
                      and PE.EMPRESA = :Empresa
                      and PE.REVENDA = :Revenda
                      and PE.CONTATO = :Contato ";

            var consultaTotalServicoModels = DbContext.ObterLista<ConsultaTotalServicoModel>(aux, request);
            double totServicos = 0, totPecas = 0;

            // Each line adds Quantidade times ValUnitario, rounded or truncated with precision -2,
            // minus ValDesconto. The discount is taken off after the rounding step, not before it.
            foreach (var dado in consultaTotalServicoModels)
            {
                if (dado.Tipo == 'S')
                {
                    // For brand "GM", service lines whose own TipoServicoOs is Garantia or Revisao
                    // use TruncaValor instead of RoundToCNP. Other brands and types fall through
                    // to RoundToCNP.
                    if (marca == "GM" && (dado.TipoServicoOs == (int)ETipoServicoOrcamento.Garantia || dado.TipoServicoOs == (int)ETipoServicoOrcamento.Revisao))
                    {
                        // A null unit price or discount counts as 0. For example, Quantidade 2
                        // with ValUnitario null and ValDesconto 5 adds -5 to the services total.
                        totServicos += CNPUtils.TruncaValor((dado.Quantidade * (dado.ValUnitario ?? 0)), -2) - (dado.ValDesconto ?? 0);
                        continue;
                    }
                    totServicos += CNPUtils.RoundToCNP((dado.Quantidade * (dado.ValUnitario ?? 0)), -2) - (dado.ValDesconto ?? 0);
                    continue;
                }

                // Part lines always use RoundToCNP, whatever the brand or service type.
                totPecas += CNPUtils.RoundToCNP((dado.Quantidade * (dado.ValUnitario ?? 0)), -2) - (dado.ValDesconto ?? 0);
            }

            retorno.TotServicos = totServicos;
            retorno.TotPecas = totPecas;
            // The grand total is the sum of the two running totals. For example, services 100 and
            // parts 50 give TotGeral 150.
            retorno.TotGeral = totServicos + totPecas;

            return retorno;
        }

        /// <summary>
        /// OBTÉM TOTAL POR TIPO (GARANTIA / EXTERNO / INTERNO)
        /// </summary>    
        /// <returns>
        /// Retorna um objeto modelo 'MostraTotalPorTipoResult'
        /// </returns>
        public MostraTotalPorTipoResult MostraTotalPorTipo(MostraTotalPorTipoRequest request, ISelPecaPaiSelectionModulo selPecaPaiSelectionModulo, IPecParametroModulo pecParametroModulo, ICacContatoModulo cacContatoModulo)
        {
            var GerRevendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda);
            var marcaUsuario = GerRevendaModulo.Marca;
            // The contact's origin is not used for the caption. It is passed to CalculaTotalPecas
            // as the origem argument.
            var marcaContato = cacContatoModulo.RetornaOrigemContato(request.Empresa, request.Revenda, request.Contato);

            // The caption stays "Total por Tipo" when the requested type matches none of the
            // checks below.
            MostraTotalPorTipoResult retorno = new MostraTotalPorTipoResult()
            {
                TotalPorTipoCaption = "Total por Tipo"
            };
            double rentabilidade = 0;

            // These checks are independent but all test the same value, so at most one of them
            // changes the caption.
            if (request.TipoServicoOs == (int)ETipoServicoOrcamento.Externo)
            {
                retorno.TotalPorTipoCaption = "Total por Tipo - Externo";
            }

            if (request.TipoServicoOs == (int)ETipoServicoOrcamento.Interno)
            {
                retorno.TotalPorTipoCaption = "Total por Tipo - Interno";
            }

            if (request.TipoServicoOs == (int)ETipoServicoOrcamento.Garantia)
            {
                retorno.TotalPorTipoCaption = "Total por Tipo - Garantia";
            }

            if (request.TipoServicoOs == (int)ETipoServicoOrcamento.Revisao)
            {
                retorno.TotalPorTipoCaption = "Total por Tipo - Revisão";
            }

            // The Contrato PMS caption applies only when the revenda brand is "SCA". For other
            // brands this type keeps the default caption.
            if (marcaUsuario == "SCA" && request.TipoServicoOs == (int)ETipoServicoOrcamento.ContratoPMS)
            {
                retorno.TotalPorTipoCaption = "Total por Tipo - Contrato PMS";
            }

            // Same service and part union as in MostraTotais, but limited to solicitations of the
            // requested TipoServicoOs, so every row shares that type.
            var comandoServicoPecasTot = @"Select 'S' Tipo, 
                        VAL_UNITARIO as ValUnitario, 
                        QUANTIDADE as Quantidade, 
                        VAL_DESCONTO as ValDesconto
                     from OFI_SERVICO_SOLICITADO SE, OFI_SOLICITACAO SO
                    where SE.EMPRESA = :Empresa
                      and SE.REVENDA = :Revenda 
                      and SE.CONTATO = :Contato
                      and SO.EMPRESA = SE.EMPRESA
                      and SO.REVENDA = SE.REVENDA
                      and SO.CONTATO = SE.CONTATO
                      and SO.NRO_SOLICITACAO = SE.NRO_SOLICITACAO
                      and SO.TIPO_SERVICO_OS = :TipoServicoOs
                    union ALL 
                        Select 'P' Tipo, 
                        VAL_UNITARIO as ValUnitario, 
                        QUANTIDADE as Quantidade, 
                        VAL_DESCONTO as ValDesconto
                     from OFI_PECA_SOLICITADA PE, OFI_SOLICITACAO SO
                    where PE.EMPRESA = :Empresa
                      and PE.REVENDA = :Revenda
                      and PE.CONTATO = :Contato
                      and SO.EMPRESA = PE.EMPRESA
                      and SO.REVENDA = PE.REVENDA
                      and SO.CONTATO = PE.CONTATO
                      and SO.NRO_SOLICITACAO = PE.NRO_SOLICITACAO
                    and SO.TIPO_SERVICO_OS = :TipoServicoOs ";

            var consultaTotalServicoModels = DbContext.ObterLista<ConsultaTotalServicoModel>(comandoServicoPecasTot, request);

            double totServicoPorTipo = 0;
            double totPecaPorTipo = 0;

            foreach (var dado in consultaTotalServicoModels)
            {
                if (dado.Tipo == 'S')
                {
                    // The request's type is used here instead of a per-line type, since the query
                    // already filtered on it. The GM truncation rule therefore applies to every
                    // service line or to none.
                    if (marcaUsuario == "GM" && (request.TipoServicoOs == (int)ETipoServicoOrcamento.Garantia || request.TipoServicoOs == (int)ETipoServicoOrcamento.Revisao))
                    {
                        totServicoPorTipo += CNPUtils.TruncaValor((dado.Quantidade * (dado.ValUnitario ?? 0)), -2) - (dado.ValDesconto ?? 0);
                        continue;
                    }

                    totServicoPorTipo += CNPUtils.RoundToCNP((dado.Quantidade * (dado.ValUnitario ?? 0)), -2) - (dado.ValDesconto ?? 0);
                    continue;
                }

                totPecaPorTipo += CNPUtils.RoundToCNP((dado.Quantidade * (dado.ValUnitario ?? 0)), -2) - (dado.ValDesconto ?? 0);
            }

            // Gets each part line again with its stock item. PrecoVenda is computed in the
            // database as unit price times quantity minus discount, cast to two decimals. It is
            // not rounded with RoundToCNP, so it can differ slightly from the line's share in
            // totPecaPorTipo.
            var comandoPecas = @"Select 
                            PE.ITEM_ESTOQUE ItemEstoque, 
                          PE.QUANTIDADE Quantidade, 
                          cast((VAL_UNITARIO * QUANTIDADE) - VAL_DESCONTO as number(17,2)) PrecoVenda
                     from OFI_PECA_SOLICITADA PE, OFI_SOLICITACAO SO
                       where PE.EMPRESA = :Empresa
                      and PE.REVENDA = :Revenda
                      and PE.CONTATO = :Contato
                      and SO.EMPRESA = PE.EMPRESA
                      and SO.REVENDA = PE.REVENDA
                      and SO.CONTATO = PE.CONTATO
                      and SO.NRO_SOLICITACAO = PE.NRO_SOLICITACAO
                      and SO.TIPO_SERVICO_OS = :TipoServicoOs ";
            var consultaPecasModels = DbContext.ObterLista<ConsultaPecasModel>(comandoPecas, request);

            // With no part lines, CalculaTotalPecas is not called and the profitability stays 0.
            if (consultaPecasModels.Any())
            {
                // The parts total from the first query is passed as totalPecas. Profitability
                // comes back through the ref argument.
                CalculaTotalPecas(request, selPecaPaiSelectionModulo, pecParametroModulo, marcaContato, totPecaPorTipo, consultaPecasModels, ref rentabilidade);
            }

            retorno.Rentabilidade = rentabilidade;
            retorno.TotServicosPorTipo = totServicoPorTipo;
            retorno.TotPecasPorTipo = totPecaPorTipo;
            retorno.TotGeralPorTipo = totServicoPorTipo + totPecaPorTipo;

            return retorno;
        }

        /// <summary>
        /// Works out a profitability percentage for the part lines of one service type. Each line's
        /// price is turned into a unit price, and the cost, per-item value and extra amounts are
        /// fetched per item and scaled by Quantidade. Totals are then combined into one percentage.
        /// rentabilidade is only assigned when the summed prices are positive; otherwise the
        /// caller's value is left as it was.
        /// </summary>
        private static void CalculaTotalPecas(MostraTotalPorTipoRequest request, ISelPecaPaiSelectionModulo selPecaPaiSelectionModulo, IPecParametroModulo pecParametroModulo, char? origem, double totalPecas, List<ConsultaPecasModel> pecas, ref double rentabilidade)
        {
            double custoPecasRentabilidade = 0;
            double precoPecas = 0;
            double custoBase = 0;
            double rentabilidadeItem = 0;
            double vlrMedFrete = 0;
            double vlrMbcFrete = 0;
            double vlrInec = 0;
            double vlrInecTotal = 0;
            double vlMbcProdutoItem = 0;
            double rentab = 0;

            var tipoServFixoOuVariavel = "";

            int empresa = request.Empresa;

            int revenda = request.Revenda;

            // A null Departamento is sent as 0 when looking up the department's transaction type.
            var TpTransacao = GerDepartamentoModulo.RetornaTipoTransacaoDepartamento(empresa, revenda, request.Departamento ?? 0);

            // This department belongs to the requesting user, through FatVendedorModulo, and is
            // the one passed to the per-item profitability calls. It is not request.Departamento.
            var departamento = new FatVendedorModulo().ObterDepartamento(request.Empresa, request.Revenda, request.Usuario);

            // With no billing client, cliente is 0 for the UF lookup and for
            // CalculaRentabilidadeReal.
            var cliente = request.ClienteEmissaoNf ?? 0;

            var GerRevendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda);

            FatClienteModulo fatClienteModulo = new FatClienteModulo();

            var OfiParametroModulo = new OfiParametroModulo();

            var ofiParametroGarantiaExt = OfiParametroModulo.ObterRegistroOfiParametro(request.Empresa, request.Revenda);

            var pecParametroGarantiaExt = pecParametroModulo.ObterRegistroPecParametro(request.Empresa, request.Revenda);

            var UfClienteXml = fatClienteModulo.RetornaUF(cliente);

            // When the client has no UF, the revenda's UF is used so the profitability calls
            // always get a state.
            if (string.IsNullOrEmpty(UfClienteXml))
            {
                UfClienteXml = GerRevendaModulo.ObterUF(request.Empresa, request.Revenda);
            }

            var tipoServicoOsParametroTransacao = "";

            // Garantia uses TipoTransacaoGar only when that value is not empty. Otherwise it falls
            // to the else branch. For example, Garantia with an empty TipoTransacaoGar ends up
            // with TipoTransacaoExt, while Interno takes TipoTransacaoInt even when it is empty.
            if (request.TipoServicoOs == (int)ETipoServicoOrcamento.Garantia && !string.IsNullOrEmpty(ofiParametroGarantiaExt.TipoTransacaoGar))
            {
                tipoServicoOsParametroTransacao = ofiParametroGarantiaExt.TipoTransacaoGar;
            }
            else if (request.TipoServicoOs == (int) ETipoServicoOrcamento.Interno)
            {
                tipoServicoOsParametroTransacao = ofiParametroGarantiaExt.TipoTransacaoInt;
            }
            else
            {
                tipoServicoOsParametroTransacao = ofiParametroGarantiaExt.TipoTransacaoExt;
            }

            // A transaction type set on the department overrides the type chosen from the workshop
            // parameters above.
            if (!string.IsNullOrEmpty(TpTransacao))
            {
                tipoServicoOsParametroTransacao = TpTransacao;
            }

            foreach (var pecaItem in pecas)
            {
                // A null PrecoVenda counts as 0, and a null ItemEstoque becomes item 0.
                double precoTabItem2 = (double)pecaItem.PrecoVenda.GetValueOrDefault();
                int itemEstoque = pecaItem.ItemEstoque ?? 0;

                var frete = 0.0;

                // The freight share is worked out only when the parts total is above 0.0009, which
                // avoids dividing by zero or by a near-zero total.
                if (totalPecas > 0.0009)
                {
                    frete = ((precoTabItem2 / totalPecas) * vlrMedFrete);
                }

                // Turns the line total into a unit price. For example, PrecoVenda 90 with
                // Quantidade 3 gives 30. Lines priced 0 or less skip the division.
                if (precoTabItem2 > 0)
                {
                    precoTabItem2 = precoTabItem2 / pecaItem.Quantidade;
                }

                    // The parts parameter CalculoRentabilidade picks the calculation. Both paths
                    // fill custoPecasRentabilidade and vlMbcProdutoItem by ref. Only
                    // CalculaRentabilidadeReal also writes rentabilidade, vlrInec, rentab and
                    // tipoServFixoOuVariavel.
                    if (pecParametroGarantiaExt.CalculoRentabilidade == (int) ETipoConsumoDemanda.SomenteMargemContribuicao)
                    {
                        selPecaPaiSelectionModulo.CalculaRentabilidades(itemEstoque, departamento, precoTabItem2, UfClienteXml, ref rentabilidadeItem, ref custoPecasRentabilidade, ref vlMbcProdutoItem, empresa, revenda);
                    }
                    else
                    {
                        selPecaPaiSelectionModulo.CalculaRentabilidadeReal(
                            request.Empresa,
                            request.Revenda,
                            itemEstoque,
                            departamento,
                            cliente,
                            request.Contato,
                            precoTabItem2,
                            UfClienteXml,
                            tipoServicoOsParametroTransacao,
                            origem.ToString(),
                            0,
                            ref rentabilidade,
                            ref custoPecasRentabilidade,
                            ref vlMbcProdutoItem,
                            ref vlrInec,
                            ref rentab,
                            ref tipoServFixoOuVariavel,
                            0,
                            0,
                            0,
                            0,
                            null,
                            false
                            );
                    }

                // tipoServFixoOuVariavel is declared outside the loop, so a value set for one item
                // carries over to later items unless a later call changes it. When it is "S", the
                // unit price is replaced by the rentab value that was returned.
                if (tipoServFixoOuVariavel == "S")
                {
                    precoTabItem2 = rentab;
                }

                // Cost, price and per-item value are kept as line totals by multiplying the unit
                // values by Quantidade. Freight is added to vlrMbcFrete once per line.
                custoBase += custoPecasRentabilidade * pecaItem.Quantidade;
                precoPecas += precoTabItem2 * pecaItem.Quantidade;
                vlrMbcFrete += vlMbcProdutoItem * pecaItem.Quantidade;

                vlrMbcFrete += frete;

                // vlrInecTotal only grows for lines whose unit price is above 0.0009.
                if (precoTabItem2 > 0.0009)
                {
                    double local1 = (precoTabItem2) * pecaItem.Quantidade;

                    local1 = local1 - (custoPecasRentabilidade * pecaItem.Quantidade);
                    local1 = local1 - (vlMbcProdutoItem * pecaItem.Quantidade);
                    local1 = local1 - (frete);

                    if (tipoServFixoOuVariavel == "S")
                    {
                        // Line margin as a percentage of the line price. For example, price 30
                        // times 2 is 60, minus cost 40, gives 20/60, about 33.3.
                        rentabilidadeItem = (local1 / (precoTabItem2 * pecaItem.Quantidade)) * 100;
                    }


                    vlrInecTotal += vlrInec * pecaItem.Quantidade;
                }
            }

            // With no positive summed price, rentabilidade keeps the value from the caller or from
            // the last CalculaRentabilidadeReal call.
            if (precoPecas > 0)
            {
                var local2 = precoPecas - (custoBase + vlrMbcFrete);

                if (precoPecas > 0)
                {
                    // The formula follows tipoServFixoOuVariavel as set by the last item
                    // processed.
                    if (tipoServFixoOuVariavel == "S")
                    {
                        // For example, custoBase 120, precoPecas 200 and vlrInecTotal 40 give 1 -
                        // 120/160 = 0.25, which is 25.
                        rentabilidade = (1 - (custoBase / (precoPecas - vlrInecTotal))) * 100;
                    }
                    else
                    {
                        // For example, precoPecas 200, custoBase 120 and vlrMbcFrete 20 give
                        // local2 60 and a result of 30.
                        rentabilidade = (local2 / precoPecas) * 100;
                    }
                }
                else
                {
                    rentabilidade = 0;
                }
            }
        }

        /// <summary>
        /// The inner join on VENDEDOR_AGENDADO means a visit with no matching FAT_VENDEDOR row
        /// returns no row here.
        /// </summary>
        public OfiAtendimentoAuxiliarNaoCompareceu RetornaOfiAtendimentoFatVendedor(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            string sql = @"SELECT OA.EMPRESA Empresa,
                                  OA.REVENDA Revenda,
                                  OA.CONTATO Contato,
                                  FV.CODIGO_AGENDA_ONLINE CodigoAgendaOnline,
                                  OA.DTA_AGENDAMENTO DtaAgendamento,
                                  OA.AGENDA_ONLINE_LEAD_ID AgendaOnlineLeadId
                             from OFI_ATENDIMENTO OA
                            inner join FAT_VENDEDOR FV on (FV.EMPRESA = OA.EMPRESA
                                                       and FV.REVENDA = OA.REVENDA
                                                       and FV.VENDEDOR = OA.VENDEDOR_AGENDADO)
                            where OA.EMPRESA = :empresa
                              and OA.REVENDA = :revenda
                              and OA.CONTATO = :contato";

            return DbContext.Obter<OfiAtendimentoAuxiliarNaoCompareceu>(sql, new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// Reads the scheduling date, the scheduling status and the cancellation reason for one
        /// visit, inside the caller's transaction when one is given.
        /// </summary>
        public DadosAuxiliaresOfiAtendimento ObtemDadosAuxiliaresOfiAtendimento(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            string sql = @"SELECT DTA_AGENDAMENTO DtaAgendamento,
                                  SITUACAO_AGENDAMENTO SituacaoAgendamento,
                                  MOTIVO_CANCELAMENTO_AGENDA MotivoCancelamentoAgenda
                             from OFI_ATENDIMENTO
                            where EMPRESA = :empresa
                              and REVENDA = :revenda
                              and CONTATO = :contato";

            return DbContext.Obter<DadosAuxiliaresOfiAtendimento>(sql, new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// Reads the delivery, expected and service-start dates for one visit by its full key.
        /// </summary>
        public RetornaDadosEspecificos RetornaDadosEspecificosOA(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            string sql = @"SELECT DTA_ENTREGA DtaEntrega, DTA_PREVISTA DtaPrevista,
                                  DTA_INICIO_ATENDIMENTO DtaInicioAtendimento 
                             from OFI_ATENDIMENTO
                            where EMPRESA = :empresa
                              and REVENDA = :revenda
                              and CONTATO = :contato";

            return DbContext.Obter<RetornaDadosEspecificos>(sql, new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// Here contato is a string, unlike the other methods. It is bound as a parameter and
        /// compared with CONTATO by the database.
        /// </summary>
        public int RetornaSituacaoOsOA(int empresa, int revenda, string contato, IDbTransaction transaction = null)
        {
            string sql = "SELECT SITUACAO from OFI_ATENDIMENTO where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato";

            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, contato }, transaction);
        }

        public DadosOfiAtendimentoCacContato RetornaDadosOfiAtendimentoCacContato(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // The inner join needs both the CAC_CONTATO row and the OFI_ATENDIMENTO row with the
            // same key, or no row comes back.
            string sql = @"SELECT CAC.CLIENTE Cliente,
                                  OAT.PLACA Placa,
                                  OAT.DTA_TERMINO DtaTermino
                             from CAC_CONTATO CAC
                            inner join OFI_ATENDIMENTO OAT
                               on CAC.EMPRESA = OAT.EMPRESA
                              and CAC.REVENDA = OAT.REVENDA
                              and CAC.CONTATO = OAT.CONTATO
                            where CAC.EMPRESA = :empresa
                              and CAC.REVENDA = :revenda
                              and CAC.CONTATO = :contato";

            return DbContext.Obter<DadosOfiAtendimentoCacContato>(sql, new { empresa, revenda, contato }, transaction);
        }

        public void AtualizaDtaEntregaPrevista(int empresa, int revenda, long contato, DateTime? dtaEntrega, DateTime? dtaPrevista, IDbTransaction transaction = null)
        {
            // Both columns are always written, so a null argument stores NULL instead of keeping
            // the old date.
            string sql = @"UPDATE OFI_ATENDIMENTO
                              set DTA_ENTREGA = :dtaEntrega,
                                  DTA_PREVISTA = :dtaPrevista
                            where EMPRESA = :empresa
                              and REVENDA = :revenda
                              and CONTATO = :contato";

            DbContext.Execute(sql, new { empresa, revenda, contato, dtaEntrega, dtaPrevista }, transaction);
        }

        public AbreTelaConfirmacaoSql AbreTelaConfirmacaoEntregaVeiculo(int empresa, int revenda, long contato)
        {
            // Looks at every visit whose CONTATO_ORIGEM is the given contact and returns the
            // earliest scheduling date and the latest expected date. An aggregate without GROUP BY
            // gives one row even when nothing matches, with both values null.
            string sql = @"SELECT MIN(OAT.DTA_AGENDAMENTO) as DtaAgendamento,
                                  MAX(OAT.DTA_PREVISTA) as DtaPrevista
                             from OFI_ATENDIMENTO OAT
                            where OAT.EMPRESA = :empresa
                              and OAT.REVENDA = :revenda
                              and OAT.CONTATO_ORIGEM = :contato";

            return DbContext.Obter<AbreTelaConfirmacaoSql>(sql, new { empresa, revenda, contato });
        }
    }
}
