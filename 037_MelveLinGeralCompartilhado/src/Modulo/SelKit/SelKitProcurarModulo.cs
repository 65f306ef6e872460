/*
 * Searches the kit table (PEC_KIT, alias PKI) so a kit can be picked, building every SQL statement
 * by string concatenation and then recalculating each returned kit's price through
 * SelKitDadosModulo. A search starts in Procurar (a plain list that throws when nothing is found)
 * or ProcurarKitsPaginado (a paged list that may come back empty). Each one first builds a WHERE
 * fragment with ObterQueryProcurar and then passes it to BuscaSQL, which puts together the grouped
 * select with price columns, joins, brand rules and, for packages, the mileage band from
 * TrataRangeKM. A query that returns nothing is built and run once more with 0 as PRevenda. The
 * BancoDados property is set once in the constructor and decides which database-specific SQL forms
 * are produced.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MelveLin.DTO.Requests.Geral.Compartilhado.SelKit;
using MelveLin.DTO.Results.Geral.Compartilhado.SelKit;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Model;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.DTO.Interfaces;

namespace MelveLin.Geral.Compartilhado.Modulo.SelKit
{
    /// <summary>
    /// Implementa módulo de procurar e ver detalhes do KIT para selecionar (adicionar) ao Orçamento e pré-Fatura
    /// </summary>
    public class SelKitProcurarModulo : BaseModulo
    {

        /// <summary>
        /// Database kind, copied from ConexaoDat.BancoDados. ObterQueryProcurar compares it with
        /// "DB2" to choose the LIKE form for the kit code, and TrataRangeKM compares it with
        /// "ORACLE" to choose how the numeric service description is extracted. Any other value
        /// gets the non-DB2, non-Oracle SQL.
        /// </summary>
        string BancoDados { get; set; }

        public SelKitProcurarModulo()
        {
            // The string is read once here, so a later change to ConexaoDat.BancoDados does not
            // reach an instance that already exists.
            BancoDados = ConexaoDat.BancoDados;
        }

        /// <summary>
        /// Procurar kit paginado.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public SQLPaginacaoResultado<SelKitProcurarResult> ProcurarKitsPaginado(IFuncoesGeraisOficinaApplicationModulo oficina, SQLPaginacaoRequest<ManutencaoAtendimentoPesquisarKitFiltro, DadosGeraisManutencaoAtendimentoPesquisarKit> request)
        {
            // The filter is built first because it can throw on missing or invalid search options
            // before any query runs, and BuscaSQL adds its text to the WHERE clause ahead of the
            // GROUP BY.
            var QueryFiltro = ObterQueryProcurar(request.DadosAdicionais);

            // When the caller supplies no sort column, the default is A.KIT descending. The "A."
            // prefix resolves because AjustarQueryGroupBy wraps the whole grouped select in a
            // derived table aliased A.
            if (string.IsNullOrWhiteSpace(request.Ordenar?.Coluna))
            {
                request.Ordenar = new SQLPaginacaoRequestOrdenar
                {
                    Coluna = "A.KIT",
                    Ordem = "DESC"
                };
            }

            var sqlPaginacao = new SQLPaginacao();

            // First attempt: BuscaSQL receives the request's Revenda as PRevenda and is limited to
            // active kits, with no package joins. Its grouped SQL is wrapped by
            // AjustarQueryGroupBy before SQLPaginationExecute adds paging and ordering.
            var Kits = sqlPaginacao.SQLPaginationExecute<ManutencaoAtendimentoPesquisarKitFiltro,
                                                         DadosGeraisManutencaoAtendimentoPesquisarKit,
                                                         SelKitProcurarResult>(request, AjustarQueryGroupBy(BuscaSQL(request.DadosAdicionais, ((SelKitProcurarRequest)request.DadosAdicionais).Revenda, QueryFiltro, false, KitAtivo: true)));

            // A null result, a null list or zero rows triggers a second build and run of the same
            // request, filter and ordering, this time passing 0 as the PRevenda argument.
            if (Kits == null || Kits.Registros == null || Kits.Registros.Count <= 0)
            {
                Kits = sqlPaginacao.SQLPaginationExecute<ManutencaoAtendimentoPesquisarKitFiltro,
                                                             DadosGeraisManutencaoAtendimentoPesquisarKit,
                                                             SelKitProcurarResult>(request, AjustarQueryGroupBy(BuscaSQL(request.DadosAdicionais, 0, QueryFiltro, false, KitAtivo: true)));
            }

            // Prices are recalculated only for the rows on the returned page, so the number of
            // ObterSelKitDados calls equals the page size and not the total number of matches. The
            // SQL PrecoKit column is overwritten by the recalculated value.
            if (Kits != null && Kits.Registros != null)
            {
                Kits.Registros = CalcularPrecoKit(request.DadosAdicionais, oficina, Kits.Registros);
            }


            // If both executions return null, null is returned. Unlike Procurar, this path throws
            // nothing for an empty result.
            return Kits;
        }

        /// <summary>
        /// Turns the grouped select into a derived table aliased A, so outer ordering and paging
        /// can use A.KIT or aliases such as PrecoKit without repeating GROUP BY expressions. For
        /// example, "select PKI.KIT ... group by ..." becomes "select * from ( select PKI.KIT ...
        /// group by ... ) A".
        /// </summary>
        private string AjustarQueryGroupBy(string query)
        {
            return "select * from ( "+ query +" ) A";
        }

        /// <summary>
        /// Doubles each single quote so the value can be placed inside a SQL string literal, e.g.
        /// D'AGUA becomes D''AGUA. A null input returns null, which the surrounding string
        /// concatenation renders as empty text.
        /// </summary>
        private static string EscaparAspas(string valor)
        {
            return valor?.Replace("'", "''");
        }

        /// <summary>
        /// Rebuilds a comma-separated kit list into IN-clause items. Each token is trimmed and
        /// empty tokens are dropped, integers are written as bare numbers, and everything else
        /// becomes a quoted literal. Example: "12, 'AB''C', x'y" gives 12,'AB''C','x''y'. Callers
        /// must pass a non-null string because Split is called on it directly.
        /// </summary>
        private static string MontarListaKits(string kits)
        {
            var itens = kits.Split(',')
                .Select(k => k.Trim())
                .Where(k => k.Length > 0)
                .Select(k =>
                {
                    // A token already wrapped in quotes has the outer quotes removed, its doubled
                    // quotes collapsed and then everything escaped again. Both 'AB''C' and 'AB'C'
                    // therefore end up as 'AB''C', with no quote tripled and no bare quote left.
                    if (k.Length >= 2 && k.StartsWith("'") && k.EndsWith("'"))
                    {
                        return "'" + EscaparAspas(k.Substring(1, k.Length - 2).Replace("''", "'")) + "'";
                    }
                    // A token that parses as a long under the invariant culture is written back in
                    // canonical form, so "007" becomes 7 and "+5" becomes 5. A token like "12A",
                    // or a number too large for long, is quoted as text instead.
                    return long.TryParse(k, NumberStyles.Integer, CultureInfo.InvariantCulture, out var numero)
                        ? numero.ToString(CultureInfo.InvariantCulture)
                        : "'" + EscaparAspas(k) + "'";
                });

            // Empty tokens were already removed, so "10,,20," yields "10,20".
            return string.Join(",", itens);
        }


        /// <summary>
        /// Returns an AND-prefixed fragment for BuscaSQL in one of three exclusive modes: a
        /// model-and-mileage window when ValidaRange is true, an explicit kit list when
        /// KitsContratados is filled, or otherwise the free search driven by the screen fields.
        /// Each mode appends at least one condition, so the result is never empty. The free search
        /// can throw BeltaroParametrosRequestInvalidos, and it writes a default back into
        /// Request.ProcurarPelo.
        /// </summary>
        private string ObterQueryProcurar(SelKitProcurarRequest Request)
        {
            string filtro = "";

            // The window runs from Km − 10000 to Km + 30000. Km 50000 gives 40000 to 80000, and a
            // null Km is treated as 0, giving −10000 to 30000. Kits with null KILOMETRAGEM are
            // compared as 0. This mode ignores every other filter field, including the year rule
            // and the TIPO_REGISTRO condition.
            if (Request.ValidaRange == true)
            {
                //Essa opção utilizada na Importação de online
                filtro += $@" AND PKI.MODELO_VEICULO = '{EscaparAspas(Request.Modelo)}'
                              AND COALESCE(PKI.KILOMETRAGEM,0) >= ({Request.Km.GetValueOrDefault()} - 10000)
                              AND COALESCE(PKI.KILOMETRAGEM,0) <= ({Request.Km.GetValueOrDefault()} + 30000) ";
            }
            else if (!string.IsNullOrEmpty(Request.KitsContratados))
            {
                // Only the kit list applies in this mode. The year parameter is not checked and no
                // other screen field is used.
                filtro += " AND PKI.KIT in (" + MontarListaKits(Request.KitsContratados) + ") ";
            }
            else
            {
                // Outside chassi search ("3"), a filled TipoKit needs at least one of Kit, DesKit
                // or KitFabrica. An empty TipoKit or chassi search skips this check, so those
                // searches can run with no text condition at all.
                if (!string.IsNullOrEmpty(Request.TipoKit) && Request.TipoKit != "3")
                {
                    if (string.IsNullOrEmpty(Request.Kit) && string.IsNullOrEmpty(Request.DesKit) && string.IsNullOrEmpty(Request.KitFabrica))
                    {
                        throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
                    }
                }

                // Read from PEC_PARAMETRO for the request's company and store, which costs one
                // query on every free search. The same flag is used again below to add the year
                // condition.
                var ObrigarAnoKit = ObterObrigarAnoKit(Request.Empresa, Request.Revenda);
                if (ObrigarAnoKit == true)
                {
                    // Null and zero both count as missing, so the search is refused before any kit
                    // query runs.
                    if (Request.AnoModelo.GetValueOrDefault() == 0 || Request.AnoFab.GetValueOrDefault() == 0)
                    {
                        throw new BeltaroParametrosRequestInvalidos("Nos parâmetros de peças, aba < Atendimento >, o parâmetro < Tornar Obrigatório o Ano de Modelo e Fabricação no KIT > está marcado.\nO Ano Modelo ou o Ano Fabricação não está informado no atendimento / agendamento.");
                    }
                }

                // Defaults to "0" (prefix match) and stores it back on the request object, which
                // the caller will see. Values other than "0", "1" and "2" add no condition for
                // Kit, DesKit or KitFabrica.
                if (string.IsNullOrEmpty(Request.ProcurarPelo))
                {
                    Request.ProcurarPelo = "0";
                }

                if (!string.IsNullOrEmpty(Request.Kit))
                {
                    // On DB2 the kit code is cast to char(5) and referenced unqualified before
                    // LIKE is applied. Other databases apply LIKE to PKI.KIT directly.
                    if (BancoDados == "DB2")
                    {
                        // With Kit "12", mode "0" gives like '12%' (starts with), "1" gives like
                        // '%12%' (contains) and "2" gives like '%12' (ends with).
                        switch (Request.ProcurarPelo)
                        {
                            case "0":
                                filtro += " AND cast(KIT as char(5)) like '" + EscaparAspas(Request.Kit) + "%' ";
                                break;
                            case "1":
                                filtro += " AND cast(KIT as char(5)) like '%" + EscaparAspas(Request.Kit) + "%' ";
                                break;
                            case "2":
                                filtro += " AND cast(KIT as char(5)) like '%" + EscaparAspas(Request.Kit) + "' ";
                                break;
                        }
                    }
                    else
                    {
                        switch (Request.ProcurarPelo)
                        {
                            case "0":
                                filtro += " AND PKI.KIT like '" + EscaparAspas(Request.Kit) + "%' ";
                                break;
                            case "1":
                                filtro += " AND PKI.KIT like '%" + EscaparAspas(Request.Kit) + "%' ";
                                break;
                            case "2":
                                filtro += " AND PKI.KIT like '%" + EscaparAspas(Request.Kit) + "' ";
                                break;
                        }
                    }
                }

                // Uses the same three match modes on the description. When Kit and DesKit are both
                // filled their conditions are joined with AND, so a kit must satisfy both.
                if (!string.IsNullOrEmpty(Request.DesKit))
                {
                    switch (Request.ProcurarPelo)
                    {
                        case "0":
                            filtro += " AND PKI.DES_KIT like '" + EscaparAspas(Request.DesKit) + "%' ";
                            break;
                        case "1":
                            filtro += " AND PKI.DES_KIT like '%" + EscaparAspas(Request.DesKit) + "%' ";
                            break;
                        case "2":
                            filtro += " AND PKI.DES_KIT like '%" + EscaparAspas(Request.DesKit) + "' ";
                            break;
                    }
                }

                // Uses the same match modes on the factory kit code and combines with the
                // conditions above by AND.
                if (!string.IsNullOrEmpty(Request.KitFabrica))
                {
                    switch (Request.ProcurarPelo)
                    {
                        case "0":
                            filtro += " AND PKI.KIT_FABRICA like '" + EscaparAspas(Request.KitFabrica) + "%' ";
                            break;
                        case "1":
                            filtro += " AND PKI.KIT_FABRICA like '%" + EscaparAspas(Request.KitFabrica) + "%' ";
                            break;
                        case "2":
                            filtro += " AND PKI.KIT_FABRICA like '%" + EscaparAspas(Request.KitFabrica) + "' ";
                            break;
                    }
                }

                // Adds the kit-type restriction. Values other than "1", "2" and "3" add nothing.
                if (!string.IsNullOrEmpty(Request.TipoKit))
                {
                    switch (Request.TipoKit)
                    {
                        case "1": // POR MODELO
                            // By model, with a blank model, adds no condition, so the search is
                            // not restricted by model.
                            if (!string.IsNullOrEmpty(Request.Modelo) && Request.Modelo.Trim().Length > 0)
                            {
                                filtro += " AND PKI.MODELO_VEICULO = '" + EscaparAspas(Request.Modelo) + "' ";
                            }
                            break;
                        case "2": // PADRÃO
                            // Standard kits are those tied neither to a vehicle model nor to a
                            // chassis range.
                            filtro += " AND PKI.MODELO_VEICULO IS NULL and PKI.CHASSI_INI is null and PKI.CHASSI_FIM is null ";
                            break;
                        case "3": // POR CHASSI
                            // The chassis is compared as text between CHASSI_INI and CHASSI_FIM.
                            // Under SQL comparison rules, a kit with either bound null never
                            // satisfies BETWEEN and is left out.
                            filtro += " AND '" + EscaparAspas(Request.Chassi) + "' between PKI.CHASSI_INI and PKI.CHASSI_FIM ";
                            break;
                    }
                }

                // Verifica se é para montar a lista por tipo de kit (Acessório, Cortesia, Rosca, Revisão, Outros).
                // Este filtro é usado na pesquisa de KITs no cadastro de KIT.
                if (!string.IsNullOrEmpty(Request.TipoKitCadastro)&& Request.TipoKitCadastro.Match("A|C|K|R|O", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
                {
                    // The value is inserted as received, after quote escaping, and must equal
                    // PKI.TIPO exactly.
                    filtro += " AND PKI.TIPO = '" + EscaparAspas(Request.TipoKitCadastro) + "' ";
                }

                if (ObrigarAnoKit == true)
                {
                    // Requires an exact match on both years. Both were checked above to be
                    // non-zero whenever this flag is set.
                    filtro += $" AND PKI.ANO_MODELO = {Request.AnoModelo.GetValueOrDefault()} and PKI.ANO_FABRICACAO = {Request.AnoFab.GetValueOrDefault()} ";
                }

                //Busca somente Kits que seja de pé de Kit(registro vazio) ou que o tipo de registro seja nulo.
                filtro += " AND (PKI.TIPO_REGISTRO = '' or PKI.TIPO_REGISTRO is null) ";
            }

            return filtro;
        }

        /// <summary>
        /// Procurar KITs.
        /// </summary>
        /// <param name="Request"></param>
        /// <returns></returns>
        public List<SelKitProcurarResult> Procurar(SelKitProcurarRequest Request, IFuncoesGeraisOficinaApplicationModulo oficina)
        {
            // Non-paged search used for a direct kit lookup. It returns every match with
            // recalculated prices or throws when none is found.
            string filtro = "";
            filtro = ObterQueryProcurar(Request);
            // The request is passed to ObterLista together with the SQL. The SQL's named
            // parameters (:Empresa, :Revenda, :Chassi, :Cliente) match request members.
            List<SelKitProcurarResult> results = DbContext.ObterLista<SelKitProcurarResult>(BuscaSQL(Request, Request.Revenda, filtro, KitAtivo: true), Request);

            if (results == null || results.Count == 0)
            {
                // Second attempt with 0 as the PRevenda argument, reusing the same filter text.
                results = DbContext.ObterLista<SelKitProcurarResult>(BuscaSQL(Request, 0, filtro, KitAtivo: true), Request);
            }

            if (results == null || results.Count == 0)
            {
                // Unlike the paged search, an empty result after both attempts is reported to the
                // user as an error.
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");
            }


            // Passes atualizarPreco false, whereas the paged search uses the default true. The
            // flag is only forwarded to ObterSelKitDados.
            results = CalcularPrecoKit(Request, oficina, results, atualizarPreco: false);

            return results;
        }

        /// <summary>
        /// Replaces each kit's PrecoKit with the sum of ValorTotal over the parts and services that
        /// ObterSelKitDados returns for that kit. Example: parts 40 and 60 plus a service of 150
        /// give 250. It makes one ObterSelKitDados call per kit, sharing a single
        /// SelKitDadosModulo, and it changes the given list in place and returns that same list.
        /// </summary>
        private List<SelKitProcurarResult> CalcularPrecoKit(SelKitProcurarRequest Request, IFuncoesGeraisOficinaApplicationModulo oficina, List<SelKitProcurarResult> kits, bool atualizarPreco = true)
        {
            var modulo = new SelKitDadosModulo();

            kits.ForEach(item =>
            {
                var kit = modulo.ObterSelKitDados(new SelKitDadosRequest
                {
                    Empresa = Request.Empresa,
                    Revenda = Request.Revenda,
                    Kit = item.Kit,
                    Contato = Request.Contato,

                    TipoServicoOS = Request.TipoServicoOS,
                }, oficina, atualizarPreco);

                item.PrecoKit = kit.Pecas.Sum(c => c.ValorTotal) + kit.Servicos.Sum(c => c.ValorTotal);
            });

            return kits;
        }

        /// <summary>
        /// Builds the grouped select over PEC_KIT. The PrecoKit column is a revision-contract
        /// price, a calculated kit price or a package price, depending on ContratoDeRevisao and
        /// Pacote. It also adds a contract column, PrecoSub, the service join or the package joins,
        /// the company, active and brand conditions, the caller's Filtro, the package motor, trim
        /// and mileage conditions, and a GROUP BY that matches the selected columns. With Pacote
        /// true, the DES alias used by TrataRangeKM comes from the package join.
        /// </summary>
        public string BuscaSQL(SelKitProcurarRequest Request, int PRevenda, string Filtro, bool Pacote = false, bool KitAtivo = true)
        {
            // The brand is looked up on every call. It is only used for the MAPETOY rule further
            // down.
            string PMarca = GerMarcaModulo.ObterMarca(Request.Empresa, Request.Revenda);

            string sql = " select PKI.KIT," +
                        "        PKI.MODELO_VEICULO ModeloVeiculo," +
                        "        PKI.KIT_FABRICA KitFabrica," +
                        "        PKI.DES_KIT DesKit," +
                        "        PKI.CALCULA_PRECO CalculaPreco,";

            // Contract price: quantity × unit price summed over the parts and services of invoiced
            // ('FA') revision contracts for this company, chassis and client whose item status is
            // 'AB' and whose kit is this kit. With no matching items, SQL SUM yields NULL. Both
            // public methods overwrite PrecoKit later through CalcularPrecoKit.
            if (Request.ContratoDeRevisao.GetValueOrDefault() == true)
            {
                sql += @" (select SUM(VAL) from (select (OCRP.QUANTIDADE * OCRP.VAL_UNITARIO) VAL
                                                      from OFI_CONTRATO_REVISAO OCR
                                                     inner join OFI_CONTRATO_REVISAO_PECA OCRP
                                                             on OCRP.EMPRESA = OCR.EMPRESA
                                                            and OCRP.REVENDA = OCR.REVENDA
                                                            and OCRP.CONTRATO = OCR.CONTRATO
                                                            and OCRP.STATUS = 'AB'
                                                     where OCR.EMPRESA = :Empresa
                                                       and OCR.CHASSI  = :Chassi
                                                       and OCR.CLIENTE = :Cliente
                                                       and OCR.STATUS = 'FA'
                                                       and OCRP.KIT = PKI.KIT
                                                     union all
                                                    select (OCRS.QUANTIDADE * OCRS.VAL_UNITARIO) VAL
                                                      from OFI_CONTRATO_REVISAO OCR
                                                     inner join OFI_CONTRATO_REVISAO_SERVICO OCRS
                                                             on OCRS.EMPRESA = OCR.EMPRESA
                                                            and OCRS.REVENDA = OCR.REVENDA
                                                            and OCRS.CONTRATO = OCR.CONTRATO
                                                            and OCRS.STATUS = 'AB'
                                                     where OCR.EMPRESA = :Empresa
                                                       and OCR.CHASSI  = :Chassi
                                                       and OCR.CLIENTE = :Cliente
                                                       and OCR.STATUS = 'FA'
                                                       and OCRS.KIT = PKI.KIT)D) PrecoKit, ";
            }

            else if (!Pacote)
            {
                // Price is parts plus services, each wrapped in COALESCE to 0. Parts: 'A' or 'P'
                // use the kit's stored VAL_UNITARIO, otherwise quantity × PRECO_PUBLICO_ATUAL from
                // PEC_ITEM_ESTOQUE, where the inner join drops items with no stock row. Services:
                // 'S' or 'A' use stored unit time × value, otherwise SUM of VAL_SERVICO from the
                // PKS join. So 'A' uses stored values for both, 'P' uses stored parts and joined
                // services, and 'S' uses stock parts and stored services.
                sql += @" (Coalesce((case
                                   when PKI.CALCULA_PRECO in ('A', 'P') then
                                         (select sum(quantidade * coalesce(VAL_UNITARIO, 0)) TOTAL_PECAS
                                            from PEC_PECAS_KIT
                                           where EMPRESA = PKI.EMPRESA
                                             and KIT = PKI.KIT
                                             group by PEC_PECAS_KIT.KIT)
                                        else
                                         (select SUM(PK.QUANTIDADE * PIE.PRECO_PUBLICO_ATUAL) VALOR_TOTAL
                                            from PEC_PECAS_KIT PK
                                                 inner join PEC_ITEM_ESTOQUE PIE on
                                                         (PIE.EMPRESA = PK.EMPRESA
                                                      and PIE.ITEM_ESTOQUE = PK.ITEM_ESTOQUE)
                                           where PK.EMPRESA = PKI.EMPRESA
                                             and PK.KIT = PKI.KIT
                                             group by PK.KIT)
                                      end ),0) + Coalesce((case
                                        when PKI.CALCULA_PRECO IN ('S', 'A') then
                                         (select SUM(PKS3.UNIDADE_TEMPO * PKS3.VAL_UNITARIO) VALOR_SERVICOS
                                            from PEC_KIT_SERVICO PKS3
                                           where PKS3.empresa = PKI.EMPRESA
                                             and PKS3.kit = PKI.KIT
                                             group by PKS3.KIT)
                                        else
                                         sum(PKS.VAL_SERVICO)
                                      end ),0)) PrecoKit, ";
            }
            else
            {
                // Package price: the sum of the stored parts and services prices over the grouped
                // rows.
                sql += " SUM(PKI.PRECO_PECAS + PKI.PRECO_SERVICOS) PrecoKit, ";
            }

            if (Request.ContratoDeRevisao.GetValueOrDefault() == true)
            {
                // Contract number of the matching invoiced revision contract. Unlike the contract
                // price subquery, this one also matches on :Revenda. Without a contract search the
                // column is null.
                sql += @" (select distinct D.CONTRATO from (select OCRP.CONTRATO
                                                                 from OFI_CONTRATO_REVISAO OCR
                                                                inner join OFI_CONTRATO_REVISAO_PECA OCRP
                                                                        on OCRP.EMPRESA = OCR.EMPRESA
                                                                       and OCRP.REVENDA = OCR.REVENDA
                                                                       and OCRP.CONTRATO = OCR.CONTRATO
                                                                       and OCRP.STATUS = 'AB'
                                                                where OCR.EMPRESA = :Empresa
                                                                  and OCR.REVENDA = :Revenda
                                                                  and OCR.CHASSI  = :Chassi
                                                                  and OCR.CLIENTE = :Cliente
                                                                  and OCR.STATUS = 'FA'
                                                                  and OCRP.KIT = PKI.KIT
                                                                union all
                                                               select OCRS.CONTRATO
                                                                 from OFI_CONTRATO_REVISAO OCR
                                                                inner join OFI_CONTRATO_REVISAO_SERVICO OCRS
                                                                        on OCRS.EMPRESA = OCR.EMPRESA
                                                                       and OCRS.REVENDA = OCR.REVENDA
                                                                       and OCRS.CONTRATO = OCR.CONTRATO
                                                                       and OCRS.STATUS = 'AB'
                                                                where OCR.EMPRESA = :Empresa
                                                                  and OCR.REVENDA = :Revenda
                                                                  and OCR.CHASSI  = :Chassi
                                                                  and OCR.CLIENTE = :Cliente
                                                                  and OCR.STATUS = 'FA'
                                                                  and OCRS.KIT = PKI.KIT)D) Contrato, ";
            }
            else
            {
                sql += " null Contrato, ";
            }

            // PrecoSub subtracts the manufacturer and network labour shares from the total. With
            // parts 100, services 200, PER_MONTADORA_MO 10 and PER_REDE_MO 15, it gives 300 − 200
            // × 25/100 = 250. When that expression is null, for example with a null percentage,
            // COALESCE falls back to the plain parts plus services sum.
            sql += " PKI.ACABAMENTO," +
                         "        PKI.MOTOR1," +
                         "        PKI.MOTOR2," +
                         "        PKI.MOTOR3," +
                         "        PKI.MOTOR4," +
                         "        PKI.TIPO_CONTRATO TipoContrato," +
                         "        PKI.DESCRICAO_CONTRATO DescricaoContrato," +
                         "        PKI.PER_MONTADORA_MO PerMontadoraMo," +
                         "        PKI.PER_REDE_MO PerRedeMo," +
                         "        PKI.PER_CLI_FINAL_MO PerCliFinalMo," +
                         "        coalesce(sum(((PKI.PRECO_PECAS + PKI.PRECO_SERVICOS) - (PKI.PRECO_SERVICOS * ((PKI.PER_MONTADORA_MO + PKI.PER_REDE_MO)/100)))),(SUM(PKI.PRECO_PECAS + PKI.PRECO_SERVICOS))) PrecoSub " +
                         "   from PEC_KIT PKI ";
            // The package joins are inner joins, so a kit needs a PEC_KIT_DESC_OS row and a
            // VEI_MODELO row with the same MODELO_SEMI_CLARO. Each description row becomes a
            // separate joined row before grouping. TrataRangeKM's conditions on DES.DESCRICAO_OS
            // and DES.KIT refer to this alias.
            if (Pacote)
            {
                sql += " inner join PEC_KIT_DESC_OS DES on (DES.EMPRESA = PKI.EMPRESA and DES.KIT = PKI.KIT )" +
                         "        inner join VEI_MODELO VM on (VM.EMPRESA = PKI.EMPRESA and VM.MODELO_SEMI_CLARO = PKI.MODELO_SEMI_CLARO) ";
            }
            else
            {
                // One row per kit service with its value. If unit time × OFI_SERVICO unit value is
                // above 0, that is used; otherwise unit time × PRC_PUBLICO of the default price
                // policy of the store bound to :Revenda. Example: unit time 2 with service value
                // 80 gives 160; with service value 0 and policy price 90 it gives 180. The left
                // join keeps kits without services, and GROUP BY folds the per-service rows back
                // into one row per kit.
                sql += @" left outer join (select PKS1.EMPRESA,
                                                       PKS1.KIT,
                                                       PKS1.SERVICO,
                                                       case when OSO.VALOR_SERVICOS > 0 
                                                         then OSO.VALOR_SERVICOS
                                                         else (select coalesce((PKS1.UNIDADE_TEMPO * PP.PRC_PUBLICO), 0) VALOR_SERVICOS
                                                                 from OFI_PARAMETRO PAR, OFI_POLITICA_PRECO PP
                                                                where PKS1.EMPRESA      = PAR.EMPRESA
                                                                  and PP.EMPRESA        = PAR.EMPRESA
                                                                  and PP.REVENDA        = PAR.REVENDA
                                                                  and PP.POLITICA_PRECO = PAR.POLITICA_PADRAO
                                                                  and PAR.REVENDA       = :Revenda)
                                                      end VAL_SERVICO
                                                 from PEC_KIT_SERVICO PKS1
                                                 left outer join (Select OS.EMPRESA,
                                                                         OS.SERVICO,
                                                                         PKS2.KIT,
                                                                         coalesce((PKS2.UNIDADE_TEMPO * OS.VAL_SERVICO_UNITARIO),0) VALOR_SERVICOS
                                                                    from OFI_SERVICO OS,
                                                                         PEC_KIT_SERVICO PKS2
                                                                   where PKS2.SERVICO = OS.SERVICO
                                                                     and PKS2.EMPRESA = OS.EMPRESA
                                                                 ) OSO on (OSO.EMPRESA = PKS1.EMPRESA
                                                                       and OSO.SERVICO = PKS1.SERVICO
                                                                       and OSO.KIT = PKS1.KIT)
                                              ) PKS on (PKS.EMPRESA = PKI.EMPRESA and PKS.KIT = PKI.KIT) ";
            }

            // Every query is scoped to the company bound to :Empresa.
            sql += " where PKI.EMPRESA = :Empresa ";

            if (KitAtivo)
            {
                // Both public searches pass KitAtivo true, so only kits marked 'S' are listed.
                sql += " and PKI.KIT_ATIVO = 'S' ";
            }

            //Selrozo e Lexus Brasil não deve apresentar os kits Mapetoy(acessórios), apenas no caso de contrato de revisão o kit poderá ser escolhido.

            if (CNPMarcas.VerificaMarca(PMarca, "TOYO|LX"))
            {
                // Contract and recall searches skip the MAPETOY rule. Otherwise FiltroCSP true
                // lists only kits whose factory code starts with MAPETOY, and false lists only the
                // others.
                if (Request.ContratoDeRevisao.GetValueOrDefault() == false && Request.Recall.GetValueOrDefault() == false)
                {
                    if (Request.FiltroCSP.GetValueOrDefault() == true)
                    {
                        sql += " and (PKI.KIT_FABRICA like 'MAPETOY%') ";
                    }
                    else
                    {
                        sql += " and (PKI.KIT_FABRICA not like 'MAPETOY%') ";
                    }
                }
            }

            // The caller's fragment goes after the fixed conditions and before the package
            // conditions and GROUP BY, so every condition in it must start with AND.
            if (!string.IsNullOrEmpty(Filtro))
            {
                sql += Filtro;
            }

            if (Pacote == true)
            {
                // The mileage band is only computed when the current km or the months are
                // positive. Otherwise no mileage condition is added.
                if (Request.PacoteKMAtual.GetValueOrDefault() > 0 || Request.PacoteMeses.GetValueOrDefault() > 0)
                {
                    sql += TrataRangeKM(Request);
                }
            }

            if (Pacote == true)
            {
                if (!string.IsNullOrEmpty(Request.PacoteMotor))
                {
                    // The motor is compared in uppercase. A value longer than 10 characters is
                    // reduced to its first 9 uppercased characters, and a value of 10 or fewer is
                    // used whole, so "2.0 16v" becomes '2.0 16V'.
                    sql += " and PKI.MOTOR1 = '" + EscaparAspas(Request.PacoteMotor.Length > 10 ? Request.PacoteMotor.ToUpper().Substring(0, 9) : Request.PacoteMotor.ToUpper()) + "' ";
                }
                if (!string.IsNullOrEmpty(Request.PacoteOpcional))
                {
                    sql += " and PKI.ACABAMENTO = '" + EscaparAspas(Request.PacoteOpcional) + "' ";
                }
                else
                {
                    // Without an optional item, only kits whose ACABAMENTO is null or blank are
                    // listed.
                    sql += " and (PKI.ACABAMENTO is null or PKI.ACABAMENTO = '') ";
                }
            }

            // Every column selected without aggregation must appear here, so any new PKI column
            // added to the select also has to be added to this list. PKI.EMPRESA is included
            // because the price subqueries correlate on it.
            sql += " group by PKI.KIT," +
                         "        PKI.MODELO_VEICULO," +
                         "        PKI.KIT_FABRICA," +
                         "        PKI.DES_KIT," +
                         "        PKI.CALCULA_PRECO," +
                         "        PKI.EMPRESA,  " +
                         "        PKI.MOTOR1," +
                         "        PKI.MOTOR2," +
                         "        PKI.MOTOR3," +
                         "        PKI.MOTOR4," +
                         "        PKI.ACABAMENTO," +
                         "        PKI.TIPO_CONTRATO," +
                         "        PKI.DESCRICAO_CONTRATO," +
                         "        PKI.PER_MONTADORA_MO," +
                         "        PKI.PER_REDE_MO," +
                         "        PKI.PER_CLI_FINAL_MO ";

            return sql;
        }

        /// <summary>
        /// Turns months and current km into band indexes, takes the larger, and converts it into a
        /// BETWEEN range on the numeric service description in DES.DESCRICAO_OS. The band table
        /// depends on model group and motor. Example, other motors: 25 months gives band 2 and
        /// 40000 km gives band 4, so band 4 wins and the range is 35001 to 45000. With no band it
        /// returns a condition on DES.KIT = -1 instead.
        /// </summary>
        private string TrataRangeKM(SelKitProcurarRequest Request)
        {
            // Looks up the request model's MODELO_SEMI_CLARO. It is evaluated up to three times in
            // the motor checks below, each time as a separate query.
            Func<int, string, string> obterAgrupadorModelo = (Empresa, Modelo) =>
            {
                string sql = "select MODELO_SEMI_CLARO" +
                             " from VEI_MODELO" +
                             " where EMPRESA = :Empresa" +
                             " and MODELO = :Modelo ";
                return DbContext.ObterScalar<string>(sql, new { Empresa = Empresa, Modelo = Modelo });
            };


            // Kit de pacote.
            string SqlRetorno = "";
            string SqlFiltro = "";
            string MotorSel = "";
            int RangeMeses = 0;
            int RangeKM = 0;
            int CalcRange = 0;

            // Visao prepara rangeKM por Meses.
            if (Request.PacoteMeses.GetValueOrDefault() > 0)
            {
                // Months map to bands 1–12 as the case comments show. Under 11 or over 145 months
                // the band stays 0, so only the km band counts.
                switch (Request.PacoteMeses.Value)
                {
                    case int Meses when Meses >= 11 && Meses <= 18:
                        RangeMeses = 1; //11-18
                        break;
                    case int Meses when Meses >= 19 && Meses <= 30:
                        RangeMeses = 2; //19-30
                        break;
                    case int Meses when Meses >= 31 && Meses <= 42:
                        RangeMeses = 3; //31-42
                        break;
                    case int Meses when Meses >= 43 && Meses <= 54:
                        RangeMeses = 4; //43-54
                        break;
                    case int Meses when Meses >= 55 && Meses <= 66:
                        RangeMeses = 5; //55-66
                        break;
                    case int Meses when Meses >= 67 && Meses <= 78:
                        RangeMeses = 6; //67-78
                        break;
                    case int Meses when Meses >= 79 && Meses <= 90:
                        RangeMeses = 7; //79-90
                        break;
                    case int Meses when Meses >= 91 && Meses <= 102:
                        RangeMeses = 8; //91-102
                        break;
                    case int Meses when Meses >= 103 && Meses <= 114:
                        RangeMeses = 9; //103-114
                        break;
                    case int Meses when Meses >= 115 && Meses <= 121:
                        RangeMeses = 10; //115-121
                        break;
                    case int Meses when Meses >= 122 && Meses <= 133:
                        RangeMeses = 11; //122-133
                        break;
                    case int Meses when Meses >= 134 && Meses <= 145:
                        RangeMeses = 12; //134-145
                        break;
                }
            }

            // Visao prepara rangeKM por Motor.
            if (obterAgrupadorModelo(Request.Empresa, Request.Modelo) == "B4M" && Request.PacoteMotor == "2.0 16V" && Request.PacoteKMAtual > 0)
            {
                MotorSel = "1";
            }
            else if (obterAgrupadorModelo(Request.Empresa, Request.Modelo) == "MSU" && Request.PacoteMotor == "2.3 16V DCI" && Request.PacoteKMAtual > 0)
            {
                MotorSel = "2";
            }
            else if (obterAgrupadorModelo(Request.Empresa, Request.Modelo) == "MSU" && Request.PacoteMotor == "2.5 16V DCI" && Request.PacoteKMAtual > 0)
            {
                MotorSel = "3";
            }
            else
            {
                MotorSel = "4"; //OUTROS
            }

            switch (MotorSel)
            {
                //MOTOR 2.0 16V - B4M
                case "1":

                    // Value is non-null here because table 1 is only chosen when PacoteKMAtual >
                    // 0. Km below 7000 or above 100000 leaves the km band at 0.
                    switch (Request.PacoteKMAtual.Value)
                    {
                        case long InRangeKm when InRangeKm >= 7000 && InRangeKm <= 12000:
                            RangeKM = 1;
                            break;
                        case long InRangeKm when InRangeKm >= 12001 && InRangeKm <= 20000:
                            RangeKM = 2;
                            break;
                        case long InRangeKm when InRangeKm >= 20001 && InRangeKm <= 28000:
                            RangeKM = 3;
                            break;
                        case long InRangeKm when InRangeKm >= 28001 && InRangeKm <= 36000:
                            RangeKM = 4;
                            break;
                        case long InRangeKm when InRangeKm >= 36001 && InRangeKm <= 44000:
                            RangeKM = 5;
                            break;
                        case long InRangeKm when InRangeKm >= 44001 && InRangeKm <= 52000:
                            RangeKM = 6;
                            break;
                        case long InRangeKm when InRangeKm >= 52001 && InRangeKm <= 60000:
                            RangeKM = 7;
                            break;
                        case long InRangeKm when InRangeKm >= 60001 && InRangeKm <= 68000:
                            RangeKM = 8;
                            break;
                        case long InRangeKm when InRangeKm >= 68001 && InRangeKm <= 76000:
                            RangeKM = 9;
                            break;
                        case long InRangeKm when InRangeKm >= 76001 && InRangeKm <= 84000:
                            RangeKM = 10;
                            break;
                        case long InRangeKm when InRangeKm >= 84001 && InRangeKm <= 92000:
                            RangeKM = 11;
                            break;
                        case long InRangeKm when InRangeKm >= 92001 && InRangeKm <= 100000:
                            RangeKM = 12;
                            break;
                    }

                    // The later band of the two wins. Example: 30000 km is band 4 and 20 months is
                    // band 2, so band 4 gives 28001 to 36000.
                    if (RangeKM > RangeMeses)
                    {
                        CalcRange = RangeKM;
                    }
                    else
                    {
                        CalcRange = RangeMeses;
                    }

                    switch (CalcRange)
                    {
                        case 1: //00000 - 07000   7000  - 12000
                            SqlFiltro = "  7000 and  12000 ";
                            break;
                        case 2: //07001 - 12000  12001  - 20000
                            SqlFiltro = " 12001 and  20000 ";
                            break;
                        case 3: //12001 - 20000  20001  - 28000
                            SqlFiltro = " 20001 and  28000 ";
                            break;
                        case 4: //20001 - 28000  28001  - 36000
                            SqlFiltro = " 28001 and  36000 ";
                            break;
                        case 5: //28001 - 36000  36001  - 44000
                            SqlFiltro = " 36001 and  44000 ";
                            break;
                        case 6: //36001 - 44000  44001  - 52000
                            SqlFiltro = " 44001 and  52000 ";
                            break;
                        case 7: //44001 - 52000  52001  - 60000
                            SqlFiltro = " 52001 and  60000 ";
                            break;
                        case 8: //52001 - 60000  60001  - 68000
                            SqlFiltro = " 60001 and  68000 ";
                            break;
                        case 9: //60001 - 68000  68001  - 76000
                            SqlFiltro = " 68001 and  76000 ";
                            break;
                        case 10: //68001 - 76000  76001  - 84000
                            SqlFiltro = " 76001 and  84000 ";
                            break;
                        case 11: //76001 - 84000  84001  - 92000
                            SqlFiltro = " 84001 and  92000 ";
                            break;
                        case 12: //84001 - 92000  92001  - 100000
                            SqlFiltro = " 92001 and 100000 ";
                            break;
                    }

                    break;

                //MOTOR 2.3 16V - MSU
                case "2":

                    // Bands of 20000 km from 30001, after a first band of 19000 to 30000. Km
                    // outside 19000 to 201000 leaves the km band at 0.
                    switch (Request.PacoteKMAtual.Value)
                    {
                        case long InRangeKm when InRangeKm >= 19000 && InRangeKm <= 30000:
                            RangeKM = 1;
                            break;
                        case long InRangeKm when InRangeKm >= 30001 && InRangeKm <= 50000:
                            RangeKM = 2;
                            break;
                        case long InRangeKm when InRangeKm >= 50001 && InRangeKm <= 70000:
                            RangeKM = 3;
                            break;
                        case long InRangeKm when InRangeKm >= 70001 && InRangeKm <= 90000:
                            RangeKM = 4;
                            break;
                        case long InRangeKm when InRangeKm >= 90001 && InRangeKm <= 110000:
                            RangeKM = 5;
                            break;
                        case long InRangeKm when InRangeKm >= 110001 && InRangeKm <= 130000:
                            RangeKM = 6;
                            break;
                        case long InRangeKm when InRangeKm >= 130001 && InRangeKm <= 150000:
                            RangeKM = 7;
                            break;
                        case long InRangeKm when InRangeKm >= 150001 && InRangeKm <= 170000:
                            RangeKM = 8;
                            break;
                        case long InRangeKm when InRangeKm >= 170001 && InRangeKm <= 190000:
                            RangeKM = 9;
                            break;
                        case long InRangeKm when InRangeKm >= 190001 && InRangeKm <= 201000:
                            RangeKM = 10;
                            break;
                    }

                    // The larger index is chosen here too. A months band of 11 or 12 finds no case
                    // in this table, so the range stays empty.
                    if (RangeKM > RangeMeses)
                    {
                        CalcRange = RangeKM;
                    }
                    else
                    {
                        CalcRange = RangeMeses;
                    }

                    switch (CalcRange)
                    {
                        case 1: //KM 19000 - 30000
                            SqlFiltro = "  19000 and  30000 ";
                            break;
                        case 2: //KM 30001 - 50000
                            SqlFiltro = "  30001 and  50000 ";
                            break;
                        case 3: //KM 50001 - 70000
                            SqlFiltro = "  50001 and  70000 ";
                            break;
                        case 4: //KM 70001 - 90000
                            SqlFiltro = "  70001 and  90000 ";
                            break;
                        case 5: //KM 90001 - 110000
                            SqlFiltro = "  90001 and 110000 ";
                            break;
                        case 6: //KM 110001 - 130000
                            SqlFiltro = " 110001 and 130000 ";
                            break;
                        case 7: //KM 130001 - 150000
                            SqlFiltro = " 130001 and 150000 ";
                            break;
                        case 8: //KM 150001 - 170000
                            SqlFiltro = " 150001 and 170000 ";
                            break;
                        case 9: //KM 170001 - 190000
                            SqlFiltro = " 170001 and 190000 ";
                            break;
                        case 10: //KM 190001 - 201000
                            SqlFiltro = " 190001 and 201000 ";
                            break;
                    }

                    break;

                //MOTOR 2.5 16V - MSU
                case "3":

                    // Bands of 15000 km from 22501, with a shorter band 8 (112501 to 119500) and a
                    // longer band 9 (119501 to 142500). Km outside 14000 to 151000 leaves the km
                    // band at 0.
                    switch (Request.PacoteKMAtual.Value)
                    {
                        case long InRangeKm when InRangeKm >= 14000 && InRangeKm <= 22500:
                            RangeKM = 1;
                            break;
                        case long InRangeKm when InRangeKm >= 22501 && InRangeKm <= 37500:
                            RangeKM = 2;
                            break;
                        case long InRangeKm when InRangeKm >= 37501 && InRangeKm <= 52500:
                            RangeKM = 3;
                            break;
                        case long InRangeKm when InRangeKm >= 52501 && InRangeKm <= 67500:
                            RangeKM = 4;
                            break;
                        case long InRangeKm when InRangeKm >= 67501 && InRangeKm <= 82500:
                            RangeKM = 5;
                            break;
                        case long InRangeKm when InRangeKm >= 82501 && InRangeKm <= 97500:
                            RangeKM = 6;
                            break;
                        case long InRangeKm when InRangeKm >= 97501 && InRangeKm <= 112500:
                            RangeKM = 7;
                            break;
                        case long InRangeKm when InRangeKm >= 112501 && InRangeKm <= 119500:
                            RangeKM = 8;
                            break;
                        case long InRangeKm when InRangeKm >= 119501 && InRangeKm <= 142500:
                            RangeKM = 9;
                            break;
                        case long InRangeKm when InRangeKm >= 142501 && InRangeKm <= 151000:
                            RangeKM = 10;
                            break;
                    }

                    // Same rule: the larger index wins. A months band of 11 or 12 has no range in
                    // this table either.
                    if (RangeKM > RangeMeses)
                    {
                        CalcRange = RangeKM;
                    }
                    else
                    {
                        CalcRange = RangeMeses;
                    }

                    switch (CalcRange)
                    {
                        case 1: //KM 14000 - 22500
                            SqlFiltro = "  14000 and  22500 ";
                            break;
                        case 2: //KM 22501 - 37500
                            SqlFiltro = "  22501 and  37500 ";
                            break;
                        case 3: //KM 37501 - 52500
                            SqlFiltro = "  37501 and  52500 ";
                            break;
                        case 4: //KM 52501 - 67500
                            SqlFiltro = "  52501 and  67500 ";
                            break;
                        case 5: //KM 67501 - 82500
                            SqlFiltro = "  67501 and  82500 ";
                            break;
                        case 6: //KM 82501 - 97500
                            SqlFiltro = "  82501 and  97500 ";
                            break;
                        case 7: //KM 97501 - 112500
                            SqlFiltro = "  97501 and 112500 ";
                            break;
                        case 8: //KM 112501 - 119500
                            SqlFiltro = " 112501 and 119500 ";
                            break;
                        case 9: //KM 119501 - 142500
                            SqlFiltro = " 119501 and 142500 ";
                            break;
                        case 10: //KM 142501 - 151000
                            SqlFiltro = " 142501 and 151000 ";
                            break;
                    }


                    break;

                //OUTROS MOTORES
                case "4":

                    // GetValueOrDefault is needed because this table is also reached when the
                    // current km is null or 0. The km band is then 0 and months alone decide: 40
                    // months gives band 3, which is 25001 to 35000.
                    switch (Request.PacoteKMAtual.GetValueOrDefault())
                    {
                        case long InRangeKm when InRangeKm >= 9000 && InRangeKm <= 15000:
                            RangeKM = 1;
                            break;
                        case long InRangeKm when InRangeKm >= 15001 && InRangeKm <= 25000:
                            RangeKM = 2;
                            break;
                        case long InRangeKm when InRangeKm >= 25001 && InRangeKm <= 35000:
                            RangeKM = 3;
                            break;
                        case long InRangeKm when InRangeKm >= 35001 && InRangeKm <= 45000:
                            RangeKM = 4;
                            break;
                        case long InRangeKm when InRangeKm >= 45001 && InRangeKm <= 55000:
                            RangeKM = 5;
                            break;
                        case long InRangeKm when InRangeKm >= 55001 && InRangeKm <= 65000:
                            RangeKM = 6;
                            break;
                        case long InRangeKm when InRangeKm >= 65001 && InRangeKm <= 75000:
                            RangeKM = 7;
                            break;
                        case long InRangeKm when InRangeKm >= 75001 && InRangeKm <= 85000:
                            RangeKM = 8;
                            break;
                        case long InRangeKm when InRangeKm >= 85001 && InRangeKm <= 95000:
                            RangeKM = 9;
                            break;
                        case long InRangeKm when InRangeKm >= 95001 && InRangeKm <= 105000:
                            RangeKM = 10;
                            break;
                        case long InRangeKm when InRangeKm >= 105001 && InRangeKm <= 115000:
                            RangeKM = 11;
                            break;
                        case long InRangeKm when InRangeKm >= 115001 && InRangeKm <= 125000:
                            RangeKM = 12;
                            break;
                    }

                    // Example: 98000 km is band 10 and 20 months is band 2, so band 10 gives 95001
                    // to 105000.
                    if (RangeKM > RangeMeses)
                    {
                        CalcRange = RangeKM;
                    }
                    else
                    {
                        CalcRange = RangeMeses;
                    }

                    switch (CalcRange)
                    {
                        case 1: //KM 9000 - 15000
                            SqlFiltro = "   9000 and  15000 ";
                            break;
                        case 2: //KM 15001 - 25000
                            SqlFiltro = "  15001 and  25000 ";
                            break;
                        case 3: //KM 25001 - 35000
                            SqlFiltro = "  25001 and  35000 ";
                            break;
                        case 4: //KM 35001 - 45000
                            SqlFiltro = "  35001 and  45000 ";
                            break;
                        case 5: //KM 45001 - 55000
                            SqlFiltro = "  45001 and  55000 ";
                            break;
                        case 6: //KM 55001 - 65000
                            SqlFiltro = "  55001 and  65000 ";
                            break;
                        case 7: //KM 65001 - 75000
                            SqlFiltro = "  65001 and  75000 ";
                            break;
                        case 8: //KM 75001 - 85000
                            SqlFiltro = "  75001 and  85000 ";
                            break;
                        case 9: //KM 85001 - 95000
                            SqlFiltro = "  85001 and  95000 ";
                            break;
                        case 10: //KM 95001 - 105000
                            SqlFiltro = "  95001 and 105000 ";
                            break;
                        case 11: //KM 105001 - 115000
                            SqlFiltro = " 105001 and 115000 ";
                            break;
                        case 12: //KM 115001 - 125000
                            SqlFiltro = " 115001 and 125000 ";
                            break;
                    }




                    break;
            }

            // On Oracle only descriptions made entirely of digits are cast and compared. Elsewhere
            // the text from the first digit 1–9 to the end is cast, so "015000" becomes 15000 and
            // falls in 9000 to 15000.
            if (!string.IsNullOrEmpty(SqlFiltro))
            {
                if (BancoDados == "ORACLE")
                {
                    SqlRetorno = SqlRetorno + " and regexp_like(DES.DESCRICAO_OS, '^[[:digit:]]*$') and cast(DES.DESCRICAO_OS as number) between " + SqlFiltro + " ";
                }
                else
                {
                    SqlRetorno = SqlRetorno + " and cast(SUBSTRING(DES.DESCRICAO_OS,PATINDEX('%[1-9]%',DES.DESCRICAO_OS),LEN(DES.DESCRICAO_OS)) as numeric) between " + SqlFiltro + " ";
                }
            }

            // When no band matched, such as 3000 km and 5 months, the condition DES.KIT = -1 takes
            // the place of the range, and only a kit coded -1 could satisfy it.
            if (string.IsNullOrEmpty(SqlRetorno))
            {
                SqlRetorno = " and DES.KIT = -1 ";
            }

            return SqlRetorno;
        }

        /// <summary>
        /// Reads OBRIGAR_ANO_KIT for the company and store. Only 'S' gives true, and a null value
        /// gives false.
        /// </summary>
        private bool ObterObrigarAnoKit(int Empresa, int Revenda)
        {
            string sql = "Select OBRIGAR_ANO_KIT from PEC_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda";

            return DbContext.ExecuteScalar<char?>(sql, new { Empresa = Empresa, Revenda = Revenda }).GetValueOrDefault() == 'S';
        }



    }
}
