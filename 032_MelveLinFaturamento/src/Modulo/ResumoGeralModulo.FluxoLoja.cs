/*
 * Builds two store reports from the CRM tables for one company and store over a date range.
 * ObterFluxoLoja runs one query that returns a row per active salesperson with four correlated
 * counts. It turns each row into a per-salesperson record and sums the counts into the contact,
 * sales and visit panels. RelatorioPsi runs two queries over internal satisfaction survey calls
 * and answer items. It copies the call rows into records, rescales the answer rows against the
 * interview count, and spreads them into yes/no/no-answer columns per question. Both methods first
 * normalise the caller's DataInicio and DataFim in place, and only then write those dates into SQL
 * text.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.FENLEMEXComponentes;
using iTextSharp.text;
using iTextSharp.text.pdf;
using MelveLin.Infra;
using MelveLin.Infra.Utils;

namespace MelveLin.Faturamento.Modulo
{
    public partial class ResumoGeralModulo : BaseModulo
    {
        /// <summary>
        /// Returns the store-flow panels for dados.Empresa and dados.Revenda, optionally narrowed
        /// to one user or to the users of one manager. With no matching salesperson the
        /// per-salesperson list is empty and every total is zero.
        /// </summary>
        public FluxoLojaModel ObterFluxoLoja(int? usuario, ResumoGerencialInputModel dados)
        {
            // The RseFormaWeb, RseOrigemLead, RseOrigemOficina and RseFormapre values returned
            // here are pasted as text inside IN lists below, so each must already read as a valid
            // SQL value list for the connected database.
            var cacPar = RetornaCacParametro(dados.Empresa, dados.Revenda);

            // Moves DataFim to the last second of its own day so that BETWEEN covers every
            // providence logged that day. For example, 10:15 on a given day becomes 23:59:59 of
            // that same day. The input object itself is changed, so the caller sees the adjusted
            // value.
            dados.DataFim = new DateTimeBeltaro(dados.DataFim.Day, dados.DataFim.Month, dados.DataFim.Year, 23, 59, 59).ToDateTime();
            // Truncates the start to midnight so the range begins at the first instant of the
            // first day.
            dados.DataInicio = dados.DataInicio.Date;


            // This tag picks the date-literal dialect used by FENLEMEXUtils.DataPSql and
            // DataHoraPSql, so the inlined dates match the connected database.
            var isOracle = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // One row is returned for each active salesperson ('V' function in a 'V' department)
            // of the given company and store, with four correlated counts. The dates are written
            // into the text as literals, while Empresa and Revenda are bound as parameters.
            // SqlFenlemexIcWeb counts passive web contacts routed to the salesperson whose first
            // providence (ignoring the contact forms listed in VEI_PARAMETRO) falls in the period.
            // Contacts whose traffic origin is the lead or workshop origin are left out.
            // SqlVendedorContatou adds the condition that the contact has at least one valid
            // attempt. SqlVendasQtd counts proposals in situation '7' or '9' whose final
            // negotiation got manager approval in the period, for contacts that had any web-form
            // providence. SqlCpOrigemRetorno counts in-person providences in the period that come
            // after the client's earliest in-person providence within the preceding 30 days.
            var sql = $@"select
                    FVE.EMPRESA Empresa,
                    FVE.REVENDA Revenda,
                    FVE.VENDEDOR Vendedor,
                    FVE.NOME Nome,
                    FVE.USUARIO Usuario,
                    (
                    select
                    count(*) 
                    from
                    CAC_CONTATO CC,
                    CAC_PROVIDENCIA PROV 
                    where
                    CC.EMPRESA = FVE.EMPRESA 
                    and CC.REVENDA = FVE.REVENDA 
                    and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO 
                    and CC.EMPRESA = PROV.EMPRESA 
                    and CC.REVENDA = PROV.REVENDA 
                    and CC.CONTATO = PROV.CONTATO 
                    and PROV.PROVIDENCIA = 
                    (
                    select
                    min(PP9.PROVIDENCIA) 
                    from
                    CAC_PROVIDENCIA PP9 
                    where
                    PP9.EMPRESA = CC.EMPRESA 
                    and PP9.REVENDA = CC.REVENDA 
                    and PP9.CONTATO = CC.CONTATO 
                    and PP9.FORMA_CONTATO not in 
                    (
                    select FORMA_CONTATO from VEI_PARAMETRO 
                    where EMPRESA = :Empresa
                    and REVENDA = :Revenda
                    )
                    )
                    {MontaNovoUsado(dados.NovoUsado)}
                    and PROV.DTA_PROVIDENCIA between 
                    {FENLEMEXUtils.DataPSql(dados.DataInicio, isOracle)} and {FENLEMEXUtils.DataPSql(dados.DataFim, isOracle)}
                    and CC.ORIGEM = 'V' 
                    and CC.EMPRESA = :Empresa 
                    and CC.REVENDA = :Revenda 
                    and CC.ATIVO_PASSIVO = 'P' 
                    and PROV.FORMA_CONTATO in 
                    (
                    {cacPar.RseFormaWeb}
                    )
                    and CC.ORIGEM_TRAFEGO not in 
                    (
                    {cacPar.RseOrigemLead} , {cacPar.RseOrigemOficina}
                    )
                    )
                    SqlFenlemexIcWeb,
                    (
                    select
                    count(*) 
                    from
                    CAC_CONTATO CC,
                    CAC_PROVIDENCIA PROV 
                    where
                    CC.EMPRESA = FVE.EMPRESA 
                    and CC.REVENDA = FVE.REVENDA 
                    and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO 
                    and CC.EMPRESA = PROV.EMPRESA 
                    and CC.REVENDA = PROV.REVENDA 
                    and CC.CONTATO = PROV.CONTATO 
                    and PROV.PROVIDENCIA = 
                    (
                    select
                    min(PP9.PROVIDENCIA) 
                    from
                    CAC_PROVIDENCIA PP9 
                    where
                    PP9.EMPRESA = CC.EMPRESA 
                    and PP9.REVENDA = CC.REVENDA 
                    and PP9.CONTATO = CC.CONTATO 
                    and PP9.FORMA_CONTATO not in 
                    (
                    select FORMA_CONTATO
                    from VEI_PARAMETRO 
                    where EMPRESA = :Empresa
                    and REVENDA = :Revenda
                    )
                    )
                    and EXISTS 
                    (
                    select
                    PP9.PROVIDENCIA 
                    from
                    CAC_PROVIDENCIA PP9 
                    where
                    PP9.EMPRESA = CC.EMPRESA 
                    and PP9.REVENDA = CC.REVENDA 
                    and PP9.CONTATO = CC.CONTATO 
                    and PP9.TENTATIVA_VALIDA = 'S'
                    )
                    {MontaNovoUsado(dados.NovoUsado)}
                    and PROV.DTA_PROVIDENCIA between 
                    {FENLEMEXUtils.DataPSql(dados.DataInicio, isOracle)} and {FENLEMEXUtils.DataPSql(dados.DataFim, isOracle)}
                    and CC.ORIGEM = 'V' 
                    and CC.EMPRESA = :Empresa 
                    and CC.REVENDA = :Revenda
                    and CC.ATIVO_PASSIVO = 'P' 
                    and PROV.FORMA_CONTATO in 
                    (
                    {cacPar.RseFormaWeb}
                    )
                    and CC.ORIGEM_TRAFEGO not in 
                    (
                    {cacPar.RseOrigemLead},
                    {cacPar.RseOrigemOficina}
                    )
                    )
                    SqlVendedorContatou,
                    (
                    select
                    count(*) 
                    from
                    CAC_CONTATO CC,
                    VEI_PROPOSTA PROP,
                    VEI_NEGOCIACAO NEG 
                    where
                    CC.EMPRESA = FVE.EMPRESA 
                    and CC.REVENDA = FVE.REVENDA 
                    and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO 
                    {MontaNovoUsado(dados.NovoUsado)}
                    and CC.EMPRESA = PROP.EMPRESA 
                    and CC.REVENDA = PROP.REVENDA 
                    and CC.CONTATO = PROP.CONTATO 
                    and PROP.EMPRESA = NEG.EMPRESA 
                    and PROP.REVENDA = NEG.REVENDA 
                    and PROP.PROPOSTA = NEG.PROPOSTA 
                    and PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO 
                    and PROP.SITUACAO in 
                    (
                    '7',
                    '9'
                    )
                    and NEG.DTA_APR_GERENCIAL between 
                    {FENLEMEXUtils.DataPSql(dados.DataInicio, isOracle)} and {FENLEMEXUtils.DataPSql(dados.DataFim, isOracle)}
                    and CC.CONTATO in 
                    (
                    select
                    PROV.CONTATO 
                    from
                    CAC_PROVIDENCIA PROV 
                    where
                    CC.EMPRESA = PROV.EMPRESA 
                    and CC.REVENDA = PROV.REVENDA 
                    and CC.CONTATO = PROV.CONTATO 
                    and PROV.FORMA_CONTATO in 
                    (
                    {cacPar.RseFormaWeb}
                    )
                    )
                    )
                    SqlVendasQtd,
                    (
                    select
                    count(*) 
                    from
                    CAC_PROVIDENCIA PROV,
                    CAC_CONTATO CC 
                    where
                    CC.EMPRESA = FVE.EMPRESA 
                    and CC.REVENDA = FVE.REVENDA 
                    and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO 
                    {MontaNovoUsado(dados.NovoUsado)}
                    and PROV.EMPRESA = CC.EMPRESA 
                    and PROV.REVENDA = CC.REVENDA 
                    and PROV.CONTATO = CC.CONTATO 
                    and PROV.DTA_PROVIDENCIA between
                    {FENLEMEXUtils.DataPSql(dados.DataInicio, isOracle)} and {FENLEMEXUtils.DataPSql(dados.DataFim, isOracle)}
                    and CC.ORIGEM = 'V' 
                    and PROV.FORMA_CONTATO in 
                    (
                    {cacPar.RseFormapre}
                    )
                    and PROV.DTA_PROVIDENCIA > (
                    select
                    min(PP1.DTA_PROVIDENCIA) 
                    from
                    CAC_PROVIDENCIA PP1, CAC_CONTATO CC1 
                    where
                    CC.EMPRESA = CC1.EMPRESA 
                    and CC.REVENDA = CC1.REVENDA 
                    and CC.CLIENTE = CC1.CLIENTE 
                    and CC1.EMPRESA = PP1.EMPRESA 
                    and CC1.REVENDA = PP1.REVENDA 
                    and CC1.CONTATO = PP1.CONTATO 
                    and CC1.ORIGEM = 'V' 
                    and PP1.DTA_PROVIDENCIA > {FENLEMEXUtils.DataHoraPSql(dados.DataInicio.AddDays(-30), isOracle)}
                    and PP1.DTA_PROVIDENCIA > (PROV.DTA_PROVIDENCIA - 30) 
                    and PP1.FORMA_CONTATO in 
                    (
                    {cacPar.RseFormapre}
                    )
                    ) 
                    )
                    SqlCpOrigemRetorno 
                    from
                    FAT_VENDEDOR FVE,
                    GER_DEPARTAMENTO DEP 
                    where
                    FVE.EMPRESA = DEP.EMPRESA 
                    and FVE.REVENDA = DEP.REVENDA 
                    and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO 
                    and DEP.IDENTIFICACAO = 'V' 
                    and FVE.FUNCAO = 'V' 
                    and FVE.EMPRESA = :Empresa 
                    and FVE.REVENDA = :Revenda
                    and FVE.ATIVO = 'S' 
                    ";

            // When usuario is null this clause is absent and every active salesperson of the store
            // is returned. Otherwise the result is at most one salesperson's row.
            if (usuario.HasValue)
            {
                sql += " and FVE.USUARIO = :usuario ";
            }

            // This is appended with AND, so a user and a manager given together must both match.
            // The manager is tested through GER_USUARIO.GERENTE, not through the salesperson
            // table.
            if (dados.Gerente.HasValue)
            {
                sql += @" and FVE.USUARIO in (select UU.USUARIO
                        from GER_USUARIO UU
                        where UU.GERENTE = :gerente) ";
            }

            // The ORDER BY has to come after every optional WHERE clause, so it is appended last.
            // It fixes the order of the per-salesperson list to the salesperson code.
            sql += " order by FVE.VENDEDOR ";

            // Empresa, Revenda, usuario and Gerente fill the bind markers in the text. DataInicio
            // and DataFim are supplied as well, although the text already carries both dates as
            // literals.
            var lista = DbContext.ObterLista<SqlFluxoLojaModel>(sql, new
            {
                Empresa = dados.Empresa,
                Revenda = dados.Revenda,
                NovoUsado = dados.NovoUsado,
                Usuario = usuario,
                Gerente = dados.Gerente,
                DataInicio = dados.DataInicio,
                DataFim = dados.DataFim
            });

            // The four totals sum their columns over every returned row and feed the three summary
            // panels after the loop.
            int totalContatadas = 0;
            int totalContatados = 0;
            int totalVendas = 0;
            int totalOrigemRetorno = 0;
            // These two hold only the current row's values; they are overwritten on each pass and
            // not summed.
            int SqlVenContatados = 0;
            int SqlFenlemexIcWebRegistro = 0;
            string nomeVendedor = "";

            var fluxoLoja = new FluxoLojaModel();
            fluxoLoja.aproveitamentoVendedor = new List<AproveitamentoVendedorModel>();
            fluxoLoja.AproveitamentoContatos = new AproveitamentoContatosModel();
            fluxoLoja.AproveitamentoVendas = new AproveitamentoVendasModel();
            fluxoLoja.AproveitamentoVistas = new AproveitamentoVistasModel();
            // A single record is created before the loop and replaced right after each Add. This
            // keeps every list entry a distinct object; reusing one instance would make all
            // entries show the last row.
            var aproveitamentoVendedor = new AproveitamentoVendedorModel();

            foreach (var item in lista)
            {
                // Each row adds its counts to the store totals before its own record is filled.
                totalContatadas += item.SqlFenlemexIcWeb;
                totalContatados += item.SqlVendedorContatou;
                totalVendas += item.SqlVendasQtd;
                totalOrigemRetorno += item.SqlCpOrigemRetorno;

                SqlVenContatados = item.SqlVendedorContatou;
                SqlFenlemexIcWebRegistro = item.SqlFenlemexIcWeb;
                nomeVendedor = item.Nome;

                aproveitamentoVendedor.Nome = nomeVendedor;
                aproveitamentoVendedor.Vendedor = item.Vendedor;

                // Guards the division. When a salesperson has no web contacts, AprovContatos keeps
                // its default and no percentage is computed.
                if (SqlFenlemexIcWebRegistro != 0)
                {
                    // Integer percentage, truncated. Example: 7 contacted out of 20 web contacts
                    // gives 7*100/20 = 35, while 7 out of 30 gives 700/30 = 23.
                    aproveitamentoVendedor.AprovContatos = SqlVenContatados * 100 / SqlFenlemexIcWebRegistro;
                }

                // Sales and return visits are copied as raw counts, not as percentages.
                aproveitamentoVendedor.QtdVendas = item.SqlVendasQtd;
                aproveitamentoVendedor.QtdRetornos = item.SqlCpOrigemRetorno;
                fluxoLoja.aproveitamentoVendedor.Add(aproveitamentoVendedor);
                aproveitamentoVendedor = new AproveitamentoVendedorModel();
            }

            // Atendimentos is the total number of web contacts, and Finalizados is how many of
            // them had a valid attempt.
            fluxoLoja.AproveitamentoContatos.Atendimentos = totalContatadas;
            fluxoLoja.AproveitamentoContatos.Finalizados = totalContatados;

            // The same contacted total is the Finalizados base in the sales and visit panels, so
            // all three panels compare against one denominator.
            fluxoLoja.AproveitamentoVendas.Finalizados = totalContatados;
            fluxoLoja.AproveitamentoVendas.Vendas = totalVendas;

            fluxoLoja.AproveitamentoVistas.Finalizados = totalContatados;
            fluxoLoja.AproveitamentoVistas.Visitas = totalOrigemRetorno;

            return fluxoLoja;
        }

        /// <summary>
        /// Builds the internal satisfaction survey report for dados.Empresa and dados.Revenda. It
        /// fills the per-contact call list, the rescaled answer rows and the per-question
        /// yes/no/no-answer rows.
        /// </summary>
        public RelatorioPSIModel RelatorioPsi(ResumoGerencialInputBaseModel dados)
        {
            var PsiSql = new List<SqlPesquisaSastifacaoInternaModel>();
            var PsiRegistro = new PesquisaSastifacaoInternaModel();

            var PesquisaSatisfacaoInterna2Sql = new List<SqlPesquisaSastifacaoInterna2Model>();
            var PesquisaSatisfacaoInterna2QPSIModel = new QuestionarioPSI1Model();

            var relatorioPsi = new RelatorioPSIModel();
            relatorioPsi.PesquisaSastifacaoInterna = new List<PesquisaSastifacaoInternaModel>();
            relatorioPsi.TempPSI = new List<TempPSIModel>();
            var tempPsiRegistro = new TempPSIModel();

            // Same in-place normalisation as in ObterFluxoLoja: the end moves to 23:59:59 and the
            // start to midnight, so whole days are covered.
            dados.DataFim = new DateTimeBeltaro(dados.DataFim.Day, dados.DataFim.Month, dados.DataFim.Year, 23, 59, 59).ToDateTime();
            dados.DataInicio = dados.DataInicio.Date;

            var isOracle = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // One row per contact scheduled in a survey agenda of type 2 whose questionnaire has
            // PSI = 1 and whose contact date falls in the range. TotalLigacoes counts contact rows
            // sharing the contact key, and TotalResposta counts the answers recorded for the
            // contact. SemContato counts providences with an invalid attempt whose motive type is
            // '*'.
            var sql = $@"     select (select count(*) 
                     from CAC_CONTATO CC1 
                     where CC.EMPRESA = CC1.EMPRESA 
                     and CC.REVENDA = CC1.REVENDA 
                     and CC.CONTATO = CC1.CONTATO) TotalLigacoes, 
                     (select COUNT(*) 
                     from CAC_RESPOSTA CR 
                     where CR.EMPRESA = CC.EMPRESA 
                     and CR.CONTATO = CC.CONTATO) TotalResposta, 
                     (select count(*) 
                     from CAC_CONTATO CC1, 
                     CAC_PROVIDENCIA CP, 
                     GER_MOTIVO GM 
                     where CC1.EMPRESA = CC.EMPRESA 
                     and CC1.REVENDA = CC.REVENDA 
                     and CC1.CONTATO = CC.CONTATO 
                     and CP.EMPRESA = CC1.EMPRESA 
                     and CP.REVENDA = CC1.REVENDA 
                     and CP.CONTATO = CC1.CONTATO 
                     and CP.EMPRESA = GM.EMPRESA 
                     and CP.REVENDA = GM.REVENDA 
                     and CP.MOTIVO = GM.MOTIVO 
                     and CP.TENTATIVA_VALIDA = 'N'
                     and GM.TIPO_MOTIVO = '*') SemContato 
                     from CAC_CONTATO CC 
                     inner join CAC_AGENDA_PESQUISA CAP on (CAP.EMPRESA = CC.EMPRESA 
                     and CAP.REVENDA = CC.REVENDA 
                     and CAP.AGENDA_PESQUISA = CC.AGENDA_PESQUISA) 
                     inner join CAC_QUESTIONARIO CQ on (CAP.EMPRESA = CQ.EMPRESA 
                     and CAP.QUESTIONARIO = CQ.QUESTIONARIO) 
                     where CAP.EMPRESA = :Empresa
                     and CAP.REVENDA = :Revenda
                     and CAP.TIPO_PESQUISA = 2 
                     and CQ.PSI = 1 
                     and CC.DTA_CONTATO between 
                     {FENLEMEXUtils.DataPSql(dados.DataInicio, isOracle)} and {FENLEMEXUtils.DataPSql(dados.DataFim, isOracle)}";

            // dados is the parameter object, so :Empresa and :Revenda bind from its Empresa and
            // Revenda properties.
            var listPsiSql = DbContext.ObterLista<SqlPesquisaSastifacaoInternaModel>(sql, dados);

            foreach (var item in listPsiSql)
            {
                PsiRegistro.TotalLigacoes += item.TotalLigacoes;
                PsiRegistro.LigacoesRealizada += item.TotalResposta;
                PsiRegistro.ClienteSemContato += item.SemContato;
                // Pending calls are whatever remains once answered and unreachable calls are taken
                // away. Example: 3 calls, 1 answer and 1 without contact leave 3 - 1 - 1 = 1
                // pending.
                PsiRegistro.LigacoesPedentes += item.TotalLigacoes - item.TotalResposta - item.SemContato;
                // A fresh record is made for each row, so += acts as plain assignment. The list
                // ends up with one entry per contact, not one store total.
                relatorioPsi.PesquisaSastifacaoInterna.Add(PsiRegistro);
                PsiRegistro = new PesquisaSastifacaoInternaModel();
            }

            // Second query: one row per answer item of a PSI questionnaire answered in the range.
            // Each row carries the chosen option's score and text and the question text, ordered
            // by answer id.
            sql = $@"select CQ1.PSI Psi, 
                CR.RESPOSTA Resposta, 
                CQE.NOTA Nota, 
                CE.DES_ESCOLHA DesEscolha, 
                CQ1.DES_QUESTAO DesQuestao
                from CAC_RESPOSTA CR 
                inner join CAC_RESPOSTA_ITEM CRI on (CR.RESPOSTA = CRI.RESPOSTA) 
                inner join CAC_QUE_ESCOLHA CQE on (CQE.EMPRESA = CRI.EMPRESA 
                and CQE.QUESTAO = CRI.QUESTAO 
                and CQE.ESCOLHA = CRI.ESCOLHA ) 
                inner join CAC_ESCOLHA CE on (CE.EMPRESA = CQE.EMPRESA 
                and CE.ESCOLHA = CQE.ESCOLHA) 
                inner join CAC_QUESTIONARIO CQ on (CQ.EMPRESA = CR.EMPRESA 
                and CQ.QUESTIONARIO = CR.QUESTIONARIO) 
                inner join CAC_QUESTAO CQ1 on (CQ1.EMPRESA = CRI.EMPRESA 
                and CQ1.QUESTAO = CRI.QUESTAO) 
                where CR.EMPRESA =  :Empresa
                and CR.REVENDA =  :Revenda
                and CQ.PSI = 1 
                and CR.DTA_RESPOSTA between 
                {FENLEMEXUtils.DataPSql(dados.DataInicio, isOracle)} and {FENLEMEXUtils.DataPSql(dados.DataFim, isOracle)}
                order by CR.RESPOSTA";

            var listPsiSql2 = DbContext.ObterLista<SqlPesquisaSastifacaoInterna2Model>(sql, dados);

            int nroEntrevistas = 0;

            foreach (var item in listPsiSql2)
            {
                // Counts rows with a non-zero answer id. Each item row of the same answer is
                // counted separately, so an answer with 4 items adds 4.
                if (item.Resposta != 0) { nroEntrevistas++; };

                // Questao is filled from the question's PSI column; this is the value later used
                // to find questions 1, 2, 6 and 10.
                tempPsiRegistro.Questao = item.Psi;
                tempPsiRegistro.DesQuestao = item.DesQuestao;
                tempPsiRegistro.DesEscolha = item.DesEscolha;
                tempPsiRegistro.Nota = item.Nota;
                // The record is new, so NroEntrevista goes from 0 to 1; each first-pass row stands
                // for one answered item.
                tempPsiRegistro.NroEntrevista++;

                relatorioPsi.TempPSI.Add(tempPsiRegistro);
                tempPsiRegistro = new TempPSIModel();
            }

            // The first-pass rows are kept in tempPSI and TempPSI is replaced with an empty list.
            // This way the rescaled rows built next are not mixed with the raw ones.
            var tempPSI = new List<TempPSIModel>();
            tempPSI = relatorioPsi.TempPSI;
            relatorioPsi.TempPSI = new List<TempPSIModel>();

            foreach (var item in tempPSI)
            {
                tempPsiRegistro.Questao = item.Questao;
                tempPsiRegistro.DesQuestao = item.DesQuestao;
                tempPsiRegistro.DesEscolha = item.DesEscolha;
                tempPsiRegistro.Nota = item.Nota;
                tempPsiRegistro.NroEntrevista = item.NroEntrevista;

                // Without interviews the row keeps its raw count rather than dividing by zero.
                if (nroEntrevistas != 0)
                {
                    // Integer percentage of the interview count. Example: with 8 counted rows, a
                    // row holding 1 becomes 1*100/8 = 12.
                    tempPsiRegistro.NroEntrevista = item.NroEntrevista * 100 / nroEntrevistas;
                }

                // Resultado is only set when both the percentage and the score are non-zero;
                // otherwise it keeps its default. Example: Percentual 50 and Nota 8 give 50*8/100
                // = 4.0.
                if (item.Percentual != 0 && item.Nota != 0)
                {
                    tempPsiRegistro.Resultado = (item.Percentual * item.Nota) / 100d;
                }

                relatorioPsi.TempPSI.Add(tempPsiRegistro);
                tempPsiRegistro = new TempPSIModel();
            }

            // Builds one questionnaire row per first-pass record and reads NroEntrevista from
            // those first-pass records. The label joins number and text, so question 3 with text
            // "Atendimento" becomes "3.Atendimento".
            foreach (var item in tempPSI)
            {
                PesquisaSatisfacaoInterna2QPSIModel.Questao = item.Questao;
                PesquisaSatisfacaoInterna2QPSIModel.DesQuestao = $"{item.Questao}.{item.DesQuestao}";

                // The choice text must match "SIM", "NAO" or "SEM RESPOSTA" exactly, case
                // included. Each row fills at most one of the three columns, and any other text
                // leaves all three at their defaults.
                if (item.DesEscolha == "SIM")
                {
                    PesquisaSatisfacaoInterna2QPSIModel.Sim = item.NroEntrevista;
                }


                if (item.DesEscolha == "NAO")
                {
                    PesquisaSatisfacaoInterna2QPSIModel.Nao = item.NroEntrevista;
                }


                if (item.DesEscolha == "SEM RESPOSTA")
                {
                    PesquisaSatisfacaoInterna2QPSIModel.SemResposta = item.NroEntrevista;
                }

                // Add requires QuestionarioPSI1 to be a non-null list; this method never creates
                // it.
                relatorioPsi.QuestionarioPSI1.Add(PesquisaSatisfacaoInterna2QPSIModel);
                PesquisaSatisfacaoInterna2QPSIModel = new QuestionarioPSI1Model();

            }

            if (relatorioPsi.QuestionarioPSI1 != null)
            {
                // Each value is the question number itself, so Questao1 is 1 when a row for
                // question 1 exists and 0 when none does. SingleOrDefault throws
                // InvalidOperationException if more than one row carries that number.
                int Questao1 = relatorioPsi.QuestionarioPSI1.Where(x => x.Questao == 1).Select(x => x.Questao).SingleOrDefault();
                int Questao2 = relatorioPsi.QuestionarioPSI1.Where(x => x.Questao == 2).Select(x => x.Questao).SingleOrDefault();
                int Questao6 = relatorioPsi.QuestionarioPSI1.Where(x => x.Questao == 6).Select(x => x.Questao).SingleOrDefault();
                int Questao10 = relatorioPsi.QuestionarioPSI1.Where(x => x.Questao == 10).Select(x => x.Questao).SingleOrDefault();

                // QuestionarioPSI must already be non-null here, because this method only sets its
                // four properties.
                relatorioPsi.QuestionarioPSI.Questao1 = Questao1;
                relatorioPsi.QuestionarioPSI.Questao2 = Questao2;
                relatorioPsi.QuestionarioPSI.Questao6 = Questao6;
                relatorioPsi.QuestionarioPSI.Questao10 = Questao10;
            }

            return relatorioPsi;
        }
    }

}
