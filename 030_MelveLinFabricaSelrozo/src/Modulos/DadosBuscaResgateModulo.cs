/*
 * Builds a CRM report that counts fichas by company/branch, vehicle family and consultant, and
 * lists the fichas behind any one of those counts. ObterBuscaResgate first validates the request
 * with ValidarFiltros. It then assembles one aggregate SQL statement, with fragments that depend
 * on the BancoDados dialect, runs it through DbContext.ObterLista and folds the flat rows into a
 * three-level tree in memory. ObterBuscaResgateDetalhes validates with DetalhesValidarFiltros and
 * rebuilds the same filters. It narrows them to the ids of the selected tree node, adds the
 * condition of the selected column, and reads each ficha's survey JSON. Both queries share table
 * aliases and per-counter conditions, so a change to one count has to be repeated in the other.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Geral;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Each instance reads BancoDados once, when it is created, so it builds SQL for a single
    /// database dialect. The static members, Ocorrencia and both validators, need no instance and
    /// touch no database.
    /// </summary>
    public class DadosBuscaResgateModulo : BaseModulo
    {
        /// <summary>
        /// Pesquisa os nomes de comlunas que só podem ser usadas em buscas especificas (ex: Clique no numero de fichas agendadas)
        /// </summary>
        private const string ColunasPesquisa = "QTDFICHASABERTAS|QTDFICHASAGENDADAS|QTDFICHASPESQUISADAS|QTDFICHASRESGATADAS|QTDFICHASREAGENDADAS|"
                                                    +"QTDFICHASVENDAPERDIDA|QTDFICHASFATURADAS|QTDAVALIANDOAPROPOSTA|QTDMELHORARAVALIACAOUSADO|QTDMELHORARPRECONOVO|"
                                                    +"QTDMELHORARCONDPAGAMENTO|QTDDISPONIBILIDADEPRODUTO|QTDAGUARDANDOLIBFINANCEIRA|QTDAGUARDANDONOVOMODELO|QTDOUTROS|"
                                                    +"QTDCOMENTARIO";

        /// <summary>
        /// Holds the dialect name that both query builders compare with "ORACLE" and "SQLSERVER".
        /// It is also passed to CNPUtils.DataHoraPSql, so the date literals are rendered for the
        /// same database as the rest of the statement.
        /// </summary>
        private string BancoDados { get; set; }

        public DadosBuscaResgateModulo()
        {
            // Copied from ConexaoDat when the module is constructed; assigning a new string there
            // later does not change the value this instance already holds.
            BancoDados = ConexaoDat.BancoDados;
        }

        /// <summary>
        /// The ids returned here are the values both query builders test in
        /// Filtros.TipoDetalhamento. With 0, family is the second level and consultant the third.
        /// Any other value, not only 1, takes the reverse order.
        /// </summary>
        public List<RelatorioFiltroGenericoResult> ObterTipoDetalhamento()
        {   
            return new List<RelatorioFiltroGenericoResult>
            {
                new RelatorioFiltroGenericoResult(0, "FAMILIA/CONSULTOR"),
                new RelatorioFiltroGenericoResult(1, "CONSULTOR/FAMILIA")
            };
        }

        /// <summary>
        /// The ids match Filtros.Ocorrencia in both query builders. With 0, fichas are filtered by
        /// their opening date. Any other value filters by the date of an EBR activity on the ficha.
        /// </summary>
        public List<RelatorioFiltroGenericoResult> ObterOcorrencias()
        {
            return new List<RelatorioFiltroGenericoResult>
            {
                new RelatorioFiltroGenericoResult(0, "ABERTURA DA FICHA"),
                new RelatorioFiltroGenericoResult(1, "FATO OCORRIDO"),
            };
        }

        #region "Auxliares"
        /// <summary>
        /// Retorna a Ocorrencia baseado no caminho selecionado p/ gerar o detalhamento do Print
        /// </summary>
        public static string Ocorrencia(int Ocorrencia)
        {
            // Maps the same ids as ObterOcorrencias to the same labels. The two lists are built
            // separately, so the texts have to be kept identical by hand.
            string _Ocorrencia = "";

            // An id outside 0 and 1 matches no case and returns the initial value of _Ocorrencia;
            // it does not throw.
            switch (Ocorrencia)
            {
                case 0:
                    _Ocorrencia = "ABERTURA DA FICHA";
                    break;
                case 1:
                    _Ocorrencia = "FATO OCORRIDO";
                    break;
            }

            return _Ocorrencia;
        }
        #endregion

        #region "#1-Buscar compilados por Empresa/Filial..."
        /// <summary>
        /// Valida os filtros passados na Requisição de Busca Resgate
        /// </summary>
        public static void ValidarFiltros(BuscaResgateRequest Filtros)
        {
            // Messages are collected before raising, so one response lists every invalid filter.
            // They are all passed to RaiseBeltaroException with HttpStatusCode.PreconditionFailed
            // (412).
            ExceptionList exceptions = new ExceptionList();

            // Empresa and Revenda must be positive, so zero is reported as not informed.
            if (Filtros.Empresa <= 0)
            {
                exceptions.AddMessage("Empresa não informada.");
            }

            if (Filtros.Revenda <= 0)
            {
                exceptions.AddMessage("Revenda não informada.");
            }

            // Unlike Empresa and Revenda, zero is accepted for Usuario; only a negative value is
            // reported.
            if (Filtros.Usuario < 0)
            {
                exceptions.AddMessage("Usuário não informado.");
            }

            // The format check only looks for at least one '.' anywhere in the text, so "1.1,1.2"
            // and "1.1,2" both pass. Parsing the list into a SQL condition happens later, in
            // CNPUtils.GetSqlInClauseEmpresaRevenda.
            if (string.IsNullOrEmpty(Filtros.EmpresaRevenda))
            {
                exceptions.AddMessage("Ao menos uma filial deve ser selecionada.");
            }
            else if (!Filtros.EmpresaRevenda.Contains('.'))
            {
                exceptions.AddMessage($"Filtro de Empresa/Revenda informado [{Filtros.EmpresaRevenda}], formato esperado [1.1,1.2,1.3]");
            }

            // Both dates are required because ObterBuscaResgate reads DataIni.Value and
            // DataFim.Value unconditionally when it builds the period filter.
            if (!Filtros.DataIni.HasValue || !Filtros.DataFim.HasValue)
            {
                exceptions.AddMessage("Período deve ser informado por completo.");
            }

            // The order check runs only when both dates are present, so a missing date produces
            // just the message above and no second one.
            if (Filtros.DataIni.HasValue)
            {
                if (Filtros.DataFim.HasValue)
                {
                    // Comparing .Date ignores the time of day. A start at 18:00 and an end at
                    // 08:00 on the same day are accepted as one same-day period, while an end on
                    // the previous day is reported.
                    if (Filtros.DataFim.Value.Date < Filtros.DataIni.Value.Date)
                    {
                        exceptions.AddMessage("Data final de Abertura da Ficha não pode ser menor que a data inicial.");
                    }
                }
            }

            exceptions.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Busca os compilados da busca de resgate
        /// </summary>
        public List<BuscaResgateResult> ObterBuscaResgate(BuscaResgateRequest Filtros)
        {
            // The period filter below reads DataIni.Value and DataFim.Value, which throw
            // InvalidOperationException when the date is missing. ValidarFiltros reports a missing
            // date, so it must stay ahead of that code.
            ValidarFiltros(Filtros);

            // Turns the comma-separated company.branch list into a condition over CF.EMPRESA and
            // CF.REVENDA. Its Command text goes into the WHERE, and its Parameter object is the
            // one handed to DbContext.ObterLista, so both must come from this one call.
            var EmpresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(Filtros.EmpresaRevenda, "CF.EMPRESA", "CF.REVENDA", Filtros);

            // These are dialect-specific select fragments, filled by the BancoDados switch below.
            // CamposNivel2 holds the grouping keys and CamposNivel3 holds the survey-answer
            // counters.
            var CamposNivel2 = "";
            var CamposNivel3 = "";

            // Every later filter is appended with a leading " and ", so this opening clause must
            // stay first. Its parentheses keep the condition from GetSqlInClauseEmpresaRevenda
            // grouped apart from the appended terms.
            var Where = $" Where ({EmpresaRevenda.Command}) ";

            // Ocorrencia 0 selects fichas whose CF.DTA_ABERTURA falls in the period and also drops
            // TEMPERATURA 'X'. Because 'X' rows never reach the aggregation under this option,
            // QtdFichasVendaPerdida, which counts 'X' and 'K', can only count 'K'.
            if (Filtros.Ocorrencia == 0)
            {
                // The bounds are inlined as literals from CNPUtils.DataHoraPSql, formatted for
                // BancoDados, with PrimeiraHora applied to the start and UltimaHora to the end.
                // BETWEEN includes both bounds.
                Where += $" and CF.TEMPERATURA not in ('I', 'X') \n"
                +$"                                and CF.DTA_ABERTURA between {CNPUtils.DataHoraPSql(Filtros.DataIni.Value.PrimeiraHora(), BancoDados)} \n"
                +$"                                                        and {CNPUtils.DataHoraPSql(Filtros.DataFim.Value.UltimaHora(), BancoDados)} ";
            }
            else
            {
                // Any other Ocorrencia keeps 'X' fichas and drops only 'I'. It requires at least
                // one EBR activity on the ficha dated within the period, whatever the ficha's
                // opening date. The subquery is correlated on EMPRESA, REVENDA and FICHA.
                Where += $" and CF.TEMPERATURA not in ('I') \n"
                +$"                                and exists (select distinct CA.FICHA\n"
                +$"                                              from CAC_ATIVIDADE CA\n"
                +$"                                             where CA.EMPRESA = CF.EMPRESA\n"
                +$"                                               and CA.REVENDA = CF.REVENDA\n"
                +$"                                               and CA.FICHA = CF.FICHA\n"
                +$"                                               and CA.COD_ATIVIDADE in ('EBR')\n"
                +$"                                               and CA.DTA_ATIVIDADE between {CNPUtils.DataHoraPSql(Filtros.DataIni.Value.PrimeiraHora(), BancoDados)} \n"
                +$"                                                                        and {CNPUtils.DataHoraPSql(Filtros.DataFim.Value.UltimaHora(), BancoDados)}\n"
                +$"                                           ) ";
            }

            // A Familia of zero or less leaves every family in. A positive value limits rows
            // through the :Familia bind placeholder on VM.FAMILIA, which is the family derived
            // from the ficha's model in the joins below.
            if (Filtros.Familia > 0)
            {
                Where += " and VM.FAMILIA = :Familia ";
            }

            // Interesse 0, 1 and 2 limit the contact's CC.NOVO_USADO to 'N', 'U' or 'C'. Any other
            // value adds no condition, so every interest type is included.
            switch (Filtros.Interesse)
            {
                case 0: //NOVO
                    Where += " and CC.NOVO_USADO = 'N' ";
                    break;
                case 1: //USADO
                    Where += " and CC.NOVO_USADO = 'U' ";
                    break;
                case 2: //VENDA DIRETA
                    Where += " and CC.NOVO_USADO = 'C' ";
                    break;
            }

            // Only "ORACLE" and "SQLSERVER" fill the two fragments. For any other BancoDados value
            // both stay empty strings, and the statement is assembled without them.
            switch (BancoDados)
            {
                case "ORACLE":
                    // CamposNivel2 is a format string with four slots for column aliases, and it
                    // appears twice in the query. In the select it gets aliases such as " as
                    // EmpresaRevenda"; in the group by it gets empty strings, so the grouped
                    // expressions always match the selected ones. The trailing comma suits both
                    // places because more columns follow each. For EMPRESA 1 and REVENDA 2, the
                    // first key is '1.2' and the second is '1.2 - ' followed by NOME_FANTASIA.
                    CamposNivel2 = " CAST(CF.EMPRESA AS VARCHAR(3)) || '.' || CAST(CF.REVENDA AS VARCHAR(3)) {0},\n" +
                                  " CAST(CF.EMPRESA AS VARCHAR(3)) || '.' || CAST(CF.REVENDA AS VARCHAR(3)) || ' - ' || GR.NOME_FANTASIA {1},\n" +
                                  " CAST(VF.FAMILIA AS VARCHAR(5)) {2},\n" +
                                  " CAST(FV.USUARIO AS VARCHAR(7)) {3},";

                    // Each counter adds 1 for a ficha whose TEMPERATURA is not 'E', 'F', 'D', 'K'
                    // or 'X' and whose latest 'RE' survey text contains the literal "Key":true.
                    // The match is on raw text, not parsed JSON, so it depends on the stored
                    // survey having no spaces around the colon. INSTR returns 0 when the text is
                    // absent and NULL when PESQUISA is NULL, and neither passes the > 0 test.
                    CamposNivel3 = $"coalesce(SUM(case when (CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and INSTR(CFPRES.PESQUISA, '\"AvaliandoAProposta\":true') > 0) then 1 else 0 end), 0)as QtdAvaliandoAProposta,\n"+
                                   $"     coalesce(SUM(case when (CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and INSTR(CFPRES.PESQUISA, '\"MelhorarAvaliacaoUsado\":true') > 0) then 1 else 0 end), 0)as QtdMelhorarAvaliacaoUsado,\n"+
                                   $"     coalesce(SUM(case when (CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and INSTR(CFPRES.PESQUISA, '\"MelhorarPrecoNovo\":true') > 0) then 1 else 0 end), 0)as QtdMelhorarPrecoNovo,\n"+
                                   $"     coalesce(SUM(case when (CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and INSTR(CFPRES.PESQUISA, '\"MelhorarCondPagamento\":true') > 0) then 1 else 0 end), 0)as QtdMelhorarCondPagamento,\n"+
                                   $"     coalesce(SUM(case when (CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and INSTR(CFPRES.PESQUISA, '\"DisponibilidadeProduto\":true') > 0) then 1 else 0 end), 0)as QtdDisponibilidadeProduto,\n"+
                                   $"     coalesce(SUM(case when (CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and INSTR(CFPRES.PESQUISA, '\"AguardandoLibFinanceira\":true') > 0) then 1 else 0 end), 0)as QtdAguardandoLibFinanceira,\n"+
                                   $"     coalesce(SUM(case when (CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and INSTR(CFPRES.PESQUISA, '\"AguardandoNovoModelo\":true') > 0) then 1 else 0 end), 0)as QtdAguardandoNovoModelo,\n"+
                                   $"     coalesce(SUM(case when (CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and INSTR(CFPRES.PESQUISA, '\"Outros\":true') > 0) then 1 else 0 end), 0)as QtdOutros,\n"+
                                   $"     coalesce(SUM(case when (CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and INSTR(CFPRES.PESQUISA, '\"Comentario\":\"\"') <= 0) then 1 else 0 end), 0)as QtdComentario ";
                    break;
                case "SQLSERVER":
                    // Same keys as the Oracle branch, but SQL Server concatenates with + instead
                    // of ||. Both branches must produce the same key text, for example '1.2', so
                    // the C# grouping builds the same tree on either database.
                    CamposNivel2 = " CAST(CF.EMPRESA AS VARCHAR(3)) + '.' + CAST(CF.REVENDA AS VARCHAR(3)) {0},\n" +
                                  " CAST(CF.EMPRESA AS VARCHAR(3)) + '.' + CAST(CF.REVENDA AS VARCHAR(3)) + ' - ' + GR.NOME_FANTASIA {1},\n" +
                                  " CAST(VF.FAMILIA AS VARCHAR(5)) {2},\n" +
                                  " CAST(FV.USUARIO AS VARCHAR(7)) {3},";

                    // CHARINDEX takes the searched text first and the column second, the reverse
                    // of INSTR. In both dialects QtdComentario is inverted: it counts fichas whose
                    // survey text lacks "Comentario":"", so a filled comment counts, and so does a
                    // survey without that key. A ficha with no survey has a NULL PESQUISA, the
                    // comparison is not true, and the ficha is not counted.
                    CamposNivel3 = $"coalesce(SUM(case when (CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and CHARINDEX('\"AvaliandoAProposta\":true', CFPRES.PESQUISA) > 0) then 1 else 0 end), 0)as QtdAvaliandoAProposta,\n"+
                                   $"     coalesce(SUM(case when (CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and CHARINDEX('\"MelhorarAvaliacaoUsado\":true', CFPRES.PESQUISA) > 0) then 1 else 0 end), 0)as QtdMelhorarAvaliacaoUsado,\n"+
                                   $"     coalesce(SUM(case when (CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and CHARINDEX('\"MelhorarPrecoNovo\":true', CFPRES.PESQUISA) > 0) then 1 else 0 end), 0)as QtdMelhorarPrecoNovo,\n"+
                                   $"     coalesce(SUM(case when (CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and CHARINDEX('\"MelhorarCondPagamento\":true', CFPRES.PESQUISA) > 0) then 1 else 0 end), 0)as QtdMelhorarCondPagamento,\n"+
                                   $"     coalesce(SUM(case when (CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and CHARINDEX('\"DisponibilidadeProduto\":true', CFPRES.PESQUISA) > 0) then 1 else 0 end), 0)as QtdDisponibilidadeProduto,\n"+
                                   $"     coalesce(SUM(case when (CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and CHARINDEX('\"AguardandoLibFinanceira\":true', CFPRES.PESQUISA) > 0) then 1 else 0 end), 0)as QtdAguardandoLibFinanceira,\n"+
                                   $"     coalesce(SUM(case when (CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and CHARINDEX('\"AguardandoNovoModelo\":true', CFPRES.PESQUISA) > 0) then 1 else 0 end), 0)as QtdAguardandoNovoModelo,\n"+
                                   $"     coalesce(SUM(case when (CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and CHARINDEX('\"Outros\":true', CFPRES.PESQUISA) > 0) then 1 else 0 end), 0)as QtdOutros,\n"+
                                   $"     coalesce(SUM(case when (CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and CHARINDEX('\"Comentario\":\"\"', CFPRES.PESQUISA) <= 0) then 1 else 0 end), 0)as QtdComentario ";
                    break;
            }

            // Returns one row per combination of branch, family and consultant, plus their
            // descriptions. QtdFichasAbertas counts every joined row; QtdFichasAgendadas counts
            // rows that have any EBR activity. Pesquisadas needs a realized EBR (EBRR) and a
            // TEMPERATURA other than 'D'. Resgatadas narrows Pesquisadas by also leaving out 'X'
            // and 'K'. Reagendadas needs 'D' plus a qualifying TCO activity (TCOEBR). VendaPerdida
            // is 'X' or 'K', and Faturadas is 'E' or 'F'. The inner join to VEI_FAMILIA drops
            // fichas whose model resolves to no family; the model is taken from the latest
            // proposal's vehicle, then its order, then CAC_INTERESSE.
            var Sql = $@"select {string.Format(CamposNivel2, " as EmpresaRevenda", " as EmpresaRevendaNome", " as Familia", " as UsuarioVendedor")}
                                   VF.DES_FAMILIA as DesFamilia,
                                   FV.NOME as VendedorNome,
                                   count(CF.FICHA) as QtdFichasAbertas,
                                   count(EBR.ID_ATIVIDADE) as QtdFichasAgendadas,
                                   coalesce(sum(case when (CF.TEMPERATURA <> 'D' and EBRR.ID_ATIVIDADE > 0) then 1 else 0 end), 0) as QtdFichasPesquisadas,
                                   coalesce(sum(case when (CF.TEMPERATURA not in ('X', 'K', 'D') and EBRR.ID_ATIVIDADE > 0) then 1 else 0 end), 0) as QtdFichasResgatadas,
                                   coalesce(sum(case when (CF.TEMPERATURA = 'D' and TCOEBR.ID_ATIVIDADE > 0) then 1 else 0 end), 0) as QtdFichasReagendadas,
                                   coalesce(sum(case when (CF.TEMPERATURA in ('X','K')) then 1 else 0 end), 0) as QtdFichasVendaPerdida,
                                   coalesce(sum(case when (CF.TEMPERATURA in ('E', 'F')) then 1 else 0 end), 0) as QtdFichasFaturadas,
                                   {CamposNivel3}
                              from CAC_FICHA CF
                             inner join CAC_CONTATO CC on (CC.EMPRESA = CF.EMPRESA and CC.REVENDA = CF.REVENDA and CC.CONTATO = CF.CONTATO_PRINCIPAL)
                             inner join GER_REVENDA GR on (GR.EMPRESA = CF.EMPRESA and GR.REVENDA = CF.REVENDA)
                             inner join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                             inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                              left join FAT_PESSOA_FISICA FPF on (FPF.CLIENTE = FC.CLIENTE)
                              left join FAT_PESSOA_JURIDICA FPJ on (FPJ.CLIENTE = FC.CLIENTE)
                              left join (select MAX(VP.PROPOSTA) as PROPOSTA,
                                                VP.EMPRESA,
                                                VP.REVENDA,
                                                VP.CONTATO
                                           from VEI_PROPOSTA VP
                                          group by VP.EMPRESA,
                                                   VP.REVENDA,
                                                   VP.CONTATO
                                        ) VEIPRO on (VEIPRO.EMPRESA = CF.EMPRESA and VEIPRO.REVENDA = CF.REVENDA and VEIPRO.CONTATO = CF.CONTATO_PRINCIPAL)
                              left join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL and VP.PROPOSTA = VEIPRO.PROPOSTA)
                              left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
                              left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
                              left join CAC_INTERESSE CI on (CI.EMPRESA = CC.EMPRESA and CI.REVENDA = CC.REVENDA and CI.CONTATO = CC.CONTATO)
                              left join VEI_MODELO VM on (VM.EMPRESA = CC.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,CI.MODELO)))
                             inner join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA and VF.FAMILIA = VM.FAMILIA)
                              left join (select max(ID_ATIVIDADE) as ID_ATIVIDADE,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA
                                           from CAC_ATIVIDADE CA
                                          where CA.COD_ATIVIDADE = 'EBR'
                                          group by CA.EMPRESA,
                                                   CA.REVENDA,
                                                   CA.FICHA
                                        ) EBR on (EBR.EMPRESA = CF.EMPRESA and EBR.REVENDA = CF.REVENDA and EBR.FICHA = CF.FICHA)
                              left join (select max(ID_ATIVIDADE) as ID_ATIVIDADE,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA
                                           from CAC_ATIVIDADE CA
                                          where CA.COD_ATIVIDADE = 'EBR'
                                            and CA.STATUS = 'R'
                                          group by CA.EMPRESA,
                                                   CA.REVENDA,
                                                   CA.FICHA
                                        ) EBRR on (EBRR.EMPRESA = CF.EMPRESA and EBRR.REVENDA = CF.REVENDA and EBRR.FICHA = CF.FICHA)
                              left join (select max(ID_ATIVIDADE) as ID_ATIVIDADE,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA
                                           from CAC_ATIVIDADE CA
                                          where CA.COD_ATIVIDADE = 'TCO'
                                            and CA.COD_TENTATIVA = 'EBR'
                                            and CA.STATUS = 'R'
                                            and CA.PROVIDENCIA > 0
                                          group by CA.EMPRESA,
                                                   CA.REVENDA,
                                                   CA.FICHA
                                        ) TCOEBR on (TCOEBR.EMPRESA = CF.EMPRESA and TCOEBR.REVENDA = CF.REVENDA and TCOEBR.FICHA = CF.FICHA)
                              left join (select max(CFP.ID_PESQUISA) as ID_PESQUISA,
                                                CFP.EMPRESA,
                                                CFP.REVENDA,
                                                CFP.FICHA
                                           from CAC_FICHA_PESQUISA CFP
                                          where TIPO = 'RE'
                                          group by CFP.EMPRESA,
                                                   CFP.REVENDA,
                                                   CFP.FICHA
                                        ) CFP on (CFP.EMPRESA = CF.EMPRESA and CFP.REVENDA = CF.REVENDA and CFP.FICHA = CF.FICHA)
                              left join (select CFP.PESQUISA,
                                                CFP.ID_PESQUISA,
                                                CFP.EMPRESA,
                                                CFP.REVENDA,
                                                CFP.FICHA
                                           from CAC_FICHA_PESQUISA CFP
                                        ) CFPRES on (CFPRES.EMPRESA = CF.EMPRESA and CFPRES.REVENDA = CF.REVENDA and CFPRES.FICHA = CF.FICHA and CFPRES.ID_PESQUISA = CFP.ID_PESQUISA)
                              {Where}
                             group by {string.Format(CamposNivel2, "", "", "", "") }
                                      VF.DES_FAMILIA,
                                      FV.NOME ";

            // Runs with the Parameter object from GetSqlInClauseEmpresaRevenda; the dates and
            // fixed codes are literals inside Sql. These rows are the finest grain, and each level
            // below partitions the rows of the level above, so a parent's totals always equal the
            // sum of its children.
            var QueryResult = DbContext.ObterLista<DadosBuscaResgateResult>(Sql, EmpresaRevenda.Parameter);

            var result = new List<BuscaResgateResult>();

            // First level: regroups the rows by branch key and display name, orders them by name
            // and sums all sixteen counters. The sixteen counters match the sixteen names in
            // ColunasPesquisa. The branch key becomes IdNivel, which ObterBuscaResgateDetalhes
            // later takes as IdNivel1.
            foreach (var PrimeiroNivelItem in QueryResult
                                             .GroupBy(DadosItem => new { DadosItem.EmpresaRevenda, DadosItem.EmpresaRevendaNome })
                                             .OrderBy(DadosItemGroup => DadosItemGroup.Key.EmpresaRevendaNome)
                                             .Select(DadosItemGroup => new BuscaResgateNivelResult
                                             {
                                                 IdNivel = DadosItemGroup.Key.EmpresaRevenda,
                                                 DesNivel = DadosItemGroup.Key.EmpresaRevendaNome,
                                                 QtdFichasAbertas = DadosItemGroup.Sum(x => x.QtdFichasAbertas),
                                                 QtdFichasAgendadas = DadosItemGroup.Sum(x => x.QtdFichasAgendadas),
                                                 QtdFichasPesquisadas = DadosItemGroup.Sum(x => x.QtdFichasPesquisadas),
                                                 QtdFichasResgatadas = DadosItemGroup.Sum(x => x.QtdFichasResgatadas),
                                                 QtdFichasReagendadas = DadosItemGroup.Sum(x => x.QtdFichasReagendadas),
                                                 QtdFichasVendaPerdida = DadosItemGroup.Sum(x => x.QtdFichasVendaPerdida),
                                                 QtdFichasFaturadas = DadosItemGroup.Sum(x => x.QtdFichasFaturadas),
                                                 QtdAvaliandoAProposta = DadosItemGroup.Sum(x => x.QtdAvaliandoAProposta),
                                                 QtdMelhorarAvaliacaoUsado = DadosItemGroup.Sum(x => x.QtdMelhorarAvaliacaoUsado),
                                                 QtdMelhorarPrecoNovo = DadosItemGroup.Sum(x => x.QtdMelhorarPrecoNovo),
                                                 QtdMelhorarCondPagamento = DadosItemGroup.Sum(x => x.QtdMelhorarCondPagamento),
                                                 QtdDisponibilidadeProduto = DadosItemGroup.Sum(x => x.QtdDisponibilidadeProduto),
                                                 QtdAguardandoLibFinanceira = DadosItemGroup.Sum(x => x.QtdAguardandoLibFinanceira),
                                                 QtdAguardandoNovoModelo = DadosItemGroup.Sum(x => x.QtdAguardandoNovoModelo),
                                                 QtdOutros = DadosItemGroup.Sum(x => x.QtdOutros),
                                                 QtdComentario = DadosItemGroup.Sum(x => x.QtdComentario)
                                             }))
            {
                // The node is added to result before its sub-levels exist, and SubNiveis is filled
                // later through the same reference in the loops below.
                var EmpresaRevendaItem = new BuscaResgateResult();
                EmpresaRevendaItem.Nivel1 = new BuscaResgateNivelResult();
                EmpresaRevendaItem.SubNiveis = new List<BuscaResgateSubNiveisResult>();

                EmpresaRevendaItem.Nivel1 = PrimeiroNivelItem;
                result.Add(EmpresaRevendaItem);

                // Holds only the current branch's rows. Both tree orders group from this list, so
                // a family or consultant present in two branches becomes a separate node under
                // each branch.
                var QueryResultFiltroFamiliax = QueryResult.Where(x => x.EmpresaRevenda == PrimeiroNivelItem.IdNivel)
                    .Select(x => x).ToList();

                // Example with rows (1.1, family 10, consultant 5, 3 abertas), (1.1, 10, 7, 2) and
                // (1.1, 20, 5, 4). Level one shows 1.1 with 9. With TipoDetalhamento 0, level two
                // has family 10 with 5 and family 20 with 4, and family 10 splits into consultant
                // 5 with 3 and consultant 7 with 2. With any other value, level two has consultant
                // 5 with 7 and consultant 7 with 2, and consultant 5 splits into family 10 with 3
                // and family 20 with 4.
                if (Filtros.TipoDetalhamento == 0) //FAMILIA/CONSULTOR
                {
                    // Second level: groups by family code and description and orders by
                    // description. IdNivel is the family key that ObterBuscaResgateDetalhes takes
                    // as IdNivel2 when TipoDetalhamento is 0.
                    foreach (var SegundoNivelItem in QueryResultFiltroFamiliax
                                                    .GroupBy(DadosItem => new { DadosItem.Familia, DadosItem.DesFamilia })
                                                    .OrderBy(DadosItemGroup => DadosItemGroup.Key.DesFamilia)
                                                    .Select(DadosItemGroup => new BuscaResgateNivelResult
                                                    {
                                                        IdNivel = DadosItemGroup.Key.Familia,
                                                        DesNivel = DadosItemGroup.Key.DesFamilia,
                                                        QtdFichasAbertas = DadosItemGroup.Sum(x => x.QtdFichasAbertas),
                                                        QtdFichasAgendadas = DadosItemGroup.Sum(x => x.QtdFichasAgendadas),
                                                        QtdFichasPesquisadas = DadosItemGroup.Sum(x => x.QtdFichasPesquisadas),
                                                        QtdFichasResgatadas = DadosItemGroup.Sum(x => x.QtdFichasResgatadas),
                                                        QtdFichasReagendadas = DadosItemGroup.Sum(x => x.QtdFichasReagendadas),
                                                        QtdFichasVendaPerdida = DadosItemGroup.Sum(x => x.QtdFichasVendaPerdida),
                                                        QtdFichasFaturadas = DadosItemGroup.Sum(x => x.QtdFichasFaturadas),
                                                        QtdAvaliandoAProposta = DadosItemGroup.Sum(x => x.QtdAvaliandoAProposta),
                                                        QtdMelhorarAvaliacaoUsado = DadosItemGroup.Sum(x => x.QtdMelhorarAvaliacaoUsado),
                                                        QtdMelhorarPrecoNovo = DadosItemGroup.Sum(x => x.QtdMelhorarPrecoNovo),
                                                        QtdMelhorarCondPagamento = DadosItemGroup.Sum(x => x.QtdMelhorarCondPagamento),
                                                        QtdDisponibilidadeProduto = DadosItemGroup.Sum(x => x.QtdDisponibilidadeProduto),
                                                        QtdAguardandoLibFinanceira = DadosItemGroup.Sum(x => x.QtdAguardandoLibFinanceira),
                                                        QtdAguardandoNovoModelo = DadosItemGroup.Sum(x => x.QtdAguardandoNovoModelo),
                                                        QtdOutros = DadosItemGroup.Sum(x => x.QtdOutros),
                                                        QtdComentario = DadosItemGroup.Sum(x => x.QtdComentario)
                                                    }))
                    {
                        var FamiliaItem = new BuscaResgateSubNiveisResult();
                        FamiliaItem.Nivel2 = new BuscaResgateNivelResult();
                        FamiliaItem.Nivel3 = new List<BuscaResgateNivelResult>();

                        FamiliaItem.Nivel2 = SegundoNivelItem;
                        EmpresaRevendaItem.SubNiveis.Add(FamiliaItem);

                        // The branch test repeats the filter already applied to
                        // QueryResultFiltroFamiliax; the family test selects this node's rows.
                        var Familia = from DadosItem in QueryResultFiltroFamiliax
                                      where DadosItem.EmpresaRevenda == PrimeiroNivelItem.IdNivel
                                        && DadosItem.Familia == SegundoNivelItem.IdNivel
                                      select DadosItem;

                        // Third level: this family's rows grouped by consultant id and name. The
                        // final OrderBy on VendedorNome decides the output order. IdNivel here is
                        // the consultant key that the detail query takes as IdNivel3.
                        var ResultadoProcessado = Familia
                            .OrderBy(x => x.VendedorNome)
                            .ToList()
                        .Select(x => x)
                        .GroupBy(DadosItem => new { DadosItem.UsuarioVendedor, DadosItem.VendedorNome })
                        .OrderBy(DadosItemGroup => DadosItemGroup.Key.VendedorNome)
                        .Select(DadosItemGroup => new BuscaResgateNivelResult
                        {
                            IdNivel = DadosItemGroup.Key.UsuarioVendedor,
                            DesNivel = DadosItemGroup.Key.VendedorNome,
                            QtdFichasAbertas = DadosItemGroup.Sum(x => x.QtdFichasAbertas),
                            QtdFichasAgendadas = DadosItemGroup.Sum(x => x.QtdFichasAgendadas),
                            QtdFichasPesquisadas = DadosItemGroup.Sum(x => x.QtdFichasPesquisadas),
                            QtdFichasResgatadas = DadosItemGroup.Sum(x => x.QtdFichasResgatadas),
                            QtdFichasReagendadas = DadosItemGroup.Sum(x => x.QtdFichasReagendadas),
                            QtdFichasVendaPerdida = DadosItemGroup.Sum(x => x.QtdFichasVendaPerdida),
                            QtdFichasFaturadas = DadosItemGroup.Sum(x => x.QtdFichasFaturadas),
                            QtdAvaliandoAProposta = DadosItemGroup.Sum(x => x.QtdAvaliandoAProposta),
                            QtdMelhorarAvaliacaoUsado = DadosItemGroup.Sum(x => x.QtdMelhorarAvaliacaoUsado),
                            QtdMelhorarPrecoNovo = DadosItemGroup.Sum(x => x.QtdMelhorarPrecoNovo),
                            QtdMelhorarCondPagamento = DadosItemGroup.Sum(x => x.QtdMelhorarCondPagamento),
                            QtdDisponibilidadeProduto = DadosItemGroup.Sum(x => x.QtdDisponibilidadeProduto),
                            QtdAguardandoLibFinanceira = DadosItemGroup.Sum(x => x.QtdAguardandoLibFinanceira),
                            QtdAguardandoNovoModelo = DadosItemGroup.Sum(x => x.QtdAguardandoNovoModelo),
                            QtdOutros = DadosItemGroup.Sum(x => x.QtdOutros),
                            QtdComentario = DadosItemGroup.Sum(x => x.QtdComentario)
                        });

                        // The Select above is deferred; AddRange enumerates it once, so the
                        // consultant sums are computed at this point.
                        FamiliaItem.Nivel3.AddRange(ResultadoProcessado);
                    }
                }
                else
                {
                    // Any TipoDetalhamento other than 0 builds the reverse tree. Consultants form
                    // level two, ordered by VendedorNome, and their IdNivel becomes IdNivel2 in
                    // the detail request; families form level three.
                    foreach (var SegundoNivelItem in QueryResultFiltroFamiliax
                                                    .GroupBy(DadosItem => new { DadosItem.UsuarioVendedor, DadosItem.VendedorNome })
                                                    .OrderBy(DadosItemGroup => DadosItemGroup.Key.VendedorNome)
                                                    .Select(DadosItemGroup => new BuscaResgateNivelResult
                                                    {
                                                        IdNivel = DadosItemGroup.Key.UsuarioVendedor,
                                                        DesNivel = DadosItemGroup.Key.VendedorNome,
                                                        QtdFichasAbertas = DadosItemGroup.Sum(x => x.QtdFichasAbertas),
                                                        QtdFichasAgendadas = DadosItemGroup.Sum(x => x.QtdFichasAgendadas),
                                                        QtdFichasPesquisadas = DadosItemGroup.Sum(x => x.QtdFichasPesquisadas),
                                                        QtdFichasResgatadas = DadosItemGroup.Sum(x => x.QtdFichasResgatadas),
                                                        QtdFichasReagendadas = DadosItemGroup.Sum(x => x.QtdFichasReagendadas),
                                                        QtdFichasVendaPerdida = DadosItemGroup.Sum(x => x.QtdFichasVendaPerdida),
                                                        QtdFichasFaturadas = DadosItemGroup.Sum(x => x.QtdFichasFaturadas),
                                                        QtdAvaliandoAProposta = DadosItemGroup.Sum(x => x.QtdAvaliandoAProposta),
                                                        QtdMelhorarAvaliacaoUsado = DadosItemGroup.Sum(x => x.QtdMelhorarAvaliacaoUsado),
                                                        QtdMelhorarPrecoNovo = DadosItemGroup.Sum(x => x.QtdMelhorarPrecoNovo),
                                                        QtdMelhorarCondPagamento = DadosItemGroup.Sum(x => x.QtdMelhorarCondPagamento),
                                                        QtdDisponibilidadeProduto = DadosItemGroup.Sum(x => x.QtdDisponibilidadeProduto),
                                                        QtdAguardandoLibFinanceira = DadosItemGroup.Sum(x => x.QtdAguardandoLibFinanceira),
                                                        QtdAguardandoNovoModelo = DadosItemGroup.Sum(x => x.QtdAguardandoNovoModelo),
                                                        QtdOutros = DadosItemGroup.Sum(x => x.QtdOutros),
                                                        QtdComentario = DadosItemGroup.Sum(x => x.QtdComentario)
                                                    }))
                    {
                        var VendedorItem = new BuscaResgateSubNiveisResult();
                        VendedorItem.Nivel2 = new BuscaResgateNivelResult();
                        VendedorItem.Nivel3 = new List<BuscaResgateNivelResult>();

                        VendedorItem.Nivel2 = SegundoNivelItem;
                        EmpresaRevendaItem.SubNiveis.Add(VendedorItem);

                        // Rows of this consultant within the current branch.
                        var Vendedor = from DadosItem in QueryResultFiltroFamiliax
                                       where DadosItem.EmpresaRevenda == PrimeiroNivelItem.IdNivel
                                       && DadosItem.UsuarioVendedor == SegundoNivelItem.IdNivel
                                       select DadosItem;

                        // Third level for the consultant: groups by family and orders by
                        // DesFamilia. IdNivel is the family key that the detail query takes as
                        // IdNivel3 under this order.
                        var ResultadoProcessado = Vendedor
                            .ToList()
                        .Select(x => x)
                        .GroupBy(DadosItem => new { DadosItem.Familia, DadosItem.DesFamilia })
                        .OrderBy(DadosItemGroup => DadosItemGroup.Key.DesFamilia)
                        .Select(DadosItemGroup => new BuscaResgateNivelResult
                        {
                            IdNivel = DadosItemGroup.Key.Familia,
                            DesNivel = DadosItemGroup.Key.DesFamilia,
                            QtdFichasAbertas = DadosItemGroup.Sum(x => x.QtdFichasAbertas),
                            QtdFichasAgendadas = DadosItemGroup.Sum(x => x.QtdFichasAgendadas),
                            QtdFichasPesquisadas = DadosItemGroup.Sum(x => x.QtdFichasPesquisadas),
                            QtdFichasResgatadas = DadosItemGroup.Sum(x => x.QtdFichasResgatadas),
                            QtdFichasReagendadas = DadosItemGroup.Sum(x => x.QtdFichasReagendadas),
                            QtdFichasVendaPerdida = DadosItemGroup.Sum(x => x.QtdFichasVendaPerdida),
                            QtdFichasFaturadas = DadosItemGroup.Sum(x => x.QtdFichasFaturadas),
                            QtdAvaliandoAProposta = DadosItemGroup.Sum(x => x.QtdAvaliandoAProposta),
                            QtdMelhorarAvaliacaoUsado = DadosItemGroup.Sum(x => x.QtdMelhorarAvaliacaoUsado),
                            QtdMelhorarPrecoNovo = DadosItemGroup.Sum(x => x.QtdMelhorarPrecoNovo),
                            QtdMelhorarCondPagamento = DadosItemGroup.Sum(x => x.QtdMelhorarCondPagamento),
                            QtdDisponibilidadeProduto = DadosItemGroup.Sum(x => x.QtdDisponibilidadeProduto),
                            QtdAguardandoLibFinanceira = DadosItemGroup.Sum(x => x.QtdAguardandoLibFinanceira),
                            QtdAguardandoNovoModelo = DadosItemGroup.Sum(x => x.QtdAguardandoNovoModelo),
                            QtdOutros = DadosItemGroup.Sum(x => x.QtdOutros),
                            QtdComentario = DadosItemGroup.Sum(x => x.QtdComentario)
                        });

                        VendedorItem.Nivel3.AddRange(ResultadoProcessado);
                    }
                }
            }
            // When no row matched, the result is an empty list rather than an error; a branch
            // appears only when at least one of its rows survived the joins and filters.
            return result;
        }
        #endregion

        #region "#2-Informar detalhes do Compilado (Single)..."
        /// <summary>
        /// Valida os filtros passados na Requisição de Busca Resgate
        /// </summary>
        public static void DetalhesValidarFiltros(BuscaResgateDetalhesRequest Filtros)
        {
            // Repeats the checks of ValidarFiltros and adds the node ids and the column name that
            // the detail query needs. As there, every message is gathered before the single raise
            // at the end.
            ExceptionList exceptions = new ExceptionList();

            if (Filtros.Empresa <= 0)
            {
                exceptions.AddMessage("Empresa não informada.");
            }

            if (Filtros.Revenda <= 0)
            {
                exceptions.AddMessage("Revenda não informada.");
            }

            if (Filtros.Usuario < 0)
            {
                exceptions.AddMessage("Usuário não informado.");
            }

            if (string.IsNullOrEmpty(Filtros.EmpresaRevenda))
            {
                exceptions.AddMessage("Ao menos uma filial deve ser selecionada.");
            }
            else if (!Filtros.EmpresaRevenda.Contains('.'))
            {
                exceptions.AddMessage($"Filtro de Empresa/Revenda informado [{Filtros.EmpresaRevenda}], formato esperado [1.1,1.2,1.3]");
            }

            // IdNivel1 is the branch key of a first-level node, in the same company.branch form,
            // and it is the value the detail query filters by. As with EmpresaRevenda, only the
            // presence of a '.' is checked.
            if (string.IsNullOrEmpty(Filtros.IdNivel1))
            {
                exceptions.AddMessage("Id do 1º nível não informado.");
            }
            else if (!Filtros.IdNivel1.Contains('.'))
            {
                exceptions.AddMessage($"Id do 1º nível informado [{Filtros.IdNivel1}], formato esperado ex: [1.1]");
            }

            // A third-level id is meaningful only under a second-level one, so IdNivel3 alone is
            // rejected. IdNivel2 alone is allowed and selects a whole second-level node; sending
            // neither selects the whole branch.
            if (string.IsNullOrEmpty(Filtros.IdNivel2) && !string.IsNullOrEmpty(Filtros.IdNivel3))
            {
                exceptions.AddMessage("Id do 2º nível não informado.");
            }

            // Names the counter whose fichas are to be listed.
            if (string.IsNullOrEmpty(Filtros.NomeColunaPesquisada))
            {
                exceptions.AddMessage("Nome da Coluna pesquisada não informada.");
            }
            else
            {
                // The name and the ColunasPesquisa list are passed to the Match extension with
                // IgnoreCase, and the request is rejected when the match does not succeed.
                // ObterBuscaResgateDetalhes upper-cases the name before its switch, which fits
                // this case-insensitive test.
                var regex = Filtros.NomeColunaPesquisada.Match(ColunasPesquisa, RegexOptions.IgnoreCase);
                if (!regex.Success)
                {
                    exceptions.AddMessage($"Nome da Coluna pesquisada não encontrada.");
                }
            }

            // Required for the same reason as in ValidarFiltros: the detail query reads both
            // .Value properties.
            if (!Filtros.DataIni.HasValue || !Filtros.DataFim.HasValue)
            {
                exceptions.AddMessage("Período deve ser informado por completo.");
            }

            if (Filtros.DataIni.HasValue)
            {
                if (Filtros.DataFim.HasValue)
                {
                    if (Filtros.DataFim.Value.Date < Filtros.DataIni.Value.Date)
                    {
                        exceptions.AddMessage("Data final de Abertura da Ficha não pode ser menor que a data inicial.");
                    }
                }
            }

            // Receives every collected message together, so one 412 response reports all invalid
            // detail filters.
            exceptions.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Lists the fichas behind one count of the tree built by ObterBuscaResgate, one row per
        /// ficha. The period, Ocorrencia, Familia and Interesse filters are rebuilt as in the
        /// summary. The node ids narrow the rows to a branch, a family and a consultant, and the
        /// selected column adds the same condition that its counter used.
        /// </summary>
        public List<BuscaResgateDetalhesResult> ObterBuscaResgateDetalhes(BuscaResgateDetalhesRequest Filtros)
        {
            // Must run first. The period filter reads DataIni.Value and DataFim.Value, and the
            // column switch calls ToUpper on NomeColunaPesquisada, which throws
            // NullReferenceException on a null name.
            DetalhesValidarFiltros(Filtros);

            // IdNivel1 takes the place of EmpresaRevenda here, so the query covers only the branch
            // of the selected first-level node; Filtros is still passed whole.
            var EmpresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(Filtros.IdNivel1, "CF.EMPRESA", "CF.REVENDA", Filtros);

            var Where = $" Where ({EmpresaRevenda.Command}) ";

            // Same period logic as ObterBuscaResgate, including the extra 'X' exclusion under
            // Ocorrencia 0. A change to either copy must be repeated in the other, or the detail
            // list and the counts will be filtered differently.
            if (Filtros.Ocorrencia == 0)
            {
                Where += $" and CF.TEMPERATURA not in ('I', 'X') \n"
                +$"                                and CF.DTA_ABERTURA between {CNPUtils.DataHoraPSql(Filtros.DataIni.Value.PrimeiraHora(), BancoDados)} \n"
                +$"                                                        and {CNPUtils.DataHoraPSql(Filtros.DataFim.Value.UltimaHora(), BancoDados)} ";
            }
            else
            {
                Where += $" and CF.TEMPERATURA not in ('I') \n"
                +$"                                and exists (select distinct CA.FICHA\n"
                +$"                                              from CAC_ATIVIDADE CA\n"
                +$"                                             where CA.EMPRESA = CF.EMPRESA\n"
                +$"                                               and CA.REVENDA = CF.REVENDA\n"
                +$"                                               and CA.FICHA = CF.FICHA\n"
                +$"                                               and CA.COD_ATIVIDADE in ('EBR')\n"
                +$"                                               and CA.DTA_ATIVIDADE between {CNPUtils.DataHoraPSql(Filtros.DataIni.Value.PrimeiraHora(), BancoDados)} \n"
                +$"                                                                        and {CNPUtils.DataHoraPSql(Filtros.DataFim.Value.UltimaHora(), BancoDados)}\n"
                +$"                                           ) ";
            }

            // Same family filter and :Familia placeholder as the summary; IdNivel2 or IdNivel3 may
            // narrow by family again below.
            if (Filtros.Familia > 0)
            {
                Where += " and VM.FAMILIA = :Familia ";
            }

            // Same mapping as the summary: 0, 1 and 2 select 'N', 'U' and 'C', and any other value
            // adds no interest filter.
            switch (Filtros.Interesse)
            {
                case 0: //NOVO
                    Where += " and CC.NOVO_USADO = 'N' ";
                    break;
                case 1: //USADO
                    Where += " and CC.NOVO_USADO = 'U' ";
                    break;
                case 2: //VENDA DIRETA
                    Where += " and CC.NOVO_USADO = 'C' ";
                    break;
            }

            // The meaning of the node ids follows the tree order. With TipoDetalhamento 0,
            // IdNivel2 is a family and IdNivel3 a consultant; with any other value they swap. The
            // request must carry the TipoDetalhamento used to build the tree, or a family id would
            // be compared with FV.USUARIO.
            if (!string.IsNullOrEmpty(Filtros.IdNivel2))
            {
                if (Filtros.TipoDetalhamento == 0)
                {
                    Where += " and VM.FAMILIA = :IdNivel2 ";
                }
                else
                {
                    Where += " and FV.USUARIO = :IdNivel2 ";
                }

                // Considered only under an IdNivel2, matching the validation rule that a
                // third-level id needs a second-level one.
                if (!string.IsNullOrEmpty(Filtros.IdNivel3))
                {
                    if (Filtros.TipoDetalhamento == 0)
                    {
                        Where += " and FV.USUARIO = :IdNivel3 ";
                    }
                    else
                    {
                        Where += " and VM.FAMILIA = :IdNivel3 ";
                    }
                }
            }

            // Each case appends the condition of the matching counter's CASE expression in
            // ObterBuscaResgate, in that dialect's syntax. A name that matches no case adds
            // nothing and lists every ficha of the node.
            switch (BancoDados)
            {
                case "ORACLE":
                    switch (Filtros.NomeColunaPesquisada.ToUpper())
                    {
                        // Every joined ficha counts toward QtdFichasAbertas, so this case adds no
                        // condition and leaves Where as it is.
                        case "QTDFICHASABERTAS":
                            Where = Where ?? "";
                            break;
                        // Mirrors count(EBR.ID_ATIVIDADE): keeps only fichas that have some EBR
                        // activity.
                        case "QTDFICHASAGENDADAS":
                            Where += " and EBR.ID_ATIVIDADE > 0 ";
                            break;
                        // Pesquisadas and Resgatadas both need a realized EBR (EBRR). Resgatadas
                        // also leaves out 'X' and 'K', exactly as its counter does.
                        case "QTDFICHASPESQUISADAS":
                            Where += " and CF.TEMPERATURA <> 'D' and EBRR.ID_ATIVIDADE > 0 ";
                            break;
                        case "QTDFICHASRESGATADAS":
                            Where += " and CF.TEMPERATURA not in ('X', 'K', 'D') and EBRR.ID_ATIVIDADE > 0 ";
                            break;
                        // Reagendadas keeps TEMPERATURA 'D' fichas that have a realized TCO
                        // activity with COD_TENTATIVA 'EBR' and a positive PROVIDENCIA, which is
                        // the TCOEBR join.
                        case "QTDFICHASREAGENDADAS":
                            Where += " and CF.TEMPERATURA = 'D' and TCOEBR.ID_ATIVIDADE > 0 ";
                            break;
                        // Under Ocorrencia 0 the period filter has already removed 'X', so only
                        // 'K' fichas can appear, which matches the summary count.
                        case "QTDFICHASVENDAPERDIDA":
                            Where += " and CF.TEMPERATURA in ('X', 'K') ";
                            break;
                        case "QTDFICHASFATURADAS":
                            Where += " and CF.TEMPERATURA in ('E', 'F') ";
                            break;
                        // Survey columns keep only the open temperatures and match "Key":true as
                        // text in the latest 'RE' survey, the same conditions CamposNivel3 uses
                        // for Oracle.
                        case "QTDAVALIANDOAPROPOSTA":
                            Where += " and CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and INSTR(CFPRES.PESQUISA, '\"AvaliandoAProposta\":true') > 0 ";
                            break;
                        case "QTDMELHORARAVALIACAOUSADO":
                            Where += " and CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and INSTR(CFPRES.PESQUISA, '\"MelhorarAvaliacaoUsado\":true') > 0 ";
                            break;
                        case "QTDMELHORARPRECONOVO":
                            Where += " and CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and INSTR(CFPRES.PESQUISA, '\"MelhorarPrecoNovo\":true') > 0 ";
                            break;
                        case "QTDMELHORARCONDPAGAMENTO":
                            Where += " and CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and INSTR(CFPRES.PESQUISA, '\"MelhorarCondPagamento\":true') > 0 ";
                            break;
                        case "QTDDISPONIBILIDADEPRODUTO":
                            Where += " and CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and INSTR(CFPRES.PESQUISA, '\"DisponibilidadeProduto\":true') > 0 ";
                            break;
                        case "QTDAGUARDANDOLIBFINANCEIRA":
                            Where += " and CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and INSTR(CFPRES.PESQUISA, '\"AguardandoLibFinanceira\":true') > 0 ";
                            break;
                        case "QTDAGUARDANDONOVOMODELO":
                            Where += " and CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and INSTR(CFPRES.PESQUISA, '\"AguardandoNovoModelo\":true') > 0 ";
                            break;
                        case "QTDOUTROS":
                            Where += " and CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and INSTR(CFPRES.PESQUISA, '\"Outros\":true') > 0 ";
                            break;
                        // Inverted like its counter: a ficha is listed when its survey text does
                        // not contain an empty comment. A NULL PESQUISA makes the test not true,
                        // so fichas without a survey are left out.
                        case "QTDCOMENTARIO":
                            Where += " and CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and INSTR(CFPRES.PESQUISA, '\"Comentario\":\"\"') <= 0 ";
                            break;
                    }
                    break;
                // Same cases as the Oracle branch, with CHARINDEX taking the searched text first.
                // Any BancoDados other than these two adds no column condition.
                case "SQLSERVER":
                    switch (Filtros.NomeColunaPesquisada.ToUpper())
                    {
                        case "QTDFICHASABERTAS":
                            Where = Where ?? "";
                            break;
                        case "QTDFICHASAGENDADAS":
                            Where += " and EBR.ID_ATIVIDADE > 0 ";
                            break;
                        case "QTDFICHASPESQUISADAS":
                            Where += " and CF.TEMPERATURA <> 'D' and EBRR.ID_ATIVIDADE > 0 ";
                            break;
                        case "QTDFICHASRESGATADAS":
                            Where += " and CF.TEMPERATURA not in ('X', 'K', 'D') and EBRR.ID_ATIVIDADE > 0 ";
                            break;
                        case "QTDFICHASREAGENDADAS":
                            Where += " and CF.TEMPERATURA = 'D' and TCOEBR.ID_ATIVIDADE > 0 ";
                            break;
                        case "QTDFICHASVENDAPERDIDA":
                            Where += " and CF.TEMPERATURA in ('X', 'K') ";
                            break;
                        case "QTDFICHASFATURADAS":
                            Where += " and CF.TEMPERATURA in ('E', 'F') ";
                            break;
                        case "QTDAVALIANDOAPROPOSTA":
                            Where += " and CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and CHARINDEX('\"AvaliandoAProposta\":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDMELHORARAVALIACAOUSADO":
                            Where += " and CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and CHARINDEX('\"MelhorarAvaliacaoUsado\":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDMELHORARPRECONOVO":
                            Where += " and CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and CHARINDEX('\"MelhorarPrecoNovo\":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDMELHORARCONDPAGAMENTO":
                            Where += " and CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and CHARINDEX('\"MelhorarCondPagamento\":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDDISPONIBILIDADEPRODUTO":
                            Where += " and CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and CHARINDEX('\"DisponibilidadeProduto\":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDAGUARDANDOLIBFINANCEIRA":
                            Where += " and CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and CHARINDEX('\"AguardandoLibFinanceira\":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDAGUARDANDONOVOMODELO":
                            Where += " and CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and CHARINDEX('\"AguardandoNovoModelo\":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDOUTROS":
                            Where += " and CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and CHARINDEX('\"Outros\":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDCOMENTARIO":
                            Where += " and CF.TEMPERATURA not in ('E', 'F', 'D', 'K', 'X') and CHARINDEX('\"Comentario\":\"\"', CFPRES.PESQUISA) <= 0 ";
                            break;
                    }
                    break;
            }

            // Returns one row per joined ficha, with no grouping and no ORDER BY. Each milestone
            // date comes from the latest activity of a kind, picked by MAX(ID_ATIVIDADE) and
            // joined back to read its date. DtaAgendamento comes from the latest EBR, DtaPesquisa
            // from the latest realized EBR, DtaReagendamento from the latest qualifying TCO,
            // DtaVendaPerdida from the latest realized BRE, RVN or DES, and DtaFatura from the
            // latest realized BFT. A ficha with no such activity gets NULL for that date.
            var Sql = $@"select CF.FICHA,
                                   CF.DTA_ABERTURA as DtaAbertura,
                                   EBRAGE.DtaAgendamento,
                                   EBRPES.DtaPesquisa,
                                   EBRREA.DtaReagendamento,
                                   VENPER.DtaVendaPerdida,
                                   FAT.DtaFatura,
                                   VF.DES_FAMILIA as DesFamilia,
                                   VM.DES_MODELO as DesModelo,
                                   FC.NOME as ClienteNome,
                                   FV.NOME as VendedorNome,
                                   CASE CC.NOVO_USADO
	                                  WHEN 'N' THEN 'NOVO'
	                                  WHEN 'U' THEN 'USADO'
	                                  ELSE 'VENDA DIRETA'
	                               END Interesse,
	                               CFPRES.PESQUISA
                              from CAC_FICHA CF
                             inner join CAC_CONTATO CC on(CC.EMPRESA = CF.EMPRESA and CC.REVENDA = CF.REVENDA and CC.CONTATO = CF.CONTATO_PRINCIPAL)
                             inner join FAT_VENDEDOR FV on(FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                             inner join FAT_CLIENTE FC on(FC.CLIENTE = CC.CLIENTE)
                              left join (select MAX(VP.PROPOSTA) as PROPOSTA,
                                                VP.EMPRESA,
                                                VP.REVENDA,
                                                VP.CONTATO
                                           from VEI_PROPOSTA VP
                                          group by VP.EMPRESA,
                                                   VP.REVENDA,
                                                   VP.CONTATO
                                        ) VEIPRO on(VEIPRO.EMPRESA = CF.EMPRESA and VEIPRO.REVENDA = CF.REVENDA and VEIPRO.CONTATO = CF.CONTATO_PRINCIPAL)
                              left join VEI_PROPOSTA VP on(VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL AND VP.PROPOSTA = VEIPRO.PROPOSTA)
                              left join VEI_VEICULO VV on(VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
                              left join VEI_PEDIDO VPE on(VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
                              left join CAC_INTERESSE CI on(CI.EMPRESA = CC.EMPRESA and CI.REVENDA = CC.REVENDA and CI.CONTATO = CC.CONTATO)
                              left join VEI_MODELO VM on(VM.EMPRESA = CC.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,CI.MODELO)))
                             inner join VEI_FAMILIA VF on(VF.EMPRESA = VM.EMPRESA and VF.FAMILIA = VM.FAMILIA)
                              left join (select MAX(ID_ATIVIDADE) as ID_ATIVIDADE,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA
                                           from CAC_ATIVIDADE CA
                                          where CA.COD_ATIVIDADE = 'EBR'
                                          group by CA.EMPRESA,
                                                   CA.REVENDA,
                                                   CA.FICHA
                                        ) EBR on(EBR.EMPRESA = CF.EMPRESA and EBR.REVENDA = CF.REVENDA and EBR.FICHA = CF.FICHA)
                              left join (select COALESCE(CA.DTA_CONTATO_AGENDADO, CA.DTA_ATIVIDADE) DtaAgendamento,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA,
                                                CA.ID_ATIVIDADE
                                           from CAC_ATIVIDADE CA
                                        ) EBRAGE on(EBRAGE.EMPRESA = CF.EMPRESA and EBRAGE.REVENDA = CF.REVENDA and EBRAGE.FICHA = CF.FICHA and EBRAGE.ID_ATIVIDADE = EBR.ID_ATIVIDADE)
                              left join (select MAX(ID_ATIVIDADE) as ID_ATIVIDADE,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA
                                           from CAC_ATIVIDADE CA
                                          where CA.COD_ATIVIDADE = 'EBR'
                                            and CA.STATUS = 'R'
                                          group by CA.EMPRESA,
                                                   CA.REVENDA,
                                                   CA.FICHA
                                        ) EBRR on(EBRR.EMPRESA = CF.EMPRESA and EBRR.REVENDA = CF.REVENDA and EBRR.FICHA = CF.FICHA)
                              left join (select COALESCE(CA.DTA_CONTATO_REALIZADO, CA.DTA_ATIVIDADE) DtaPesquisa,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA,
                                                CA.ID_ATIVIDADE
                                           from CAC_ATIVIDADE CA
                                        ) EBRPES on(EBRPES.EMPRESA = CF.EMPRESA and EBRPES.REVENDA = CF.REVENDA and EBRPES.FICHA = CF.FICHA and EBRPES.ID_ATIVIDADE = EBRR.ID_ATIVIDADE)
                              left join (select MAX(ID_ATIVIDADE) as ID_ATIVIDADE,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA
                                           from CAC_ATIVIDADE CA
                                          where CA.COD_ATIVIDADE = 'TCO'
                                            and CA.COD_TENTATIVA = 'EBR'
                                            and CA.STATUS = 'R'
                                            and CA.PROVIDENCIA > 0
                                          group by CA.EMPRESA,
                                                   CA.REVENDA,
                                                   CA.FICHA
                                        ) TCOEBR on(TCOEBR.EMPRESA = CF.EMPRESA and TCOEBR.REVENDA = CF.REVENDA and TCOEBR.FICHA = CF.FICHA)
                              left join (select COALESCE(CA.DTA_CONTATO_REALIZADO, CA.DTA_ATIVIDADE) DtaReagendamento,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA,
                                                CA.ID_ATIVIDADE
                                           from CAC_ATIVIDADE CA
                                        ) EBRREA on(EBRREA.EMPRESA = CF.EMPRESA and EBRREA.REVENDA = CF.REVENDA and EBRREA.FICHA = CF.FICHA and EBRREA.ID_ATIVIDADE = TCOEBR.ID_ATIVIDADE)
                              left join (select MAX(ID_ATIVIDADE) as ID_ATIVIDADE,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA
                                           from CAC_ATIVIDADE CA
                                          where CA.COD_ATIVIDADE in ('BRE', 'RVN', 'DES')
                                            and CA.STATUS = 'R'
                                          group by CA.EMPRESA,
                                                   CA.REVENDA,
                                                   CA.FICHA
                                        ) CAPER on(CAPER.EMPRESA = CF.EMPRESA and CAPER.REVENDA = CF.REVENDA and CAPER.FICHA = CF.FICHA)
                              left join (select CA.DTA_ATIVIDADE as DtaVendaPerdida,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA,
                                                CA.ID_ATIVIDADE
                                           from CAC_ATIVIDADE CA
                                        ) VENPER on(VENPER.EMPRESA = CF.EMPRESA and VENPER.REVENDA = CF.REVENDA and VENPER.FICHA = CF.FICHA and VENPER.ID_ATIVIDADE = CAPER.ID_ATIVIDADE)
                              left join (select MAX(ID_ATIVIDADE) as ID_ATIVIDADE,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA
                                           from CAC_ATIVIDADE CA
                                          where CA.COD_ATIVIDADE = 'BFT'
                                            and CA.STATUS = 'R'
                                          group by CA.EMPRESA,
                                                   CA.REVENDA,
                                                   CA.FICHA
                                        ) BFT on(BFT.EMPRESA = CF.EMPRESA and BFT.REVENDA = CF.REVENDA and BFT.FICHA = CF.FICHA)
                              left join (select CA.DTA_ATIVIDADE as DtaFatura,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA,
                                                CA.ID_ATIVIDADE
                                           from CAC_ATIVIDADE CA
                                        ) FAT on(FAT.EMPRESA = CF.EMPRESA and FAT.REVENDA = CF.REVENDA and FAT.FICHA = CF.FICHA and FAT.ID_ATIVIDADE = BFT.ID_ATIVIDADE)
                              left join (select MAX(CFP.ID_PESQUISA) as ID_PESQUISA,
                                                CFP.EMPRESA,
                                                CFP.REVENDA,
                                                CFP.FICHA
                                           from CAC_FICHA_PESQUISA CFP
                                          where TIPO = 'RE'
                                          group by CFP.EMPRESA,
                                                   CFP.REVENDA,
                                                   CFP.FICHA
                                        ) CFP on(CFP.EMPRESA = CF.EMPRESA and CFP.REVENDA = CF.REVENDA and CFP.FICHA = CF.FICHA)
                              left join (select CFP.PESQUISA,
                                                CFP.ID_PESQUISA,
                                                CFP.EMPRESA,
                                                CFP.REVENDA,
                                                CFP.FICHA
                                           from CAC_FICHA_PESQUISA CFP
                                        ) CFPRES on(CFPRES.EMPRESA = CF.EMPRESA and CFPRES.REVENDA = CF.REVENDA and CFPRES.FICHA = CF.FICHA and CFPRES.ID_PESQUISA = CFP.ID_PESQUISA)                
                              {Where}";

            // Runs with the Parameter object from GetSqlInClauseEmpresaRevenda; the dates and
            // fixed codes are literals inside Sql, as in the summary.
            var QueryResult = DbContext.ObterLista<BuscaResgateDetalhesDadosResult>(Sql, EmpresaRevenda.Parameter);

            var result = new List<BuscaResgateDetalhesResult>();

            // Declared outside the loop and reset at the top of each pass, so a ficha without a
            // survey, or with a survey lacking these fields, never carries the previous ficha's
            // text.
            var Comentario = "";
            var Outros = "";
            foreach (var DadosItem in QueryResult)
            {
                Comentario = "";
                Outros = "";

                // Fichas with no survey skip parsing and keep both texts empty.
                if (!string.IsNullOrEmpty(DadosItem.Pesquisa))
                {
                    // Parses the same PESQUISA text that the SQL searched with INSTR or CHARINDEX.
                    // Text that is not valid JSON makes JsonConvert throw, which ends the whole
                    // call. The JSON literal null yields null, which the next check handles.
                    var Resgate = JsonConvert.DeserializeObject<QuestionarioResgate>(DadosItem.Pesquisa);
                    if (Resgate != null)
                    {
                        // Outros comes from InteresseSim.OutrosEspecificar and Comentario from
                        // DadosPesquisa.Comentario. Either section may be absent, and an absent
                        // section or an empty field leaves that text empty.
                        if (Resgate.InteresseSim != null)
                        {
                            if (!string.IsNullOrEmpty(Resgate.InteresseSim.OutrosEspecificar))
                            {
                                Outros = Resgate.InteresseSim.OutrosEspecificar;
                            }
                        }

                        if (Resgate.DadosPesquisa != null)
                        {
                            if (!string.IsNullOrEmpty(Resgate.DadosPesquisa.Comentario))
                            {
                                Comentario = Resgate.DadosPesquisa.Comentario;
                            }
                        }
                    }
                }

                // Copies the query columns as they are and adds the two texts taken from the
                // survey; the raw survey text is not part of the result.
                result.Add(new BuscaResgateDetalhesResult
                {
                    Ficha = DadosItem.Ficha,
                    DtaAbertura = DadosItem.DtaAbertura,
                    DtaAgendamento = DadosItem.DtaAgendamento,
                    DtaPesquisa = DadosItem.DtaPesquisa,
                    DtaReagendamento = DadosItem.DtaReagendamento,
                    DtaVendaPerdida = DadosItem.DtaVendaPerdida,
                    DtaFatura = DadosItem.DtaFatura,
                    DesFamilia = DadosItem.DesFamilia,
                    DesModelo = DadosItem.DesModelo,
                    ClienteNome = DadosItem.ClienteNome,
                    VendedorNome = DadosItem.VendedorNome,
                    Interesse = DadosItem.Interesse,
                    Outros = Outros,
                    Comentario = Comentario
                });
            }

            // Rows keep the order in which the database returned them, since the query has no
            // ORDER BY; when no ficha matches, the result is an empty list.
            return result;
        }
        #endregion
    }
}
