/*
 * Builds and runs a lost-sale detail query, then turns each returned row into a report entry. The
 * request filters are assembled into a WHERE clause, and a column list is chosen by the BancoDados
 * dialect. Both go into one SELECT over fichas, contacts, vehicle and interest data, and survey
 * and activity subqueries. Control runs from validation, to the empresa/revenda in-clause, to the
 * optional filters, to the ORACLE or SQLSERVER branch, to the query, and then to a pass over each
 * row that reads extra free text from the stored survey JSON.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

using MelveLin.Utils;
using MelveLin.Utils.Model;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public partial class DadosVendaPerdidaModulo : BaseModulo
    {
		#region Consultas
        /// <summary>
        /// Returns one entry per row the query yields, in query order, so a ficha can appear more
        /// than once when its joins fan out.
        /// </summary>
        public List<VendaPerdidaDetalhesResult> ObterVendaPerdidaDetalhes(VendaPerdidaDetalhesRequest Filtros)
        {
            // Validation runs before any SQL is built. The steps below read DataIni, DataFim and
            // NomeColunaPesquisada without null checks of their own.
            DetalhesValidarFiltros(Filtros);

            // The Command text opens the WHERE clause. The Parameter object is the only parameter
            // set handed to ObterLista at the end.
            var sqlEmpresaRevenda = GetSqlInClauseCacFicha(Filtros.IdNivel1, Filtros);

            // Holds the select-list columns that follow CFPRES.PESQUISA. Only the ORACLE and
            // SQLSERVER branches below fill it.
            var paramJoins = "";

            // The parentheses keep any OR inside the generated condition from mixing with the
            // and-clauses appended after it.
            var where = $" Where ({sqlEmpresaRevenda.Command}) ";

            // A Familia of zero or less adds no family filter. The test is on VM.FAMILIA, the
            // family of the model resolved through the VEI_MODELO join, not on CI.FAMILIA.
            if (Filtros.Familia > 0)
            {
                where += " and VM.FAMILIA = :Familia ";
            }

            // Maps Interesse 0, 1 and 2 to the CC.NOVO_USADO codes N, U and C. Any other value
            // adds no condition, so every interest type is kept. For example, Interesse 2 keeps
            // only 'C' contacts, which the select's CASE labels 'VENDA DIRETA'.
            switch (Filtros.Interesse)
            {
                case 0:
                    where += " and CC.NOVO_USADO = 'N' ";
                    break;
                case 1:
                    where += " and CC.NOVO_USADO = 'U' ";
                    break;
                case 2:
                    where += " and CC.NOVO_USADO = 'C' ";
                    break;
            }

            where += GetSqlIdNivel(Filtros.TipoDetalhamento, Filtros.IdNivel2, Filtros.IdNivel3);

            where += $@" and CF.TEMPERATURA in ('X')
                            and exists (select distinct CA.FICHA
                                          from CAC_ATIVIDADE CA
                                         where CA.EMPRESA = CF.EMPRESA
                                           and CA.REVENDA = CF.REVENDA
                                           and CA.FICHA = CF.FICHA
                                           and CA.COD_ATIVIDADE in ('BRE')
                                           and CA.STATUS = 'R'
                                           and CA.DTA_ATIVIDADE between {FENLEMEXUtils.DataHoraPSql(Filtros.DataIni.Value.PrimeiraHora(), BancoDados)}
                                                                    and {FENLEMEXUtils.DataHoraPSql(Filtros.DataFim.Value.UltimaHora(), BancoDados)}
                                       ) ";

            // Before this switch, the WHERE clause already holds the GetSqlIdNivel fragment,
            // TEMPERATURA 'X', and an EXISTS that needs a BRE activity with status R inside the
            // date range. The range bounds go through PrimeiraHora and UltimaHora and are written
            // as literals by DataHoraPSql for the current BancoDados. DataIni and DataFim are read
            // with .Value, which throws InvalidOperationException if either is null.
            switch (BancoDados)
            {
                case "ORACLE":
                    // Each flag column is 'Sim' only when the survey text contains the quoted key
                    // followed directly by :true, and 'Não' otherwise. The match is on text, so
                    // '"Preco": true' with a space yields 'Não'. A null PESQUISA (no 'RE' survey)
                    // makes INSTR return null, the WHEN is not true, and the result is 'Não'.
                    // ProblemaContato is null when no EBR activity joins.
                    paramJoins = @"  PROCONT.DES_MOTIVO as ProblemaContato,
                                       case when INSTR(CFPRES.PESQUISA, '""Preco"":true') > 0 then 'Sim' else 'Não' end as Preco,
                                       case when INSTR(CFPRES.PESQUISA, '""ExigenciaSinal"":true') > 0 then 'Sim' else 'Não' end as ExigenciaSinal,
                                       case when INSTR(CFPRES.PESQUISA, '""TaxaFinanciamento"":true') > 0 then 'Sim' else 'Não' end as TaxaFinanciamento,
                                       case when INSTR(CFPRES.PESQUISA, '""AvaliacaoUsado"":true') > 0 then 'Sim' else 'Não' end as AvaliacaoUsado,
                                       case when INSTR(CFPRES.PESQUISA, '""PrazoEntrega"":true') > 0 then 'Sim' else 'Não' end as PrazoEntrega,
                                       case when INSTR(CFPRES.PESQUISA, '""PosturaConsultor"":true') > 0 then 'Sim' else 'Não' end as PosturaConsultor,
                                       case when INSTR(CFPRES.PESQUISA, '""MomentoFinanceiro"":true') > 0 then 'Sim' else 'Não' end as MomentoFinanceiro,
                                       case when INSTR(CFPRES.PESQUISA, '""PraticaOutros"":true') > 0 then 'Sim' else 'Não' end as PraticaOutros,
                                       case when INSTR(CFPRES.PESQUISA, '""Design"":true') > 0 then 'Sim' else 'Não' end as Design,
                                       case when INSTR(CFPRES.PESQUISA, '""Qualidade"":true') > 0 then 'Sim' else 'Não' end as Qualidade,
                                       case when INSTR(CFPRES.PESQUISA, '""Conforto"":true') > 0 then 'Sim' else 'Não' end as Conforto,
                                       case when INSTR(CFPRES.PESQUISA, '""Equipamentos"":true') > 0 then 'Sim' else 'Não' end as Equipamentos,
                                       case when INSTR(CFPRES.PESQUISA, '""EspacoInterno"":true') > 0 then 'Sim' else 'Não' end as EspacoInterno,
                                       case when INSTR(CFPRES.PESQUISA, '""Desempenho"":true') > 0 then 'Sim' else 'Não' end as Desempenho,
                                       case when INSTR(CFPRES.PESQUISA, '""PortaMalas"":true') > 0 then 'Sim' else 'Não' end as PortaMalas,
                                       case when INSTR(CFPRES.PESQUISA, '""Visibilidade"":true') > 0 then 'Sim' else 'Não' end as Visibilidade,
                                       case when INSTR(CFPRES.PESQUISA, '""ProdutoOutros"":true') > 0 then 'Sim' else 'Não' end as ProdutoOutros ";

                    // Keeps only rows where the chosen flag is true, using the same substring test
                    // as the select columns. ToUpper makes the name match case-insensitive. A null
                    // name throws NullReferenceException, and an unlisted name adds no condition,
                    // just like QTDFICHAS.
                    switch (Filtros.NomeColunaPesquisada.ToUpper())
                    {
                        // Leaves the filter unchanged. The where variable is never null at this
                        // point, so the coalesce has no effect.
                        case "QTDFICHAS":
                            where = where ?? "";
                            break;
                        // NaoTemInteresse can be used as a filter, but no column in the select
                        // list reports it.
                        case "QTDNAOTEMINTERESSE":
                            where += @" and INSTR(CFPRES.PESQUISA, '""NaoTemInteresse"":true') > 0 ";
                            break;
                        // The coalesce turns a missing PROCONT row into 0. Only fichas whose
                        // joined contact-problem motive is above zero remain.
                        case "QTDPROBLEMACONTATO":
                            where += @" and coalesce(PROCONT.MOTIVO,0) > 0 ";
                            break;
                        case "QTDPRECO":
                            where += @" and INSTR(CFPRES.PESQUISA, '""Preco"":true') > 0 ";
                            break;
                        case "QTDEXIGENCIASINAL":
                            where += @" and INSTR(CFPRES.PESQUISA, '""ExigenciaSinal"":true') > 0 ";
                            break;
                        case "QTDTAXAFINANCIAMENTO":
                            where += @" and INSTR(CFPRES.PESQUISA, '""TaxaFinanciamento"":true') > 0 ";
                            break;
                        case "QTDAVALIACAOUSADO":
                            where += @" and INSTR(CFPRES.PESQUISA, '""AvaliacaoUsado"":true') > 0 ";
                            break;
                        case "QTDPRAZOENTREGA":
                            where += @" and INSTR(CFPRES.PESQUISA, '""PrazoEntrega"":true') > 0 ";
                            break;
                        case "QTDPOSTURACONSULTOR":
                            where += @" and INSTR(CFPRES.PESQUISA, '""PosturaConsultor"":true') > 0 ";
                            break;
                        case "QTDMOMENTOFINANCEIRO":
                            where += @" and INSTR(CFPRES.PESQUISA, '""MomentoFinanceiro"":true') > 0 ";
                            break;
                        case "QTDPRATICAOUTROS":
                            where += @" and INSTR(CFPRES.PESQUISA, '""PraticaOutros"":true') > 0 ";
                            break;
                        case "QTDDESIGN":
                            where += @" and INSTR(CFPRES.PESQUISA, '""Design"":true') > 0 ";
                            break;
                        case "QTDQUALIDADE":
                            where += @" and INSTR(CFPRES.PESQUISA, '""Qualidade"":true') > 0 ";
                            break;
                        case "QTDCONFORTO":
                            where += @" and INSTR(CFPRES.PESQUISA, '""Conforto"":true') > 0 ";
                            break;
                        case "QTDEQUIPAMENTOS":
                            where += @" and INSTR(CFPRES.PESQUISA, '""Equipamentos"":true') > 0 ";
                            break;
                        case "QTDESPACOINTERNO":
                            where += @" and INSTR(CFPRES.PESQUISA, '""EspacoInterno"":true') > 0 ";
                            break;
                        case "QTDDESEMPENHO":
                            where += @" and INSTR(CFPRES.PESQUISA, '""Desempenho"":true') > 0 ";
                            break;
                        case "QTDPORTAMALAS":
                            where += @" and INSTR(CFPRES.PESQUISA, '""PortaMalas"":true') > 0 ";
                            break;
                        case "QTDVISIBILIDADE":
                            where += @" and INSTR(CFPRES.PESQUISA, '""Visibilidade"":true') > 0 ";
                            break;
                        case "QTDPRODUTOOUTROS":
                            where += @" and INSTR(CFPRES.PESQUISA, '""ProdutoOutros"":true') > 0 ";
                            break;
                    }
                    break;
                // Mirrors the Oracle branch using CHARINDEX. Its argument order is the searched
                // text first and the column second, the reverse of INSTR.
                case "SQLSERVER":
                    // The keys, aliases and 'Sim'/'Não' results must match the Oracle list, so
                    // that both dialects fill the same VendaPerdidaDetalhesDadosResult properties.
                    paramJoins = @"  PROCONT.DES_MOTIVO as ProblemaContato,
                                       case when CHARINDEX('""Preco"":true', CFPRES.PESQUISA) > 0 then 'Sim' else 'Não' end as Preco,
                                       case when CHARINDEX('""ExigenciaSinal"":true', CFPRES.PESQUISA) > 0 then 'Sim' else 'Não' end as ExigenciaSinal,
                                       case when CHARINDEX('""TaxaFinanciamento"":true', CFPRES.PESQUISA) > 0 then 'Sim' else 'Não' end as TaxaFinanciamento,
                                       case when CHARINDEX('""AvaliacaoUsado"":true', CFPRES.PESQUISA) > 0 then 'Sim' else 'Não' end as AvaliacaoUsado,
                                       case when CHARINDEX('""PrazoEntrega"":true', CFPRES.PESQUISA) > 0 then 'Sim' else 'Não' end as PrazoEntrega,
                                       case when CHARINDEX('""PosturaConsultor"":true', CFPRES.PESQUISA) > 0 then 'Sim' else 'Não' end as PosturaConsultor,
                                       case when CHARINDEX('""MomentoFinanceiro"":true', CFPRES.PESQUISA) > 0 then 'Sim' else 'Não' end as MomentoFinanceiro,
                                       case when CHARINDEX('""PraticaOutros"":true', CFPRES.PESQUISA) > 0 then 'Sim' else 'Não' end as PraticaOutros,
                                       case when CHARINDEX('""Design"":true', CFPRES.PESQUISA) > 0 then 'Sim' else 'Não' end as Design,
                                       case when CHARINDEX('""Qualidade"":true', CFPRES.PESQUISA) > 0 then 'Sim' else 'Não' end as Qualidade,
                                       case when CHARINDEX('""Conforto"":true', CFPRES.PESQUISA) > 0 then 'Sim' else 'Não' end as Conforto,
                                       case when CHARINDEX('""Equipamentos"":true', CFPRES.PESQUISA) > 0 then 'Sim' else 'Não' end as Equipamentos,
                                       case when CHARINDEX('""EspacoInterno"":true', CFPRES.PESQUISA) > 0 then 'Sim' else 'Não' end as EspacoInterno,
                                       case when CHARINDEX('""Desempenho"":true', CFPRES.PESQUISA) > 0 then 'Sim' else 'Não' end as Desempenho,
                                       case when CHARINDEX('""PortaMalas"":true', CFPRES.PESQUISA) > 0 then 'Sim' else 'Não' end as PortaMalas,
                                       case when CHARINDEX('""Visibilidade"":true', CFPRES.PESQUISA) > 0 then 'Sim' else 'Não' end as Visibilidade,
                                       case when CHARINDEX('""ProdutoOutros"":true', CFPRES.PESQUISA) > 0 then 'Sim' else 'Não' end as ProdutoOutros ";

                    // The same column names and conditions as the Oracle switch, written with
                    // CHARINDEX; any change to one switch has to be repeated in the other.
                    switch (Filtros.NomeColunaPesquisada.ToUpper())
                    {
                        // No extra condition is added, so the rows are every ficha that passed the
                        // common filters.
                        case "QTDFICHAS":
                            where = where ?? "";
                            break;
                        case "QTDNAOTEMINTERESSE":
                            where += @" and CHARINDEX('""NaoTemInteresse"":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDPROBLEMACONTATO":
                            where += @" and coalesce(PROCONT.MOTIVO,0) > 0  ";
                            break;
                        case "QTDPRECO":
                            where += @" and CHARINDEX('""Preco"":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDEXIGENCIASINAL":
                            where += @" and CHARINDEX('""ExigenciaSinal"":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDTAXAFINANCIAMENTO":
                            where += @" and CHARINDEX('""TaxaFinanciamento"":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDAVALIACAOUSADO":
                            where += @" and CHARINDEX('""AvaliacaoUsado"":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDPRAZOENTREGA":
                            where += @" and CHARINDEX('""PrazoEntrega"":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDPOSTURACONSULTOR":
                            where += @" and CHARINDEX('""PosturaConsultor"":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDMOMENTOFINANCEIRO":
                            where += @" and CHARINDEX('""MomentoFinanceiro"":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDPRATICAOUTROS":
                            where += @" and CHARINDEX('""PraticaOutros"":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDDESIGN":
                            where += @" and CHARINDEX('""Design"":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDQUALIDADE":
                            where += @" and CHARINDEX('""Qualidade"":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDCONFORTO":
                            where += @" and CHARINDEX('""Conforto"":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDEQUIPAMENTOS":
                            where += @" and CHARINDEX('""Equipamentos"":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDESPACOINTERNO":
                            where += @" and CHARINDEX('""EspacoInterno"":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDDESEMPENHO":
                            where += @" and CHARINDEX('""Desempenho"":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDPORTAMALAS":
                            where += @" and CHARINDEX('""PortaMalas"":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDVISIBILIDADE":
                            where += @" and CHARINDEX('""Visibilidade"":true', CFPRES.PESQUISA) > 0 ";
                            break;
                        case "QTDPRODUTOOUTROS":
                            where += @" and CHARINDEX('""ProdutoOutros"":true', CFPRES.PESQUISA) > 0 ";
                            break;
                    }
                    break;
            }

            // The model comes from the proposal's vehicle, then the proposal's order, then the
            // contact's interest. VF is an inner join keyed on VM.EMPRESA, so a ficha whose model
            // can't be resolved is dropped. CI.FAMILIA is used only when the matched model's
            // FAMILIA is null. VP, CI and PROCONT are not reduced to one row, so a contact with
            // two proposals yields two rows for one ficha. CFP picks each ficha's highest 'RE'
            // ID_PESQUISA, and CFPRES fetches that survey's text.
            var sqlCod = @"select CF.FICHA,
                                   CF.DTA_ABERTURA as DtaAbertura,
                                   VENPER.DtaVendaPerdida,
                                   VF.DES_FAMILIA as DesFamilia,
                                   VM.DES_MODELO as DesModelo,
                                   FC.NOME as ClienteNome,
                                   FV.NOME as VendedorNome,
                                   CASE CC.NOVO_USADO
	                                  WHEN 'N' THEN 'NOVO'
	                                  WHEN 'U' THEN 'USADO'
	                                  ELSE 'VENDA DIRETA'
	                               END Interesse,
	                               CFPRES.PESQUISA,
                                   " + paramJoins + @"
                              from CAC_FICHA CF
                             inner join CAC_CONTATO CC on (CC.EMPRESA = CF.EMPRESA and CC.REVENDA = CF.REVENDA and CC.CONTATO = CF.CONTATO_PRINCIPAL)
                             inner join GER_REVENDA GR on (GR.EMPRESA = CF.EMPRESA and GR.REVENDA = CF.REVENDA)
                             inner join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                             inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                              left join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)
                              left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
                              left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
                              left join CAC_INTERESSE CI on (CI.EMPRESA = CC.EMPRESA and CI.REVENDA = CC.REVENDA and CI.CONTATO = CC.CONTATO)
                              left join VEI_MODELO VM on (VM.EMPRESA = CC.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,CI.MODELO)))
                             inner join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA and VF.FAMILIA = coalesce(VM.FAMILIA,CI.FAMILIA))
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
                              left join (select CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA,
                                                CP.MOTIVO,
                                                GM.DES_MOTIVO
                                           from CAC_ATIVIDADE CA
						                  inner join (select CP.EMPRESA,
						                                     CP.REVENDA,
						                                     CP.CONTATO,
						                                     CP.PROVIDENCIA,
					                                         CP.MOTIVO
								 	                        from CAC_PROVIDENCIA CP
					                                     ) CP on(CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
						                  inner join (select GM.EMPRESA,
								                             GM.REVENDA,
								                 	         GM.MOTIVO,
								                 	         GM.DES_MOTIVO
								                        from GER_MOTIVO GM
								                      ) GM on(GM.EMPRESA = CP.EMPRESA and GM.REVENDA = CP.REVENDA and GM.MOTIVO = CP.MOTIVO)
                                          where CA.COD_ATIVIDADE = 'EBR'
                                            and CA.STATUS = 'C'
                                        ) PROCONT on (PROCONT.EMPRESA = CF.EMPRESA and PROCONT.REVENDA = CF.REVENDA and PROCONT.FICHA = CF.FICHA)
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
                              " + where;

            // DtaVendaPerdida is the date of the highest-ID BRE, RVN or DES activity with status R
            // for the ficha. It can therefore differ from the BRE activity that passed the date
            // filter. For example, a later RVN outside the range supplies the date shown.
            var result = DbContext.ObterLista<VendaPerdidaDetalhesDadosResult>(sqlCod, sqlEmpresaRevenda.Parameter);
            // Filled in the same order as the query rows, with exactly one entry per row.
            var retorno = new List<VendaPerdidaDetalhesResult>();

            foreach (var item in result)
            {
                // These start as empty strings, so the three text fields are never null in the
                // output, even when there is no survey.
                var pratica = "";
                var produto = "";
                var verbalizacao = "";

                // A null or empty Pesquisa, as when no 'RE' survey joined, skips parsing and
                // leaves the three texts empty.
                if(!String.IsNullOrEmpty(item.Pesquisa))
                {
                    // Malformed JSON makes JsonConvert throw, which ends the whole method instead
                    // of skipping the row. The JSON literal null gives a null resgate, which the
                    // checks below handle.
                    var resgate = JsonConvert.DeserializeObject<QuestionarioResgate>(item.Pesquisa);
                    // PraticaOutros in the output becomes this free text, replacing the
                    // 'Sim'/'Não' value the query computed; ProdutoOutros below works the same
                    // way. Each text is copied only when its section exists and the value is
                    // non-empty.
                    if(resgate != null && resgate.InteresseNao != null && !String.IsNullOrEmpty(resgate.InteresseNao.PraticaEspecificar))
                    {
                        pratica = resgate.InteresseNao.PraticaEspecificar;
                    }
                    if(resgate != null && resgate.InteresseNao != null && !String.IsNullOrEmpty(resgate.InteresseNao.ProdutoEspecificar))
                    {
                        produto = resgate.InteresseNao.ProdutoEspecificar;
                    }
                    // Comentario becomes Verbalizacao, a field that has no SQL column of its own.
                    if(resgate != null && resgate.DadosPesquisa != null && !String.IsNullOrEmpty(resgate.DadosPesquisa.Comentario))
                    {
                        verbalizacao = resgate.DadosPesquisa.Comentario;
                    }
                }

                // The other fields are copied as returned. Interesse already carries the SQL CASE
                // label, where any code other than N or U, including C, becomes VENDA DIRETA.
                retorno.Add(new VendaPerdidaDetalhesResult
                {
                    Ficha = item.Ficha,
                    DtaAbertura = item.DtaAbertura,
                    DtaVendaPerdida = item.DtaVendaPerdida,
                    DesFamilia = item.DesFamilia,
                    DesModelo = item.DesModelo,
                    ClienteNome = item.ClienteNome,
                    VendedorNome = item.VendedorNome,
                    ProblemaContato = item.ProblemaContato,
                    Preco = item.Preco,
                    ExigenciaSinal = item.ExigenciaSinal,
                    TaxaFinanciamento = item.TaxaFinanciamento,
                    AvaliacaoUsado = item.AvaliacaoUsado,
                    PrazoEntrega = item.PrazoEntrega,
                    PosturaConsultor = item.PosturaConsultor,
                    MomentoFinanceiro = item.MomentoFinanceiro,
                    PraticaOutros = pratica,
                    Design = item.Design,
                    Qualidade = item.Qualidade,
                    Conforto = item.Conforto,
                    Equipamentos = item.Equipamentos,
                    EspacoInterno = item.EspacoInterno,
                    Desempenho = item.Desempenho,
                    PortaMalas = item.PortaMalas,
                    Visibilidade = item.Visibilidade,
                    ProdutoOutros = produto,
                    Verbalizacao = verbalizacao,
                    Interesse = item.Interesse
                });
            }

            // Returns an empty list, not null, when the query finds no rows.
            return retorno;
        }
		#endregion

    }
}
