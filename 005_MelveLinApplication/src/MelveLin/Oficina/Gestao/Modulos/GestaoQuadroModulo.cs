/*
 * Builds a management report as a list of rows. Each row holds either twelve monthly totals plus
 * an average, or a single campaign total. BuscarDadosMapeamento first checks that contact reasons
 * of three kinds exist and that the request carries the needed selections. It then takes the
 * column definitions matching request.TipoConsulta and hands each prepared row to
 * CacContatoModulo.GerarDadosMapeamento. After that it derives rows from other rows in a fixed
 * order: subtraction, sums through TotalizarMapeamento and ratio-times-100 percentages through
 * AtualizarMapeamento. Last it averages the months and turns each Total string into display text
 * by the row's format.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Modulos;
using System.Net;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Gestao.Modulos
{
    /// <summary>
    /// Every method shown here is static and reads no instance field, so the constructors matter
    /// only for passing a database context on to BaseModulo.
    /// </summary>
    public class GestaoQuadroModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context-taking constructor with null, leaving BaseModulo to handle the
        /// absent context.
        /// </summary>
        public GestaoQuadroModulo() : this(null) { }
        /// <summary>
        /// The context is handed straight to BaseModulo; nothing in this class stores or reads it.
        /// </summary>
        public GestaoQuadroModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Entry point for the report. It validates first, then builds, derives, averages and
        /// formats the rows, and returns them in the order of the column definitions for the chosen
        /// TipoConsulta. Every value travels as a string in a Total, and each step parses it again
        /// with ToDecimal, so the order of the steps below decides which inputs each calculation
        /// sees.
        /// </summary>
        public static List<GestaoQuadroMapeamentoItem> BuscarDadosMapeamento(GestaoQuadroMapeamentoRequest request)
        {
            // The definition list for both report types is built first. Only the entries whose
            // type matches request.TipoConsulta are used, inside
            // BuscarDadosMapeamentoPrepararColunas.
            var colunas = BuscarDadosMapeamentoInicializa();
            var response = new List<GestaoQuadroMapeamentoItem>();

            // SelecionarMotivoContato is called once for each marker '+', '*' and '-'. An empty
            // result for a marker adds the message naming that reason category. For example, if
            // '+' and '-' both return empty lists, two messages are collected.
            var modulo = new GerMotivoModulo();
            // Messages are collected rather than thrown one at a time, so that a single raise
            // reports every missing reason category together.
            var exceptions = new ExceptionList();
            if (modulo.SelecionarMotivoContato(request.Empresa, request.Revenda, '+').Count == 0)
            {
                exceptions.AddMessage("Cadastre os motivos de 'Venda Perdia CAA' para continuar!");
            }
            if (modulo.SelecionarMotivoContato(request.Empresa, request.Revenda, '*').Count == 0)
            {
                exceptions.AddMessage("Cadastre os motivos de 'Descarte de Clientes CAA' para continuar!");
            }
            if (modulo.SelecionarMotivoContato(request.Empresa, request.Revenda, '-').Count == 0)
            {
                exceptions.AddMessage("Cadastre os motivos de 'Inativação de Clientes CAA' para continuar!");
            }

            // Raised with PreconditionFailed (HTTP 412), before any report data is gathered, so no
            // query work is done while reasons are missing.
            exceptions.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);

            // A request without SelRegistroTipoServicoFaturamento is rejected in both modes. This
            // check runs only after the reason checks have passed.
            if (string.IsNullOrEmpty(request.SelRegistroTipoServicoFaturamento))
            {
                throw new BeltaroException("Preencha as informações de parâmetros, para realizar a consulta!");
            }

            // Campaign mode also needs SelRegistroCampanha. That same text later labels the single
            // column as "CAMP. " followed by the selection.
            if (request.TipoConsulta == EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial && string.IsNullOrEmpty(request.SelRegistroCampanha))
            {
                throw new BeltaroException("Informe as campanhas para geração!");
            }

            // Fills response with one item per matching definition. Every lookup below depends on
            // the items this call adds.
            BuscarDadosMapeamentoPrepararColunas(colunas, request, response);

            // Each Find returns the first row with that Ordem, or null when no definition of the
            // current type declares it. In campaign mode the receptive-contact rows and both
            // scheduling rows (produced and programmed) are not declared, so those variables hold
            // null. The calls below that receive them return early through their null checks.
            GestaoQuadroMapeamentoItem itemTotEventosMes001 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.TotalEventos);
            GestaoQuadroMapeamentoItem itemSQLEventosDescartados002 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLEventosDescartados);
            GestaoQuadroMapeamentoItem itemSQLEventosAproveitados003 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLEventosAproveitados);
            GestaoQuadroMapeamentoItem itemSQLLigacoesEfetivas004 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLLigacoesEfetivas);
            GestaoQuadroMapeamentoItem itemSQLContatosSemSucesso007 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosSemSucesso);
            GestaoQuadroMapeamentoItem itemSQLContatosComSucesso008 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosComSucesso);
            GestaoQuadroMapeamentoItem itemSQLContatosClienteNaoAgendou009 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosClienteNaoAgendou);
            GestaoQuadroMapeamentoItem itemSQLContatosClienteAgendou010 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosClienteAgendou);
            GestaoQuadroMapeamentoItem itemSQLContatosReceptivos011 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosReceptivos);
            GestaoQuadroMapeamentoItem itemSQLContatosReceptivosOutros012 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosReceptivosOutros);
            GestaoQuadroMapeamentoItem itemSQLContatosReceptivoNaoAgendou013 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosReceptivoNaoAgendou);
            GestaoQuadroMapeamentoItem itemSQLContatosReceptivoAgendou014 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosReceptivoAgendou);
            GestaoQuadroMapeamentoItem itemSQLAgendamentosProdNoMes015 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLAgendamentosProdNoMes);
            GestaoQuadroMapeamentoItem itemSQLAgendamentoProgMesAtual016 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLAgendamentoProgMesAtual);
            GestaoQuadroMapeamentoItem itemSQLComparecidosTotais017 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLComparecidosTotais);
            GestaoQuadroMapeamentoItem itemSQLComparecidosOrigemEvenAtivo036 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLComparecidosOrigemEvenAtivo);
            GestaoQuadroMapeamentoItem itemSQLComparecidosOrigemEvenRecep039 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLComparecidosOrigemEvenRecep);
            GestaoQuadroMapeamentoItem itemSQLPassantes018 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPassantes);
            GestaoQuadroMapeamentoItem itemSQLPassagens019 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPassagens);
            GestaoQuadroMapeamentoItem itemSQLPendentes038 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPendentes);

            // Percentage rows keep whatever Total they had after preparation until a ratio helper
            // below overwrites them. AtualizarMapeamento leaves a row unchanged when any of its
            // three inputs is null.
            GestaoQuadroMapeamentoItem itemSQLPercPassantesPassagens021 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPercPassantesPassagens);
            GestaoQuadroMapeamentoItem itemSQLPercComparecidosNasPassagens = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPercComparecidosNasPassagens);
            GestaoQuadroMapeamentoItem itemSQLPercCompaComPasAgendProgMesAtu022 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCompaComPasAgendProgMesAtu);
            GestaoQuadroMapeamentoItem itemSQLPercCliAgenProMesNoProdMes023 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCliAgenProMesNoProdMes);
            GestaoQuadroMapeamentoItem itemSQLPercReceptAgenProMesNoProMes024 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPercReceptAgenProMesNoProMes);
            GestaoQuadroMapeamentoItem itemSQLPercReceptAgenNoTotalRecep025 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPercReceptAgenNoTotalRecep);
            GestaoQuadroMapeamentoItem itemSQLPercReceptNaoAgenNoTotalRecep026 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPercReceptNaoAgenNoTotalRecep);
            GestaoQuadroMapeamentoItem itemSQLPercReceptOutrosNoTotalRecep027 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPercReceptOutrosNoTotalRecep);
            GestaoQuadroMapeamentoItem itemSQLPercCliAgenSobreCont028 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCliAgenSobreCont);
            GestaoQuadroMapeamentoItem itemSQLPercCliNaoAgenSobreCont029 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCliNaoAgenSobreCont);
            GestaoQuadroMapeamentoItem itemSQLPercTentalVenSobreTodasTent030 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPercTentalVenSobreTodasTent);
            GestaoQuadroMapeamentoItem itemSQLPercTentalAtendConxObSobreTodasTent031 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPercTentalAtendConxObSobreTodasTent);
            GestaoQuadroMapeamentoItem itemSQLPercAprovTentLigSobreQtdEventosAproveitados032 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPercAprovTentLigSobreQtdEventosAproveitados);
            GestaoQuadroMapeamentoItem itemSQLPercCliAgendadosSobreEventosAproc033 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCliAgendadosSobreEventosAproc);
            GestaoQuadroMapeamentoItem itemSQLPercEventosAproveitados034 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPercEventosAproveitados);
            GestaoQuadroMapeamentoItem itemSQLPercEventosDescartados035 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPercEventosDescartados);
            GestaoQuadroMapeamentoItem itemSQLPercCompaAtivoNasPassagens040 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCompaAtivoNasPassagens);
            GestaoQuadroMapeamentoItem itemSQLPercCompaReceptivoNasPassagens041 = response.Find(item => item.Ordem == EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCompaReceptivoNasPassagens);

            // Monthly mode uses indices 0 to 11, one per month. Index 12 is the "Média" entry,
            // which GerarMediaItens fills later, so it is skipped here.
            if (request.TipoConsulta == EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal)
            {
                for (int j = 0; j <= 11; j++)
                {
                    // Aproveitados is recomputed from the two other rows, overwriting whatever the
                    // row held. For example, 200 total events with 35 discarded in March give 165
                    // for March.
                    itemSQLEventosAproveitados003.Totais[j].Total = (itemTotEventosMes001.Totais[j].Total.ToDecimal() - itemSQLEventosDescartados002.Totais[j].Total.ToDecimal()).ToString();
                    // The detail list becomes a new list copied from the total-events list for
                    // that month. Later additions to one of the two lists therefore do not change
                    // the other.
                    itemSQLEventosAproveitados003.Totais[j].Itens = itemTotEventosMes001.Totais[j].Itens.ToList();
                }
            }
            else
            {
                // In campaign mode the single total is total events - discarded events, as in
                // the monthly branch.
                itemSQLEventosAproveitados003.Totais[0].Total = (itemTotEventosMes001.Totais[0].Total.ToDecimal() - itemSQLEventosDescartados002.Totais[0].Total.ToDecimal()).ToString();
            }

            // The three sums must run before the percentage calls that divide by the receptive
            // total (011), produced schedules (015) and passagens (019). Here the receptive total
            // gains the others, not-scheduled and scheduled rows on top of its own value. For
            // example, 2 plus 3, 4 and 1 gives 10.
            TotalizarMapeamento(request, itemSQLContatosReceptivos011, itemSQLContatosReceptivosOutros012, itemSQLContatosReceptivoNaoAgendou013, itemSQLContatosReceptivoAgendou014);
            // Produced schedules gain active scheduled plus receptive scheduled. This call reads
            // 010 and 014, neither of which the previous call changes, so the two calls do not
            // depend on each other.
            TotalizarMapeamento(request, itemSQLAgendamentosProdNoMes015, itemSQLContatosClienteAgendou010, itemSQLContatosReceptivoAgendou014);
            // Passagens gains comparecidos plus passantes. All three rows are declared in campaign
            // mode, so unlike the two calls above this sum also runs there, on the single column.
            TotalizarMapeamento(request, itemSQLPassagens019, itemSQLComparecidosTotais017, itemSQLPassantes018);
            // Pendentes reads aproveitados, so it must follow the subtraction above. In campaign
            // mode it uses only the total and discarded rows.
            TotalizarPendentes(request, itemTotEventosMes001, itemSQLEventosDescartados002, itemSQLEventosAproveitados003, itemSQLContatosClienteNaoAgendou009, itemSQLContatosClienteAgendou010, itemSQLPendentes038);
            // Each of these calls writes dividendo / divisor × 100 into its first row, column by
            // column. For example, 30 passantes over 120 passagens give 25.
            AtualizarMapeamento(request, itemSQLPercPassantesPassagens021, itemSQLPassantes018, itemSQLPassagens019);
            AtualizarMapeamento(request, itemSQLPercComparecidosNasPassagens, itemSQLComparecidosTotais017, itemSQLPassagens019);
            // No programmed-schedule row exists in campaign mode. This call and the ratios for 023
            // to 027 therefore leave their rows unchanged there.
            AtualizarMapeamento(request, itemSQLPercCompaComPasAgendProgMesAtu022, itemSQLComparecidosTotais017, itemSQLAgendamentoProgMesAtual016);
            AtualizarMapeamento(request, itemSQLPercCliAgenProMesNoProdMes023, itemSQLContatosClienteAgendou010, itemSQLAgendamentosProdNoMes015);
            AtualizarMapeamento(request, itemSQLPercReceptAgenProMesNoProMes024, itemSQLContatosReceptivoAgendou014, itemSQLAgendamentosProdNoMes015);
            AtualizarMapeamento(request, itemSQLPercReceptAgenNoTotalRecep025, itemSQLContatosReceptivoAgendou014, itemSQLContatosReceptivos011);
            AtualizarMapeamento(request, itemSQLPercReceptNaoAgenNoTotalRecep026, itemSQLContatosReceptivoNaoAgendou013, itemSQLContatosReceptivos011);
            AtualizarMapeamento(request, itemSQLPercReceptOutrosNoTotalRecep027, itemSQLContatosReceptivosOutros012, itemSQLContatosReceptivos011);
            AtualizarMapeamento(request, itemSQLPercCliAgenSobreCont028, itemSQLContatosClienteAgendou010, itemSQLContatosComSucesso008);
            AtualizarMapeamento(request, itemSQLPercCliNaoAgenSobreCont029, itemSQLContatosClienteNaoAgendou009, itemSQLContatosComSucesso008);
            AtualizarMapeamento(request, itemSQLPercTentalVenSobreTodasTent030, itemSQLContatosComSucesso008, itemSQLLigacoesEfetivas004);
            AtualizarMapeamento(request, itemSQLPercTentalAtendConxObSobreTodasTent031, itemSQLContatosSemSucesso007, itemSQLLigacoesEfetivas004);
            // Unlike the other percentages, this one subtracts aproveitados from the call attempts
            // before dividing, and it has no null checks. The three rows it reads and writes are
            // declared in both modes.
            TotalizarPercProvTentLigSobreQtdEventosAproveitados(request, itemSQLEventosAproveitados003, itemSQLLigacoesEfetivas004, itemSQLPercAprovTentLigSobreQtdEventosAproveitados032);
            AtualizarMapeamento(request, itemSQLPercCliAgendadosSobreEventosAproc033, itemSQLContatosClienteAgendou010, itemSQLEventosAproveitados003);
            // Rows 034 and 035 both divide by total events. Because aproveitados is total minus
            // discarded, they add up to 100 whenever total events is positive. For example,
            // 165/200 gives 82.5 and 35/200 gives 17.5.
            AtualizarMapeamento(request, itemSQLPercEventosAproveitados034, itemSQLEventosAproveitados003, itemTotEventosMes001);
            AtualizarMapeamento(request, itemSQLPercEventosDescartados035, itemSQLEventosDescartados002, itemTotEventosMes001);
            AtualizarMapeamento(request, itemSQLPercCompaAtivoNasPassagens040, itemSQLComparecidosOrigemEvenAtivo036, itemSQLPassagens019);
            AtualizarMapeamento(request, itemSQLPercCompaReceptivoNasPassagens041, itemSQLComparecidosOrigemEvenRecep039, itemSQLPassagens019);

            // Averaging comes after every derived value, so the Média column reflects the final
            // monthly figures, percentages included.
            GerarMediaItens(request, response);
            // Formatting must be last, because afterwards the Totals hold display text such as a
            // percent sign or a currency string instead of plain numbers.
            FormatarTotalizacoes(response);

            return response;
        }

        /// <summary>
        /// Builds one row per definition of the requested type, in list order, with the column
        /// layout that later index-based code expects: 13 entries (months 1 to 12, then "Média") in
        /// monthly mode, or a single entry in campaign mode.
        /// </summary>
        private static void BuscarDadosMapeamentoPrepararColunas(List<GestaoQuadroMapeamentoColuna> colunas, GestaoQuadroMapeamentoRequest request, List<GestaoQuadroMapeamentoItem> response)
        {
            // One CacContatoModulo instance serves every row of the report.
            var contatoModulo = new CacContatoModulo();
            // FindAll keeps declaration order, and that order becomes the row order of the
            // returned report.
            var colunasFiltradas = colunas.FindAll(coluna => coluna.Tipo == request.TipoConsulta);

            for (int k = 0; k < colunasFiltradas.Count; k++)
            {
                var coluna = colunasFiltradas[k];
                var item = new GestaoQuadroMapeamentoItem(coluna.Nivel, coluna.Titulo, coluna.Formato, coluna.Ordem);

                if (coluna.Tipo == EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal)
                {
                    // The loop runs i from 1 to 12 so that entry i - 1 holds month i. The
                    // derived-value loops index 0 to 11 on that basis.
                    for (int i = 1; i <= 12; i++)
                    {
                        // Each month entry is named by NomeMes applied to the month number.
                        var novoTotal = new GestaoQuadroMapeamentoItemTotal(i.NomeMes(), 0)
                        {
                            Itens = null
                        };

                        // Only definitions with PossuiItens get a detail list; the rest keep Itens
                        // null. Code that reads or extends Itens touches only rows declared with
                        // PossuiItens true: TotalizarMapeamento in monthly mode, and the
                        // aproveitados and pendentes copies.
                        if (coluna.PossuiItens)
                        {
                            novoTotal.Itens = new List<GestaoQuadroMapeamentoItemTotalModel>();
                        }

                        item.Totais.Add(novoTotal);
                    }

                    // The average entry sits at index 12 and gets no detail list here.
                    // GerarMediaItens writes its Total.
                    var media = new GestaoQuadroMapeamentoItemTotal("Média", 0);
                    item.Totais.Add(media);
                }
                else
                {
                    // Campaign mode has a single entry at index 0, labelled with the campaign
                    // selection text. Every campaign branch below works on that index alone.
                    var novoTotal = new GestaoQuadroMapeamentoItemTotal("CAMP. " + request.SelRegistroCampanha, 0)
                    {
                        Itens = null
                    };

                    if (coluna.PossuiItens)
                    {
                        novoTotal.Itens = new List<GestaoQuadroMapeamentoItemTotalModel>();
                    }

                    item.Totais.Add(novoTotal);
                }

                // The request and the prepared item go to CacContatoModulo.GerarDadosMapeamento.
                // The subtraction, sum and ratio steps afterwards read the Totals and Itens
                // present on the item once this call returns.
                contatoModulo.GerarDadosMapeamento(request, item);

                // Rows are appended in definition order. If a second definition of the same type
                // used the same Ordem, the Find calls would never reach it, because they take the
                // first match.
                response.Add(item);
            }
        }

        /// <summary>
        /// Computes (effective call attempts − used events) / used events × 100 for each column,
        /// which is the excess of attempts over used events as a percentage. For example, 120
        /// attempts on 80 used events give (120 − 80) / 80 = 0.5, stored as 50. Exactly 80 attempts
        /// give 0, and fewer attempts than events give a negative value.
        /// </summary>
        private static void TotalizarPercProvTentLigSobreQtdEventosAproveitados(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem itemSQLEventosAproveitados003, GestaoQuadroMapeamentoItem itemSQLLigacoesEfetivas004, GestaoQuadroMapeamentoItem itemSQLPercAprovTentLigSobreQtdEventosAproveitados032)
        {
            if (request.TipoConsulta == EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal)
            {
                for (int j = 0; j <= 11; j++)
                {
                    // The division happens only when used events is positive. Zero or a negative
                    // count yields "0", so there is no division by zero.
                    if (itemSQLEventosAproveitados003.Totais[j].Total.ToDecimal() > decimal.Zero)
                    {
                        itemSQLPercAprovTentLigSobreQtdEventosAproveitados032.Totais[j].Total = ((itemSQLLigacoesEfetivas004.Totais[j].Total.ToDecimal() - itemSQLEventosAproveitados003.Totais[j].Total.ToDecimal()) / (itemSQLEventosAproveitados003.Totais[j].Total.ToDecimal())).ToString();
                    }
                    else
                    {
                        itemSQLPercAprovTentLigSobreQtdEventosAproveitados032.Totais[j].Total = "0";
                    }

                    // The ×100 runs after both branches, so the fallback "0" stays 0 and a ratio
                    // of 0.5 becomes 50.
                    itemSQLPercAprovTentLigSobreQtdEventosAproveitados032.Totais[j].Total = (itemSQLPercAprovTentLigSobreQtdEventosAproveitados032.Totais[j].Total.ToDecimal() * 100).ToString();
                }
            }
            else
            {
                // Campaign mode applies the same formula and zero rule to the single entry at
                // index 0.
                if (itemSQLEventosAproveitados003.Totais[0].Total.ToDecimal() > decimal.Zero)
                {
                    itemSQLPercAprovTentLigSobreQtdEventosAproveitados032.Totais[0].Total = ((itemSQLLigacoesEfetivas004.Totais[0].Total.ToDecimal() - itemSQLEventosAproveitados003.Totais[0].Total.ToDecimal()) / (itemSQLEventosAproveitados003.Totais[0].Total.ToDecimal())).ToString();
                }
                else
                {
                    itemSQLPercAprovTentLigSobreQtdEventosAproveitados032.Totais[0].Total = "0";
                }

                itemSQLPercAprovTentLigSobreQtdEventosAproveitados032.Totais[0].Total = (itemSQLPercAprovTentLigSobreQtdEventosAproveitados032.Totais[0].Total.ToDecimal() * 100).ToString();
            }
        }

        /// <summary>
        /// For each month, pending = used events − active not scheduled − active scheduled, and the
        /// month's detail list is copied from total events. For example, 165 used, 40 not scheduled
        /// and 50 scheduled give 75. A negative result is kept as is.
        /// </summary>
        private static void TotalizarPendentes(
            GestaoQuadroMapeamentoRequest request, 
            GestaoQuadroMapeamentoItem itemSQLTotalEventos001, 
            GestaoQuadroMapeamentoItem itemSQLEventosDescartados002,
            GestaoQuadroMapeamentoItem itemSQLEventosAproveitados003, 
            GestaoQuadroMapeamentoItem itemSQLAtivoContatosClienteNaoAgendou008, 
            GestaoQuadroMapeamentoItem itemSQLAtivoContatosClienteAgendou009, 
            GestaoQuadroMapeamentoItem itemSQLPendentes038
        )
        {
            // Only the twelve months are filled; the Média entry comes later from GerarMediaItens.
            if (request.TipoConsulta == EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal)
            {
                for (var i = 0; i <= 11; i++)
                {
                    itemSQLPendentes038.Totais[i].Total = (itemSQLEventosAproveitados003.Totais[i].Total.ToDecimal() - itemSQLAtivoContatosClienteNaoAgendou008.Totais[i].Total.ToDecimal() - itemSQLAtivoContatosClienteAgendou009.Totais[i].Total.ToDecimal()).ToString();
                    // As with aproveitados, the detail list is a new copy, so the pending row's
                    // list can change without altering the total-events list.
                    itemSQLPendentes038.Totais[i].Itens = itemSQLTotalEventos001.Totais[i].Itens.ToList();
                }
            }
            else
            {
                // In campaign mode, pending is total events minus discarded events, the same
                // value as aproveitados in campaign mode.
                itemSQLPendentes038.Totais[0].Total = (itemSQLTotalEventos001.Totais[0].Total.ToDecimal() - itemSQLEventosDescartados002.Totais[0].Total.ToDecimal()).ToString();
            }
        }

        /// <summary>
        /// Static definitions of every report row for both report types. The order within each
        /// region is the row order of the report. The Ordem value is what BuscarDadosMapeamento
        /// uses to find rows, so removing or changing an Ordem here changes which lookups return
        /// null.
        /// </summary>
        private static List<GestaoQuadroMapeamentoColuna> BuscarDadosMapeamentoInicializa()
        {
            // A new list is created on each call. The monthly region uses 1 in the second argument
            // throughout, while the campaign region uses 1, 2 and 3. The boolean argument is true
            // for the count and Faturamento rows and false for every Percentual row. Formato
            // decides the later display: Simples as whole numbers, Financeiro as pt-BR currency,
            // Percentual with a percent sign.
            return new List<GestaoQuadroMapeamentoColuna>
            {
                #region QuadroMapeamentoMensal

                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.TotalEventos ,"Total de eventos do período mês (total do contatos gerados pelo sistema)"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.TotalEventosMesAnterior, "Total de eventos do período mês anterior(total do contatos gerados pelo sistema)"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLEventosDescartados ,"Eventos descartados"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLEventosAproveitados ,"Eventos aproveit. - Ativo (total de eventos - eventos descartados)"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLLigacoesEfetivas ,"Ativo - Tot. de tent. de lig. de agend. (ligações efetivas para agendamento)"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLLigacoesNaoProdutivas ,"Ativos - Ligações Não Produtivas"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosSemSucesso ,"Ativo - Contatos sem sucesso"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosComSucesso ,"Ativo - Contato com sucesso"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosClienteNaoAgendou ,"Ativo - Cliente não agendou"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosClienteAgendou ,"Ativo - Cliente agendou"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosReceptivos ,"Receptivo Total"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosReceptivosOutros ,"Receptivo (outros)"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosReceptivoNaoAgendou ,"Receptivo (não agendado)"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosReceptivoAgendou ,"Receptivo (agendado)"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLAgendamentosProdNoMes ,"Agendamentos Produzidos no mês (ATIV. + RECEP. )"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLAgendamentoProgMesAtual ,"Agendamentos Programados para o mês (ATIV.+ RECEP. )"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLReagendamentos ,"Reagendamentos"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLExclusãoDeAgendamento ,"Exclusões de Agendamento"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLComparecidosOrigemEvenAtivo ,"Comparecidos (Origem Ativo)"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLComparecidosOrigemEvenRecep ,"Comparecidos (Origem Receptivo)"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLComparecidosTotais ,"Comparecidos Totais ( com OS + sem OS )"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLPassantes ,"Passantes"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLPassagens ,"Passagens  (com OS + sem OS)"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Financeiro, EnumGestaoQuadroMapeamentoItemOrdem.SQLFaturamento ,"Faturamento"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLAgendadosPecas ,"Agendados Peças"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLPendentes ,"Pendentes"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercComparecidosNasPassagens ,"% de comparecidos nas passagens"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCompaComPasAgendProgMesAtu ,"% comparecidos sobre agendados programados para o mês"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCliAgenProMesNoProdMes ,"% de ativo (Cliente agendou) no agendado produzido no mês"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercReceptAgenProMesNoProMes ,"% de receptivo (agendado) no agendado produzido no mês"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercReceptAgenNoTotalRecep ,"% de receptivo (agendado) no total de receptivo"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercReceptNaoAgenNoTotalRecep ,"% de receptivo não agendado no total de receptivo"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercReceptOutrosNoTotalRecep ,"% de receptivo (outros) no total de receptivo"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCliAgenSobreCont ,"% de ativo Cliente agendou sobre os contatos com sucesso"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCliNaoAgenSobreCont ,"% de ativo Cliente não agendou sobre os contatos com sucesso"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercTentalVenSobreTodasTent ,"% de ativo - contatos com sucesso sobre todas as tentativas"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercTentalAtendConxObSobreTodasTent ,"% de ativo - contatos sem sucesso sobre todas as tentativas"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercAprovTentLigSobreQtdEventosAproveitados ,"% de aprov. - tent. de lig. sobre a qtd. de eventos aproveitados"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCliAgendadosSobreEventosAproc, "% de clientes agendados(Ativo - Cliente agendou) sobre eventos aproveitados"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercEventosAproveitados ,"% de eventos aproveitados"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercEventosDescartados ,"% de eventos descartados"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCompaAtivoNasPassagens ,"% de comparecidos ativos nas passagens"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCompaReceptivoNasPassagens ,"% de comparecidos receptivos nas passagens"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercPassantesPassagens ,"% de passantes nas passagens"),

                #endregion QuadroMapeamentoMensal

                #region QuadroMapeamentoCampanhaEspecial

                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.TotalEventos ,"Total de eventos do período mês (total do contatos gerados pelo sistema)"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.TotalEventosMesAnterior, "Total de eventos do período mês anterior(total do contatos gerados pelo sistema)"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLEventosDescartados, "Eventos descartados"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLEventosAproveitados, "Eventos aproveit. - Ativo (total de eventos - eventos descartados)"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 2, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosClienteNaoAgendou, "Ativo - Cliente não agendou"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 2, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosClienteAgendou, "Ativo - Cliente agendou"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 2, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLPendentes, "Pendentes"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLLigacoesEfetivas, "Ativo - Tot. de tent. de lig. de agend. (ligações efetivas para agendamento)"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 2, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosSemSucesso, "Ativo - Contatos sem sucesso"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 2, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLContatosComSucesso, "Ativo - Contato com sucesso"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLLigacoesNaoProdutivas, "Ativos - Ligações Não Produtivas"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLPassagens, "Passagens  (com OS + sem OS)(ATIV. + RECEP.)"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 2, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLComparecidosTotais, "Comparecidos Totais ( com OS + sem OS )"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 3, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLComparecidosOrigemEvenRecep, "Comparecidos (Origem Receptivo)"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 3, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLComparecidosOrigemEvenAtivo, "Comparecidos (Origem Ativo)"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 2, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLPassantes, "Passantes"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLReagendamentos, "Reagendamentos"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLExclusãoDeAgendamento ,"Exclusões de Agendamento"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Financeiro, EnumGestaoQuadroMapeamentoItemOrdem.SQLFaturamento, "Faturamento"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, true, EnumGestaoQuadroMapeamentoFormatoColuna.Simples, EnumGestaoQuadroMapeamentoItemOrdem.SQLAgendadosPecas, "Agendados Peças"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercPassantesPassagens, "% de passantes nas passagens"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercComparecidosNasPassagens, "% de comparecidos nas passagens"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCompaComPasAgendProgMesAtu ,"% comparecidos sobre agendados programados para o mês"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCliAgenProMesNoProdMes ,"% de ativo (Cliente agendou) no agendado produzido no mês"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercReceptAgenProMesNoProMes ,"% de receptivo (agendado) no agendado produzido no mês"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercReceptAgenNoTotalRecep ,"% de receptivo (agendado) no total de receptivo"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercReceptNaoAgenNoTotalRecep ,"% de receptivo não agendado no total de receptivo"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercReceptOutrosNoTotalRecep ,"% de receptivo (outros) no total de receptivo"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCliAgenSobreCont ,"% de ativo Cliente agendou sobre os contatos com sucesso"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCliNaoAgenSobreCont ,"% de ativo Cliente não agendou sobre os contatos com sucesso"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercTentalVenSobreTodasTent, "% de ativo - contatos com sucesso sobre todas as tentativas"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercTentalAtendConxObSobreTodasTent, "% de ativo - contatos sem sucesso sobre todas as tentativas"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercAprovTentLigSobreQtdEventosAproveitados, "% de aprov. - tent. de lig. sobre a qtd. de eventos aproveitados"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCliAgendadosSobreEventosAproc, "% de clientes agendados(Ativo - Cliente agendou) sobre eventos aproveitados"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercEventosAproveitados, "% de eventos aproveitados"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercEventosDescartados, "% de eventos descartados"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCompaAtivoNasPassagens, "% de comparecidos ativos nas passagens"),
                new GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoCampanhaEspecial, 1, false, EnumGestaoQuadroMapeamentoFormatoColuna.Percentual, EnumGestaoQuadroMapeamentoItemOrdem.SQLPercCompaReceptivoNasPassagens, "% de comparecidos receptivos nas passagens"),

                #endregion QuadroMapeamentoCampanhaEspecial
            };
        }

        /// <summary>
        /// Gera o item com a média, realiza o cálculo através da soma dos itens e em seguida divide pela quantidade
        /// <example>
        /// Ex: soma = 0+1+2+...+10+11 = 66
        /// media = 66/12 = 5.5
        /// </example>
        /// </summary>
        /// <param name="response">Resposta que contém todos os itens</param>
        private static void GerarMediaItens(GestaoQuadroMapeamentoRequest request, List<GestaoQuadroMapeamentoItem> response)
        {
            // Only monthly mode has an average; in campaign mode the method changes nothing. Every
            // row is averaged, percentages included. The Média of a percentage row is therefore
            // the mean of the twelve monthly percentages, not a ratio of averaged counts: 50 in
            // one month and 0 in the rest gives about 4.17.
            if (request.TipoConsulta == EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal)
            {
                for (int i = 0; i < response.Count; i++)
                {
                    var linha = response[i];
                    // The sum starts at zero and covers indices 0 to 11 only, so the Média entry
                    // at index 12 never feeds into itself.
                    decimal soma = default;

                    for (int j = 0; j <= 11; j++)
                    {
                        soma += linha.Totais[j].Total.ToDecimal();
                    }

                    // The divisor is always 12, so months with zero still lower the average. The
                    // result is stored unrounded; rounding to a whole number happens only during
                    // formatting.
                    linha.Totais[12].Total = (soma / 12).ToString();
                }
            }
        }

        /// <summary>
        /// Dispatches each row by its Formato, covering every entry, the Média one included. A row
        /// whose Formato matches none of the three cases keeps its numeric strings unchanged.
        /// </summary>
        private static void FormatarTotalizacoes(List<GestaoQuadroMapeamentoItem> response)
        {
            for (int i = 0; i < response.Count; i++)
            {
                var linha = response[i];

                switch (linha.Formato)
                {
                    case EnumGestaoQuadroMapeamentoFormatoColuna.Simples:

                        FormatarTotalizacaoSimples(linha);

                        break;

                    case EnumGestaoQuadroMapeamentoFormatoColuna.Financeiro:

                        FormatarTotalizacaoFinanceiro(linha);

                        break;

                    case EnumGestaoQuadroMapeamentoFormatoColuna.Percentual:

                        FormatarTotalizacaoPercentual(linha);

                        break;
                }
            }
        }

        /// <summary>
        /// Totals here are expected to be already multiplied by 100. Values other than missing or
        /// "0" are rounded to whole numbers by the "#" custom format and given a "%" suffix, so
        /// 33.3 becomes "33%".
        /// </summary>
        private static void FormatarTotalizacaoPercentual(GestaoQuadroMapeamentoItem mapeamentoItem)
        {
            for (int i = 0; i < mapeamentoItem.Totais.Count; i++)
            {
                var totalizacao = mapeamentoItem.Totais[i];

                // Only a missing Total or the exact text "0" takes this branch and becomes "0%".
                if (string.IsNullOrEmpty(totalizacao.Total) || totalizacao.Total == "0")
                {
                    totalizacao.Total = "0%";
                }
                else
                {
                    totalizacao.Total = totalizacao.Total.ToDecimal().ToString("#") + "%";
                }
            }
        }

        /// <summary>
        /// Every entry of a Financeiro row, the Média included, is rendered as currency with the
        /// pt-BR culture, independent of the server's current culture.
        /// </summary>
        private static void FormatarTotalizacaoFinanceiro(GestaoQuadroMapeamentoItem mapeamentoItem)
        {
            for (int i = 0; i < mapeamentoItem.Totais.Count; i++)
            {
                var totalizacao = mapeamentoItem.Totais[i];
                // For example, 1234.5 appears with the R$ symbol, a dot for thousands and a comma
                // before two decimals, as in R$ 1.234,50.
                totalizacao.Total = string.Format(CultureInfo.GetCultureInfo("pt-BR"), "{0:C}", totalizacao.Total.ToDecimal());
            }
        }

        /// <summary>
        /// Count rows are shown as whole numbers: missing or "0" becomes "0", and other values are
        /// rounded by the "#" format, so a Média of 5.25 appears as "5".
        /// </summary>
        private static void FormatarTotalizacaoSimples(GestaoQuadroMapeamentoItem mapeamentoItem)
        {
            for (int i = 0; i < mapeamentoItem.Totais.Count; i++)
            {
                var totalizacao = mapeamentoItem.Totais[i];

                if (string.IsNullOrEmpty(totalizacao.Total) || totalizacao.Total == "0")
                {
                    totalizacao.Total = "0";
                }
                else
                {
                    totalizacao.Total = totalizacao.Total.ToDecimal().ToString("#");
                }
            }
        }

        /// <summary>
        /// Totalizador de itens do mapeamento
        /// </summary>
        /// <param name="request">Requisição da consulta</param>
        /// <param name="resultado">Item que guarda o resultado</param>
        /// <param name="listaItens">Lista de itens a serem consultados, na mesma posição que o resultado</param>
        public static void TotalizarMapeamento(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem resultado, params GestaoQuadroMapeamentoItem[] listaItens)
        {
            // A null result row makes the call do nothing; in campaign mode this happens for the
            // receptive and produced-schedule rows. Each entry of listaItens must be non-null,
            // since none is checked.
            if (resultado is null)
            {
                return;
            }

            // Each item's value is added onto the result's existing Total, so the result keeps
            // what it already held. For example, a receptive total of 2 with 3, 4 and 1 added
            // becomes 10. In monthly mode the items' detail lists are appended as well, so the
            // result row must have its Itens lists.
            if (request.TipoConsulta == EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal)
            {
                for (int i = 0; i <= 11; i++)
                {
                    for (int j = 0; j < listaItens.Length; j++)
                    {
                        var item = listaItens[j];
                        // This is a running sum per month, so the order of the items does not
                        // affect the total.
                        resultado.Totais[i].Total = (resultado.Totais[i].Total.ToDecimal() + item.Totais[i].Total.ToDecimal()).ToString();
                        // Appends a copy of each item's detail list for that month. Entries
                        // present in more than one item appear more than once.
                        resultado.Totais[i].Itens.AddRange(item.Totais[i].Itens.ToList());
                    }
                }
            }
            else
            {
                // Campaign mode adds the single totals only and merges no detail lists.
                foreach (GestaoQuadroMapeamentoItem item in listaItens)
                {
                    resultado.Totais[0].Total = (resultado.Totais[0].Total.ToDecimal() + item.Totais[0].Total.ToDecimal()).ToString();
                }
            }
        }

        /// <summary>
        /// Atualizador de itens de mapeamento em cima de dados já consultados
        /// </summary>
        /// <param name="request">Requisição da consulta</param>
        /// <param name="quociente">Item que receberá a percentagem</param>
        /// <param name="dividendo">Dividendo da equação</param>
        /// <param name="divisor">Divisor da equação</param>
        public static void AtualizarMapeamento(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem quociente, GestaoQuadroMapeamentoItem dividendo, GestaoQuadroMapeamentoItem divisor)
        {
            // If any of the three rows is null, the call does nothing and the target row keeps its
            // earlier Total. In campaign mode this is how ratios over rows not declared there are
            // skipped.
            if (quociente is null || dividendo is null || divisor is null)
            {
                return;
            }
           
            // The result for each column is dividendo / divisor × 100. For example, 45 over 180
            // gives 0.25, stored as 25.
            if (request.TipoConsulta == EnumGestaoQuadroMapeamentoTipoColuna.QuadroMapeamentoMensal)
            {
                for (int i = 0; i <= 11; i++)
                {
                    // The division happens only with a positive divisor. Zero or a negative
                    // divisor gives "0", so there is no division by zero and no ratio against a
                    // negative base.
                    if (divisor.Totais[i].Total.ToDecimal() > decimal.Zero)
                    {
                        quociente.Totais[i].Total = (dividendo.Totais[i].Total.ToDecimal() / (divisor.Totais[i].Total.ToDecimal())).ToString();
                    }
                    else
                    {
                        quociente.Totais[i].Total = "0";
                    }

                    // Multiplying after the branch scales both outcomes alike, so the "0" fallback
                    // stays 0. Totals left here are percentages, which the Percentual formatter
                    // later shows with a percent sign.
                    quociente.Totais[i].Total = (quociente.Totais[i].Total.ToDecimal() * 100).ToString();
                }
            }
            else
            {
                // Campaign mode applies the same rule to the single entry at index 0.
                if (divisor.Totais[0].Total.ToDecimal() > decimal.Zero)
                {
                    quociente.Totais[0].Total = (dividendo.Totais[0].Total.ToDecimal() / (divisor.Totais[0].Total.ToDecimal())).ToString();
                }
                else
                {
                    quociente.Totais[0].Total = "0";
                }

                quociente.Totais[0].Total = (quociente.Totais[0].Total.ToDecimal() * 100).ToString();
            }
        }
    }
}
