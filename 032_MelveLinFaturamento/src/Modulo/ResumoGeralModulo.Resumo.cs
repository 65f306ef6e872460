/*
 * Builds a management summary for one company and branch over a date range and returns it as a
 * RetornoConsultaResumoModel. It first widens the range to whole days. It then sums the per-row
 * counts from ResumoGerencial into a ResumoAuxModel accumulator, and from that accumulator derives
 * the channel rows (web, phone, campaigns) and the attendance and sale flow rows with their
 * percentages. The no-sale reasons and the chase funnel come from SQL built here, and the
 * most-searched and most-sold cars come from ProcuraVeiculo and VendaVeiculo. Every query shares
 * the widened dates and the CacParametro lookup, so both are settled before any SQL is assembled.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Faturamento.Modulo
{
    public partial class ResumoGeralModulo : BaseModulo
    {

        /// <summary>
        /// Changes the caller's input in place: DataInicio and DataFim are rewritten before any
        /// query runs, so the caller sees the widened range afterwards. The channel, flow and chase
        /// lists are built and assigned on every call, even when their sources return nothing.
        /// </summary>
        public RetornoConsultaResumoModel FazerResumo(ResumoGerencialInputModel dados)
        {
            // Rebuilds the end date at 23:59:59 of the same day so that every BETWEEN on a date
            // column includes the whole last day; for example, an end of 14:00 on some day becomes
            // 23:59:59 on that day.
            dados.DataFim = new DateTimeBeltaro(dados.DataFim.Day, dados.DataFim.Month, dados.DataFim.Year, 23, 59, 59).ToDateTime(); //Acertando a data final para pegar o dia todo
            // With the line above, a range whose start and end fall on the same day still covers
            // that full day, from midnight to 23:59:59.
            dados.DataInicio = dados.DataInicio.Date; //Acertando a data do início para pegar o dia todo

            // Despite its name this holds a dialect name, not a flag, and it is handed to
            // CNPUtils.DataPSql, whose output is written straight into the SQL text as the date
            // bounds.
            var isOracle = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // Its RseFormapre and UsuarioResgate values are pasted as text into IN lists of the
            // chase queries below, so they have to be comma-separated SQL value lists.
            var cacParametro = RetornaCacParametro(dados.Empresa, dados.Revenda);

            var retorno = new RetornoConsultaResumoModel();
            // Accumulator for every count used below; all later rows read from it, so the loop has
            // to finish before any percentage is computed.
            var resumoAux = new ResumoAuxModel();

            //BUSCAR AS SOMAS DOS RESUMOS(CONTATOS/VISITAS/VENDAS)
            foreach (var item in ResumoGerencial(dados))
            {
                // Contacts per channel add the IV and IC counts together, while visits and sales
                // are single fields; if ResumoGerencial yields no rows, every sum keeps its
                // initial value.
                resumoAux.ContatoWEB += item.CnpIvWeb + item.CnpIcWeb;
                resumoAux.CnpVisitaWeb += item.CnpVisitasWeb;
                resumoAux.CnpVendasWeb += item.CnpVendasWeb;

                resumoAux.ContatoTelefone += item.CnpIvTel + item.CnpIcTel;
                resumoAux.CnpVisitasTel += item.CnpVisitasTel;
                resumoAux.CnpVendasTel += item.CnpVendasTel;

                resumoAux.CnpCampanha += item.CnpContatosCampanhas;
                resumoAux.CnpVisitasCampanha += item.CnpVisitasCampanhas;
                resumoAux.CnpVendasCampanha += item.CnpVendasCampanhas;

                // Origins are kept in pairs, attendance and sale, so the Atendimento and Venda
                // flow rows below can use the same layout.
                resumoAux.CliProspectAtendimento += item.CpOrigemTel + item.CpOrigemWeb + item.CpOrigemLeadVw;//Somar Prospectos especificamente para Atendimento
                resumoAux.CliProspectVendas += item.CpOrigemLeadVwVenda + item.CpOrigemWebVenda + item.CpOrigemTelVenda;//Somando Prospectos apenas Vendas

                resumoAux.CliOficinaAtendimento += item.CpOrigemOficina;
                resumoAux.CliOficinaAtendimentoVendas += item.CpOrigemOficinaVendas;

                resumoAux.CliEspontaneoAtendimento += item.CpOrigemEspontaneo;
                resumoAux.CliEspontaneoAtendimentoVendas += item.CpOrigemEspontaneoVendas;

                resumoAux.RetornoAtendimento += item.CpOrigemRetorno;
                resumoAux.RetornoAtendimentoVendas += item.CpOrigemRetornoVendas;

                // Test-drive counts are kept apart from the origin sums; they only appear as text
                // on the flow rows and are not part of Total.
                resumoAux.TesteDriveRealizado += item.DriveRealizado;
                resumoAux.TesteDriveNaoRealizado += item.DriveNaoRealizado;

                resumoAux.TesteDriveRealizadoVenda += item.DriveRealizadoVenda;
                resumoAux.TesteDriveNaoRealizadoVenda += item.DriveNaoRealizadoVenda;
            }

            // Total adds the four attendance origins and is the denominator for the Atendimento
            // row; TotalVendas does the same for the Venda row. Example: prospect 40, workshop 10,
            // walk-in 30 and return 20 give Total 100.
            resumoAux.Total = resumoAux.CliProspectAtendimento + resumoAux.CliOficinaAtendimento + resumoAux.CliEspontaneoAtendimento + resumoAux.RetornoAtendimento;
            resumoAux.TotalVendas = resumoAux.CliProspectVendas + resumoAux.CliOficinaAtendimentoVendas + resumoAux.CliEspontaneoAtendimentoVendas + resumoAux.RetornoAtendimentoVendas;

            //BUSCAR O RESUMO GERENCIAL
            var lstRsm = new List<ResumoGerencialModel>();
            // The three channel rows reuse one variable: each row is filled, added to the list and
            // then replaced by a new instance, so the list holds three distinct objects.
            var rsm = new ResumoGerencialModel();

            rsm.CNP = "WEB";
            rsm.Contatos = resumoAux.ContatoWEB;
            // Each percentage is this channel's share of the three-channel sum. It is computed
            // only when the channel's own count is above zero, which keeps the denominator above
            // zero while the other counts are not negative; otherwise the text stays unset.
            // Example: WEB 30, phone 50 and campaign 20 give 30 / 100 * 100 = 30 before
            // RoundToCNP.
            if (resumoAux.ContatoWEB > 0)
            {
                rsm.PercContatos = $"{CNPUtils.RoundToCNP((resumoAux.ContatoWEB / (resumoAux.ContatoWEB + resumoAux.ContatoTelefone + resumoAux.CnpCampanha) * 100), -2)} %";
            }

            rsm.Visitas = resumoAux.CnpVisitaWeb;
            if (resumoAux.CnpVisitaWeb > 0)
            {
                rsm.PercVisitas = $"{CNPUtils.RoundToCNP((resumoAux.CnpVisitaWeb / (resumoAux.CnpVisitaWeb + resumoAux.CnpVisitasTel + resumoAux.CnpVisitasCampanha) * 100), -2)} %";
            }

            rsm.Vendas = resumoAux.CnpVendasWeb;
            if (resumoAux.CnpVendasWeb > 0)
            {
                rsm.PercVendas = $"{CNPUtils.RoundToCNP((resumoAux.CnpVendasWeb / (resumoAux.CnpVendasWeb + resumoAux.CnpVendasTel + resumoAux.CnpVendasCampanha) * 100), -2)} %";
            }

            lstRsm.Add(rsm);
            rsm = new ResumoGerencialModel();

            // Same pattern as the WEB row; its denominators list the same three sums in another
            // order, so before rounding the three shares of each measure add up to 100.
            rsm.CNP = "Telefone";
            rsm.Contatos = resumoAux.ContatoTelefone;
            if (resumoAux.ContatoTelefone > 0)
            {
                rsm.PercContatos = $"{CNPUtils.RoundToCNP((resumoAux.ContatoTelefone / (resumoAux.ContatoTelefone + resumoAux.ContatoWEB + resumoAux.CnpCampanha) * 100), -2)} %";
            }

            rsm.Visitas = resumoAux.CnpVisitasTel;
            if (resumoAux.CnpVisitasTel > 0)
            {
                rsm.PercVisitas = $"{CNPUtils.RoundToCNP((resumoAux.CnpVisitasTel / (resumoAux.CnpVisitasTel + resumoAux.CnpVisitaWeb + resumoAux.CnpVisitasCampanha) * 100), -2)} %";
            }

            rsm.Vendas = resumoAux.CnpVendasTel;
            if (resumoAux.CnpVendasTel > 0)
            {
                rsm.PercVendas = $"{CNPUtils.RoundToCNP((resumoAux.CnpVendasTel / (resumoAux.CnpVendasTel + resumoAux.CnpVendasWeb + resumoAux.CnpVendasCampanha) * 100), -2)} %";
            }

            lstRsm.Add(rsm);
            rsm = new ResumoGerencialModel();

            rsm.CNP = "Campanhas";
            rsm.Contatos = resumoAux.CnpCampanha;
            if (resumoAux.CnpCampanha > 0)
            {
                rsm.PercContatos = $"{CNPUtils.RoundToCNP((resumoAux.CnpCampanha / (resumoAux.CnpCampanha + resumoAux.ContatoWEB + resumoAux.ContatoTelefone) * 100), -2)} %";
            }

            rsm.Visitas = resumoAux.CnpVisitasCampanha;
            if (resumoAux.CnpVisitasCampanha > 0)
            {
                rsm.PercVisitas = $"{CNPUtils.RoundToCNP((resumoAux.CnpVisitasCampanha / (resumoAux.CnpVisitasCampanha + resumoAux.CnpVisitasTel + resumoAux.CnpVisitaWeb) * 100), -2)} %";
            }

            rsm.Vendas = resumoAux.CnpVendasCampanha;
            if (resumoAux.CnpVendasCampanha > 0)
            {
                rsm.PercVendas = $"{CNPUtils.RoundToCNP((resumoAux.CnpVendasCampanha / (resumoAux.CnpVendasCampanha + resumoAux.CnpVendasTel + resumoAux.CnpVendasWeb) * 100), -2)} %";
            }

            lstRsm.Add(rsm);
            rsm = new ResumoGerencialModel();

            retorno.ResumoGerencial = lstRsm;

            //RESUMO DE FLUXO
            var lstFlxo = new List<ResumoFluxoModel>();
            // The two flow rows, Atendimento then Venda, share one variable in the same way as the
            // channel rows.
            var flxo = new ResumoFluxoModel();
            flxo.Fluxo = "Atendimento";
            flxo.Prospectado = resumoAux.CliProspectAtendimento;
            flxo.Oficina = resumoAux.CliOficinaAtendimento;
            flxo.Espontaneo = resumoAux.CliEspontaneoAtendimento;
            flxo.Retorno = resumoAux.RetornoAtendimento;
            flxo.Total = resumoAux.Total;

            //SE O TOTAL DAS VARIÁVEIS ACIMA FOR DIFERENTE DE ZERO ENTÃO EXECUTE O ROUNDTOCNP!
            if (resumoAux.Total > 0)
            {
                // These percentages are scaled to 0–100 before RoundToCNP and then passed through
                // Math.Round, so the stored value is a whole number; prospect 40 of Total 100
                // gives 40. When Total is zero the block is skipped and the percentages and
                // test-drive texts keep their initial values.
                flxo.PercProspectado = Math.Round(CNPUtils.RoundToCNP((resumoAux.CliProspectAtendimento / resumoAux.Total * 100), -2));
                flxo.PercOficina = Math.Round(CNPUtils.RoundToCNP((resumoAux.CliOficinaAtendimento / resumoAux.Total * 100), -2));
                flxo.PercEspontaneo = Math.Round(CNPUtils.RoundToCNP((resumoAux.CliEspontaneoAtendimento / resumoAux.Total * 100), -2));
                flxo.PercRetorno = Math.Round(CNPUtils.RoundToCNP((resumoAux.RetornoAtendimento / resumoAux.Total * 100), -2));

                #region TESTE_DRIVE

                // The text is the raw count followed by a percentage of Total, not of all test
                // drives. Unlike the lines above, the ratio goes through RoundToCNP before it is
                // multiplied by 100, and no Math.Round follows. Example: 25 drives with Total 100
                // give a text starting with 25, then the rounded ratio 0.25 times 100.
                flxo.DriveRealizado = $"{resumoAux.TesteDriveRealizado} {CNPUtils.RoundToCNP((resumoAux.TesteDriveRealizado / resumoAux.Total), -2) * 100} %";
                flxo.DriveNaoRealizado = $"{resumoAux.TesteDriveNaoRealizado} {CNPUtils.RoundToCNP((resumoAux.TesteDriveNaoRealizado / resumoAux.Total), -2) * 100} %";

                #endregion
            }

            lstFlxo.Add(flxo);
            flxo = new ResumoFluxoModel();

            // The sale row takes the sale-side origin sums collected in the loop.
            flxo.Fluxo = "Venda";
            flxo.Prospectado = resumoAux.CliProspectVendas;
            flxo.Oficina = resumoAux.CliOficinaAtendimentoVendas;
            flxo.Espontaneo = resumoAux.CliEspontaneoAtendimentoVendas;
            flxo.Retorno = resumoAux.RetornoAtendimentoVendas;

            // The sale row is guarded by TotalVendas. Its origin percentages divide by
            // TotalVendas, and so do the test-drive texts below.
            if (resumoAux.TotalVendas > 0)
            {
                // Same rounding as the Atendimento row; for example, 15 prospect sales of
                // TotalVendas 60 give 25.
                flxo.PercProspectado = Math.Round(CNPUtils.RoundToCNP((resumoAux.CliProspectVendas / resumoAux.TotalVendas * 100), -2));
                flxo.PercOficina = Math.Round(CNPUtils.RoundToCNP((resumoAux.CliOficinaAtendimentoVendas / resumoAux.TotalVendas * 100), -2));
                flxo.PercEspontaneo = Math.Round(CNPUtils.RoundToCNP((resumoAux.CliEspontaneoAtendimentoVendas / resumoAux.TotalVendas * 100), -2));
                flxo.PercRetorno = Math.Round(CNPUtils.RoundToCNP((resumoAux.RetornoAtendimentoVendas / resumoAux.TotalVendas * 100), -2));

                #region TESTE_DRIVE_VENDAS

                // Uses the sale-side drive counts with the same order as the attendance row: the
                // ratio is rounded first and then scaled.
                flxo.DriveRealizado = $"{resumoAux.TesteDriveRealizadoVenda} {CNPUtils.RoundToCNP((resumoAux.TesteDriveRealizadoVenda / resumoAux.TotalVendas), -2) * 100} %";
                flxo.DriveNaoRealizado = $"{resumoAux.TesteDriveNaoRealizadoVenda} {CNPUtils.RoundToCNP((resumoAux.TesteDriveNaoRealizadoVenda / resumoAux.TotalVendas), -2) * 100} %";

                #endregion
            }
            lstFlxo.Add(flxo);

            retorno.ResumoFluxo = lstFlxo;

            //MOTIVOS DE VENDAS
            var sqlMotivos = $@"select count(*) Quantidade, GM.DES_MOTIVO DesMotivo
                        from CAC_CONTATO CC, CAC_PROVIDENCIA PROV, GER_MOTIVO GM
                        where CC.EMPRESA = PROV.EMPRESA 
                        and CC.REVENDA = PROV.REVENDA 
                        and CC.CONTATO = PROV.CONTATO 
                        and GM.EMPRESA = PROV.EMPRESA 
                        and GM.REVENDA = PROV.REVENDA 
                        and GM.MOTIVO = PROV.MOTIVO_NAO_VENDA 
                        and PROV.PROVIDENCIA = 
                        (select min(PP9.PROVIDENCIA) 
                        from CAC_PROVIDENCIA PP9 
                        where PP9.EMPRESA = CC.EMPRESA 
                        and PP9.REVENDA = CC.REVENDA 
                        and PP9.CONTATO = CC.CONTATO
                        and PP9.FORMA_CONTATO not in ( select FORMA_CONTATO from VEI_PARAMETRO 
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda  ))
                        {MontaNovoUsado(dados.NovoUsado)}
                        and PROV.DTA_PROVIDENCIA between 
                        {CNPUtils.DataPSql(dados.DataInicio, isOracle)} and {CNPUtils.DataPSql(dados.DataFim, isOracle)}
                        and CC.ORIGEM = 'V'
                        and CC.RESGATE in ('S','E') 
                        and PROV.MOTIVO_NAO_VENDA is not null
                        group by GM.DES_MOTIVO";
            // Counts no-sale reasons by description. For each origin V contact with rescue flag S
            // or E, only its lowest PROVIDENCIA whose contact form is outside the VEI_PARAMETRO
            // forms is used, and that providence must carry a MOTIVO_NAO_VENDA and fall in the
            // range. Empresa and Revenda are bound as parameters, while the dates are already
            // written into the text.
            retorno.MotivoNaoVenda = DbContext.ObterLista<MotivoNaoVendaModel>(sqlMotivos, new { dados.Empresa, dados.Revenda, dados.DataInicio, dados.DataFim });
            
            //CARROS MAIS PROCURADOS POR CLIENTES!
            var lstProcurados = new List<CarrosMaisProcuradosModel>();
            var procurados = new CarrosMaisProcuradosModel();
            // Searched cars are grouped by family name, and each group becomes one entry with its
            // count. A new model is created after each Add, so each entry is its own object; an
            // empty search result gives an empty list.
            var agrupaLista = ProcuraVeiculo(dados).GroupBy(x => x.NomeFamilia);

            foreach (var item in agrupaLista)
            {
                procurados.Familia = item.Key;
                procurados.Quantidade = item.Count();
                lstProcurados.Add(procurados);
                procurados = new CarrosMaisProcuradosModel();
            }

            retorno.CarrosMaisProcurados = lstProcurados;

            //CARROS MAIS VENDIDOS PARA CLIENTES
            retorno.CarrosMaisVendidos = VendaVeiculo(dados);

            //PERSEGUIÇÃO
            var prsg = new PerseguicaoModel();
            // The chase funnel has four rows added in a fixed order: A Perseguir, Contatados,
            // Compareceram, Vendidos. The first row's count is the base for the other three
            // percentages, so its query runs first.
            var lstPersegue = new List<PerseguicaoModel>();

            // Counts origin V contacts whose agenda is not of TIPO_PESQUISA 2, that had a valid
            // attempt in a RseFormapre contact form, and that have a valid providence in the
            // range. The second EXISTS is left open at the end of this string so that the user
            // filter below lands inside it.
            var sqlPerseguicao = $@"select count(*) Quantidade
                    from CAC_CONTATO CC
                    where CC.EMPRESA = :Empresa
                    and CC.REVENDA = :Revenda
                    and CC.ORIGEM = 'V'
                    and CC.AGENDA_PESQUISA not in (select CAP.AGENDA_PESQUISA
                    from CAC_AGENDA_PESQUISA CAP
                    where CAP.EMPRESA = CC.EMPRESA
                    and CAP.REVENDA = CC.REVENDA
                    and CAP.AGENDA_PESQUISA = CC.AGENDA_PESQUISA
                    and CAP.TIPO_PESQUISA = 2)
                    and exists (select PP9.CONTATO 
                    from CAC_PROVIDENCIA PP9 
                    where PP9.EMPRESA = CC.EMPRESA 
                    and PP9.REVENDA = CC.REVENDA 
                    and PP9.CONTATO = CC.CONTATO 
                    and PP9.TENTATIVA_VALIDA = 'S'
                    and PP9.FORMA_CONTATO in (
                    " + cacParametro.RseFormapre + @")) 
                    and exists 
                    (select PROV.CONTATO 
                    from CAC_PROVIDENCIA PROV, CAC_PARAMETRO CP
                    where PROV.EMPRESA = CC.EMPRESA 
                    and PROV.REVENDA = CC.REVENDA 
                    and PROV.CONTATO = CC.CONTATO 
                    and CC.EMPRESA   = CP.EMPRESA 
                    and CC.REVENDA   = CP.REVENDA";

            if (!string.IsNullOrEmpty(cacParametro.UsuarioResgate))
            {
                // Restricts the in-range providence to the rescue users; it is added only when
                // UsuarioResgate has text, and it has to come before the next fragment, which
                // closes the EXISTS.
                sqlPerseguicao += @" AND PROV.USUARIO IN (" + cacParametro.UsuarioResgate + ") ";
            }

            // Closes the open EXISTS after its validity and date checks, then applies rescue flag
            // S or E and the MontaNovoUsado filter to the contact itself.
            sqlPerseguicao += $@" and PROV.TENTATIVA_VALIDA = 'S'
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio, isOracle)} and {CNPUtils.DataPSql(dados.DataFim, isOracle)})
                    and CC.RESGATE in ('S','E') 
                    {MontaNovoUsado(dados.NovoUsado)}";
            // Only the count is read; its Quantidade is the denominator for every later funnel
            // percentage.
            var aPerseguir = DbContext.Obter<PerceguirModel>(sqlPerseguicao, new { dados.Empresa, dados.Revenda, dados.DataInicio, dados.DataFim });

            prsg.Perseguicao = "A Perseguir";
            prsg.Quantidade = aPerseguir.Quantidade;
            // The base row has no percentage of its own, so a dash is shown.
            prsg.Percentual = "-";
            lstPersegue.Add(prsg);

            prsg = new PerseguicaoModel();

            // Counts contacts with rescue flag E that have a valid in-range providence whose
            // contact form is outside the VEI_PARAMETRO forms; unlike the base query, it has no
            // agenda or user filter.
            var sqlContatados = $@"select count(*) Quantidade
                    from CAC_CONTATO CC
                    where CC.EMPRESA = :Empresa
                    and CC.REVENDA = :Revenda
                    and CC.ORIGEM = 'V'
                    and exists 
                    (select PROV.CONTATO 
                    from CAC_PROVIDENCIA PROV
                    where PROV.EMPRESA = CC.EMPRESA 
                    and PROV.REVENDA = CC.REVENDA 
                    and PROV.CONTATO = CC.CONTATO 
                    and PROV.TENTATIVA_VALIDA = 'S'
                    and PROV.FORMA_CONTATO not in (
                    select FORMA_CONTATO from VEI_PARAMETRO 
                    where EMPRESA = :Empresa
                    and REVENDA = :Revenda)
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio, isOracle)} and {CNPUtils.DataPSql(dados.DataFim, isOracle)})
                    and CC.RESGATE in ('E') 
                    {MontaNovoUsado(dados.NovoUsado)}";
            var contatados = DbContext.Obter<PerceguirModel>(sqlContatados, new { dados.Empresa, dados.Revenda, dados.DataInicio, dados.DataFim });

            prsg.Perseguicao = "Contatados";
            prsg.Quantidade = contatados.Quantidade;
            // Percentage of the base count, computed only when this count is positive and the base
            // is not zero by IsEqual, so the division never sees a zero base; otherwise the text
            // stays unset. Example: 50 contacted of 200 to chase give 25 before RoundToCNP.
            if (contatados.Quantidade > 0 && !aPerseguir.Quantidade.IsEqual(0))
            {
                prsg.Percentual = $"{CNPUtils.RoundToCNP((prsg.Quantidade / aPerseguir.Quantidade) * 100, -2)} %";
            }
            lstPersegue.Add(prsg);
            prsg = new PerseguicaoModel();

            // Same as the contacted query, except that the providence must use a RseFormapre
            // contact form.
            var sqlCompareceram = $@"select count(*) Quantidade
                    from CAC_CONTATO CC
                    where CC.EMPRESA = :Empresa
                    and CC.REVENDA = :Revenda
                    and CC.ORIGEM = 'V'
                    and exists 
                    (select PROV.CONTATO 
                    from CAC_PROVIDENCIA PROV
                    where PROV.EMPRESA = CC.EMPRESA 
                    and PROV.REVENDA = CC.REVENDA 
                    and PROV.CONTATO = CC.CONTATO 
                    and PROV.TENTATIVA_VALIDA = 'S' 
                    and PROV.FORMA_CONTATO in (
                    {cacParametro.RseFormapre} )
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio, isOracle)} and {CNPUtils.DataPSql(dados.DataFim, isOracle)})
                    and CC.RESGATE in ('E') 
                    {MontaNovoUsado(dados.NovoUsado)}";
            var compareceram = DbContext.Obter<PerceguirModel>(sqlCompareceram, new { dados.Empresa, dados.Revenda, dados.DataInicio, dados.DataFim });

            prsg.Perseguicao = "Compareceram";
            prsg.Quantidade = compareceram.Quantidade;
            // Same guard and same base as the contacted row.
            if (prsg.Quantidade > 0 && !aPerseguir.Quantidade.IsEqual(0))
            {
                prsg.Percentual = $"{CNPUtils.RoundToCNP((prsg.Quantidade / aPerseguir.Quantidade) * 100, -2)} %";
            }
            lstPersegue.Add(prsg);
            prsg = new PerseguicaoModel();

            // Uses DISTINCT because the joins to providences and proposals can give many rows for
            // one contact. A contact qualifies when a providence comes after its first valid one
            // outside the VEI_PARAMETRO forms and it had a valid attempt in a RseFormapre form;
            // the remaining filters are appended below.
            var sqlVendidos = @"select count(distinct CC.CONTATO) Quantidade
                    from CAC_CONTATO CC, 
                    CAC_PROVIDENCIA PROV, 
                    VEI_PROPOSTA PROP, 
                    VEI_NEGOCIACAO NEG 
                    where CC.EMPRESA = PROV.EMPRESA 
                    and CC.REVENDA = PROV.REVENDA 
                    and CC.CONTATO = PROV.CONTATO 
                    and CC.EMPRESA = PROP.EMPRESA 
                    and CC.REVENDA = PROP.REVENDA 
                    and CC.CONTATO = PROP.CONTATO 
                    and CC.AGENDA_PESQUISA not in (select CAP.AGENDA_PESQUISA
                    from CAC_AGENDA_PESQUISA CAP
                    where CAP.EMPRESA = CC.EMPRESA
                    and CAP.REVENDA = CC.REVENDA
                    and CAP.AGENDA_PESQUISA = CC.AGENDA_PESQUISA
                    and CAP.TIPO_PESQUISA = 2)
                    and PROP.EMPRESA = NEG.EMPRESA 
                    and PROP.REVENDA = NEG.REVENDA 
                    and PROP.PROPOSTA = NEG.PROPOSTA 
                    and PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO 
                    and PROV.PROVIDENCIA > 
                    (select min(PP9.PROVIDENCIA) 
                    from CAC_PROVIDENCIA PP9 
                    where PP9.EMPRESA = CC.EMPRESA 
                    and PP9.REVENDA = CC.REVENDA 
                    and PP9.CONTATO = CC.CONTATO 
                    and PP9.TENTATIVA_VALIDA = 'S'
                    and PP9.FORMA_CONTATO not in (
                    select FORMA_CONTATO from VEI_PARAMETRO 
                    where EMPRESA = :Empresa
                    and REVENDA = :Revenda ))
                    and exists (select PP9.CONTATO 
                    from CAC_PROVIDENCIA PP9 
                    where PP9.EMPRESA = CC.EMPRESA 
                    and PP9.REVENDA = CC.REVENDA 
                    and PP9.CONTATO = CC.CONTATO 
                    and PP9.TENTATIVA_VALIDA = 'S'
                    and PP9.FORMA_CONTATO in (
                    " + cacParametro.RseFormapre + " ))";

            if (!string.IsNullOrEmpty(cacParametro.UsuarioResgate))
            {
                // Here the user filter sits at the outer level, after the EXISTS has closed, so it
                // applies to the joined PROV rows being counted.
                sqlVendidos += @" AND PROV.USUARIO IN (" + cacParametro.UsuarioResgate + ") ";
            }

            // Both the providence date and the final negotiation's DTA_APR_GERENCIAL must fall in
            // the range, the proposal SITUACAO must be 7 or 9, and the contact itself needs rescue
            // flag E and a RseFormapre contact form.
            var query = sqlVendidos + $@"and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio, isOracle)} and {CNPUtils.DataPSql(dados.DataFim, isOracle)}
                    and CC.EMPRESA = :Empresa
                    and CC.REVENDA = :Revenda
                    and CC.ORIGEM = 'V'
                    and PROP.SITUACAO in ('7' ,'9' ) 
                    and NEG.DTA_APR_GERENCIAL between 
                    {CNPUtils.DataPSql(dados.DataInicio, isOracle)} and {CNPUtils.DataPSql(dados.DataFim, isOracle)}
                    {MontaNovoUsado(dados.NovoUsado)}
                    and CC.RESGATE in ('E') 
                    and CC.FORMA_CONTATO in (
                    {cacParametro.RseFormapre})";

            var vendidos = DbContext.Obter<PerceguirModel>(query, new { dados.Empresa, dados.Revenda, dados.DataInicio, dados.DataFim });

            prsg.Perseguicao = "Vendidos";
            prsg.Quantidade = vendidos.Quantidade;
            // Vendidos uses the same base as the rows above, so the funnel percentages are not
            // chained; each one compares with A Perseguir.
            if (prsg.Quantidade > 0 && !aPerseguir.Quantidade.IsEqual(0))
            {
                prsg.Percentual = $"{CNPUtils.RoundToCNP((prsg.Quantidade / aPerseguir.Quantidade) * 100, -2)} %";
            }
            lstPersegue.Add(prsg);
            retorno.Perseguicao = lstPersegue;

            // Returns the assembled summary; the input model keeps the widened dates set at the
            // start.
            return retorno;
        }
    }
}
