/*
 * Builds a three-level report of fichas. One SQL statement, written for Oracle or SQL Server
 * according to BancoDados, counts fichas per empresa-revenda pair, familia and vendedor, together
 * with how many of them carry each reason in their latest survey text. The flat rows are then
 * folded in memory: first by pair, then by familia or vendedor, then by the other of the two.
 * ObterVendaPerdida runs the whole path in order: check the filters, build the WHERE text, pick
 * the dialect fragments, run the query through DbContext, group the rows with LINQ, and copy each
 * level into the output types. Two counters become "count(percent%)" strings in that last step,
 * and nothing is kept between calls.
 */
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Model;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public partial class DadosVendaPerdidaModulo : BaseModulo
    {
        /// <summary>
        /// Returns one VendaPerdidaResult per empresa-revenda pair, ordered by that pair's display
        /// name, each with sub-levels whose layout depends on Filtros.TipoDetalhamento. A level-1
        /// counter always equals the sum of the same counter over its level-2 entries, because
        /// level 2 partitions exactly the SQL rows of that pair. An empty query result gives an
        /// empty list.
        /// </summary>
        public List<VendaPerdidaResult> ObterVendaPerdida(VendaPerdidaRequest Filtros)
        {
            // ValidarFiltros runs before anything reads the filters. DataIni and DataFim are read
            // with .Value further down, which throws InvalidOperationException when either is
            // null, so both must hold values by the time the WHERE text is built.
            ValidarFiltros(Filtros);

            // GetSqlInClauseCacFicha receives the pair list and the whole request and returns a
            // SQL fragment (Command) and a parameter object (Parameter). The fragment opens the
            // WHERE clause, and the same parameter object is the only one handed to ObterLista, so
            // every placeholder in the final text has to be resolvable from it.
            SqlEmpresaRevendaResult ParamsControle = GetSqlInClauseCacFicha(Filtros.EmpresaRevenda, Filtros);

            // Both fragments are filled only by the BancoDados switch below. They start as empty
            // strings, so a database name other than the two handled leaves them empty rather than
            // null.
            string cmdCamposConsultaBase = "", cmdCamposConsultaInsteresse = "";

            // Wrapping the returned fragment in parentheses keeps any OR inside it from binding
            // with the AND conditions appended after it.
            string cmdRestricao = $" Where ({ParamsControle.Command}) ";

            /* Tratamento de filtros */
            if (Filtros.Familia > 0)
            {
                // A Familia of zero or less adds no family condition. The :Familia named
                // placeholder is compared with VM.FAMILIA, the family of the model resolved
                // through the joins, and its value has to come from the parameter object passed to
                // ObterLista.
                cmdRestricao += " and VM.FAMILIA = :Familia ";
            }
            // Interesse selects the NOVO_USADO code of the principal contact: 0 gives 'N', 1 gives
            // 'U' and 2 gives 'C'. Any other value adds no condition, so contacts of every code
            // pass.
            switch (Filtros.Interesse)
            {
                case 0:
                    cmdRestricao += " and CC.NOVO_USADO = 'N' ";
                    break;
                case 1:
                    cmdRestricao += " and CC.NOVO_USADO = 'U' ";
                    break;
                case 2:
                    cmdRestricao += " and CC.NOVO_USADO = 'C' ";
                    break;
            }
            // These conditions are fixed. Only fichas with TEMPERATURA 'X' pass, and only those
            // with at least one CAC_ATIVIDADE of code 'BRE' and STATUS 'R' dated inside the
            // window. The bounds are DataIni passed through PrimeiraHora and DataFim passed
            // through UltimaHora. FENLEMEXUtils.DataHoraPSql writes them into the text as literals
            // for the current BancoDados instead of binding them as parameters, and BETWEEN
            // includes both ends.
            cmdRestricao += $@" and CF.TEMPERATURA in ('X')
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

            /* Tratamento da string select base */
            switch (BancoDados)
            {
                // Oracle dialect: strings are joined with ||, and INSTR takes the searched text
                // first and the key second.
                case "ORACLE":
                    // {0} to {3} are alias slots. The fragment is formatted twice below: once with
                    // " as EmpresaRevenda"-style aliases for the select list and once with empty
                    // strings for the GROUP BY, so both lists carry the exact same expressions.
                    // For EMPRESA 1 and REVENDA 5, the first column is "1.5" and the second is
                    // "1.5 - " followed by NOME_FANTASIA. The trailing comma joins the fragment to
                    // the columns that follow it in both places.
                    cmdCamposConsultaBase = @" CAST(CF.EMPRESA AS VARCHAR(3)) || '.' || CAST(CF.REVENDA AS VARCHAR(3)) {0},
                                 CAST(CF.EMPRESA AS VARCHAR(3)) || '.' || CAST(CF.REVENDA AS VARCHAR(3)) || ' - ' || GR.NOME_FANTASIA {1},
                                 CAST(VF.FAMILIA AS VARCHAR(5)) {2},
                                 CAST(FV.USUARIO AS VARCHAR(7)) {3},";

                    // Each counter adds 1 per joined row whose PESQUISA text contains the key. The
                    // doubled quotes of the verbatim string become one double quote, so the
                    // searched text is, for example, "Preco":true. QtdComprouOutroVeiculo searches
                    // only for "Veiculo" with its quotes, so it counts whatever follows.
                    // QtdProblemaContato counts rows where the PROCONT join found a MOTIVO. A null
                    // PESQUISA makes INSTR null, the comparison is not true, and the row adds 0.
                    // string.Format gets no arguments here, so any brace added to this text would
                    // be read as a placeholder.
                    cmdCamposConsultaInsteresse = string.Format(@"  coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""Veiculo""') > 0 then 1 else 0 end), 0) as QtdComprouOutroVeiculo,
                                       coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""NaoTemInteresse"":true') > 0 then 1 else 0 end), 0) as QtdNaoTemInteresse,
                                       coalesce(sum(case when PROCONT.MOTIVO is not null then 1 else 0 end), 0) as QtdProblemaContato,
                                       coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""Preco"":true') > 0 then 1 else 0 end), 0) as QtdPreco,
                                       coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""ExigenciaSinal"":true') > 0 then 1 else 0 end), 0) as QtdExigenciaSinal,
                                       coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""TaxaFinanciamento"":true') > 0 then 1 else 0 end), 0) as QtdTaxaFinanciamento,
                                       coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""AvaliacaoUsado"":true') > 0 then 1 else 0 end), 0) as QtdAvaliacaoUsado,
                                       coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""PrazoEntrega"":true') > 0 then 1 else 0 end), 0) as QtdPrazoEntrega,
                                       coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""PosturaConsultor"":true') > 0 then 1 else 0 end), 0) as QtdPosturaConsultor,
                                       coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""MomentoFinanceiro"":true') > 0 then 1 else 0 end), 0) as QtdMomentoFinanceiro,
                                       coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""PraticaOutros"":true') > 0 then 1 else 0 end), 0) as QtdPraticaOutros,
                                       coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""Design"":true') > 0 then 1 else 0 end), 0) as QtdDesign,
                                       coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""Qualidade"":true') > 0 then 1 else 0 end), 0) as QtdQualidade,
                                       coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""Conforto"":true') > 0 then 1 else 0 end), 0) as QtdConforto,
                                       coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""Equipamentos"":true') > 0 then 1 else 0 end), 0) as QtdEquipamentos,
                                       coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""EspacoInterno"":true') > 0 then 1 else 0 end), 0) as QtdEspacoInterno,
                                       coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""Desempenho"":true') > 0 then 1 else 0 end), 0) as QtdDesempenho,
                                       coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""PortaMalas"":true') > 0 then 1 else 0 end), 0) as QtdPortaMalas,
                                       coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""Visibilidade"":true') > 0 then 1 else 0 end), 0) as QtdVisibilidade,
                                       coalesce(sum(case when INSTR(CFPRES.PESQUISA, '""ProdutoOutros"":true') > 0 then 1 else 0 end), 0) as QtdProdutoOutros ");
                    break;
                // SQL Server dialect: the columns are the same as in the Oracle branch, but
                // strings join with + and CHARINDEX takes the key first and the searched text
                // second. The two branches have to be kept in step, since the rest of the method
                // reads the same aliases from either.
                case "SQLSERVER":
                    // The alias slots and trailing comma work as in the Oracle fragment. With +, a
                    // null NOME_FANTASIA makes the whole display name null, whereas Oracle's ||
                    // treats the null as empty text.
                    cmdCamposConsultaBase = @" CAST(CF.EMPRESA AS VARCHAR(3)) + '.' + CAST(CF.REVENDA AS VARCHAR(3)) {0},
                                 CAST(CF.EMPRESA AS VARCHAR(3)) + '.' + CAST(CF.REVENDA AS VARCHAR(3)) + ' - ' + GR.NOME_FANTASIA {1},
                                 CAST(VF.FAMILIA AS VARCHAR(5)) {2},
                                 CAST(FV.USUARIO AS VARCHAR(7)) {3},";

                    // Mirrors the Oracle counters one for one, in the same order and with the same
                    // aliases. CHARINDEX on a null PESQUISA yields null, so fichas without a
                    // survey add 0 here too.
                    cmdCamposConsultaInsteresse = string.Format(@"  coalesce(sum(case when CHARINDEX('""Veiculo""', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdComprouOutroVeiculo,
                                       coalesce(sum(case when CHARINDEX('""NaoTemInteresse"":true', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdNaoTemInteresse,
                                       coalesce(sum(case when PROCONT.MOTIVO is not null then 1 else 0 end), 0) as QtdProblemaContato,
                                       coalesce(sum(case when CHARINDEX('""Preco"":true', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdPreco,
                                       coalesce(sum(case when CHARINDEX('""ExigenciaSinal"":true', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdExigenciaSinal,
                                       coalesce(sum(case when CHARINDEX('""TaxaFinanciamento"":true', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdTaxaFinanciamento,
                                       coalesce(sum(case when CHARINDEX('""AvaliacaoUsado"":true', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdAvaliacaoUsado,
                                       coalesce(sum(case when CHARINDEX('""PrazoEntrega"":true', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdPrazoEntrega,
                                       coalesce(sum(case when CHARINDEX('""PosturaConsultor"":true', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdPosturaConsultor,
                                       coalesce(sum(case when CHARINDEX('""MomentoFinanceiro"":true', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdMomentoFinanceiro,
                                       coalesce(sum(case when CHARINDEX('""PraticaOutros"":true', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdPraticaOutros,
                                       coalesce(sum(case when CHARINDEX('""Design"":true', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdDesign,
                                       coalesce(sum(case when CHARINDEX('""Qualidade"":true', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdQualidade,
                                       coalesce(sum(case when CHARINDEX('""Conforto"":true', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdConforto,
                                       coalesce(sum(case when CHARINDEX('""Equipamentos"":true', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdEquipamentos,
                                       coalesce(sum(case when CHARINDEX('""EspacoInterno"":true', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdEspacoInterno,
                                       coalesce(sum(case when CHARINDEX('""Desempenho"":true', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdDesempenho,
                                       coalesce(sum(case when CHARINDEX('""PortaMalas"":true', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdPortaMalas,
                                       coalesce(sum(case when CHARINDEX('""Visibilidade"":true', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdVisibilidade,
                                       coalesce(sum(case when CHARINDEX('""ProdutoOutros"":true', CFPRES.PESQUISA) > 0 then 1 else 0 end), 0) as QtdProdutoOutros ");
                    break;
            }

            /* Consulta base tabela CAC_FICHA, utilizada nos níveis, para que cada nível 1 tenha todos os seus 2 ou 3 respectivos */
            string sqldados = $@"select {string.Format(cmdCamposConsultaBase, " as EmpresaRevenda", " as EmpresaRevendaNome", " as Familia", " as UsuarioVendedor")}
                                   VF.DES_FAMILIA as DesFamilia,
                                   FV.NOME as VendedorNome,
                                   count(CF.FICHA) as QtdFichas,
                                   {cmdCamposConsultaInsteresse}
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
                              {cmdRestricao}
                             group by {string.Format(cmdCamposConsultaBase, "", "", "", "")}
                                      VF.DES_FAMILIA,
                                      FV.NOME ";

            // The statement groups by pair, familia, vendedor, DES_FAMILIA and NOME, so each
            // returned row holds the counters of one familia for one vendedor in one pair.
            // count(CF.FICHA) and the sums count joined rows, not distinct fichas: a ficha matched
            // by two proposals adds 2. The CFP subquery takes the highest ID_PESQUISA of TIPO 'RE'
            // per ficha, and CFPRES brings that survey's text, so only the latest such survey is
            // searched. The model is taken from the vehicle, then the order, then the interest,
            // and the inner join on VEI_FAMILIA drops rows that find no family row.
            var lstSql = DbContext.ObterLista<DadosSqlVendaPerdidaResult>(sqldados, ParamsControle.Parameter);

            // RetLista holds the intermediate tree with numeric counters. It is converted into the
            // output types only after every level of every pair has been built.
            List<DadosVendaPerdidaResult> RetLista = new List<DadosVendaPerdidaResult>();
            /* Monta o primeiro nivel da consulta, sendo agrupado por empresa-revenda */
            foreach (var PrimeiroNivelItem in
                    (from DadosSqlVendaPerdidaResult DadosItem in lstSql
                     group DadosItem by new { DadosItem.EmpresaRevenda, DadosItem.EmpresaRevendaNome }
                     into DadosItemGroup
                     orderby DadosItemGroup.Key.EmpresaRevendaNome
                     select new DadosVendaPerdidaNivelResult
                     {
                         // IdNivel is the "empresa.revenda" text built in SQL, such as "1.5".
                         // Later filters compare rows against it with ==, so the SQL expression
                         // and this key must stay identical. The ToList after the query
                         // materialises the groups once, before the loop starts.
                         IdNivel = DadosItemGroup.Key.EmpresaRevenda,
                         DesNivel = DadosItemGroup.Key.EmpresaRevendaNome,
                         QtdFichas = DadosItemGroup.Sum(x => x.QtdFichas),
                         QtdComprouOutroVeiculo = DadosItemGroup.Sum(x => x.QtdComprouOutroVeiculo),
                         QtdNaoTemInteresse = DadosItemGroup.Sum(x => x.QtdNaoTemInteresse),
                         QtdProblemaContato = DadosItemGroup.Sum(x => x.QtdProblemaContato),
                         QtdPreco = DadosItemGroup.Sum(x => x.QtdPreco),
                         QtdExigenciaSinal = DadosItemGroup.Sum(x => x.QtdExigenciaSinal),
                         QtdTaxaFinanciamento = DadosItemGroup.Sum(x => x.QtdTaxaFinanciamento),
                         QtdAvaliacaoUsado = DadosItemGroup.Sum(x => x.QtdAvaliacaoUsado),
                         QtdPrazoEntrega = DadosItemGroup.Sum(x => x.QtdPrazoEntrega),
                         QtdPosturaConsultor = DadosItemGroup.Sum(x => x.QtdPosturaConsultor),
                         QtdMomentoFinanceiro = DadosItemGroup.Sum(x => x.QtdMomentoFinanceiro),
                         QtdPraticaOutros = DadosItemGroup.Sum(x => x.QtdPraticaOutros),
                         QtdDesign = DadosItemGroup.Sum(x => x.QtdDesign),
                         QtdQualidade = DadosItemGroup.Sum(x => x.QtdQualidade),
                         QtdConforto = DadosItemGroup.Sum(x => x.QtdConforto),
                         QtdEquipamentos = DadosItemGroup.Sum(x => x.QtdEquipamentos),
                         QtdEspacoInterno = DadosItemGroup.Sum(x => x.QtdEspacoInterno),
                         QtdDesempenho = DadosItemGroup.Sum(x => x.QtdDesempenho),
                         QtdPortaMalas = DadosItemGroup.Sum(x => x.QtdPortaMalas),
                         QtdVisibilidade = DadosItemGroup.Sum(x => x.QtdVisibilidade),
                         QtdProdutoOutros = DadosItemGroup.Sum(x => x.QtdProdutoOutros),
                     }
                    ).ToList())
            {
                /* Injeta o primeiro nivel */
                DadosVendaPerdidaResult NovoDadosResult = new DadosVendaPerdidaResult
                {
                    Nivel1 = new DadosVendaPerdidaNivelResult(),
                    SubNiveis = new List<DadosVendaPerdidaSubNiveisResult>()
                };
                // Replaces the empty Nivel1 created in the initializer with the grouped totals.
                NovoDadosResult.Nivel1 = PrimeiroNivelItem;
                // The entry is added before its sub-levels are filled, so RetLista keeps the name
                // order of the level-1 query.
                RetLista.Add(NovoDadosResult);

                /* Obtem as linhas do nivel detalhado anterior para que não obtenhamos o nivel 2 ou 3 em níveis de detalhe que não sejam correspondentes ao nivel1 */
                /* Ex: Quando clicamos em Detalhar 2 nivel, só detalhamos os vendedores onde a loja esteja associada por exemplo */
                List<DadosSqlVendaPerdidaResult> TrerceiraLinhaLista = (from DadosSqlVendaPerdidaResult x in lstSql
                                                                        where x.EmpresaRevenda == PrimeiroNivelItem.IdNivel
                                                                        select x).ToList();

                /* Quando o tipo detalhamento for 0, agrupa por família no segundo nivel */
                if (Filtros.TipoDetalhamento == 0)
                {
                    // With TipoDetalhamento 0, level 2 groups this pair's rows by Familia and
                    // DesFamilia, sorted by description, and level 3 splits each familia by
                    // vendedor. The query is deferred and runs once, when the foreach below
                    // enumerates it.
                    IEnumerable<DadosVendaPerdidaNivelResult> SegundoNivelLista = (from DadosSqlVendaPerdidaResult DadosItem in TrerceiraLinhaLista
                                                                                   group DadosItem by new { DadosItem.Familia, DadosItem.DesFamilia }
                                                                        into DadosItemGroup
                                                                                   orderby DadosItemGroup.Key.DesFamilia
                                                                                   select new DadosVendaPerdidaNivelResult
                                                                                   {
                                                                                       // Here IdNivel is the familia id cast to text in
                                                                                       // SQL, so familia 12 becomes "12". The level-3
                                                                                       // filter below compares each row's Familia with it.
                                                                                       IdNivel = DadosItemGroup.Key.Familia,
                                                                                       DesNivel = DadosItemGroup.Key.DesFamilia,
                                                                                       QtdFichas = DadosItemGroup.Sum(x => x.QtdFichas),
                                                                                       QtdComprouOutroVeiculo = DadosItemGroup.Sum(x => x.QtdComprouOutroVeiculo),
                                                                                       QtdNaoTemInteresse = DadosItemGroup.Sum(x => x.QtdNaoTemInteresse),
                                                                                       QtdProblemaContato = DadosItemGroup.Sum(x => x.QtdProblemaContato),
                                                                                       QtdPreco = DadosItemGroup.Sum(x => x.QtdPreco),
                                                                                       QtdExigenciaSinal = DadosItemGroup.Sum(x => x.QtdExigenciaSinal),
                                                                                       QtdTaxaFinanciamento = DadosItemGroup.Sum(x => x.QtdTaxaFinanciamento),
                                                                                       QtdAvaliacaoUsado = DadosItemGroup.Sum(x => x.QtdAvaliacaoUsado),
                                                                                       QtdPrazoEntrega = DadosItemGroup.Sum(x => x.QtdPrazoEntrega),
                                                                                       QtdPosturaConsultor = DadosItemGroup.Sum(x => x.QtdPosturaConsultor),
                                                                                       QtdMomentoFinanceiro = DadosItemGroup.Sum(x => x.QtdMomentoFinanceiro),
                                                                                       QtdPraticaOutros = DadosItemGroup.Sum(x => x.QtdPraticaOutros),
                                                                                       QtdDesign = DadosItemGroup.Sum(x => x.QtdDesign),
                                                                                       QtdQualidade = DadosItemGroup.Sum(x => x.QtdQualidade),
                                                                                       QtdConforto = DadosItemGroup.Sum(x => x.QtdConforto),
                                                                                       QtdEquipamentos = DadosItemGroup.Sum(x => x.QtdEquipamentos),
                                                                                       QtdEspacoInterno = DadosItemGroup.Sum(x => x.QtdEspacoInterno),
                                                                                       QtdDesempenho = DadosItemGroup.Sum(x => x.QtdDesempenho),
                                                                                       QtdPortaMalas = DadosItemGroup.Sum(x => x.QtdPortaMalas),
                                                                                       QtdVisibilidade = DadosItemGroup.Sum(x => x.QtdVisibilidade),
                                                                                       QtdProdutoOutros = DadosItemGroup.Sum(x => x.QtdProdutoOutros),
                                                                                   }
                                                                        );
                    // Creates one sub-level per familia of the pair, in description order.
                    foreach (DadosVendaPerdidaNivelResult SegundoNivelItem in SegundoNivelLista)
                    {
                        // Nivel2 and Nivel3 start as placeholders: Nivel2 is replaced right after
                        // and Nivel3 is filled by AddRange, so neither stays null.
                        DadosVendaPerdidaSubNiveisResult NovoSubNivel = new DadosVendaPerdidaSubNiveisResult
                        {
                            Nivel2 = new DadosVendaPerdidaNivelResult(),
                            Nivel3 = new List<DadosVendaPerdidaNivelResult>()
                        };
                        // Puts the familia totals in place and attaches the sub-level before its
                        // vendedor entries are added.
                        NovoSubNivel.Nivel2 = SegundoNivelItem;
                        NovoDadosResult.SubNiveis.Add(NovoSubNivel);

                        /* Agrupa por vendedor e detalha no nivel 3 */
                        IEnumerable<DadosVendaPerdidaNivelResult> TerceiroNivelLista = (from DadosSqlVendaPerdidaResult DadosItem in lstSql.Where(x => x.EmpresaRevenda == PrimeiroNivelItem.IdNivel && x.Familia == SegundoNivelItem.IdNivel).OrderBy(x => x.VendedorNome).ToList()
                                                                                        group DadosItem by new { DadosItem.UsuarioVendedor, DadosItem.VendedorNome }
                                                                                into DadosItemGroup
                                                                                        orderby DadosItemGroup.Key.VendedorNome
                                                                                        select new DadosVendaPerdidaNivelResult
                                                                                        {
                                                                                            // Level 3 filters the full lstSql by pair and
                                                                                            // familia; these are the same rows
                                                                                            // TrerceiraLinhaLista would give for that familia,
                                                                                            // since it is lstSql filtered by the same pair.
                                                                                            // Grouping by UsuarioVendedor and VendedorNome gives
                                                                                            // one entry per vendedor, ordered by name. IdNivel
                                                                                            // is the USUARIO code cast to text.
                                                                                            IdNivel = DadosItemGroup.Key.UsuarioVendedor,
                                                                                            DesNivel = DadosItemGroup.Key.VendedorNome,
                                                                                            QtdFichas = DadosItemGroup.Sum(x => x.QtdFichas),
                                                                                            QtdComprouOutroVeiculo = DadosItemGroup.Sum(x => x.QtdComprouOutroVeiculo),
                                                                                            QtdNaoTemInteresse = DadosItemGroup.Sum(x => x.QtdNaoTemInteresse),
                                                                                            QtdProblemaContato = DadosItemGroup.Sum(x => x.QtdProblemaContato),
                                                                                            QtdPreco = DadosItemGroup.Sum(x => x.QtdPreco),
                                                                                            QtdExigenciaSinal = DadosItemGroup.Sum(x => x.QtdExigenciaSinal),
                                                                                            QtdTaxaFinanciamento = DadosItemGroup.Sum(x => x.QtdTaxaFinanciamento),
                                                                                            QtdAvaliacaoUsado = DadosItemGroup.Sum(x => x.QtdAvaliacaoUsado),
                                                                                            QtdPrazoEntrega = DadosItemGroup.Sum(x => x.QtdPrazoEntrega),
                                                                                            QtdPosturaConsultor = DadosItemGroup.Sum(x => x.QtdPosturaConsultor),
                                                                                            QtdMomentoFinanceiro = DadosItemGroup.Sum(x => x.QtdMomentoFinanceiro),
                                                                                            QtdPraticaOutros = DadosItemGroup.Sum(x => x.QtdPraticaOutros),
                                                                                            QtdDesign = DadosItemGroup.Sum(x => x.QtdDesign),
                                                                                            QtdQualidade = DadosItemGroup.Sum(x => x.QtdQualidade),
                                                                                            QtdConforto = DadosItemGroup.Sum(x => x.QtdConforto),
                                                                                            QtdEquipamentos = DadosItemGroup.Sum(x => x.QtdEquipamentos),
                                                                                            QtdEspacoInterno = DadosItemGroup.Sum(x => x.QtdEspacoInterno),
                                                                                            QtdDesempenho = DadosItemGroup.Sum(x => x.QtdDesempenho),
                                                                                            QtdPortaMalas = DadosItemGroup.Sum(x => x.QtdPortaMalas),
                                                                                            QtdVisibilidade = DadosItemGroup.Sum(x => x.QtdVisibilidade),
                                                                                            QtdProdutoOutros = DadosItemGroup.Sum(x => x.QtdProdutoOutros),
                                                                                        }
                                                                                    );
                        // AddRange enumerates the deferred level-3 query at this point. A familia
                        // listed at level 2 came from at least one row of this pair, so its Nivel3
                        // gets at least one entry.
                        NovoSubNivel.Nivel3.AddRange(TerceiroNivelLista);
                    }
                }
                else
                {
                    // Any TipoDetalhamento other than 0 lands here. Level 2 groups the pair's rows
                    // by UsuarioVendedor and VendedorNome, ordered by name, and level 3 splits
                    // each vendedor by familia.
                    IEnumerable<DadosVendaPerdidaNivelResult> SegundoNivelLista = (from DadosSqlVendaPerdidaResult DadosItem in TrerceiraLinhaLista
                                                                                   group DadosItem by new { DadosItem.UsuarioVendedor, DadosItem.VendedorNome }
                                                                        into DadosItemGroup
                                                                                   orderby DadosItemGroup.Key.VendedorNome
                                                                                   select new DadosVendaPerdidaNivelResult
                                                                                   {
                                                                                       // IdNivel is the vendedor's USUARIO cast to
                                                                                       // VARCHAR(7) in SQL. The level-3 filter below
                                                                                       // compares each row's UsuarioVendedor with it.
                                                                                       IdNivel = DadosItemGroup.Key.UsuarioVendedor,
                                                                                       DesNivel = DadosItemGroup.Key.VendedorNome,
                                                                                       QtdFichas = DadosItemGroup.Sum(x => x.QtdFichas),
                                                                                       QtdComprouOutroVeiculo = DadosItemGroup.Sum(x => x.QtdComprouOutroVeiculo),
                                                                                       QtdNaoTemInteresse = DadosItemGroup.Sum(x => x.QtdNaoTemInteresse),
                                                                                       QtdProblemaContato = DadosItemGroup.Sum(x => x.QtdProblemaContato),
                                                                                       QtdPreco = DadosItemGroup.Sum(x => x.QtdPreco),
                                                                                       QtdExigenciaSinal = DadosItemGroup.Sum(x => x.QtdExigenciaSinal),
                                                                                       QtdTaxaFinanciamento = DadosItemGroup.Sum(x => x.QtdTaxaFinanciamento),
                                                                                       QtdAvaliacaoUsado = DadosItemGroup.Sum(x => x.QtdAvaliacaoUsado),
                                                                                       QtdPrazoEntrega = DadosItemGroup.Sum(x => x.QtdPrazoEntrega),
                                                                                       QtdPosturaConsultor = DadosItemGroup.Sum(x => x.QtdPosturaConsultor),
                                                                                       QtdMomentoFinanceiro = DadosItemGroup.Sum(x => x.QtdMomentoFinanceiro),
                                                                                       QtdPraticaOutros = DadosItemGroup.Sum(x => x.QtdPraticaOutros),
                                                                                       QtdDesign = DadosItemGroup.Sum(x => x.QtdDesign),
                                                                                       QtdQualidade = DadosItemGroup.Sum(x => x.QtdQualidade),
                                                                                       QtdConforto = DadosItemGroup.Sum(x => x.QtdConforto),
                                                                                       QtdEquipamentos = DadosItemGroup.Sum(x => x.QtdEquipamentos),
                                                                                       QtdEspacoInterno = DadosItemGroup.Sum(x => x.QtdEspacoInterno),
                                                                                       QtdDesempenho = DadosItemGroup.Sum(x => x.QtdDesempenho),
                                                                                       QtdPortaMalas = DadosItemGroup.Sum(x => x.QtdPortaMalas),
                                                                                       QtdVisibilidade = DadosItemGroup.Sum(x => x.QtdVisibilidade),
                                                                                       QtdProdutoOutros = DadosItemGroup.Sum(x => x.QtdProdutoOutros),
                                                                                   }
                                                                        );

                    // Creates one sub-level per vendedor of the pair, in name order.
                    foreach (DadosVendaPerdidaNivelResult SegundoNivelItem in SegundoNivelLista)
                    {
                        DadosVendaPerdidaSubNiveisResult NovoSubNivel = new DadosVendaPerdidaSubNiveisResult()
                        {
                            Nivel2 = new DadosVendaPerdidaNivelResult(),
                            Nivel3 = new List<DadosVendaPerdidaNivelResult>()
                        };
                        // Replaces the placeholder with the vendedor totals and attaches the
                        // sub-level before its familia entries are added.
                        NovoSubNivel.Nivel2 = SegundoNivelItem;
                        NovoDadosResult.SubNiveis.Add(NovoSubNivel);

                        /* Nivel3 está sempre por familia */
                        IEnumerable<DadosVendaPerdidaNivelResult> TerceiroNivelLista = (from DadosSqlVendaPerdidaResult DadosItem in lstSql.Where(x => x.EmpresaRevenda == PrimeiroNivelItem.IdNivel && x.UsuarioVendedor == SegundoNivelItem.IdNivel).ToList()
                                                                                        group DadosItem by new { DadosItem.Familia, DadosItem.DesFamilia }
                                                                                    into DadosItemGroup
                                                                                        orderby DadosItemGroup.Key.DesFamilia
                                                                                        select new DadosVendaPerdidaNivelResult
                                                                                        {
                                                                                            // Level 3 filters lstSql by pair and vendedor and
                                                                                            // groups by Familia and DesFamilia, ordered by
                                                                                            // description. IdNivel is again the familia id as
                                                                                            // text.
                                                                                            IdNivel = DadosItemGroup.Key.Familia,
                                                                                            DesNivel = DadosItemGroup.Key.DesFamilia,
                                                                                            QtdFichas = DadosItemGroup.Sum(x => x.QtdFichas),
                                                                                            QtdComprouOutroVeiculo = DadosItemGroup.Sum(x => x.QtdComprouOutroVeiculo),
                                                                                            QtdNaoTemInteresse = DadosItemGroup.Sum(x => x.QtdNaoTemInteresse),
                                                                                            QtdProblemaContato = DadosItemGroup.Sum(x => x.QtdProblemaContato),
                                                                                            QtdPreco = DadosItemGroup.Sum(x => x.QtdPreco),
                                                                                            QtdExigenciaSinal = DadosItemGroup.Sum(x => x.QtdExigenciaSinal),
                                                                                            QtdTaxaFinanciamento = DadosItemGroup.Sum(x => x.QtdTaxaFinanciamento),
                                                                                            QtdAvaliacaoUsado = DadosItemGroup.Sum(x => x.QtdAvaliacaoUsado),
                                                                                            QtdPrazoEntrega = DadosItemGroup.Sum(x => x.QtdPrazoEntrega),
                                                                                            QtdPosturaConsultor = DadosItemGroup.Sum(x => x.QtdPosturaConsultor),
                                                                                            QtdMomentoFinanceiro = DadosItemGroup.Sum(x => x.QtdMomentoFinanceiro),
                                                                                            QtdPraticaOutros = DadosItemGroup.Sum(x => x.QtdPraticaOutros),
                                                                                            QtdDesign = DadosItemGroup.Sum(x => x.QtdDesign),
                                                                                            QtdQualidade = DadosItemGroup.Sum(x => x.QtdQualidade),
                                                                                            QtdConforto = DadosItemGroup.Sum(x => x.QtdConforto),
                                                                                            QtdEquipamentos = DadosItemGroup.Sum(x => x.QtdEquipamentos),
                                                                                            QtdEspacoInterno = DadosItemGroup.Sum(x => x.QtdEspacoInterno),
                                                                                            QtdDesempenho = DadosItemGroup.Sum(x => x.QtdDesempenho),
                                                                                            QtdPortaMalas = DadosItemGroup.Sum(x => x.QtdPortaMalas),
                                                                                            QtdVisibilidade = DadosItemGroup.Sum(x => x.QtdVisibilidade),
                                                                                            QtdProdutoOutros = DadosItemGroup.Sum(x => x.QtdProdutoOutros),
                                                                                        }
                                                                                    );

                        // Every vendedor listed at level 2 came from at least one row of this
                        // pair, so it gets at least one familia entry here.
                        NovoSubNivel.Nivel3.AddRange(TerceiroNivelLista);
                    }
                }
            }

            /* Monta o retorno com porcentagem já calculada para exibição no front */
            var lstretorno = new List<VendaPerdidaResult>();
            if (RetLista != null)
            {
                // In this second pass, each level-1 entry becomes one VendaPerdidaResult in
                // RetLista order. Only QtdComprouOutroVeiculo and QtdNaoTemInteresse are turned
                // into text with a percentage of QtdFichas; every other counter is copied as it
                // is.
                foreach (var itemRetPai in RetLista)
                {
                    VendaPerdidaResult ItemRetLista = new VendaPerdidaResult
                    {
                        SubNiveis = new List<VendaPerdidaSubNiveisResult>(),
                    };
                    // The result is added to the output before its Nivel1 and SubNiveis are
                    // filled; the same object is completed below.
                    lstretorno.Add(ItemRetLista);

                    // Total and the qtd_ variables are doubles, so the division below keeps its
                    // fraction. They are reused for every level and set again before each use.
                    double Total = itemRetPai.Nivel1.QtdFichas;
                    double qtd_ComprouOutroVeiculo = itemRetPai.Nivel1.QtdComprouOutroVeiculo;
                    // "0(0,00%)" is the text for a zero count or a zero total. It is written with
                    // a comma decimal, whereas the computed text follows the current culture's
                    // separators.
                    string StrComprouOutroVeiculo = "0(0,00%)";

                    // A zero QtdFichas skips the division, so a double division by zero can never
                    // put an infinite or NaN percentage into the text.
                    if (Total > 0)
                    {
                        // Worked example: QtdFichas 3 with one counted row gives 1 * 100 / 3 =
                        // 33.333. The format 0,0.00 keeps two decimals, inserts group separators
                        // and forces at least two integer digits. Under a culture with comma
                        // decimals the text is "1(33,33%)", and 1 of 20 gives "1(05,00%)".
                        if (qtd_ComprouOutroVeiculo > 0)
                            StrComprouOutroVeiculo = $"{qtd_ComprouOutroVeiculo}({string.Format("{0:0,0.00}", qtd_ComprouOutroVeiculo * 100 / Total)}%)";
                    }

                    // QtdNaoTemInteresse follows the same rule, sharing this level's Total.
                    double qtd_NaoTemInteresse = itemRetPai.Nivel1.QtdNaoTemInteresse;
                    string StrNaoTemInteresse = "0(0,00%)";

                    if (Total > 0)
                    {
                        // For example, 2 of 8 gives "2(25,00%)" under a comma-decimal culture,
                        // while 0 of 8 keeps the default text because the inner check fails.
                        if (qtd_NaoTemInteresse > 0)
                            StrNaoTemInteresse = $"{qtd_NaoTemInteresse}({string.Format("{0:0,0.00}", qtd_NaoTemInteresse * 100 / Total)}%)";
                    }

                    // Builds the level-1 output. Only the two fields above carry strings;
                    // QtdFichas and the remaining counters pass through unchanged.
                    ItemRetLista.Nivel1 = new VendaPerdidaNivelResult
                    {
                        IdNivel = itemRetPai.Nivel1.IdNivel,
                        DesNivel = itemRetPai.Nivel1.DesNivel,
                        QtdFichas = itemRetPai.Nivel1.QtdFichas,
                        QtdComprouOutroVeiculo = StrComprouOutroVeiculo,
                        QtdNaoTemInteresse = StrNaoTemInteresse,
                        QtdAvaliacaoUsado = itemRetPai.Nivel1.QtdAvaliacaoUsado,
                        QtdConforto = itemRetPai.Nivel1.QtdConforto,
                        QtdDesempenho = itemRetPai.Nivel1.QtdDesempenho,
                        QtdDesign = itemRetPai.Nivel1.QtdDesign,
                        QtdEquipamentos = itemRetPai.Nivel1.QtdEquipamentos,
                        QtdEspacoInterno = itemRetPai.Nivel1.QtdEspacoInterno,
                        QtdExigenciaSinal = itemRetPai.Nivel1.QtdExigenciaSinal,
                        QtdMomentoFinanceiro = itemRetPai.Nivel1.QtdMomentoFinanceiro,
                        QtdPortaMalas = itemRetPai.Nivel1.QtdPortaMalas,
                        QtdPosturaConsultor = itemRetPai.Nivel1.QtdPosturaConsultor,
                        QtdPraticaOutros = itemRetPai.Nivel1.QtdPraticaOutros,
                        QtdPrazoEntrega = itemRetPai.Nivel1.QtdPrazoEntrega,
                        QtdPreco = itemRetPai.Nivel1.QtdPreco,
                        QtdProdutoOutros = itemRetPai.Nivel1.QtdProdutoOutros,
                        QtdProblemaContato = itemRetPai.Nivel1.QtdProblemaContato,
                        QtdQualidade = itemRetPai.Nivel1.QtdQualidade,
                        QtdTaxaFinanciamento = itemRetPai.Nivel1.QtdTaxaFinanciamento,
                        QtdVisibilidade = itemRetPai.Nivel1.QtdVisibilidade,
                    };

                    // Level 2 uses the same conversion as level 1, but Total is reset to the
                    // sub-level's own QtdFichas. Its percentages are therefore relative to that
                    // familia or vendedor, not to the pair.
                    foreach (var itemRetFilho in itemRetPai.SubNiveis)
                    {
                        // This output sub-level starts with an empty Nivel3 list and is added
                        // before being filled; Nivel2 is replaced below.
                        VendaPerdidaSubNiveisResult ItemSubLista = new VendaPerdidaSubNiveisResult
                        {
                            Nivel2 = new VendaPerdidaNivelResult(),
                            Nivel3 = new List<VendaPerdidaNivelResult>(),
                        };
                        ItemRetLista.SubNiveis.Add(ItemSubLista);

                        // Reassigning Total here is required; without it, the level-1 total from
                        // the block above would be used as the divisor.
                        Total = itemRetFilho.Nivel2.QtdFichas;
                        qtd_ComprouOutroVeiculo = itemRetFilho.Nivel2.QtdComprouOutroVeiculo;
                        // Resetting the text is required too; otherwise a zero count at this level
                        // would keep the previous level's text.
                        StrComprouOutroVeiculo = "0(0,00%)";

                        if (Total > 0)
                        {
                            // For example, a familia with QtdFichas 4 and one matching row gives
                            // "1(25,00%)" under a comma-decimal culture.
                            if (qtd_ComprouOutroVeiculo > 0)
                                StrComprouOutroVeiculo = $"{qtd_ComprouOutroVeiculo}({string.Format("{0:0,0.00}", qtd_ComprouOutroVeiculo * 100 / Total)}%)";
                        }

                        qtd_NaoTemInteresse = itemRetFilho.Nivel2.QtdNaoTemInteresse;
                        // Reset for the same reason as the other counter's text, so a zero count
                        // at this level shows the default.
                        StrNaoTemInteresse = "0(0,00%)";

                        if (Total > 0)
                        {
                            if (qtd_NaoTemInteresse > 0)
                                StrNaoTemInteresse = $"{qtd_NaoTemInteresse}({string.Format("{0:0,0.00}", qtd_NaoTemInteresse * 100 / Total)}%)";
                        }

                        // Builds the level-2 output from the sub-level's totals, with the two
                        // computed strings and every other counter copied unchanged.
                        ItemSubLista.Nivel2 = new VendaPerdidaNivelResult
                        {
                            IdNivel = itemRetFilho.Nivel2.IdNivel,
                            DesNivel = itemRetFilho.Nivel2.DesNivel,
                            QtdFichas = itemRetFilho.Nivel2.QtdFichas,
                            QtdComprouOutroVeiculo = StrComprouOutroVeiculo,
                            QtdNaoTemInteresse = StrNaoTemInteresse,
                            QtdAvaliacaoUsado = itemRetFilho.Nivel2.QtdAvaliacaoUsado,
                            QtdConforto = itemRetFilho.Nivel2.QtdConforto,
                            QtdDesempenho = itemRetFilho.Nivel2.QtdDesempenho,
                            QtdDesign = itemRetFilho.Nivel2.QtdDesign,
                            QtdEquipamentos = itemRetFilho.Nivel2.QtdEquipamentos,
                            QtdEspacoInterno = itemRetFilho.Nivel2.QtdEspacoInterno,
                            QtdExigenciaSinal = itemRetFilho.Nivel2.QtdExigenciaSinal,
                            QtdMomentoFinanceiro = itemRetFilho.Nivel2.QtdMomentoFinanceiro,
                            QtdPortaMalas = itemRetFilho.Nivel2.QtdPortaMalas,
                            QtdPosturaConsultor = itemRetFilho.Nivel2.QtdPosturaConsultor,
                            QtdPraticaOutros = itemRetFilho.Nivel2.QtdPraticaOutros,
                            QtdPrazoEntrega = itemRetFilho.Nivel2.QtdPrazoEntrega,
                            QtdPreco = itemRetFilho.Nivel2.QtdPreco,
                            QtdProdutoOutros = itemRetFilho.Nivel2.QtdProdutoOutros,
                            QtdProblemaContato = itemRetFilho.Nivel2.QtdProblemaContato,
                            QtdQualidade = itemRetFilho.Nivel2.QtdQualidade,
                            QtdTaxaFinanciamento = itemRetFilho.Nivel2.QtdTaxaFinanciamento,
                            QtdVisibilidade = itemRetFilho.Nivel2.QtdVisibilidade,
                        };

                        // Level-3 entries are converted one by one into ItemSubLista.Nivel3,
                        // keeping the order produced by the grouping queries.
                        foreach (var itemRetNeto in itemRetFilho.Nivel3)
                        {
                            // Each entry's own QtdFichas becomes the divisor, so a level-3
                            // percentage is relative to that single familia or vendedor.
                            Total = itemRetNeto.QtdFichas;
                            qtd_ComprouOutroVeiculo = itemRetNeto.QtdComprouOutroVeiculo;
                            // Reset per entry, so an entry with no counted rows never inherits the
                            // text of the entry before it.
                            StrComprouOutroVeiculo = "0(0,00%)";

                            if (Total > 0)
                            {
                                // For example, 2 of 5 gives 2 * 100 / 5 = 40 and the text
                                // "2(40,00%)", while 0 of 5 keeps "0(0,00%)".
                                if (qtd_ComprouOutroVeiculo > 0)
                                    StrComprouOutroVeiculo = $"{qtd_ComprouOutroVeiculo}({string.Format("{0:0,0.00}", qtd_ComprouOutroVeiculo * 100 / Total)}%)";
                            }

                            qtd_NaoTemInteresse = itemRetNeto.QtdNaoTemInteresse;
                            // Reset per entry for the same reason as the text above.
                            StrNaoTemInteresse = "0(0,00%)";

                            if (Total > 0)
                            {
                                // Uses the same Total as the counter above. For example, 1 of 4
                                // gives "1(25,00%)".
                                if (qtd_NaoTemInteresse > 0)
                                    StrNaoTemInteresse = $"{qtd_NaoTemInteresse}({string.Format("{0:0,0.00}", qtd_NaoTemInteresse * 100 / Total)}%)";
                            }

                            // Each level-3 entry is appended as a new object; its remaining
                            // counters are copied unchanged.
                            ItemSubLista.Nivel3.Add(new VendaPerdidaNivelResult
                            {
                                IdNivel = itemRetNeto.IdNivel,
                                DesNivel = itemRetNeto.DesNivel,
                                QtdFichas = itemRetNeto.QtdFichas,
                                QtdComprouOutroVeiculo = StrComprouOutroVeiculo,
                                QtdNaoTemInteresse = StrNaoTemInteresse,
                                QtdAvaliacaoUsado = itemRetNeto.QtdAvaliacaoUsado,
                                QtdConforto = itemRetNeto.QtdConforto,
                                QtdDesempenho = itemRetNeto.QtdDesempenho,
                                QtdDesign = itemRetNeto.QtdDesign,
                                QtdEquipamentos = itemRetNeto.QtdEquipamentos,
                                QtdEspacoInterno = itemRetNeto.QtdEspacoInterno,
                                QtdExigenciaSinal = itemRetNeto.QtdExigenciaSinal,
                                QtdMomentoFinanceiro = itemRetNeto.QtdMomentoFinanceiro,
                                QtdPortaMalas = itemRetNeto.QtdPortaMalas,
                                QtdPosturaConsultor = itemRetNeto.QtdPosturaConsultor,
                                QtdPraticaOutros = itemRetNeto.QtdPraticaOutros,
                                QtdPrazoEntrega = itemRetNeto.QtdPrazoEntrega,
                                QtdPreco = itemRetNeto.QtdPreco,
                                QtdProdutoOutros = itemRetNeto.QtdProdutoOutros,
                                QtdProblemaContato = itemRetNeto.QtdProblemaContato,
                                QtdQualidade = itemRetNeto.QtdQualidade,
                                QtdTaxaFinanciamento = itemRetNeto.QtdTaxaFinanciamento,
                                QtdVisibilidade = itemRetNeto.QtdVisibilidade,
                            });
                        }
                    }
                }
            }

            // Returns the converted tree. When the query found no rows, this is an empty list, not
            // null.
            return lstretorno;
        }
    }
}
