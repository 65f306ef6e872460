/*
 * Supports a purchase-order simulation for stock items. It searches items with optional filters,
 * labels a twelve-month window, builds monthly sales rows, and derives reserve, reorder point,
 * average and maximum stock, and a suggested purchase quantity for one item. It also reclassifies
 * an item's ABC and XYZ classes from caller-supplied month weights and score thresholds.
 * ObterDetalhesSimulacao is the core calculation. SimularSimulacao reruns it over the caller's
 * current model with simulacao set, so frequency weights, thresholds, fractions and replenishment
 * terms already in that model are reused rather than reloaded. AdicionaMediaTotal supplies the
 * weighted daily mean behind every quantity, and Arredonda turns each derived value into an
 * integer.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.ExceptionManager;
using System;
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using System.Linq;
using System.Data;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using MelveLin.Geral;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Each method creates its helper modules locally, and the database is reached through the
    /// inherited DbContext; no per-item state is kept between calls.
    /// </summary>
    public class SimulacaoOrdemCompraModulo : BaseModulo
    {
        /// <summary>
        /// At most one item filter applies, chosen in priority order: ItemEstoquePub, then
        /// DesItemEstoque, then ItemEstoque. The sort order follows the chosen filter, and no ORDER
        /// BY is added when none is given. The group filter can be combined with any of them.
        /// </summary>
        public List<SimulacaoOrdemCompraResult> ProcurarSimulacaoOrdemCompra(ProcurarSimulacaoOrdemCompraRequest request)
        {
            string paramsQuery = "";
            string order = "";

            if (!string.IsNullOrEmpty(request.ItemEstoquePub))
            {
                // The request object itself is modified so the bound value carries the wildcard,
                // making this a prefix match: "ABC" becomes "ABC%" and matches "ABC123". The same
                // applies to DesItemEstoque below.
                request.ItemEstoquePub = request.ItemEstoquePub + '%';
                paramsQuery += ' ' + "and IE.ITEM_ESTOQUE_PUB LIKE :ItemEstoquePub ";
                order = "Order By IE.ITEM_ESTOQUE_PUB";
            }
            else if (!string.IsNullOrEmpty(request.DesItemEstoque))
            {
                request.DesItemEstoque = request.DesItemEstoque + '%';
                paramsQuery += ' ' + "and IE.DES_ITEM_ESTOQUE LIKE :DesItemEstoque ";
                order = "Order By IE.DES_ITEM_ESTOQUE";
            }
            else if (request.ItemEstoque != null)
            {
                paramsQuery += ' ' + "and IE.ITEM_ESTOQUE = :ItemEstoque ";
                order = "Order By IE.ITEM_ESTOQUE";
            }

            if (!string.IsNullOrEmpty(request.GruposSelecionados))
            {
                // GruposSelecionados is a comma-separated list; it is split into an array for
                // :Grupos below, so "10,20" binds as ["10","20"].
                paramsQuery += ' ' + "and IE.GRUPO in :Grupos ";
            }

            // Joins each item to its relation row where the item is the public item, and joins the
            // tax-code table twice to get the entry (E) and exit (S) descriptions. Only fixed
            // filter and order text is concatenated; user values reach the query as bound
            // parameters.
            string query =@"select 
                          IE.ITEM_ESTOQUE_PUB ItemEstoquePub, 
                          IE.DES_ITEM_ESTOQUE DesItemEstoque, 
                          IE.ITEM_ESTOQUE ItemEstoque, 
						  IE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual, 
                          IE.ITEM_ESTOQUE_SUBSTITUTO ItemEstoqueSubstituto, 
                          IE.BASE_PIS BasePis, 
						  IE.BASE_COFINS BaseCofins, 
                          IE.CODIGO_TRIBUTACAO_E CodigoTributacaoE,  
                          CTE.DES_CODIGO_TRIBUTACAO CodTribE, 
                          IE.CODIGO_TRIBUTACAO_S CodigoTributacaoS,  
                          CTS.DES_CODIGO_TRIBUTACAO CodTribS, 
                          IR.ITEM_PUBLICO ItemPublico, 
                          IE.GRUPO Grupo, 
                          IE.MARCA Marca
                     from PEC_ITEM_ESTOQUE IE, 
                          PEC_ITEM_RELACAO IR, 
                          GER_CODIGO_TRIBUTACAO CTE, 
                          GER_CODIGO_TRIBUTACAO CTS 
                    where IE.EMPRESA = IR.EMPRESA 
                      and IE.ITEM_ESTOQUE = IR.ITEM_PUBLICO 
                      and IE.EMPRESA = CTE.EMPRESA 
                      and IE.CODIGO_TRIBUTACAO_E = CTE.CODIGO_TRIBUTACAO 
                      and IE.EMPRESA = CTS.EMPRESA 
                      and IE.CODIGO_TRIBUTACAO_S = CTS.CODIGO_TRIBUTACAO 
                      and IE.EMPRESA = :Empresa " + paramsQuery + order;

            // All parameters are always supplied, even those the chosen filter does not reference;
            // the null-conditional keeps Grupos null when no groups were selected.
            var result = DbContext.ObterLista<SimulacaoOrdemCompraResult>(query, new
            {
                Empresa = request.Empresa,
                ItemEstoque = request.ItemEstoque,
                ItemEstoquePub = request.ItemEstoquePub,
                DesItemEstoque = request.DesItemEstoque,
                Grupos = request.GruposSelecionados?.Split(",")
            });

            // An empty search is reported as an exception with code 412 rather than returned as an
            // empty list.
            if (result.Count == 0)
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", null, 412);
            }

            return result;
        }

        /// <summary>
        /// Passes the caller's InfoAtual as the model to fill and sets simulacao, so the database
        /// loads of frequency, thresholds, fractions, classes and replenishment terms are skipped
        /// and the caller's values drive the calculation.
        /// </summary>
        public SimularSimulacaoModel SimularSimulacao(ObterDetalhesSimulacaoRequest request)
        {
            return new SimularSimulacaoModel(ObterDetalhesSimulacao(request, request.InfoAtual, true));
        }

        /// <summary>
        /// Index 0 is a blank placeholder so that DateTime.Month (1 to 12) indexes the abbreviation
        /// directly, e.g. Month 3 gives "Mar".
        /// </summary>
        private List<string> ListaMeses()
        {
            return new List<string> { " ", "Jan", "Fev", "Mar", "Abr", "Mai", "Jun", "Jul", "Ago", "Set", "Out", "Nov", "Dez" };
        }

        /// <summary>
        /// NomeMes01 is last month and NomeMes12 is the same month a year ago. Example: in March
        /// the labels run Fev, Jan, Dez, Nov, Out, Set, Ago, Jul, Jun, Mai, Abr, Mar. This matches
        /// the pairing of MesNN weights to months in ObterDetalhesSimulacao.
        /// </summary>
        public SimulacaoOrdemCompraInputVisiveisModel SimulacaoOrdemCompraInputVisiveis()
        {
            SimulacaoOrdemCompraInputVisiveisModel result = new SimulacaoOrdemCompraInputVisiveisModel();

            DateTime dataAtual = DateTime.Now.Date;

            List<string> Meses = ListaMeses();

            List<string> mesesJanela = new List<string>();

            // The counter only fixes the number of steps at twelve; each step moves the date one
            // month further back before reading its label.
            for (int i = 12; i >= 1; i--)
            {
                dataAtual = dataAtual.AddMonths(-1);
                mesesJanela.Add(Meses[dataAtual.Month]);
            }

            result.NomeMes01 = mesesJanela[0];
            result.NomeMes02 = mesesJanela[1];
            result.NomeMes03 = mesesJanela[2];
            result.NomeMes04 = mesesJanela[3];
            result.NomeMes05 = mesesJanela[4];
            result.NomeMes06 = mesesJanela[5];
            result.NomeMes07 = mesesJanela[6];
            result.NomeMes08 = mesesJanela[7];
            result.NomeMes09 = mesesJanela[8];
            result.NomeMes10 = mesesJanela[9];
            result.NomeMes11 = mesesJanela[10];
            result.NomeMes12 = mesesJanela[11];

            return result;
        }

        /// <summary>
        /// Builds one monthly row for each month whose consumption-model weight is not "0", appends
        /// Total and Media rows, and uses the weighted daily mean to derive reserve, delivery-lead,
        /// reorder-point, average-stock and maximum-stock quantities. From these it derives the
        /// suggested quantity and its round-up to whole packages. Missing item, consumption model
        /// or working days raise exceptions with code 412.
        /// </summary>
        public DetalhesSimulacaoModel ObterDetalhesSimulacao(ObterDetalhesSimulacaoRequest request, DetalhesSimulacaoModel result = null, bool simulacao = false)
        {
            // When a model is supplied, its fields and its OcorrenciaVendas list are reused, and
            // new month rows are added to that existing list.
            if(result == null)
            {
                result = new DetalhesSimulacaoModel();
                result.OcorrenciaVendas = new List<OcorrenciaVendaModel>();
            }

            PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();
            PecParametroModulo pecParametroModulo = new PecParametroModulo();
            PecDemandaHistoricaModulo pecDemandaHistoricaModulo = new PecDemandaHistoricaModulo();

            // This may be null when the item has no record for the branch; every stock quantity
            // and both classes then stay null and count as 0 in the sums further down.
            PecItemRevendaModel pecItemRevendaModel = new PecItemRevendaModulo().ObterRegistroPecItemRevenda(request.Empresa, request.Revenda, request.ItemEstoque);

            PecParametroModel pecParametroModel = pecParametroModulo.ObterRegistroPecParametro(request.Empresa, request.Revenda);

            DateTime dataAtual = DateTime.Now.Date;

            List<string> Meses = ListaMeses();

            PecItemEstoqueCompletoModel pecItemEstoqueCompletoModel = pecItemEstoqueModulo.GetPecItemEstoque(request.Empresa, request.ItemEstoque);

            // The item must exist before anything is copied into the result.
            if(pecItemEstoqueCompletoModel == null)
            {
                throw new BeltaroException("[Erro 2384] Necessário selecionar um item para continuar.", null, 412);
            }

            result.ItemEstoquePub = pecItemEstoqueCompletoModel.ItemEstoquePub;
            result.DesItemEstoque = pecItemEstoqueCompletoModel.DesItemEstoque;

            result.QtdContabil = pecItemRevendaModel?.QtdContabil;
            result.QtdPedida = pecItemRevendaModel?.QtdPedida;
            result.QtdResOficina = pecItemRevendaModel?.QtdResOficina;
            result.QtdOrcada = pecItemRevendaModel?.QtdOrcada;
            result.QtdLitigio = pecItemRevendaModel?.QtdLitigio;
            result.QtdTransito = pecItemRevendaModel?.QtdTransito;
            result.QtdTerceiros = pecItemRevendaModel?.QtdTerceiros;
            result.QtdConferencia = pecItemRevendaModel?.QtdConferencia;
            result.QtdNegociacao = pecItemRevendaModel?.QtdNegociacao;
            result.QtdAlocada = pecItemRevendaModel?.QtdAlocada;
            result.QtdComprometida = pecItemRevendaModel?.QtdComprometida;
            // A missing package size becomes 0, which later leaves QtdSugEmb at 0.
            result.QtdEmbalagem = pecItemEstoqueCompletoModel?.QtdEmbalagem ?? 0;

            // Fetches the twelve month weights of the consumption model linked to the item's brand
            // and group.
            string queryModeloConsumo = @"select pmc.mes01, 
                             pmc.mes02, 
                             pmc.mes03, 
                             pmc.mes04, 
                             pmc.mes05, 
                             pmc.mes06, 
                             pmc.mes07, 
                             pmc.mes08, 
                             pmc.mes09, 
                             pmc.mes10, 
                             pmc.mes11, 
                             pmc.mes12 
                        from pec_item_estoque pie, pec_grupo pg, pec_modelo_consumo pmc 
                       where pie.item_estoque = :ItemEstoque
                         and pie.empresa = :Empresa 
                         and pg.empresa = pie.empresa 
                         and pie.marca = pg.marca 
                         and pie.grupo = pg.grupo 
                         and pg.empresa = pmc.empresa 
                         and pg.modelo_consumo = pmc.modelo ";
            // The request object supplies :ItemEstoque and :Empresa by property name.
            ModeloConsumoModel result_row = DbContext.Obter<ModeloConsumoModel>(queryModeloConsumo, request);
            if (result_row == null)
            {
                throw new BeltaroException("Modelo de consumo não cadastrado para grupo do item selecionado.", null, 412);
            }
            dataAtual = DateTime.Now.Date;
            DateTime dataIncrementada = dataAtual.Date;
            // Starting 13 months back means the first +1 step in the loop lands on the month one
            // year ago, and the last lands on last month.
            dataIncrementada = dataIncrementada.AddMonths(-13);

            // Takes the first entry of the returned list; the null-coalescing only covers a null
            // first element.
            PecModeloFrequenciaCompletaModel PecModeloFrequenciaJanela = new PecModeloFrequenciaModulo().GetModeloFrequencia(request.Empresa)[0] ?? new PecModeloFrequenciaCompletaModel();

            // Outside simulation, the month frequency window and the A/B/C score thresholds come
            // from the database. In simulation they keep whatever the caller's model holds.
            if (!simulacao)
            {
                result.Mes01 = PecModeloFrequenciaJanela.Mes01;
                result.Mes02 = PecModeloFrequenciaJanela.Mes02;
                result.Mes03 = PecModeloFrequenciaJanela.Mes03;
                result.Mes04 = PecModeloFrequenciaJanela.Mes04;
                result.Mes05 = PecModeloFrequenciaJanela.Mes05;
                result.Mes06 = PecModeloFrequenciaJanela.Mes06;
                result.Mes07 = PecModeloFrequenciaJanela.Mes07;
                result.Mes08 = PecModeloFrequenciaJanela.Mes08;
                result.Mes09 = PecModeloFrequenciaJanela.Mes09;
                result.Mes10 = PecModeloFrequenciaJanela.Mes10;
                result.Mes11 = PecModeloFrequenciaJanela.Mes11;
                result.Mes12 = PecModeloFrequenciaJanela.Mes12;
                result.ValPontuacaoA = PecModeloFrequenciaJanela.ValPontuacaoA;
                result.ValPontuacaoB = PecModeloFrequenciaJanela.ValPontuacaoB;
                result.ValPontuacaoC = PecModeloFrequenciaJanela.ValPontuacaoC;
            }

            FuncoesGerais funcoesGerais = new FuncoesGerais();
            // Working days of the current month, used later to scale the daily mean to a monthly
            // average stock; zero aborts the calculation.
            result.DiasMesCorrente = funcoesGerais.DiasUteisEmpRev(request.Empresa, request.Revenda, dataAtual.Month, dataAtual.Year);

            if (result.DiasMesCorrente.IsEqual(0d))
            {
                throw new BeltaroException("Não possui dias uteis!", null, 412);
            }

            // i counts down while the date moves forward, so Mes12 pairs with the month a year ago
            // and Mes01 with last month.
            for (int i = 12; i >= 1; i--)
            {
                dataIncrementada = dataIncrementada.AddMonths(+1);
                // Reads property MesNN by reflection, e.g. i = 3 reads Mes03. A weight of "0"
                // skips that month entirely, so it adds no row and does not affect the totals or
                // averages.
                string modeloReposicao = result_row.GetType().GetProperty("Mes" + i.ToString("00")).GetValue(result_row, null).ToString();
                if (modeloReposicao != "0")
                {
                    ConsultaDemandaModel demandaHistorica = pecDemandaHistoricaModulo.ConsultaDemanda(new PecDemandaHistoricaBaseModel
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Ano = dataIncrementada.Year,
                        Mes = dataIncrementada.Month,
                        ItemEstoque = request.ItemEstoque
                    });
                    OcorrenciaVendaModel linha = new OcorrenciaVendaModel();
                    linha.MesRef = Meses[dataIncrementada.Month];
                    // With no demand record, or a null Demanda, Ocorrencia keeps its default and
                    // the month still counts with zero sales.
                    if(demandaHistorica != null)
                    {
                        if (demandaHistorica.Demanda != null)
                        {
                            linha.Ocorrencia = (double)(demandaHistorica.Demanda ?? 0);
                        }
                    }
                    linha.DiasUteis = funcoesGerais.DiasUteisEmpRev(request.Empresa, request.Revenda, dataIncrementada.Month, dataIncrementada.Year);

                    if (linha.DiasUteis.IsEqual(0d))
                    {
                        throw new BeltaroException("Não possui dias uteis!", null, 412);
                    }

                    // Daily rate equals sales divided by working days, e.g. 44 sales over 22 days
                    // gives 2.
                    linha.TaxaEsgot = CNPUtils.RoundToCNP(linha.Ocorrencia / linha.DiasUteis, -2);

                    if (!string.IsNullOrEmpty(modeloReposicao))
                    {
                        linha.ModeloConsumo = modeloReposicao.ToInt();
                    }
                    // Weighted rate equals the daily rate times the month weight, e.g. 2 times 3
                    // gives 6; summed and divided by the weight total, this becomes MediaTotal.
                    linha.MediaPond = CNPUtils.RoundToCNP(linha.TaxaEsgot * linha.ModeloConsumo, -2);
                    result.OcorrenciaVendas.Add(linha);
                }
            }

            // Outside simulation, the rounding fractions, classes and replenishment terms are
            // loaded; in simulation the caller's values are used instead.
            if (!simulacao)
            {
                result.Entre0e1 = pecParametroModel.Fracao01;
                result.MaiorQue1 = pecParametroModel.Fracao12;
                result.ClassAbc = pecItemRevendaModel?.ClassAbc;
                result.ClassXyz = pecItemRevendaModel?.ClassXyz;
                // When ReposicaoMarcaGrupo is 83, the group-level table is queried and also
                // filtered by the item's brand and group. Otherwise only company, branch and the
                // two classes select the row.
                string queryModeloReposicao = @"select 
                                GIRO_IDEAL GiroIdeal,
                                PRAZO_RESERVA PrazoReserva,
                                PRAZO_ENTREGA PrazoEntrega
                                from " + ((pecParametroModel.ReposicaoMarcaGrupo ?? 0) == 83 ? "PEC_MODELO_REPOSICAO_GRUPO" : "PEC_MODELO_REPOSICAO") + @" 
                         where EMPRESA = :Empresa
                         and REVENDA = :Revenda
                         and CLASS_ABC = :ClassAbc
                         and CLASS_XYZ = :ClassXyz ";

                if ((pecParametroModel.ReposicaoMarcaGrupo ?? 0) == 83)
                {
                    queryModeloReposicao += @" and MARCA = :Marca
                              and GRUPO = :Grupo ";
                }

                // Marca and Grupo are always bound, but they are only referenced when the extra
                // clause was appended.
                ConsultaReposicaoModel result_ConsultaReposicao = DbContext.Obter<ConsultaReposicaoModel>(queryModeloReposicao, new
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    ClassAbc = result.ClassAbc,
                    ClassXyz = result.ClassXyz,
                    Marca = pecItemEstoqueCompletoModel.Marca,
                    Grupo = pecItemEstoqueCompletoModel.Grupo,
                });

                // With no matching row, GiroIdeal, PrazoRes and PrazoEnt keep their earlier
                // values; a zero prazo then gives a zero quantity below.
                if(result_ConsultaReposicao != null)
                {
                    result.GiroIdeal = result_ConsultaReposicao.GiroIdeal;
                    result.PrazoRes = result_ConsultaReposicao.PrazoReserva;
                    result.PrazoEnt = result_ConsultaReposicao.PrazoEntrega;
                }
            }

            List<OcorrenciaVendaModel> listaOcorrencia = result.OcorrenciaVendas;
            // Adds the Total and Media rows to the same list and returns the weighted daily mean
            // that every quantity below is built on.
            double MediaTotal = AdicionaMediaTotal(ref listaOcorrencia);
            result.OcorrenciaVendas = listaOcorrencia;

            // Available stock equals accounting plus ordered, minus every committed or blocked
            // quantity, e.g. 50 + 10 − 5 − 3 gives 52. Null parts count as 0.
            result.QtdEstDis = 0;
            result.QtdEstDis += result.QtdContabil ?? 0;
            result.QtdEstDis += result.QtdPedida ?? 0;
            result.QtdEstDis -= result.QtdResOficina ?? 0;
            result.QtdEstDis -= result.QtdOrcada ?? 0;
            result.QtdEstDis -= result.QtdLitigio ?? 0;
            result.QtdEstDis -= result.QtdTransito ?? 0;
            result.QtdEstDis -= result.QtdTerceiros ?? 0;
            result.QtdEstDis -= result.QtdConferencia ?? 0;
            result.QtdEstDis -= result.QtdNegociacao ?? 0;
            result.QtdEstDis -= result.QtdAlocada ?? 0;
            result.QtdEstDis -= result.QtdComprometida ?? 0;

            result.QtdResMp = CNPUtils.RoundToCNP(MediaTotal, -2);
            result.QtdResPe = result.PrazoRes;

            if (result.QtdResPe.IsEqual(0d))
            {
                result.QtdResI = 0;
            }
            else
            {
                // Reserve quantity is the daily mean times the reserve term in days. For example,
                // 0.5 × 15 gives 7.5; with MaiorQue1 at 30000 the fraction 0.5 exceeds 0.3, so
                // Arredonda gives 8.
                result.QtdResI = Arredonda(MediaTotal * result.QtdResPe, result.Entre0e1, result.MaiorQue1);
            }

            result.QtdPrEntMp = CNPUtils.RoundToCNP(MediaTotal, -2);
            result.QtdPrEntPe = result.PrazoEnt;

            if (result.QtdPrEntPe.IsEqual(0d))
            {
                result.QtdPrEntI = 0;
            }
            else
            {
                // Delivery-lead quantity uses the same rule with the delivery term, and is 0 when
                // that term is 0.
                result.QtdPrEntI = Arredonda(MediaTotal * result.QtdPrEntPe, result.Entre0e1, result.MaiorQue1);
            }

            // The reorder point is the reserve quantity plus the delivery-lead quantity, rounded
            // again.
            result.PontoRepMp = result.QtdResI;
            result.PontoRepPe = result.QtdPrEntI;

            result.PontoRepI = Arredonda(result.PontoRepMp + result.PontoRepPe, result.Entre0e1, result.MaiorQue1);

            if (result.PontoRepI.IsEqual(0d))
            {
                result.PontoRepI = 0;
            }
            else
            {
                result.PontoRepI = Arredonda(result.PontoRepMp + result.PontoRepPe, result.Entre0e1, result.MaiorQue1);
            }

            // Average stock is the daily mean scaled to the current month's working days. It is
            // divided by GiroIdeal when that is nonzero, and only rounded when GiroIdeal is zero.
            result.EstMedMp = CNPUtils.RoundToCNP(MediaTotal * result.DiasMesCorrente, -2);
            result.EstMedPe = result.GiroIdeal;

            if (result.EstMedPe.IsEqual(0d))
            {
                result.EstMedI = Arredonda(result.EstMedMp, result.Entre0e1, result.MaiorQue1);
            }
            else
            {
                result.EstMedI = Arredonda(result.EstMedMp / result.EstMedPe, result.Entre0e1, result.MaiorQue1);
            }

            result.Disponivel = result.QtdEstDis;
            // DemEntrega isolates the delivery-lead part of the reorder point, e.g. 12 − 8 gives
            // 4.
            result.DemEntrega = result.PontoRepI - result.QtdResI;

            int EstoqueMaximo = 0;
            int EstMax3 = 0;

            // When CalculoEstoqueMaximo is 65, the maximum is average plus reserve. Otherwise the
            // maximum is twice (average − reserve), and EstMax3 adds the reserve back on. For
            // example, average 10 and reserve 4 give 12, and then 16.
            if ((pecParametroModel.CalculoEstoqueMaximo ?? 0) == 65)
            {
                EstoqueMaximo = Arredonda(result.EstMedI + result.QtdResI, result.Entre0e1, result.MaiorQue1);
                EstMax3 = EstoqueMaximo;
            }
            else
            {
                EstoqueMaximo = Arredonda((result.EstMedI - result.QtdResI) * 2, result.Entre0e1, result.MaiorQue1);
                EstMax3 = Arredonda(result.QtdResI + EstoqueMaximo, result.Entre0e1, result.MaiorQue1);
            }

            // A negative maximum is clamped to 0.
            if (EstMax3 < 0)
            {
                result.EstMax3 = 0;
            }
            else
            {
                result.EstMax3 = Arredonda(EstMax3, result.Entre0e1, result.MaiorQue1);
            }

            // Suggested quantity equals maximum minus available plus delivery-lead demand, floored
            // at 0. For example, 30 − 12 + 5 gives 23.
            if ((result.EstMax3 - result.Disponivel + result.DemEntrega) < 0)
            {
                result.QtdSugerida = 0;
            }
            else
            {
                result.QtdSugerida = Arredonda(result.EstMax3 - result.Disponivel + result.DemEntrega, result.Entre0e1, result.MaiorQue1);
            }

            // Rounds the suggestion up to whole packages, e.g. 23 with package 10 gives 2.3, which
            // becomes 3 packages, or 30 units; an exact 20 stays 20.
            if (result.QtdEmbalagem.IsEqual(0d))
            {
                result.QtdSugEmb = result.QtdEmbalagem;
            }
            else if (!result.QtdSugerida.IsEqual(0d))
            {
                result.QtdSugEmb = result.QtdSugerida / result.QtdEmbalagem;

                if (!(Math.Truncate(result.QtdSugEmb).IsEqual(result.QtdSugEmb)))
                {
                    result.QtdSugEmb = Math.Truncate(result.QtdSugEmb) + 1;
                }
                else
                {
                    result.QtdSugEmb = Math.Truncate(result.QtdSugEmb);
                }

                result.QtdSugEmb = result.QtdSugEmb * result.QtdEmbalagem;

                // Only on this path (nonzero package and nonzero suggestion), stock already above
                // the reorder point cancels both the suggestion and its packaged value.
                if(result.QtdEstDis > result.PontoRepI)
                {
                    result.QtdSugerida = 0;
                    result.QtdSugEmb = 0;
                }
            }
            else
            {
                result.QtdSugEmb = 0;
            }

            return result;
        }

        /// <summary>
        /// Sums each column over the month rows and appends a Total row and a Media row, changing
        /// the passed list in place. The first four Media columns are plain means over the month
        /// rows. MediaPond is instead the weighted mean, sum of MediaPond over sum of weights. For
        /// example, rows (6, weight 3) and (1, weight 1) give 7 / 4 = 1.75, which is also returned.
        /// </summary>
        public double AdicionaMediaTotal(ref List<OcorrenciaVendaModel> listaOcorrencia)
        {
            OcorrenciaVendaModel linhaTotal = new OcorrenciaVendaModel();
            foreach (OcorrenciaVendaModel ocorrencia in listaOcorrencia)
            {
                linhaTotal.Ocorrencia += ocorrencia.Ocorrencia;
                linhaTotal.DiasUteis += ocorrencia.DiasUteis;
                linhaTotal.TaxaEsgot += ocorrencia.TaxaEsgot;
                linhaTotal.ModeloConsumo += ocorrencia.ModeloConsumo;
                linhaTotal.MediaPond += ocorrencia.MediaPond;
            }

            // The count is taken before the Total row is added, so averages divide only by the
            // month rows.
            int RowCount = listaOcorrencia.Count;

            listaOcorrencia.Add(new OcorrenciaVendaModel()
            {
                MesRef = "Total",
                Ocorrencia = linhaTotal.Ocorrencia,
                DiasUteis = linhaTotal.DiasUteis,
                TaxaEsgot = linhaTotal.TaxaEsgot,
                ModeloConsumo = linhaTotal.ModeloConsumo,
                MediaPond = linhaTotal.MediaPond,
            });

            listaOcorrencia.Add(new OcorrenciaVendaModel()
            {
                MesRef = "Media",
                Ocorrencia = CNPUtils.RoundToCNP(linhaTotal.Ocorrencia / RowCount, -2),
                DiasUteis = CNPUtils.RoundToCNP(linhaTotal.DiasUteis / RowCount, -2),
                TaxaEsgot = CNPUtils.RoundToCNP(linhaTotal.TaxaEsgot / RowCount, -2),
                ModeloConsumo = CNPUtils.RoundToCNP(linhaTotal.ModeloConsumo / RowCount, -2),
                MediaPond = CNPUtils.RoundToCNP(linhaTotal.MediaPond / linhaTotal.ModeloConsumo, -4),
            });

            return CNPUtils.RoundToCNP(linhaTotal.MediaPond / linhaTotal.ModeloConsumo, -4);
        }

        /// <summary>
        /// Converts a value to an integer using thresholds given in units of 1/100000. Absolute
        /// values at or below entre0e1/100000 give 0, and anything else below 1 gives 1. From 1
        /// upward, the integer part is kept and raised by one when the fraction exceeds
        /// maiorQue1/100000. Example with 10000 and 50000: 0.05 gives 0, 0.4 gives 1, 2.6 gives 3,
        /// 2.4 gives 2. Signs are restored afterward, so −2.6 gives −3.
        /// </summary>
        private int Arredonda(double valor, int entre0e1, int maiorQue1)
        {
            int result = 0;
            int negativo = 0;

            if (valor < 0)
            {
                valor *= -1;
                negativo = 1;
            }

            if (valor <= entre0e1 / 100000d)
            {
                result = 0;
            }
            else if (valor < 1)
            {
                result = 1;
            }
            else
            {
                double fra = (valor - Math.Truncate(valor));
                // The integer part goes through ToString and ToInt, so it depends on that
                // extension parsing the formatted number.
                result = Math.Truncate(valor).ToString().ToInt();
                double gtVal = maiorQue1 / 100000d;
                if (fra > gtVal)
                {
                    result++;
                }
            }
            if (negativo == 1)
            {
                result *= -1;
            }

            return result;
        }

        /// <summary>
        /// Scores an item from the caller's month weights and sales history and maps the score to
        /// an ABC class. A recently added C item may become 'N'. The item's replacement cost gives
        /// the XYZ class, and both classes then look up the replenishment terms.
        /// </summary>
        public SimulacaoModeloFrequenciaModel SimulacaoModeloFrequencia(SimulacaoModeloFrequenciaRequest request)
        {
            SimulacaoModeloFrequenciaModel result = new SimulacaoModeloFrequenciaModel();
            PecDemandaHistoricaModulo pecDemandaHistoricaModulo = new PecDemandaHistoricaModulo();
            PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();
            PecParametroModulo pecParametroModulo = new PecParametroModulo();

            PecParametroModel pecParametroModel = pecParametroModulo.ObterRegistroPecParametro(request.Empresa, request.Revenda);

            PecItemEstoqueCompletoModel pecItemEstoqueCompletoModel = pecItemEstoqueModulo.GetPecItemEstoque(request.Empresa, request.ItemEstoque);

            PecItemRevendaModel pecItemRevendaModel = new PecItemRevendaModulo().ObterRegistroPecItemRevenda(request.Empresa, request.Revenda, request.ItemEstoque);

            if (pecItemEstoqueCompletoModel == null)
            {
                throw new BeltaroException("[Erro 2384] Necessário selecionar um item para continuar.", null, 412);
            }

            // Index 0 is a placeholder so val[i] matches MesNN for i from 1 to 12. Indexes 13 to
            // 15 hold the thresholds and are not read by the loops.
            List<int> val = new List<int>();
            val.Add(0);
            val.Add(request.Mes01);
            val.Add(request.Mes02);
            val.Add(request.Mes03);
            val.Add(request.Mes04);
            val.Add(request.Mes05);
            val.Add(request.Mes06);
            val.Add(request.Mes07);
            val.Add(request.Mes08);
            val.Add(request.Mes09);
            val.Add(request.Mes10);
            val.Add(request.Mes11);
            val.Add(request.Mes12);
            val.Add(request.ValPontuacaoA);
            val.Add(request.ValPontuacaoB);
            val.Add(request.ValPontuacaoC);

            DateTime dataAtual = DateTime.Now.Date;
            DateTime dataIncrementada = dataAtual.Date;
            dataIncrementada = dataIncrementada.AddMonths(-13);
            int total = 0;
            // The score is the sum of the weights of months whose demand record exists with a
            // demand other than 0, e.g. weights 3 and 2 in two months with sales give 5. Months
            // run from a year ago to last month, as in ObterDetalhesSimulacao.
            for (int i = 12; i >= 1; i--)
            {
                dataIncrementada = dataIncrementada.AddMonths(+1);
                if (val[i] != 0)
                {
                    ConsultaDemandaModel demandaHistorica = pecDemandaHistoricaModulo.ConsultaDemanda(new PecDemandaHistoricaBaseModel
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Ano = dataIncrementada.Year,
                        Mes = dataIncrementada.Month,
                        ItemEstoque = request.ItemEstoque
                    });

                    if(demandaHistorica != null)
                    {
                        // Demanda is nullable, and a lifted != against 0 is true for null, so a
                        // record with null demand also adds its weight.
                        if(demandaHistorica.Demanda != 0)
                        {
                            total += Convert.ToInt32(val[i]);
                        }
                    }
                }
            }
            // Each month with a nonzero weight counts as 30 days, e.g. 6 active months give 180;
            // this is the age limit for the new-item check.
            int QtdDias = 0;
            for (int i = 1; i <= 12; i++)
            {
                if (val[i] != 0)
                {
                    QtdDias = QtdDias + 30;
                }
            }

            PecModeloFrequenciaCompletaModel PecModeloFrequenciaJanela = new PecModeloFrequenciaModulo().GetModeloFrequencia(request.Empresa)[0] ?? new PecModeloFrequenciaCompletaModel();

            // Thresholds are tested from A down, e.g. with A=10, B=5, C=2, a score of 7 gives B
            // and a score of 1 gives D.
            if (total >= request.ValPontuacaoA)
            {
                result.ClassAbc = 'A';
            }
            else if (total >= request.ValPontuacaoB)
            {
                result.ClassAbc = 'B';
            }
            else if (total >= request.ValPontuacaoC)
            {
                result.ClassAbc = 'C';
            }
            else
            {
                result.ClassAbc = 'D';
            }

            DateTime? dataIncluPeca = pecItemEstoqueCompletoModel.DtaDoCadastro;

            if ((result.ClassAbc ?? 0) == 'C' || (result.ClassXyz ?? 0) == 'D')
            {
                DateTime? dataCompara;
                // The reference date is the later of the registration date and the branch's
                // first-entry date, or the first-entry date alone when no registration date
                // exists.
                if (pecItemEstoqueCompletoModel.DtaDoCadastro == null)
                {
                    dataCompara = pecItemRevendaModel?.DtaPrimEntrada;
                }
                else
                {
                    if (pecItemRevendaModel?.DtaPrimEntrada > dataIncluPeca)
                    {
                        dataCompara = pecItemRevendaModel?.DtaPrimEntrada;
                    }
                    else
                    {
                        dataCompara = dataIncluPeca;
                    }
                }

                // Age in days comes from the OLE Automation date difference. A null reference date
                // becomes DateTime.MinValue, so the item counts as old. A younger item becomes 'N'
                // only when ClassificaItemNovo is 78.
                if (dataAtual.ToOADate() - dataCompara.GetValueOrDefault().ToOADate() < QtdDias)
                {
                    if ((PecModeloFrequenciaJanela.ClassificaItemNovo ?? 0) == 78)
                    {
                        result.ClassAbc = 'N';
                    }
                }
            }

            FuncoesGerais funcoesGerais = new FuncoesGerais();
            // Replacement cost sets the XYZ class with a 0.01 tolerance. Above ValPeca1 − 0.01
            // gives '1', above ValPeca3 − 0.01 gives '3', and anything else stays '2'. For
            // example, with 100 and 20, a cost of 100 gives '1', 50 gives '3' and 10 gives '2'.
            double custoReposicao = funcoesGerais.CalculaCustoReposicao(request.Empresa, request.Revenda, request.ItemEstoque);

            result.ClassXyz = '2';

            if (custoReposicao > pecParametroModel.ValPeca1.ToDouble() - 0.01)
            {
                result.ClassXyz = '1';
            }
            else if (custoReposicao > pecParametroModel.ValPeca3.ToDouble() - 0.01)
            {
                result.ClassXyz = '3';
            }

            // The table choice and the brand/group filter follow the same rule on
            // ReposicaoMarcaGrupo as in ObterDetalhesSimulacao.
            string query_consulta = @"select 
                                GIRO_IDEAL GiroIdeal,
                                PRAZO_RESERVA PrazoReserva,
                                PRAZO_ENTREGA PrazoEntrega
                                from " + ((pecParametroModel.ReposicaoMarcaGrupo ?? 0) == 83 ? "PEC_MODELO_REPOSICAO_GRUPO" : "PEC_MODELO_REPOSICAO") + @" 
                         where EMPRESA = :Empresa
                         and REVENDA = :Revenda
                         and CLASS_ABC = :ClassAbc
                         and CLASS_XYZ = :ClassXyz ";

            if ((pecParametroModel.ReposicaoMarcaGrupo ?? 0) == 83)
            {
                query_consulta += @" and MARCA = :Marca
                              and GRUPO = :Grupo ";
            }

            ConsultaReposicaoModel result_ConsultaReposicao = DbContext.Obter<ConsultaReposicaoModel>(query_consulta, new
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                ClassAbc = result.ClassAbc,
                ClassXyz = result.ClassXyz,
                Marca = pecItemEstoqueCompletoModel.Marca,
                Grupo = pecItemEstoqueCompletoModel.Grupo,
            });

            // Without a matching row, the three replenishment fields are left at their model
            // defaults.
            if(result_ConsultaReposicao != null)
            {
                result.GiroIdeal = result_ConsultaReposicao.GiroIdeal;
                result.PrazoRes = result_ConsultaReposicao.PrazoReserva;
                result.PrazoEnt = result_ConsultaReposicao.PrazoEntrega;
            }

            return result;
        }
    }
}
