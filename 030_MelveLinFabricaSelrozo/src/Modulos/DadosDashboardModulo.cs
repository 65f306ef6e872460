/*
 * Assembles SQL over the CAC, VEI and FAT tables and turns the results into chart series and
 * detail lists for dashboard panels: Fluxo, Midia, PlanoMensal, FilaEspera, ControleVeiculosNovos,
 * Workflow, BuscaResgate, ValoresPraticados, VeiculosFaturados, Fichas and PesquisaISC. In most
 * panels a Consulta or Retorna method builds the SQL text with named binds, and a Grafico method
 * runs it through DbContext. The Grafico method then fills parallel Tipo, Descricao and Total
 * lists. A matching Detalhes method reruns the same SQL and returns the rows behind one Tipo code,
 * often through a shared Filtra method so the bar count and the detail list use the same rules.
 * The Obter methods return fixed option lists whose codes are read back by the query builders.
 */
using MelveLin.Fabrica.Selrozo.Model;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Keeps no fields of its own. Each member takes its input from its arguments or from
    /// DateTime.Now and reads data through DbContext, so the methods can be called in any order and
    /// repeated calls rebuild everything.
    /// </summary>
    public class DadosDashboardModulo : BaseModulo
    {
        /// <summary>
        /// Returns a new list on each call. Codes 0 and 1 are the TipoOcorrencia values that
        /// FiltroGrafico acts on: 0 adds the FSR activity test, 1 adds the ACO test, and any other
        /// value adds neither.
        /// </summary>
        public List<EscolhaResult> ObterOcorrencia()
        {
            var lista = new List<EscolhaResult>
            {
                new EscolhaResult { Codigo = 0, Descricao = "FATO OCORRIDO" },
                new EscolhaResult { Codigo = 1, Descricao = "ABERTURA DAS FICHAS" }
            };
            return lista;
        }

        /// <summary>
        /// Both ends of the default period come from today's date, with the time of day dropped by
        /// Date, passed through the PrimeiroDia and UltimoDia extensions. Nothing is cached, so the
        /// range follows the clock on every call.
        /// </summary>
        public DataCorrenteDashboard ObterDataCorrente() => new DataCorrenteDashboard { DataInicial = DateTime.Now.Date.PrimeiroDia(), DataFinal = DateTime.Now.Date.UltimoDia() };

        /// <summary>
        /// These codes are read as model.TipoFicha in FiltroGrafico. Only 1 narrows the query, to
        /// CFC.ATIVO_PASSIVO = 'A'; 0 and -1 both leave fichas of any kind in the counts.
        /// </summary>
        public List<EscolhaResult> ObterTipoFicha()
        {
            var lista = new List<EscolhaResult>
            {
                new EscolhaResult { Codigo = 0, Descricao = "RECEPÇÃO" },
                new EscolhaResult { Codigo = 1, Descricao = "PROSPECÇÃO" },
                new EscolhaResult { Codigo = -1, Descricao = "TODOS" }
            };
            return lista;
        }

        /// <summary>
        /// Codes 0 to 7 are the HorasSelecao values used by the workflow panel. RetornaHoraSelecao
        /// turns codes 1 to 7 into an offset from now, and ConsultaWorkflow treats 0 as having no
        /// time window at all. Each item's position in the list equals its code.
        /// </summary>
        public List<EscolhaResult> ObterHorasSelecao()
        {
            var lista = new List<EscolhaResult>();
            lista.Add(new EscolhaResult { Codigo = 0, Descricao = "EM ABERTO" });
            lista.Add(new EscolhaResult { Codigo = 1, Descricao = "4 HORAS" });
            lista.Add(new EscolhaResult { Codigo = 2, Descricao = "8 HORAS" });
            lista.Add(new EscolhaResult { Codigo = 3, Descricao = "12 HORAS" });
            lista.Add(new EscolhaResult { Codigo = 4, Descricao = "1 DIA" });
            lista.Add(new EscolhaResult { Codigo = 5, Descricao = "2 DIAS" });
            lista.Add(new EscolhaResult { Codigo = 6, Descricao = "3 DIAS" });
            // RetornaHoraSelecao maps code 7 to a fixed 999-hour offset, so this choice still
            // produces a bounded window.
            lista.Add(new EscolhaResult { Codigo = 7, Descricao = "+ 3 DIAS" });

            return lista;
        }

        /// <summary>
        /// Adds the offset for an HorasSelecao code to the given instant; for example, code 3 at
        /// 10:00 gives 22:00 the same day. Code 7 adds 999 hours, which is 41 days and 15 hours.
        /// Code 0 and any value outside 1 to 7 return the instant unchanged, so a code such as 9
        /// makes the workflow BETWEEN window a single instant.
        /// </summary>
        public DateTime RetornaHoraSelecao(DateTime data, int horasSelecao) => horasSelecao switch
        {
            1 => data.AddHours(4),
            2 => data.AddHours(8),
            3 => data.AddHours(12),
            4 => data.AddDays(1),
            5 => data.AddDays(2),
            6 => data.AddDays(3),
            7 => data.AddHours(999),
            _ => data
        };
        /// <summary>
        /// Produces five bars (SR, TEL, EMAIL, LEAD, PROSPECCAO), each from two scalar counts over
        /// the same joins. One counts the fichas that pass the panel filters; the other counts
        /// those with a BFT activity. The first four bars select by CFC.TIPO_CONTATO, while
        /// PROSPECCAO selects by ATIVO_PASSIVO, so the same ficha can appear in one of the first
        /// four and in PROSPECCAO. Each call runs ten queries.
        /// </summary>
        public ColunaGraficoDashBoard GraficoFluxo(DadosDashboardRequest model)
        {
            // Tipo, TotalFluxo, TotalVenda and Descricao are appended in step, so index i of every
            // list belongs to the same bar.
            var like = new ColunaGraficoDashBoard();

            // Holds only the base FROM clause. FiltroGrafico appends optional joins and then the
            // WHERE text, so this string must end right after its last join and contain no WHERE
            // of its own.
            var select = @"select count(CF.FICHA) as Total from CAC_FICHA CF
						inner join CAC_CONTATO CC on(CC.EMPRESA = CF.EMPRESA and CC.REVENDA = CF.REVENDA and CC.CONTATO = CF.CONTATO_PRINCIPAL)
						inner join CAC_FORMA_CONTATO CFC on(CFC.EMPRESA = CC.EMPRESA and CFC.FORMA_CONTATO = CC.FORMA_CONTATO) ";

            // The Tipo strings here are the TipoContato codes that DetalhesFluxo matches to
            // rebuild the same condition.
            like.Tipo.Add("SR");
            // The filter text starts with WHERE because FiltroGrafico only appends ' AND ...'
            // fragments to it. model itself is the parameter object, so its properties supply
            // :Empresa, :Revenda and, when those clauses are added, :Familia and :Consultor. The
            // period is not bound; DataFiltroSQL writes it into the SQL text.
            like.TotalFluxo.Add(DbContext.ExecuteScalar<int>(FiltroGrafico(model, select, " WHERE CFC.TIPO_CONTATO = 'SHOW' "), model));
            // Same query with vendaRealizada true. That replaces the FSR or ACO activity test with
            // a BFT test, so the two counts differ only in which activity the ficha must have.
            like.TotalVenda.Add(DbContext.ExecuteScalar<int>(FiltroGrafico(model, select, " WHERE CFC.TIPO_CONTATO = 'SHOW' ", true), model));
            // Last() reads the two counts just added. Example: 3 sales out of 12 fichas gives 25,
            // and ToString("F") renders it with the current culture's default decimals (two in
            // most cultures), such as 'SR (25.00%)'.
            like.Descricao.Add("SR (" + CalculaPorcentagem(like.TotalVenda.Last(), like.TotalFluxo.Last()).ToString("F") + "%)");

            like.Tipo.Add("TEL");
            like.TotalFluxo.Add(DbContext.ExecuteScalar<int>(FiltroGrafico(model, select, " WHERE CFC.TIPO_CONTATO = 'TELR' "), model));
            like.TotalVenda.Add(DbContext.ExecuteScalar<int>(FiltroGrafico(model, select, " WHERE CFC.TIPO_CONTATO = 'TELR' ", true), model));
            like.Descricao.Add("TEL (" + CalculaPorcentagem(like.TotalVenda.Last(), like.TotalFluxo.Last()).ToString("F") + "%)");

            like.Tipo.Add("EMAIL");
            like.TotalFluxo.Add(DbContext.ExecuteScalar<int>(FiltroGrafico(model, select, " WHERE CFC.TIPO_CONTATO = 'EMAR' "), model));
            like.TotalVenda.Add(DbContext.ExecuteScalar<int>(FiltroGrafico(model, select, " WHERE CFC.TIPO_CONTATO = 'EMAR' ", true), model));
            like.Descricao.Add("EMAIL (" + CalculaPorcentagem(like.TotalVenda.Last(), like.TotalFluxo.Last()).ToString("F") + "%)");

            like.Tipo.Add("LEAD");
            like.TotalFluxo.Add(DbContext.ExecuteScalar<int>(FiltroGrafico(model, select, " WHERE CFC.TIPO_CONTATO = 'LEAD' "), model));
            like.TotalVenda.Add(DbContext.ExecuteScalar<int>(FiltroGrafico(model, select, " WHERE CFC.TIPO_CONTATO = 'LEAD' ", true), model));
            like.Descricao.Add("LEAD (" + CalculaPorcentagem(like.TotalVenda.Last(), like.TotalFluxo.Last()).ToString("F") + "%)");

            like.Tipo.Add("PROSPECCAO");
            // PROSPECCAO tests ATIVO_PASSIVO instead of TIPO_CONTATO. When model.TipoFicha is 1,
            // FiltroGrafico appends the same condition again, which does not change the count.
            like.TotalFluxo.Add(DbContext.ExecuteScalar<int>(FiltroGrafico(model, select, " WHERE CFC.ATIVO_PASSIVO = 'A' "), model));
            like.TotalVenda.Add(DbContext.ExecuteScalar<int>(FiltroGrafico(model, select, " WHERE CFC.ATIVO_PASSIVO = 'A' ", true), model));
            // The label is accented while Tipo stays 'PROSPECCAO', the unaccented form that
            // DetalhesFluxo switches on.
            like.Descricao.Add("PROSPECÇÃO (" + CalculaPorcentagem(like.TotalVenda.Last(), like.TotalFluxo.Last()).ToString("F") + "%)");

            return like;
        }
        /// <summary>
        /// Returns valor1 as a percentage of valor2. It divides in double so the result is not
        /// truncated: 3 of 12 gives 25.0 rather than the 0 that integer division would yield. A
        /// zero denominator returns 0 instead of the Infinity or NaN that double division would
        /// produce.
        /// </summary>
        private double CalculaPorcentagem(int valor1, int valor2)
        {
            if (valor2 != 0)
                return ((double)valor1 / (double)valor2) * 100.0;

            return 0;
        }

        /// <summary>
        /// Builds one bar per traffic origin found among the filtered fichas. A first query lists
        /// the distinct origins, then two counts run per origin, so n origins cost 1 + 2n queries.
        /// Unlike GraficoFluxo, no percentage goes into the label. When no origin matches, every
        /// list stays empty.
        /// </summary>
        public ColunaGraficoDashBoard GraficoMidia(DadosDashboardRequest model)
        {
            var like = new ColunaGraficoDashBoard();

            // Projects only the origin code and description. Once FiltroGrafico's WHERE and the
            // group by are added, this yields the distinct origins present among the filtered
            // fichas.
            var select = @"select COT.ORIGEM_TRAFEGO as OrigemTrafego, COT.DES_ORIGEM_TRAFEGO as DesOrigemTrafego
						from CAC_FICHA CF
						inner join CAC_CONTATO CC on (CC.EMPRESA = CF.EMPRESA and CC.REVENDA = CF.REVENDA and CC.CONTATO = CF.CONTATO_PRINCIPAL)
                        inner join CAC_FORMA_CONTATO CFC on(CFC.EMPRESA = CC.EMPRESA and CFC.FORMA_CONTATO = CC.FORMA_CONTATO)
						inner join CAC_ORIGEM_TRAFEGO COT on (COT.EMPRESA = CC.EMPRESA and COT.ORIGEM_TRAFEGO = CC.ORIGEM_TRAFEGO) ";

            // A null filter makes FiltroGrafico start from ' WHERE CF.EMPRESA > 0 ', which gives
            // its AND fragments a WHERE to attach to. The group by is appended after FiltroGrafico
            // returns because it must follow the complete WHERE clause.
            var origens = DbContext.ObterLista<ColunaOrigemTrafego>(FiltroGrafico(model, select, null) + " group by COT.ORIGEM_TRAFEGO, COT.DES_ORIGEM_TRAFEGO ", model, buffered: true);

            // Uses the same joins as the origin query, so each per-origin count sees the rows the
            // origin list came from, narrowed to that one origin.
            var selectSoma = @"select count(CF.FICHA) as Total from CAC_FICHA CF
						inner join CAC_CONTATO CC on(CC.EMPRESA = CF.EMPRESA and CC.REVENDA = CF.REVENDA and CC.CONTATO = CF.CONTATO_PRINCIPAL)
						inner join CAC_FORMA_CONTATO CFC on(CFC.EMPRESA = CC.EMPRESA and CFC.FORMA_CONTATO = CC.FORMA_CONTATO) 
			            inner join CAC_ORIGEM_TRAFEGO COT on(COT.EMPRESA = CC.EMPRESA and COT.ORIGEM_TRAFEGO = CC.ORIGEM_TRAFEGO) ";

            // Origins are visited in the order the grouped query returned them. The query has no
            // ORDER BY, so the bar order is whatever the database produces.
            foreach (var origem in origens)
            {
                // Tipo holds the origin code as text. DetalhesFluxo takes that text back as
                // OrigemTrafego and binds it against COT.ORIGEM_TRAFEGO.
                like.Tipo.Add(origem.OrigemTrafego.ToString());
                // A new anonymous object is needed because the SQL now uses :OrigemTrafego, which
                // the request model lacks. It copies the members FiltroGrafico may bind.
                // Interesse, TipoFicha and TipoOcorrencia are left out because FiltroGrafico
                // writes those into the SQL text instead of binding them.
                like.TotalFluxo.Add(DbContext.ExecuteScalar<int>(FiltroGrafico(model, selectSoma, " WHERE COT.ORIGEM_TRAFEGO = :OrigemTrafego "), new { model.Empresa, model.Revenda, model.Familia, model.DataInicial, model.DataFinal, model.Consultor, origem.OrigemTrafego }));
                like.TotalVenda.Add(DbContext.ExecuteScalar<int>(FiltroGrafico(model, selectSoma, " WHERE COT.ORIGEM_TRAFEGO = :OrigemTrafego ", true), new { model.Empresa, model.Revenda, model.Familia, model.DataInicial, model.DataFinal, model.Consultor, origem.OrigemTrafego }));
                like.Descricao.Add(origem.DesOrigemTrafego);
            }

            return like;
        }

        /// <summary>
        /// Appends to sql the joins a request needs, then the WHERE text grown from filtro, and
        /// returns the combined string. filtro must be null, empty or start with its own WHERE,
        /// because only ' AND ...' fragments are added to it. Joins and conditions are kept in
        /// separate strings until the end because every join must come before the WHERE clause.
        /// detalhes forces the detail joins even without a family filter.
        /// </summary>
        public string FiltroGrafico(DadosDashboardRequest model, string sql, string filtro, bool vendaRealizada = false, bool detalhes = false)
        {
            // Selects the dialect passed to DataFiltroSQL, which renders each period bound as SQL
            // text. The dates are therefore embedded in the statement, not bound as parameters.
            var dbType = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // CF.EMPRESA > 0 serves as an opening condition, so the AND fragments added below
            // always follow a WHERE keyword.
            if (string.IsNullOrEmpty(filtro))
                filtro = " WHERE CF.EMPRESA > 0 ";

            // Familia -1 means no family filter. The family condition needs VF, which is reached
            // through VM, and VM is resolved from VV, VPE and CI, so the whole chain is added
            // whenever a family is chosen or detail columns are requested. FV and FC are inner
            // joins, so on this path fichas with no matching seller or client are left out.
            if (model.Familia != -1 || detalhes)
            {
                // VM is the first non-null of the vehicle's model, the order's model and the
                // interest's model, so a ficha gets a model even before a proposal exists.
                sql += @" inner join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
						 inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
						 left join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)
						 left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
						 left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
						 left join CAC_INTERESSE CI on (CI.EMPRESA = CC.EMPRESA and CI.REVENDA = CC.REVENDA and CI.CONTATO = CC.CONTATO)
						 left join VEI_MODELO VM on (VM.EMPRESA = CC.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,CI.MODELO)))";

                if (model.Familia != -1)
                {
                    // This is an inner join, so once a family is chosen, fichas whose resolved
                    // family is missing drop out. The family comes from VM and falls back to
                    // CI.FAMILIA when VM has none.
                    sql += @" inner join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA and VF.FAMILIA = COALESCE(VM.FAMILIA, CI.FAMILIA))
						      left join FAT_PESSOA_FISICA FPF on (FPF.CLIENTE = FC.CLIENTE)
						      left join FAT_PESSOA_JURIDICA FPJ on (FPJ.CLIENTE = FC.CLIENTE) ";

                    // Bound from the parameter object's Familia, so any caller that builds its own
                    // object must include it, as GraficoMidia does.
                    filtro += " AND VF.FAMILIA = :Familia ";
                }
            }

            // Only -1 means every seller. Any other value binds :Consultor against the user the
            // contact was forwarded to.
            if (model.Consultor != -1)
            {
                filtro += " AND CC.USUARIO_ENCAMINHADO = :Consultor ";
            }

            // Interesse 0, 1 and 2 select CC.NOVO_USADO 'N', 'U' and 'C'. Any other value, such as
            // -1, adds no condition.
            switch (model.Interesse)
            {
                case 0:
                    filtro += " AND CC.NOVO_USADO = 'N' ";
                    break;

                case 1:
                    filtro += " AND CC.NOVO_USADO = 'U' ";
                    break;

                case 2:
                    filtro += " AND CC.NOVO_USADO = 'C' ";
                    break;
            }

            // Only TipoFicha 1 narrows the result. The 0 and -1 codes from ObterTipoFicha both
            // leave it open.
            if (model.TipoFicha == 1)
            {
                filtro += " AND CFC.ATIVO_PASSIVO = 'A' ";
            }

            // The flow count requires an FSR activity when TipoOcorrencia is 0, or an ACO activity
            // when it is 1. The sale count requires a BFT activity whatever TipoOcorrencia is. If
            // vendaRealizada is false and TipoOcorrencia is neither 0 nor 1, no activity test is
            // added at all.
            if (!vendaRealizada)
            {
                if (model.TipoOcorrencia == 0)
                {
                    // Inside the subquery, CF.DTA_ABERTURA refers to the outer ficha row. The date
                    // test therefore limits when the ficha was opened, not when the activity
                    // happened; the activity only has to exist.
                    filtro += $@" AND exists (select distinct CA.FICHA
								from CAC_ATIVIDADE CA
								where CA.EMPRESA = CF.EMPRESA
								and CA.REVENDA = CF.REVENDA
								and CA.FICHA = CF.FICHA
								and CA.COD_ATIVIDADE in ('FSR')
							and CF.DTA_ABERTURA BETWEEN {model.DataInicial.DataFiltroSQL(dbType, false)} AND {model.DataFinal.DataFiltroSQL(dbType, true)}) ";
                }
                else if (model.TipoOcorrencia == 1)
                {
                    // Same subquery as the FSR branch, with COD_ATIVIDADE 'ACO'.
                    filtro += $@" AND exists (select distinct CA.FICHA
								from CAC_ATIVIDADE CA
								where CA.EMPRESA = CF.EMPRESA
								and CA.REVENDA = CF.REVENDA
								and CA.FICHA = CF.FICHA
								and CA.COD_ATIVIDADE in ('ACO')
								and CF.DTA_ABERTURA BETWEEN {model.DataInicial.DataFiltroSQL(dbType, false)} AND {model.DataFinal.DataFiltroSQL(dbType, true)}) ";
                }
            }
            else
            {
                // Same subquery shape again, with COD_ATIVIDADE 'BFT'. This is the only activity
                // test on the sale path.
                filtro += $@" AND exists (select distinct CA.FICHA
								from CAC_ATIVIDADE CA
								where CA.EMPRESA = CF.EMPRESA
								and CA.REVENDA = CF.REVENDA
								and CA.FICHA = CF.FICHA
								and CA.COD_ATIVIDADE in ('BFT')
								and CF.DTA_ABERTURA BETWEEN {model.DataInicial.DataFiltroSQL(dbType, false)} AND {model.DataFinal.DataFiltroSQL(dbType, true)}) ";
            }

            // Applies to every query built here: TEMPERATURA 'I' is excluded, the opening date
            // must fall in the period, and :Empresa and :Revenda are always bound. Every parameter
            // object passed with this SQL must therefore carry Empresa and Revenda.
            filtro += $@" AND CF.TEMPERATURA not in ('I') AND 
						CF.DTA_ABERTURA BETWEEN {model.DataInicial.DataFiltroSQL(dbType, false)} AND {model.DataFinal.DataFiltroSQL(dbType, true)} 
						AND CF.EMPRESA = :Empresa
						AND CF.REVENDA = :Revenda ";

            // The conditions are appended last so that every join added above comes before the
            // WHERE clause.
            sql += filtro;
            return sql;
        }

        /// <summary>
        /// Returns the fichas behind one GraficoFluxo or GraficoMidia bar. TipoContato takes a
        /// GraficoFluxo Tipo, OrigemTrafego takes a GraficoMidia Tipo, and TipoVenda 'V' selects
        /// the sale rows instead of the flow rows. The SQL goes through FiltroGrafico with the same
        /// model, so the list carries every filter the bar was counted with.
        /// </summary>
        public List<DetalhesDashboard> DetalhesFluxo(DadosDashboardRequest model, string TipoContato = null, string OrigemTrafego = null, string TipoVenda = null)
        {
            // Any other value, including null, returns the flow rows.
            var vendaRealizada = TipoVenda == "V";

            // The select list reads FC, VM and FV, which are not joined here; FiltroGrafico adds
            // them because detalhes is true. DtaUltimoContato falls back to the latest
            // DTA_ATIVIDADE only when none of the ficha's activities has a DTA_CONTATO_REALIZADO.
            var select = @"select CF.FICHA as Ficha,
								FC.NOME as Nome,
								case CC.NOVO_USADO
								when 'N' then 'NOVO'
								when 'U' then 'USADO'
								else 'VENDA DIRETA'
								end Interesse,
								VM.DES_MODELO as DesModelo,
								(select COALESCE(max(DTA_CONTATO_REALIZADO), max(DTA_ATIVIDADE))
								from CAC_ATIVIDADE CA3
								where CA3.EMPRESA = CF.EMPRESA
								and CA3.REVENDA = CF.REVENDA
								and CA3.FICHA = CF.FICHA) as DtaUltimoContato,
								case CF.TEMPERATURA
								when 'A' then 'HOT'
								when 'B' then 'PROSPECT'
								when 'S' then 'INICIADO ATENDIMENTO'
								when 'D' then 'BUSCA E RESGATE'
								when 'E' then 'ENTREGUE'
								when 'F' then 'FATURADO'
								when 'I' then 'INATIVA'
								when 'K' then 'VENDA PERDIDA'
								when 'P' then 'NEGÓCIO FECHADO'
								when 'U' then 'FIRM ORDER'
								when 'X' then 'VENDA PERDIDA'
								end SituacaoAtual,
								FV.NOME as PessoaNome,
                                CF.CONTATO_PRINCIPAL as Contato,
                                FC.CLIENTE as Cliente
						  from CAC_FICHA CF
						inner join CAC_CONTATO CC on(CC.EMPRESA = CF.EMPRESA and CC.REVENDA = CF.REVENDA and CC.CONTATO = CF.CONTATO_PRINCIPAL)
						inner join CAC_FORMA_CONTATO CFC on(CFC.EMPRESA = CC.EMPRESA and CFC.FORMA_CONTATO = CC.FORMA_CONTATO) ";

            // Starts with its own WHERE so FiltroGrafico keeps it rather than substituting its
            // default, and the cases below only need to add AND clauses.
            var filtro = " WHERE CF.EMPRESA > 0 ";

            // Must stay in step with the conditions GraficoFluxo uses for the same Tipo strings.
            // Null or an unknown code leaves the contact type open.
            switch (TipoContato)
            {
                case "SR":
                    filtro += " AND CFC.TIPO_CONTATO = 'SHOW' ";
                    break;

                case "TEL":
                    filtro += " AND CFC.TIPO_CONTATO = 'TELR' ";
                    break;

                case "EMAIL":
                    filtro += " AND CFC.TIPO_CONTATO = 'EMAR' ";
                    break;

                case "LEAD":
                    filtro += " AND CFC.TIPO_CONTATO = 'LEAD' ";
                    break;

                case "PROSPECCAO":
                    filtro += " AND CFC.ATIVO_PASSIVO = 'A' ";
                    break;
            }

            // The origin join is added only when an origin is requested. It is an inner join, so
            // adding it every time would drop fichas that have no matching CAC_ORIGEM_TRAFEGO row.
            if (!string.IsNullOrEmpty(OrigemTrafego))
            {
                select += " inner join CAC_ORIGEM_TRAFEGO COT on(COT.EMPRESA = CC.EMPRESA and COT.ORIGEM_TRAFEGO = CC.ORIGEM_TRAFEGO) ";
                filtro += " AND COT.ORIGEM_TRAFEGO = :OrigemTrafego ";
            }

            // detalhes: true forces the detail joins even when model.Familia is -1, which the
            // select list above depends on.
            var sql = FiltroGrafico(model, select, filtro, vendaRealizada, detalhes: true);

            // OrigemTrafego is bound even when it is null; the SQL only refers to :OrigemTrafego
            // when a value was given.
            return DbContext.ObterLista<DetalhesDashboard>(sql, new { model.Consultor, model.DataFinal, model.DataInicial, model.Empresa, model.Familia, model.Interesse, model.Revenda, model.TipoFicha, model.TipoOcorrencia, model.Usuario, OrigemTrafego }, buffered: true);
        }

        /// <summary>
        /// Builds the query for one category of the monthly plan. With detalhes true it returns the
        /// detail columns; with false it returns a bare count(CF.FICHA) over the same FROM and
        /// WHERE, so a bar's count and its detail list cover the same rows. The caller must bind
        /// Empresa, Revenda, PrimeiroDiaMes, UltimoDiaMes and DataHoraCorrente; the last is used by
        /// the reservation tests.
        /// </summary>
        public string RetornaSQLPlanoMensal(string tipo, bool detalhes = true)
        {
            var selectDetalhes = "";
            // The detail columns read FC, FV and VM, which the shared FROM below always joins.
            if (detalhes)
            {
                selectDetalhes = @"select 
								CF.FICHA as Ficha,
								FC.NOME as Nome,
								case CC.NOVO_USADO
								when 'N' then 'NOVO'
								when 'U' then 'USADO'
								else 'VENDA DIRETA'
								end Interesse,
								VM.DES_MODELO as DesModelo,
								(select COALESCE(max(DTA_CONTATO_REALIZADO), max(DTA_ATIVIDADE))
								from CAC_ATIVIDADE CA3
								where CA3.EMPRESA = CF.EMPRESA
								and CA3.REVENDA = CF.REVENDA
								and CA3.FICHA = CF.FICHA) as DtaUltimoContato,
								case CF.TEMPERATURA
								when 'A' then 'HOT'
								when 'B' then 'PROSPECT'
								when 'S' then 'INICIADO ATENDIMENTO'
								when 'D' then 'BUSCA E RESGATE'
								when 'E' then 'ENTREGUE'
								when 'F' then 'FATURADO'
								when 'I' then 'INATIVA'
								when 'K' then 'VENDA PERDIDA'
								when 'P' then 'NEGÓCIO FECHADO'
								when 'U' then 'FIRM ORDER'
								when 'X' then 'VENDA PERDIDA'
								end SituacaoAtual,
								FV.NOME as PessoaNome,
                                CF.CONTATO_PRINCIPAL as Contato,
                                FC.CLIENTE as Cliente ";
            }
            else
            {
                // Count form, read by GraficoDashboardPlanoMensal through ExecuteScalar<long>.
                selectDetalhes = "select count(CF.FICHA) ";
            }

            // Both forms share this FROM clause. DEVVEI holds FAT_MOVIMENTO_CAPA rows with STATUS
            // 'F' for the proposal's contact, each optionally paired with another 'F' row pointing
            // to it through FATOPERACAO_ORIGINAL. A ficha qualifies when its order's chassi has
            // OFS.DTA_FATURA_FAB in the month, or the order's DTA_FATURAMENTO_NOTA falls in the
            // month.
            var select = selectDetalhes + @"
							from CAC_FICHA CF
						inner join CAC_CONTATO CC on(CC.EMPRESA = CF.EMPRESA and CC.REVENDA = CF.REVENDA and CC.CONTATO = CF.CONTATO_PRINCIPAL)
						inner join CAC_FORMA_CONTATO CFC on(CFC.EMPRESA = CC.EMPRESA and CFC.FORMA_CONTATO = CC.FORMA_CONTATO)
						inner join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
						inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)

					    left join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)
					    left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
						
					    left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
						left join OFI_FICHA_SEGUIMENTO ofs on (ofs.CHASSI = VPE.CHASSI)

					    left join CAC_INTERESSE CI on (CI.EMPRESA = CC.EMPRESA and CI.REVENDA = CC.REVENDA and CI.CONTATO = CC.CONTATO)
					    left join VEI_MODELO VM on (VM.EMPRESA = CC.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,CI.MODELO)))
						left join (select ORI.EMPRESA,
                                             ORI.REVENDA,
                                             ORI.CONTATO,
                                             ORI.FATOPERACAO,
                                             ORI.STATUS,
                                             FMC.DTA_PROCESSAMENTO as DtaDevolucao
                                        from FAT_MOVIMENTO_CAPA ORI
                                        left join (select FMC.EMPRESA,
                                                          FMC.REVENDA,
                                                          FMC.FATOPERACAO_ORIGINAL,
                                                          FMC.DTA_PROCESSAMENTO
                                                     from FAT_MOVIMENTO_CAPA FMC
                                                    where FMC.STATUS = 'F'
                                                  ) FMC on (FMC.EMPRESA = ORI.EMPRESA and FMC.REVENDA = ORI.REVENDA and FMC.FATOPERACAO_ORIGINAL = ORI.FATOPERACAO)
                                       where ORI.STATUS = 'F'
                                     ) DEVVEI on (DEVVEI.EMPRESA = VP.EMPRESA and DEVVEI.REVENDA = VP.REVENDA and DEVVEI.CONTATO = VP.CONTATO)
						where ((ofs.CHASSI is not null and OFS.DTA_FATURA_FAB BETWEEN :PrimeiroDiaMes AND :UltimoDiaMes) 
							or (VPE.PEDIDO is not null and VPE.DTA_FATURAMENTO_NOTA BETWEEN :PrimeiroDiaMes AND :UltimoDiaMes))  
                            AND CF.EMPRESA = :Empresa AND CF.REVENDA = :Revenda
							" + RetornaFiltroPlanoMensal(tipo) + @" ";

            return select;
        }

        public List<DetalhesDashboard> DetalhesPlanoMensal(DashboardPlanoMensalRequest model, string tipo)
        {
            // Uses the detail form, since detalhes defaults to true. DateTime.Now is read here, so
            // the reservation cut-off is the moment of this call, not that of an earlier chart
            // call.
            return DbContext.ObterLista<DetalhesDashboard>(RetornaSQLPlanoMensal(tipo), new { model.Empresa, model.Revenda, model.PrimeiroDiaMes, model.UltimoDiaMes, DataHoraCorrente = DateTime.Now }, buffered: true);
        }

        /// <summary>
        /// Returns the condition that selects one category, followed by FiltroAux's clauses that
        /// exclude the other categories. An unknown code returns an empty string, which leaves only
        /// the month, Empresa and Revenda tests.
        /// </summary>
        public string RetornaFiltroPlanoMensal(string tipo)
        {
            string filtro;
            switch (tipo)
            {
                case "A":
                    {
                        // DEVVEI's own WHERE keeps only STATUS 'F', so its STATUS is 'F' or null.
                        // Comparing the coalesced value with 'A' therefore keeps only fichas with
                        // no DEVVEI match.
                        filtro = " AND coalesce(DEVVEI.STATUS, 'A') = 'A' " + FiltroAux(tipo);
                        break;
                    }

                //Planos Disponíveis na Loja ou Em Trânsito
                case "D":
                    {
                        // D has no selecting condition of its own. It is whatever remains after
                        // FiltroAux removes the rows the other four categories select.
                        filtro = FiltroAux(tipo);
                        break;
                    }

                //Planos Reservados
                case "R":
                    {
                        // A reservation counts while DTA_FIM_RESERVA is later than
                        // DataHoraCorrente. Once the end is earlier than that instant, FiltroAux's
                        // reservation clause lets the vehicle appear in the other categories
                        // again.
                        filtro = " AND vv.RESERVADO = 'S' and vv.DTA_FIM_RESERVA > :DataHoraCorrente " + FiltroAux(tipo);
                        break;
                    }

                //Planos Negócio Fechado
                case "N":
                    {
                        // Proposal SITUACAO '1', '2' and '5' select this category. FiltroAux
                        // removes the same three values from every other category.
                        filtro = " AND vp.SITUACAO in ('1','2','5') " + FiltroAux(tipo);
                        break;
                    }

                //Planos Faturados
                case "F":
                    {
                        // Proposal SITUACAO '7' or '9' with no DEVVEI row. In the other
                        // categories, FiltroAux's F clause keeps those SITUACAO values only when
                        // DEVVEI.CONTATO is above zero, which requires a DEVVEI match.
                        filtro = " AND vp.SITUACAO in ('7','9') and DEVVEI.CONTATO is null " + FiltroAux(tipo);
                        break;
                    }

                // Unknown codes add no category condition, so every ficha that passes the month,
                // Empresa and Revenda tests is returned.
                default: filtro = ""; break;
            }

            return filtro;
        }

        /// <summary>
        /// Builds the exclusion clauses for category tipo. Each clause removes the rows another
        /// category selects and is skipped for the category it belongs to. Example: for 'R' the
        /// result holds the DEVVEI, N and F clauses but not the reservation clause, which
        /// RetornaFiltroPlanoMensal replaces with its own reservation test.
        /// </summary>
        public string FiltroAux(string tipo)
        {
            var filtro = "";

            // For every tipo except "A" and "F", a missing DEVVEI status is coalesced to 'A', so fichas
            // without a DEVVEI row are excluded.
            if (tipo != "A" && tipo != "F") { filtro += " AND coalesce(DEVVEI.STATUS, 'A') != 'A'  "; }

            // Removes vehicles whose reservation is still active from every category except R. A
            // reservation whose DTA_FIM_RESERVA is earlier than DataHoraCorrente no longer counts
            // as reserved.
            if (tipo != "R") { filtro += " AND (vv.RESERVADO != 'S' or (vv.RESERVADO = 'S' and vv.DTA_FIM_RESERVA < :DataHoraCorrente)) "; }

            // coalesce maps a missing proposal SITUACAO to '0', which is not in the list. Fichas
            // without a proposal therefore pass this test instead of failing a NULL comparison.
            if (tipo != "N") { filtro += " AND coalesce(vp.SITUACAO, '0') not in ('1','2','5')  "; }

            // Rows with SITUACAO '7' or '9' stay in other categories only when DEVVEI.CONTATO is
            // greater than zero. F itself selects the opposite case, where there is no DEVVEI row.
            if (tipo != "F") { filtro += @" AND (coalesce(vp.SITUACAO, '0') not in ('7','9') or (coalesce(vp.SITUACAO, '0') in ('7','9') AND DEVVEI.CONTATO > 0)) "; }

            // Every fragment starts with AND, so the result can follow any WHERE. At least two
            // clauses apply to every tipo, so the string is never empty.
            return filtro;
        }

        /// <summary>
        /// Runs the count form of RetornaSQLPlanoMensal once per category, in the order A, D, R, N,
        /// F. For each it appends the code, a label carrying the count, and the count itself to the
        /// parallel lists.
        /// </summary>
        public ColunaGraficoDashBoardSimples GraficoDashboardPlanoMensal(DashboardPlanoMensalRequest model)
        {
            var like = new ColunaGraficoDashBoardSimples();

            // Captured once and passed to all five queries, so every reservation test in this
            // chart uses the same cut-off.
            var dataHoraCorrente = DateTime.Now;
            long total;

            total = DbContext.ExecuteScalar<long>(RetornaSQLPlanoMensal("A", false), new { model.Empresa, model.Revenda, model.PrimeiroDiaMes, model.UltimoDiaMes, DataHoraCorrente = dataHoraCorrente });

            like.Tipo.Add("A");
            // The count appears in the label text as well as in Total. total is reused for the
            // next category, so the label has to be built before the next query overwrites it.
            like.Descricao.Add($"A FATURAR TDB ({total})");
            like.Total.Add(total);

            total = DbContext.ExecuteScalar<long>(RetornaSQLPlanoMensal("D", false), new { model.Empresa, model.Revenda, model.PrimeiroDiaMes, model.UltimoDiaMes, DataHoraCorrente = dataHoraCorrente });

            like.Tipo.Add("D");
            like.Descricao.Add($"DISPONÍVEL (ESTOQUE/TRANSITO) ({total})");
            like.Total.Add(total);

            total = DbContext.ExecuteScalar<long>(RetornaSQLPlanoMensal("R", false), new { model.Empresa, model.Revenda, model.PrimeiroDiaMes, model.UltimoDiaMes, DataHoraCorrente = dataHoraCorrente });

            like.Tipo.Add("R");
            like.Descricao.Add($"RESERVADO ({total})");
            like.Total.Add(total);

            total = DbContext.ExecuteScalar<long>(RetornaSQLPlanoMensal("N", false), new { model.Empresa, model.Revenda, model.PrimeiroDiaMes, model.UltimoDiaMes, DataHoraCorrente = dataHoraCorrente });

            like.Tipo.Add("N");
            like.Descricao.Add($"NEGÓCIO FECHADO ({total})");
            like.Total.Add(total);

            total = DbContext.ExecuteScalar<long>(RetornaSQLPlanoMensal("F", false), new { model.Empresa, model.Revenda, model.PrimeiroDiaMes, model.UltimoDiaMes, DataHoraCorrente = dataHoraCorrente });

            like.Tipo.Add("F");
            like.Descricao.Add($"FATURADO AO CLIENTE ({total})");
            like.Total.Add(total);

            return like;
        }

        /// <summary>
        /// Returns SQL that lists firm-order vehicles (PRO.FIRM_ORDER = 'S') in four queue states,
        /// one UNION ALL branch per state. Each branch tags its rows with a STATUS_FILA text, which
        /// the outer select turns into Imagem 0 to 3. A null or empty Familia leaves every family
        /// in. The caller binds :Empresa and :Revenda, plus :Familia when it is given.
        /// </summary>
        public string ConsultaFilaEspera(string Familia)
        {
            // Branches: SITUACAO 0 or 1 with a factory order but no chassi, or a chassi not yet in
            // VEI_VEICULO, gives COM RESERVA SEM CHASSI. SITUACAO 0, 1 or 8 with a chassi in
            // VEI_VEICULO gives COM RESERVA COM CHASSI, or CONFIRMADO when CHASSI_CONFIRMADO is
            // 'S' at SITUACAO 8. SITUACAO 4 with a chassi gives CONFIRMADO. TIPO_PEDIDO 'F'
            // outside 1, 4 and 9 with neither factory order nor chassi gives SEM RESERVA. Every
            // row therefore gets an Imagem.
            var select = @" SELECT DISTINCT CASE
                    WHEN FE.STATUS_FILA = 'SEM RESERVA' THEN 0 
                	   WHEN FE.STATUS_FILA = 'COM RESERVA SEM CHASSI' THEN 1 
                	   WHEN FE.STATUS_FILA = 'COM RESERVA COM CHASSI' THEN 2 
                	   WHEN FE.STATUS_FILA = 'CONFIRMADO' THEN 3 
                	   END Imagem, 
                	   FE.FICHA as Ficha, 
					   FE.CHASSI as Chassi,
					   FE.DES_MODELO as DesModelo,
					   FE.ANO_FABRICACAO as AnoFabricacao,
					   FE.ANO_MODELO as AnoModelo,
                       FE.DES_COR as DesCor,
                       FE.FAMILIA,
                       FE.ORDEM_PEDIDO
                FROM 
                   ( 
                      SELECT VP.EMPRESA, VP.REVENDA_ORIGEM, 
                           VP.PEDIDO, 
                           VP.STATUS_TRANSFERENCIA, 
                           CAST(VP.ORDEM_PEDIDO AS NUMERIC(8)) ORDEM_PEDIDO, 
                 		      coalesce(FV.NOME, '') CONSULTOR, 
                		        coalesce(FC.NOME, '') CLIENTE, 
                           VP.SITUACAO, 
                           'COM RESERVA SEM CHASSI' STATUS_FILA, 
                           '' CHASSI, 
                           VM.MODELO_SELROZO,
                		        VM.FAMILIA, 
                           VM.MODELO, 
                           VM.DES_MODELO, 
						   VP.ANO_FABRICACAO,
					       VP.ANO_MODELO,
                           VP.DTA_PROGRAMADA, 
                           VP.DTA_PROVAVEL, 
                           VP.DTA_FATURA, 
                           VP.DTA_FATURAMENTO_NOTA, 
                           VP.COR COR_EXTERNA, 
                           (SELECT DES_COR 
                            FROM VEI_COR 
                            WHERE EMPRESA = VP.EMPRESA 
                              AND COR = VP.COR) DES_COR, 
                           VP.COR_INTERNA, 
                           (SELECT VCI.DES_COR 
                            FROM VEI_COR_INTERNA VCI 
                            WHERE VCI.EMPRESA = VP.EMPRESA 
                              AND VCI.COR = VP.COR_INTERNA) DES_COR_INTERNA, 
                           CC.CLIENTE COD_CLIENTE, 
                          FV.VENDEDOR COD_VENDEDOR, 
                           CAF.FICHA, 
                           VP.DTA_PEDIDO, 
                           VP.DTA_VALIDACAO, 
                           VP.DTA_REVALIDACAO, 
                           CAF.CONTATO_PRINCIPAL CONTATO, 
                           PRO.PROPOSTA, 
                           coalesce((SELECT DIAS_VALIDADE 
                                   FROM TOY_PARAMETRO_REVALIDACAO 
                                   WHERE EMPRESA = PRO.EMPRESA 
                                     AND REVENDA = PRO.REVENDA 
                                     AND CODIGO_SERIE = VM.SERIE_CODE), 30) PRAZO_VALIDADE, PRO.VEICULO, VP.CHASSI_CONFIRMADO 
                      FROM VEI_PEDIDO VP 
                      INNER JOIN VEI_PROPOSTA PRO 
                             ON (VP.EMPRESA = PRO.EMPRESA 
                             AND VP.PEDIDO = PRO.PEDIDO 
                             AND PRO.FIRM_ORDER = 'S')
                      INNER JOIN CAC_FICHA CAF 
                             ON (CAF.EMPRESA = PRO.EMPRESA 
                             AND CAF.REVENDA = PRO.REVENDA 
                             AND CAF.CONTATO_PRINCIPAL = PRO.CONTATO) 
                      INNER JOIN CAC_CONTATO CC 
                             ON (CC.EMPRESA = PRO.EMPRESA 
                             AND CC.REVENDA = PRO.REVENDA 
                             AND CC.CONTATO = PRO.CONTATO) 
                      INNER JOIN VEI_MODELO VM 
                             ON (VM.EMPRESA = VP.EMPRESA 
                             AND VM.MODELO = VP.MODELO)
                      INNER JOIN FAT_VENDEDOR FV 
                             ON (FV.EMPRESA = PRO.EMPRESA 
                             AND FV.REVENDA = PRO.REVENDA 
                             AND FV.VENDEDOR = PRO.VENDEDOR) 
                      INNER JOIN FAT_CLIENTE FC 
                             ON  FC.CLIENTE = CC.CLIENTE 
                      WHERE VP.SITUACAO IN (0,1) 
                        AND ((VP.CHASSI IS NULL 
                       AND VP.PEDIDO_FABRICA IS NOT NULL) or  
                            (VP.CHASSI IS NOT NULL AND NOT EXISTS(
                            SELECT 1 FROM VEI_VEICULO VEI 
                            WHERE VEI.EMPRESA = PRO.EMPRESA and 
                                VEI.CHASSI = VP.CHASSI))) 
                      UNION ALL 
                      SELECT DISTINCT VP.EMPRESA, VP.REVENDA_ORIGEM, 
                           VP.PEDIDO, 
                           VP.STATUS_TRANSFERENCIA, 
                           CAST(VP.ORDEM_PEDIDO AS NUMERIC(8)) ORDEM_PEDIDO, 
                 		      coalesce(FV.NOME, '') CONSULTOR, 
                		        coalesce(FC.NOME, '') CLIENTE, 
                           VP.SITUACAO, 
                           case 
                           when VP.CHASSI_CONFIRMADO = 'S'
                           and VP.SITUACAO =8 then 'CONFIRMADO'
                             else 'COM RESERVA COM CHASSI' end as STATUS_FILA, 
                           CAST(VP.CHASSI AS VARCHAR(17)) CHASSI, 
                           VM.MODELO_SELROZO, 
                		        VM.FAMILIA, 
                           VM.MODELO, 
                           VM.DES_MODELO,
						   VP.ANO_FABRICACAO,
					       VP.ANO_MODELO, 
                           VP.DTA_PROGRAMADA, 
                           VP.DTA_PROVAVEL, 
                           VP.DTA_FATURA, 
                           VP.DTA_FATURAMENTO_NOTA, 
                           VP.COR COR_EXTERNA, 
                           (SELECT DES_COR 
                            FROM VEI_COR 
                            WHERE EMPRESA = VP.EMPRESA 
                              AND COR = VP.COR) DES_COR, 
                           VP.COR_INTERNA, 
                           (SELECT VCI.DES_COR 
                            FROM VEI_COR_INTERNA VCI 
                            WHERE VCI.EMPRESA = VP.EMPRESA 
                              AND VCI.COR = VP.COR_INTERNA) DES_COR_INTERNA, 
                           CC.CLIENTE COD_CLIENTE, 
                           FV.VENDEDOR COD_VENDEDOR, 
                           CAF.FICHA, 
                           VP.DTA_PEDIDO, 
                           VP.DTA_VALIDACAO, 
                           VP.DTA_REVALIDACAO, 
                           CAF.CONTATO_PRINCIPAL CONTATO, 
                           PRO.PROPOSTA, 
                           coalesce((SELECT DIAS_VALIDADE 
                                   FROM TOY_PARAMETRO_REVALIDACAO
                                   WHERE EMPRESA = PRO.EMPRESA 
                                     AND REVENDA = PRO.REVENDA 
                                     AND CODIGO_SERIE = VM.SERIE_CODE), 30) PRAZO_VALIDADE, PRO.VEICULO, VP.CHASSI_CONFIRMADO 
                      FROM VEI_PEDIDO VP 
                      INNER JOIN VEI_PROPOSTA PRO 
                             ON (VP.EMPRESA = PRO.EMPRESA 
                             AND VP.PEDIDO = PRO.PEDIDO 
                             AND PRO.FIRM_ORDER = 'S')
                      INNER JOIN CAC_FICHA CAF 
                             ON (CAF.EMPRESA = PRO.EMPRESA 
                             AND CAF.REVENDA = PRO.REVENDA 
                             AND CAF.CONTATO_PRINCIPAL = PRO.CONTATO) 
                      INNER JOIN CAC_CONTATO CC 
                             ON (CC.EMPRESA = PRO.EMPRESA 
                             AND CC.REVENDA = PRO.REVENDA 
                             AND CC.CONTATO = PRO.CONTATO) 
                      INNER JOIN VEI_MODELO VM 
                             ON (VM.EMPRESA = VP.EMPRESA 
                             AND VM.MODELO = VP.MODELO) 
                      INNER JOIN FAT_VENDEDOR FV 
                             ON (FV.EMPRESA = PRO.EMPRESA 
                             AND FV.REVENDA = PRO.REVENDA 
                             AND FV.VENDEDOR = PRO.VENDEDOR) 
                      INNER JOIN FAT_CLIENTE FC 
                             ON  FC.CLIENTE = CC.CLIENTE 
                      inner join VEI_VEICULO VEI 
                            on (VEI.EMPRESA = VP.EMPRESA and 
                                VEI.CHASSI = VP.CHASSI) 
                      WHERE VP.SITUACAO IN (0, 1, 8) 
                        AND VP.CHASSI IS NOT NULL 
                      UNION ALL 
                      SELECT VP.EMPRESA, VP.REVENDA_ORIGEM, 
                           VP.PEDIDO, 
                           VP.STATUS_TRANSFERENCIA, 
                           CAST(VP.ORDEM_PEDIDO AS NUMERIC(8)) ORDEM_PEDIDO, 
                 		      coalesce(FV.NOME, '') CONSULTOR, 
                		        coalesce(FC.NOME, '') CLIENTE, 
                           VP.SITUACAO, 
                           'CONFIRMADO' STATUS_FILA, 
                           CAST(VP.CHASSI AS VARCHAR(17)) CHASSI, 
                           VM.MODELO_SELROZO, 
                		        VM.FAMILIA, 
                           VM.MODELO, 
                           VM.DES_MODELO,
						   VP.ANO_FABRICACAO,
					       VP.ANO_MODELO, 
                           VP.DTA_PROGRAMADA, 
                           VP.DTA_PROVAVEL, 
                           VP.DTA_FATURA, 
                           VP.DTA_FATURAMENTO_NOTA, 
                           VP.COR COR_EXTERNA, 
                           (SELECT DES_COR 
                           FROM VEI_COR 
                            WHERE EMPRESA = VP.EMPRESA 
                              AND COR = VP.COR) DES_COR, 
                           VP.COR_INTERNA, 
                           (SELECT VCI.DES_COR
                            FROM VEI_COR_INTERNA VCI 
                            WHERE VCI.EMPRESA = VP.EMPRESA 
                             AND VCI.COR = VP.COR_INTERNA) DES_COR_INTERNA, 
                           CC.CLIENTE COD_CLIENTE, 
                           FV.VENDEDOR COD_VENDEDOR, 
                           CAF.FICHA, 
                           VP.DTA_PEDIDO, 
                           VP.DTA_VALIDACAO, 
                           VP.DTA_REVALIDACAO, 
                           CAF.CONTATO_PRINCIPAL CONTATO, 
                           PRO.PROPOSTA, 
                           coalesce((SELECT DIAS_VALIDADE 
                                   FROM TOY_PARAMETRO_REVALIDACAO 
                                   WHERE EMPRESA = PRO.EMPRESA 
                                     AND REVENDA = PRO.REVENDA 
                                     AND CODIGO_SERIE = VM.SERIE_CODE), 30) PRAZO_VALIDADE, PRO.VEICULO, VP.CHASSI_CONFIRMADO 
                      FROM VEI_PEDIDO VP 
                      INNER JOIN VEI_PROPOSTA PRO 
                             ON (VP.EMPRESA = PRO.EMPRESA 
                             AND VP.PEDIDO = PRO.PEDIDO 
                             AND PRO.FIRM_ORDER = 'S')
                      INNER JOIN CAC_FICHA CAF 
                             ON (CAF.EMPRESA = PRO.EMPRESA 
                             AND CAF.REVENDA = PRO.REVENDA 
                             AND CAF.CONTATO_PRINCIPAL = PRO.CONTATO) 
                      INNER JOIN CAC_CONTATO CC 
                             ON (CC.EMPRESA = PRO.EMPRESA 
                             AND CC.REVENDA = PRO.REVENDA 
                             AND CC.CONTATO = PRO.CONTATO) 
                      INNER JOIN VEI_MODELO VM 
                            ON (VM.EMPRESA = VP.EMPRESA 
                             AND VM.MODELO = VP.MODELO) 
                      INNER JOIN FAT_VENDEDOR FV 
                             ON (FV.EMPRESA = PRO.EMPRESA 
                             AND FV.REVENDA = PRO.REVENDA 
                             AND FV.VENDEDOR = PRO.VENDEDOR) 
                      INNER JOIN FAT_CLIENTE FC 
                             ON  FC.CLIENTE = CC.CLIENTE 
                      WHERE VP.SITUACAO IN (4) 
                        AND VP.CHASSI IS NOT NULL 
                      UNION ALL 
                      SELECT VP.EMPRESA, VP.REVENDA_ORIGEM, 
                           VP.PEDIDO, 
                           VP.STATUS_TRANSFERENCIA, 
                          CAST(VP.ORDEM_PEDIDO AS NUMERIC(8)) ORDEM_PEDIDO, 
                 		      coalesce(FV.NOME, '') CONSULTOR, 
                		        coalesce(FC.NOME, '') CLIENTE, 
                           VP.SITUACAO, 
                           'SEM RESERVA' STATUS_FILA, 
                           CAST(VP.CHASSI AS VARCHAR(17)) CHASSI, 
                           VM.MODELO_SELROZO, 
                		        VM.FAMILIA, 
                           VM.MODELO, 
                           VM.DES_MODELO, 
						   VP.ANO_FABRICACAO,
					       VP.ANO_MODELO,
                           VP.DTA_PROGRAMADA, 
                           VP.DTA_PROVAVEL, 
                           VP.DTA_FATURA, 
                           VP.DTA_FATURAMENTO_NOTA, 
                           VP.COR COR_EXTERNA, 
                           (SELECT DES_COR 
                            FROM VEI_COR 
                            WHERE EMPRESA = VP.EMPRESA 
                              AND COR = VP.COR) DES_COR, 
                           VP.COR_INTERNA, 
                           (SELECT VCI.DES_COR 
                            FROM VEI_COR_INTERNA VCI 
                            WHERE VCI.EMPRESA = VP.EMPRESA 
                              AND VCI.COR = VP.COR_INTERNA) DES_COR_INTERNA, 
                           CC.CLIENTE COD_CLIENTE, 
                           FV.VENDEDOR COD_VENDEDOR, 
                           CAF.FICHA, 
                           VP.DTA_PEDIDO, 
                           VP.DTA_VALIDACAO, 
                           VP.DTA_REVALIDACAO, 
                           CAF.CONTATO_PRINCIPAL CONTATO, 
                           PRO.PROPOSTA, 
                           coalesce((SELECT DIAS_VALIDADE 
                                   FROM TOY_PARAMETRO_REVALIDACAO 
                                   WHERE EMPRESA = PRO.EMPRESA 
                                     AND REVENDA = PRO.REVENDA 
                                     AND CODIGO_SERIE = VM.SERIE_CODE), 30) PRAZO_VALIDADE, PRO.VEICULO, VP.CHASSI_CONFIRMADO 
                      FROM VEI_PEDIDO VP 
                      INNER JOIN VEI_PROPOSTA PRO 
                             ON (VP.EMPRESA = PRO.EMPRESA 
                             AND VP.PEDIDO = PRO.PEDIDO 
                             AND PRO.FIRM_ORDER = 'S')
                      INNER JOIN CAC_FICHA CAF 
                             ON (CAF.EMPRESA = PRO.EMPRESA 
                             AND CAF.REVENDA = PRO.REVENDA 
                             AND CAF.CONTATO_PRINCIPAL = PRO.CONTATO) 
                      INNER JOIN CAC_CONTATO CC 
                             ON (CC.EMPRESA = PRO.EMPRESA 
                             AND CC.REVENDA = PRO.REVENDA 
                             AND CC.CONTATO = PRO.CONTATO) 
                      INNER JOIN VEI_MODELO VM 
                             ON (VM.EMPRESA = VP.EMPRESA 
                             AND VM.MODELO = VP.MODELO) 
                      INNER JOIN FAT_VENDEDOR FV 
                             ON (FV.EMPRESA = PRO.EMPRESA 
                             AND FV.REVENDA = PRO.REVENDA 
                             AND FV.VENDEDOR = PRO.VENDEDOR) 
                      INNER JOIN FAT_CLIENTE FC 
                             ON  FC.CLIENTE = CC.CLIENTE 
                      WHERE VP.TIPO_PEDIDO = 'F' 
                        AND (VP.SITUACAO NOT IN(1,4,9)   
                        AND VP.PEDIDO_FABRICA IS NULL 
                        AND VP.CHASSI IS NULL) 
                   ) FE  WHERE FE.EMPRESA = :Empresa AND FE.REVENDA_ORIGEM = :Revenda ";

            // The family test goes after the derived table's own WHERE and reads FE.FAMILIA, the
            // VEI_MODELO family. It must be appended before ORDER BY, which has to stay last.
            // FE.FAMILIA and FE.ORDEM_PEDIDO are in the select list because SELECT DISTINCT
            // requires that of ORDER BY columns.
            if (!string.IsNullOrEmpty(Familia))
            {
                select += " AND FE.FAMILIA = :Familia ";
            }

            select += " ORDER BY FE.FAMILIA, FE.ORDEM_PEDIDO ";

            return select;
        }

        /// <summary>
        /// Runs the queue query once and counts its rows per Imagem in memory, producing four bars
        /// in order 0 to 3. Every row carries one of those four codes, so the totals add up to the
        /// number of rows returned.
        /// </summary>
        public ColunaGraficoDashBoardSimples GraficoDashboardFilaEspera(DadosDashboardSimplificadoRequest model)
        {
            var like = new ColunaGraficoDashBoardSimples();

            // model is passed as the parameter object. Its Familia is also read here to decide
            // whether ConsultaFilaEspera adds the :Familia condition.
            var select = DbContext.ObterLista<DetalhesVeiculoDashboard>(ConsultaFilaEspera(model.Familia), model, buffered: true);

            // Imagem is compared with string codes, so DetalhesDashboardFilaEspera must receive
            // the same strings for its list to match these counts.
            var total = select.Where(x => x.Imagem == "0").ToList().Count;

            like.Tipo.Add("0");
            like.Descricao.Add($"SEM RESERVA ({total})");
            like.Total.Add(total);

            total = select.Where(x => x.Imagem == "1").ToList().Count;

            like.Tipo.Add("1");
            like.Descricao.Add($"COM RESERVA E SEM CHASSI ({total})");
            like.Total.Add(total);

            total = select.Where(x => x.Imagem == "2").ToList().Count;

            like.Tipo.Add("2");
            like.Descricao.Add($"COM RESERVA E COM CHASSI ({total})");
            like.Total.Add(total);

            total = select.Where(x => x.Imagem == "3").ToList().Count;

            like.Tipo.Add("3");
            like.Descricao.Add($"CONFIRMADO ({total})");
            like.Total.Add(total);

            return like;
        }

        /// <summary>
        /// Counts fichas at TEMPERATURA 'U' whose proposal is a firm order and whose order's
        /// DTA_VALIDACAO is earlier than the moment of the call. The result has the count and a
        /// flag saying whether the count is above zero.
        /// </summary>
        public FichasFirmOrdersExpiradosResult FichasFirmOrdersExpirados(int Empresa, int Revenda)
        {
            var like = new FichasFirmOrdersExpiradosResult();

            // coalesce treats a missing FIRM_ORDER as 'N', so only an explicit 'S' qualifies. The
            // join to VEI_PEDIDO is inner, so proposals without an order are not counted.
            var select = @"select count(0)
                        from CAC_FICHA CF
                        inner
                        join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)
                        inner join VEI_PEDIDO VPE on(VPE.EMPRESA = VP.EMPRESA and VPE.PEDIDO = VP.PEDIDO)
                        where CF.TEMPERATURA = 'U'
                        and coalesce(VP.FIRM_ORDER, 'N') = 'S'
                        and CF.EMPRESA = :Empresa
                        and CF.REVENDA = :Revenda
                        and VPE.DTA_VALIDACAO < :DataHoraCorrente ";

            // DataHoraCorrente is read at the call, and the test is strictly earlier-than, so an
            // order whose validation time equals that instant is not counted.
            like.Total = DbContext.ExecuteScalar<long>(select, new { Empresa, Revenda, DataHoraCorrente = DateTime.Now });
            // Derived from the count, so the flag and Total always agree.
            like.PossuiFichaExpirada = like.Total > 0;

            return like;
        }

        /// <summary>
        /// Reruns the whole queue query and keeps the rows whose Imagem equals the given code.
        /// Every row carries 0 to 3, so any other code, or null, returns an empty list.
        /// </summary>
        public List<DetalhesVeiculoDashboard> DetalhesDashboardFilaEspera(DadosDashboardSimplificadoRequest model, string Imagem)
        {
            var select = DbContext.ObterLista<DetalhesVeiculoDashboard>(ConsultaFilaEspera(model.Familia), model, buffered: true);

            return select.Where(x => x.Imagem == Imagem).ToList();
        }

        /// <summary>
        /// Returns SQL that classifies vehicle orders into a STATUS_VEICULO text and maps it to two
        /// codes, IMAGEM and ORDENACAO. The string is returned with the outer derived table X still
        /// open. The Familia condition is appended inside the CV WHERE, and only then does ' ) X
        /// ORDER BY ORDENACAO, CHASSI ' close it, so the appends must keep that order.
        /// </summary>
        public string ConsultaControleVeiculosNovos(string Familia)
        {
            // IMAGEM: RECEBIDO DE TRANSFERENCIA 0, DISPONÍVEL 1, RESERVADO 2, LIBERADO
            // TRANSFERÊNCIA 3, TRANSFERIDO 4, NEGÓCIO FECHADO 5, PRÉ-RESERVADO 6. ORDENACAO:
            // NEGÓCIO FECHADO 1, RESERVADO 2, PRÉ-RESERVADO 3, DISPONÍVEL 4, LIBERADO
            // TRANSFERÊNCIA 5, RECEBIDO DE TRANSFERENCIA 6, TRANSFERIDO 7. A null status leaves
            // both codes null. The first CV branch covers SITUACAO 5, or 0 with a factory order.
            // The second covers 1, 4 and 8, or 2 with a factory order; its status CASE takes the
            // first matching rule.
            var select = @"SELECT DISTINCT 
                      IMAGEM as Imagem, 
					  FICHA as Ficha,
                      CHASSI as Chassi, 
                      DES_MODELO as DesModelo, 
                      ANO_FABRICACAO as AnoFabricacao, 
                      ANO_MODELO as AnoModelo, 
                      DES_COR as DesCor, 
                      ORDENACAO as Ordenacao
                  FROM(SELECT 
                        		 CASE 
                        			WHEN CV.STATUS_VEICULO = 'RECEBIDO DE TRANSFERENCIA' THEN 0 
                        			WHEN CV.STATUS_VEICULO = 'DISPONÍVEL' THEN 1 
                        			WHEN CV.STATUS_VEICULO = 'RESERVADO' THEN 2 
                        			WHEN CV.STATUS_VEICULO = 'LIBERADO TRANSFERÊNCIA' THEN 3 
                        			WHEN CV.STATUS_VEICULO = 'TRANSFERIDO' THEN 4 
                        			WHEN CV.STATUS_VEICULO = 'NEGÓCIO FECHADO' THEN 5 
                        			WHEN CV.STATUS_VEICULO = 'PRÉ-RESERVADO' THEN 6 
                        		 END IMAGEM, 
                        		 CASE 
                        			WHEN CV.STATUS_VEICULO = 'RECEBIDO DE TRANSFERENCIA' THEN 6 
                        			WHEN CV.STATUS_VEICULO = 'DISPONÍVEL' THEN 4 
                        			WHEN CV.STATUS_VEICULO = 'RESERVADO' THEN 2 
                        			WHEN CV.STATUS_VEICULO = 'LIBERADO TRANSFERÊNCIA' THEN 5 
                        			WHEN CV.STATUS_VEICULO = 'TRANSFERIDO' THEN 7 
                        			WHEN CV.STATUS_VEICULO = 'NEGÓCIO FECHADO' THEN 1 
                        			WHEN CV.STATUS_VEICULO = 'PRÉ-RESERVADO' THEN 3 
                        		 END ORDENACAO, 
                            CV.EMPRESA, 
                            CV.PEDIDO, 
                        	   CV.REVENDA, 
                        	   CV.SITUACAO, 
                        	   CV.STATUS_VEICULO, 
                        	   CV.CHASSI, 
							   CV.FICHA,
                            CV.FAMILIA, 
                        	   CV.MODELO, 
                        	   CV.DES_MODELO, 
                        	   CV.ANO_FABRICACAO, 
                            CASE 
                        	   WHEN CV.ANO_MODELO = '0' THEN ''
                        	   ELSE CV.ANO_MODELO 
                            END ANO_MODELO, 
                        	   CV.DTA_PROGRAMADA, 
                        	   CV.DTA_PROVAVEL, 
                        	   CV.DTA_FATURA, 
                        	   CV.ORDEM_PEDIDO, 
                        	   CV.COR, 
                        	   CV.DES_COR, 
                        	   CV.COR_INTERNA, 
                        	   CV.DES_COR_INTERNA, 
                            CV.REVENDA_TRANSF_SELROZO, 
                            CV.REVENDA_PROPOSTA, 
                            CASE 
                             WHEN (CV.SITUACAO = 'PLANO MENSAL') THEN 9 
                        			WHEN (CV.PODE_TRANSFERIR = 'SIM' AND CV.STATUS_VEICULO = 'DISPONÍVEL' AND CV.SITUACAO = 'EM ESTOQUE') THEN 2 
                        			WHEN (CV.PODE_TRANSFERIR = 'SIM' and CV.SITUACAO = 'EM ESTOQUE' and CV.REVENDA_PROPOSTA <> CV.REVENDA) then 2 
                             WHEN (COALESCE(CV.REVENDA_TRANSF_SELROZO, 0) > 0) THEN 3 
                             ELSE 9 
                           END PODE_TRANSFERIR, 
                            CV.DTA_FATURAMENTO_NOTA, 
                            CASE 
                             WHEN (CV.SITUACAO = 'PLANO MENSAL') THEN 9 
                        			WHEN (CV.RESERVA = 'SIM' AND CV.STATUS_VEICULO = 'DISPONÍVEL' AND (CV.SITUACAO = 'EM ESTOQUE' OR CV.SITUACAO = 'EM TRÂNSITO')) THEN 0 
                             WHEN (CV.RESERVA = 'NAO') THEN 1 
                             ELSE 9 
                            END RESERVA, 
                            PROPOSTA 
                        FROM 
                        	( 
                         SELECT DISTINCT V.EMPRESA, 
                             V.REVENDA_ORIGEM REVENDA, 
                             CAST(V.PEDIDO AS VARCHAR(6)) PEDIDO,
                        			'PLANO MENSAL' SITUACAO, 
                        			CAST( 
                             CASE  
                             WHEN V.SITUACAO = 0 AND V.TIPO_PEDIDO = 'F' AND V.PEDIDO_FABRICA IS NOT NULL THEN 'RESERVADO'
                             WHEN V.SITUACAO = 5 THEN 'DISPONÍVEL'
                             END AS varchar(25)) STATUS_VEICULO,
                             CASE
                             WHEN V.SITUACAO <> '5' THEN VEI.CHASSI 
                             ELSE ''
                             END CHASSI, 
							 null FICHA,
                             M.FAMILIA, 
                        			M.MODELO, 
                        			M.DES_MODELO, 
                        			V.ANO_FABRICACAO, 
                        			CAST(V.ANO_MODELO AS VARCHAR(4)) ANO_MODELO, 
                        			V.DTA_PROGRAMADA, 
                        			V.DTA_PROVAVEL, 
                        			V.DTA_FATURA, 
                             V.DTA_FATURAMENTO_NOTA, 
                        			V.ORDEM_PEDIDO, 
                             V.COR, 
                        			(SELECT DES_COR 
                        				FROM VEI_COR 
                        				WHERE EMPRESA = V.EMPRESA 
                        				AND COR = V.COR) DES_COR, 
                             V.COR_INTERNA, 
                        			(SELECT VCI.DES_COR 
                        				FROM VEI_COR_INTERNA VCI 
                        				WHERE VCI.EMPRESA = V.EMPRESA 
                        				AND VCI.COR = V.COR_INTERNA) DES_COR_INTERNA, 
                             VEI.REVENDA_TRANSF_SELROZO, 
                        			CAST( 
                             CASE 
                             WHEN (SELECT DISTINCT FMV.VEICULO 
                                   FROM FAT_MOVIMENTO_CAPA FMC 
                                   INNER JOIN FAT_MOVIMENTO_VEICULO FMV ON 
                                          (FMV.EMPRESA = FMC.EMPRESA AND 
                                           FMV.REVENDA = FMC.REVENDA AND 
                                           FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL AND 
                                           FMV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL AND 
                                           FMV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO AND 
                                           FMV.CONTADOR = FMC.CONTADOR) 
                                   WHERE FMV.VEICULO = VEI.VEICULO 
                                     AND FMV.EMPRESA = VEI.EMPRESA 
                                     AND FMC.STATUS = 'F'
                                     AND FMV.TIPO_TRANSACAO IN (SELECT TIPO_TRANSACAO 
                                                                FROM FAT_TIPO_TRANSACAO 
                                                                WHERE TIPO = 'S' 
                                                                  AND SUBTIPO_TRANSACAO = 'T')) IS NULL THEN 'SIM'
                             ELSE 'NAO'
                             END AS VARCHAR(3)) PODE_TRANSFERIR, 
                        			CAST( 
                             CASE 
                             WHEN (VEI.DTA_RESERVA IS NULL) THEN 'SIM'
                             ELSE 'NAO'
                             END AS VARCHAR(3)) RESERVA,
                             V.STATUS_TRANSFERENCIA, 
                             PRO.PROPOSTA, 
                             PRO.REVENDA as REVENDA_PROPOSTA, 
                             '' TEMPERATURA 
                        	FROM VEI_MODELO M, 
                        			 VEI_PEDIDO V 
                        	LEFT OUTER JOIN VEI_VEICULO VEI 
                        			      	ON (VEI.EMPRESA = V.EMPRESA) 
                        				     AND (VEI.CHASSI = V.CHASSI) 
                         LEFT JOIN VEI_PROPOSTA PRO 
                               ON (V.EMPRESA = PRO.EMPRESA 
                               AND V.PEDIDO = PRO.PEDIDO 
                               AND PRO.SITUACAO <> 8) 
                        	WHERE V.EMPRESA = M.EMPRESA 
                        		AND V.MODELO = M.MODELO 
                        		AND (V.SITUACAO = 5 
                            OR (V.SITUACAO = 0 AND V.PEDIDO_FABRICA IS NOT NULL)) 
                        	UNION ALL 
                         SELECT DISTINCT V.EMPRESA, 
                             V.REVENDA_ORIGEM REVENDA, 
                             CASE 
                             WHEN V.PEDIDO IS NOT NULL THEN CAST(V.PEDIDO AS varchar(6)) 
                             ELSE ''
                        			END PEDIDO, 
                             CAST(CASE 
                             WHEN (VEI.SITUACAO = 'ES' or V.SITUACAO = 8) THEN
                              'EM ESTOQUE'
                             WHEN (V.SITUACAO in (1,2,4)) THEN 'EM TRÂNSITO'
                             ELSE ''
                             END AS VARCHAR(20)) SITUACAO, 
                             CAST( 
                             CASE 
                             WHEN V.SITUACAO = 4 and V.CHASSI_CONFIRMADO = 'S' and CF.TEMPERATURA = 'P' then 'NEGÓCIO FECHADO'
                             WHEN V.SITUACAO = 8 AND PRO.VEICULO IS NOT NULL  AND CF.TEMPERATURA = 'P' THEN 'NEGÓCIO FECHADO' 
                             WHEN (VEI.DTA_RESERVA IS NOT NULL) THEN 'PRÉ-RESERVADO'
                             WHEN PRO.SITUACAO not in (7, 8, 9) and PRO.PROPOSTA is not null then 'PRÉ-RESERVADO'
                             WHEN VEI.REVENDA_TRANSF_SELROZO > 0 THEN 'LIBERADO TRANSFERÊNCIA' 
                             WHEN V.STATUS_TRANSFERENCIA = 'R' THEN 'RECEBIDO DE TRANSFERENCIA'
                             WHEN V.STATUS_TRANSFERENCIA = 'T' THEN 'TRANSFERIDO'
                             WHEN V.SITUACAO in (1, 4) AND V.TIPO_PEDIDO = 'F' THEN 'RESERVADO'
                             WHEN V.SITUACAO = 8 AND VEI.DTA_RESERVA IS NOT NULL  THEN 'RESERVADO'
                             WHEN V.SITUACAO IN (2, 8) THEN 'DISPONÍVEL' 
                             WHEN (SELECT VS.SITUACAO FROM VEI_SITUACAO VS WHERE VS.EMPRESA = VEI.EMPRESA AND VEI.SITUACAO = VS.SITUACAO AND VS.LOCALIZACAO = 'E' AND VS.DISP_VENDA = 'S') IS NOT NULL THEN 'DISPONÍVEL'
                             END AS varchar(25)) STATUS_VEICULO, 
                             CASE 
                             WHEN V.SITUACAO <> '5' THEN V.CHASSI 
                             ELSE ''
                             END CHASSI, 
							 CF.FICHA,
                             M.FAMILIA, 
                             M.MODELO, 
                             M.DES_MODELO, 
                             V.ANO_FABRICACAO, 
                             CAST(V.ANO_MODELO AS VARCHAR(4)) ANO_MODELO, 
                             V.DTA_PROGRAMADA, 
                             V.DTA_PROVAVEL, 
                             V.DTA_FATURA, 
                             V.DTA_FATURAMENTO_NOTA, 
                             V.ORDEM_PEDIDO, 
                             V.COR, 
                             (SELECT DES_COR 
                              FROM VEI_COR 
                              WHERE EMPRESA = V.EMPRESA 
                                AND COR = V.COR) DES_COR, 
                             V.COR_INTERNA, 
                             (SELECT VCI.DES_COR 
                             FROM VEI_COR_INTERNA VCI 
                              WHERE VCI.EMPRESA = V.EMPRESA 
                                AND VCI.COR = V.COR_INTERNA) DES_COR_INTERNA, 
                             VEI.REVENDA_TRANSF_SELROZO, 
                             CAST( 
                             CASE 
                             WHEN (SELECT DISTINCT FMV.VEICULO 
                                   FROM FAT_MOVIMENTO_CAPA FMC 
                                   INNER JOIN FAT_MOVIMENTO_VEICULO FMV ON 
                                      (FMV.EMPRESA = FMC.EMPRESA AND 
                                       FMV.REVENDA = FMC.REVENDA AND 
                                      FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL AND 
                                       FMV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL AND 
                                       FMV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO AND 
                                       FMV.CONTADOR = FMC.CONTADOR) 
                                   WHERE FMV.VEICULO = VEI.VEICULO 
                                   AND FMV.EMPRESA = VEI.EMPRESA 
                                   AND FMC.STATUS = 'F'
                                   AND FMV.TIPO_TRANSACAO IN (SELECT TIPO_TRANSACAO 
                                                FROM FAT_TIPO_TRANSACAO 
                                                WHERE TIPO = 'S'
                                                  AND SUBTIPO_TRANSACAO = 'T')) IS NULL THEN 'SIM'
                             ELSE 'NAO'
                             END AS VARCHAR(3)) PODE_TRANSFERIR, 
                             CAST( 
                             CASE 
                             WHEN (VEI.DTA_RESERVA IS NULL) THEN 'SIM'
                             ELSE 'NAO'
                             END AS VARCHAR(3)) RESERVA, 
                             V.STATUS_TRANSFERENCIA, 
                             PRO.PROPOSTA, 
                             PRO.REVENDA as REVENDA_PROPOSTA, 
                             cf.TEMPERATURA 
                          FROM VEI_MODELO M, 
                               VEI_PEDIDO V 
                          LEFT JOIN VEI_VEICULO VEI 
                                      ON (VEI.EMPRESA = V.EMPRESA) 
                                     AND (VEI.CHASSI = V.CHASSI) 
                          LEFT JOIN VEI_PROPOSTA PRO 
                                      ON (V.EMPRESA = PRO.EMPRESA 
                                     AND V.PEDIDO = PRO.PEDIDO 
                                     AND PRO.SITUACAO <> 8) 
                          left join CAC_FICHA CF on 
                                   (cf.EMPRESA = pro.EMPRESA 
                                    and cf.REVENDA = pro.REVENDA 
                                    and cf.CONTATO_PRINCIPAL = pro.CONTATO) 
                          WHERE V.EMPRESA = M.EMPRESA 
                            AND V.MODELO = M.MODELO 
                            AND (V.SITUACAO in (1, 4, 8) 
                            OR  (V.SITUACAO = 2 AND V.PEDIDO_FABRICA IS NOT NULL)) 
                        	) CV WHERE (CV.EMPRESA = :Empresa AND CV.REVENDA = :Revenda) ";

            // Tests CV.FAMILIA inside the derived table, before the closing parenthesis that is
            // appended below.
            if (!string.IsNullOrEmpty(Familia))
            {
                select += " AND CV.FAMILIA = :Familia ";
            }

            select += " ) X ORDER BY ORDENACAO, CHASSI ";

            return select;
        }

        /// <summary>
        /// Selects one chart code's rows by Imagem or by Ordenacao; both tests name the same
        /// statuses. 'L' is LIBERADO TRANSFERÊNCIA. 'D' gathers DISPONÍVEL and RECEBIDO DE
        /// TRANSFERENCIA. 'R' gathers RESERVADO and PRÉ-RESERVADO. 'T' is TRANSFERIDO and 'N' is
        /// NEGÓCIO FECHADO. Rows without a status match no code, but an unknown code returns the
        /// whole list, those rows included.
        /// </summary>
        public List<DetalhesVeiculoDashboard> FiltraSituacaoControleVeiculos(List<DetalhesVeiculoDashboard> lista, string Tipo) => Tipo switch
        {
            "L" => lista.Where(x => x.Imagem == "3" || x.Ordenacao == "5").ToList(),
            "D" => lista.Where(x => x.Imagem == "0" || x.Imagem == "1" || x.Ordenacao == "6" || x.Ordenacao == "4").ToList(),
            "R" => lista.Where(x => x.Imagem == "2" || x.Imagem == "6" || x.Ordenacao == "2" || x.Ordenacao == "3").ToList(),
            "T" => lista.Where(x => x.Imagem == "4" || x.Ordenacao == "7").ToList(),
            "N" => lista.Where(x => x.Imagem == "5" || x.Ordenacao == "1").ToList(),
            _ => lista
        };

        /// <summary>
        /// Runs the query once and counts it five times in memory with the filter
        /// DetalhesControleVeiculosNovos also uses. For the same data, each bar's total equals the
        /// length of that detail list for its code.
        /// </summary>
        public ColunaGraficoDashBoardSimples GraficoDashboardControleVeiculosNovos(DadosDashboardSimplificadoRequest model)
        {
            var like = new ColunaGraficoDashBoardSimples();

            // model supplies :Empresa, :Revenda and, when Familia is set, :Familia.
            var select = DbContext.ObterLista<DetalhesVeiculoDashboard>(ConsultaControleVeiculosNovos(model.Familia), model, buffered: true);

            var total = FiltraSituacaoControleVeiculos(select, "L").Count;

            like.Tipo.Add("L");
            like.Descricao.Add($"LIBERADOS ({total})");
            like.Total.Add(total);

            total = FiltraSituacaoControleVeiculos(select, "D").Count;

            like.Tipo.Add("D");
            like.Descricao.Add($"DISPONÍVEIS ({total})");
            like.Total.Add(total);

            total = FiltraSituacaoControleVeiculos(select, "R").Count;

            like.Tipo.Add("R");
            like.Descricao.Add($"RESERVADOS ({total})");
            like.Total.Add(total);

            total = FiltraSituacaoControleVeiculos(select, "T").Count;

            like.Tipo.Add("T");
            like.Descricao.Add($"TRANSFERIDOS ({total})");
            like.Total.Add(total);

            total = FiltraSituacaoControleVeiculos(select, "N").Count;

            like.Tipo.Add("N");
            like.Descricao.Add($"NEGÓCIOS FECHADOS ({total})");
            like.Total.Add(total);

            return like;
        }

        /// <summary>
        /// Reruns the full query on each call rather than reusing a chart result, then applies the
        /// chart's filter for Tipo.
        /// </summary>
        public List<DetalhesVeiculoDashboard> DetalhesControleVeiculosNovos(DadosDashboardSimplificadoRequest model, string Tipo)
        {
            var select = DbContext.ObterLista<DetalhesVeiculoDashboard>(ConsultaControleVeiculosNovos(model.Familia), model, buffered: true);

            return FiltraSituacaoControleVeiculos(select, Tipo);
        }

        /// <summary>
        /// Builds SQL for fichas in the workflow temperatures. The SHOW derived table gives each
        /// ficha's highest ID_ATIVIDADE among activities not in STATUS 'P' whose providência uses a
        /// contact form of type SHOW; IdAtividade is null when there is none. Depending on the
        /// filters, the caller binds Consultor, DataHoraCorrente and FiltroDataHora as well as
        /// Empresa and Revenda.
        /// </summary>
        public string ConsultaWorkflow(DashboardWorkflowRequest model)
        {
            var select = @"select 
								CF.FICHA as Ficha,
								FC.NOME as Nome,
								case CC.NOVO_USADO
								when 'N' then 'NOVO'
								when 'U' then 'USADO'
								else 'VENDA DIRETA'
								end Interesse,
								VM.DES_MODELO as DesModelo,
								(select COALESCE(max(DTA_CONTATO_REALIZADO), max(DTA_ATIVIDADE))
								from CAC_ATIVIDADE CA3
								where CA3.EMPRESA = CF.EMPRESA
								and CA3.REVENDA = CF.REVENDA
								and CA3.FICHA = CF.FICHA) as DtaUltimoContato,
								case CF.TEMPERATURA
								when 'A' then 'HOT'
								when 'B' then 'PROSPECT'
								when 'S' then 'INICIADO ATENDIMENTO'
								when 'D' then 'BUSCA E RESGATE'
								when 'E' then 'ENTREGUE'
								when 'F' then 'FATURADO'
								when 'I' then 'INATIVA'
								when 'K' then 'VENDA PERDIDA'
								when 'P' then 'NEGÓCIO FECHADO'
								when 'U' then 'FIRM ORDER'
								when 'X' then 'VENDA PERDIDA'
								end SituacaoAtual,
								FV.NOME as PessoaNome,
                                CF.TEMPERATURA as Temperatura,
                                SHOW.ID_ATIVIDADE as IdAtividade
                        from CAC_FICHA CF

                        inner join CAC_CONTATO CC on (CC.EMPRESA = CF.EMPRESA and CC.REVENDA = CF.REVENDA and CC.CONTATO = CF.CONTATO_PRINCIPAL)

						left join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
						left join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)

						left join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)
                        left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
					    left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
						left join CAC_INTERESSE CI on (CI.EMPRESA = CC.EMPRESA and CI.REVENDA = CC.REVENDA and CI.CONTATO = CC.CONTATO)
						left join VEI_MODELO VM on (VM.EMPRESA = CC.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,CI.MODELO)))

                        left join (select max(CA.ID_ATIVIDADE) as ID_ATIVIDADE,
                                CA.EMPRESA,
                                CA.REVENDA,
                                CA.FICHA
                            from CAC_ATIVIDADE CA
                            inner join (select CP.EMPRESA,
                                CP.REVENDA,
                                CP.CONTATO,
                                CP.PROVIDENCIA,
                                CP.FORMA_CONTATO
                                from CAC_PROVIDENCIA CP) CP on (CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
                            inner join (select CFC.EMPRESA, CFC.FORMA_CONTATO from CAC_FORMA_CONTATO CFC where CFC.TIPO_CONTATO = 'SHOW') CFC on (CFC.EMPRESA = CP.EMPRESA and CFC.FORMA_CONTATO = CP.FORMA_CONTATO)
                            where CA.STATUS <> 'P'
                            group by CA.EMPRESA,
                            CA.REVENDA,
                            CA.FICHA) SHOW on (SHOW.EMPRESA = CF.EMPRESA and SHOW.REVENDA = CF.REVENDA and SHOW.FICHA = CF.FICHA) WHERE CF.EMPRESA = :Empresa AND CF.REVENDA = :Revenda ";

            // HorasSelecao 0 lists fichas at A, B and D with no time window. Any other code keeps
            // only A and B, and requires a PH1, PH2 or HPP activity scheduled between
            // DataHoraCorrente and FiltroDataHora. Temperature D is excluded in that case, so the
            // BUSCA E RESGATE bar is then always zero.
            if (model.HorasSelecao == 0)
            {
                select += " AND CF.TEMPERATURA in ('A', 'B', 'D') ";
            }
            else
            {
                // The EXISTS matches the activity on contact and on ficha, and requires CA.STATUS
                // to be null, so activities with any status set do not count.
                select += @" AND CF.TEMPERATURA in ('A', 'B') and EXISTS (select CF.FICHA
                            from CAC_ATIVIDADE CA
                            where CF.EMPRESA = CA.EMPRESA
                                and CF.REVENDA = CA.REVENDA
                                and CF.CONTATO_PRINCIPAL = CA.CONTATO
                                and CF.FICHA = CA.FICHA
                                and CA.STATUS is null
                                and CA.COD_ATIVIDADE in ('PH1', 'PH2', 'HPP')
                                and CA.DTA_CONTATO_AGENDADO 
                                between :DataHoraCorrente and :FiltroDataHora) ";
            }

            // Any negative Consultor means every seller here, since the test is > -1.
            // FiltroGrafico skips its seller test only for exactly -1.
            if (model.Consultor > -1)
            {
                select += " AND CC.USUARIO_ENCAMINHADO = :Consultor ";
            }

            // Same Interesse mapping as FiltroGrafico: 0, 1 and 2 become 'N', 'U' and 'C', and
            // other values add nothing.
            switch (model.Interesse)
            {
                case 0:
                    select += " AND CC.NOVO_USADO = 'N' ";
                    break;

                case 1:
                    select += " AND CC.NOVO_USADO = 'U' ";
                    break;

                case 2:
                    select += " AND CC.NOVO_USADO = 'C' ";
                    break;
            }

            return select;
        }

        /// <summary>
        /// Temperature D goes to 'B' and A to 'H'. Temperature B is split by the SHOW activity: 'P'
        /// when IdAtividade is null or 0, 'PF' when it is positive. Any other code returns the
        /// whole list.
        /// </summary>
        public List<DashboardWorkflowResult> FiltraWorkFlow(List<DashboardWorkflowResult> lista, string Tipo) => Tipo switch
        {
            "B" => lista.Where(x => x.Temperatura == "D").ToList(),
            "H" => lista.Where(x => x.Temperatura == "A").ToList(),
            "P" => lista.Where(x => x.Temperatura == "B" && (x.IdAtividade ?? 0) == 0).ToList(),
            "PF" => lista.Where(x => x.Temperatura == "B" && (x.IdAtividade ?? 0) > 0).ToList(),
            _ => lista
        };

        /// <summary>
        /// The query runs once, and all four counts come from FiltraWorkFlow over the same list.
        /// For example, HorasSelecao 2 called at 14:00 binds a window from 14:00 to 22:00.
        /// </summary>
        public ColunaGraficoDashBoardSimples GraficoWorkflow(DashboardWorkflowRequest model)
        {
            var like = new ColunaGraficoDashBoardSimples();

            var dataHoraCorrente = DateTime.Now;
            // A new parameter object is needed because the SQL uses DataHoraCorrente and
            // FiltroDataHora, which the request does not carry. Both come from the single
            // dataHoraCorrente value, and they are bound even for HorasSelecao 0, where the SQL
            // does not use them.
            var select = DbContext.ObterLista<DashboardWorkflowResult>(ConsultaWorkflow(model), new { model.Empresa, model.Revenda, model.Interesse, model.Consultor, DataHoraCorrente = dataHoraCorrente, FiltroDataHora = RetornaHoraSelecao(dataHoraCorrente, model.HorasSelecao) }, buffered: true);

            var total = FiltraWorkFlow(select, "B").Count;

            like.Tipo.Add("B");
            like.Descricao.Add($"BUSCA E RESGATE ({total})");
            like.Total.Add(total);

            total = FiltraWorkFlow(select, "H").Count;

            like.Tipo.Add("H");
            like.Descricao.Add($"HOT ({total})");
            like.Total.Add(total);

            total = FiltraWorkFlow(select, "P").Count;

            like.Tipo.Add("P");
            like.Descricao.Add($"PROSPECT ({total})");
            like.Total.Add(total);

            total = FiltraWorkFlow(select, "PF").Count;

            like.Tipo.Add("PF");
            like.Descricao.Add($"PROSPECT FLUXO ({total})");
            like.Total.Add(total);

            return like;
        }

        /// <summary>
        /// Rebuilds the same parameters with a fresh DateTime.Now, so the detail window starts at
        /// this call, not at the chart's call.
        /// </summary>
        public List<DashboardWorkflowResult> DetalhesWorkflow(DashboardWorkflowRequest model, string Tipo)
        {
            var dataHoraCorrente = DateTime.Now;
            var select = DbContext.ObterLista<DashboardWorkflowResult>(ConsultaWorkflow(model), new { model.Empresa, model.Revenda, model.Interesse, model.Consultor, DataHoraCorrente = dataHoraCorrente, FiltroDataHora = RetornaHoraSelecao(dataHoraCorrente, model.HorasSelecao) }, buffered: true);

            return FiltraWorkFlow(select, Tipo);
        }

        /// <summary>
        /// Builds SQL for fichas at TEMPERATURA 'D' whose latest EBR activity (highest ID_ATIVIDADE
        /// per ficha) is scheduled between DataInicial and DataFinal. The EBR derived table is an
        /// inner join, so fichas with no EBR activity are excluded. CA is joined back to that
        /// single activity, so the date test reads only it. The SHOW derived table works as in
        /// ConsultaWorkflow and fills IdAtividade.
        /// </summary>
        public string ConsultaBuscaResgate(DashboardBuscaResgateRequest model)
        {
            var select = @"SELECT 
                                CF.FICHA as Ficha,
								FC.NOME as Nome,
								case CC.NOVO_USADO
								when 'N' then 'NOVO'
								when 'U' then 'USADO'
								else 'VENDA DIRETA'
								end Interesse,
								VM.DES_MODELO as DesModelo,
								(select COALESCE(max(DTA_CONTATO_REALIZADO), max(DTA_ATIVIDADE))
								from CAC_ATIVIDADE CA3
								where CA3.EMPRESA = CF.EMPRESA
								and CA3.REVENDA = CF.REVENDA
								and CA3.FICHA = CF.FICHA) as DtaUltimoContato,
								case CF.TEMPERATURA
								when 'A' then 'HOT'
								when 'B' then 'PROSPECT'
								when 'S' then 'INICIADO ATENDIMENTO'
								when 'D' then 'BUSCA E RESGATE'
								when 'E' then 'ENTREGUE'
								when 'F' then 'FATURADO'
								when 'I' then 'INATIVA'
								when 'K' then 'VENDA PERDIDA'
								when 'P' then 'NEGÓCIO FECHADO'
								when 'U' then 'FIRM ORDER'
								when 'X' then 'VENDA PERDIDA'
								end SituacaoAtual,
								FV.NOME as PessoaNome,
                                SHOW.ID_ATIVIDADE as IdAtividade
                      FROM CAC_FICHA CF
                     INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = CF.EMPRESA AND
                                                  CC.REVENDA = CF.REVENDA AND
                                                  CC.CONTATO = CF.CONTATO_PRINCIPAL)
                     INNER JOIN (SELECT max(CA.ID_ATIVIDADE) AS ID_ATIVIDADE,
                                        CA.EMPRESA,
                                        CA.REVENDA,
                                        CA.FICHA
                                   FROM CAC_ATIVIDADE CA
                                  WHERE CA.COD_ATIVIDADE = 'EBR'
                                  GROUP BY CA.EMPRESA, CA.REVENDA, CA.FICHA) EBR ON (EBR.EMPRESA =
                                                                                    CF.EMPRESA AND
                                                                                    EBR.REVENDA =
                                                                                    CF.REVENDA AND
                                                                                    EBR.FICHA =
                                                                                    CF.FICHA)
                     INNER JOIN CAC_ATIVIDADE CA ON (CA.EMPRESA = CF.EMPRESA AND
                                                    CA.REVENDA = CF.REVENDA AND
                                                    CA.FICHA = CF.FICHA AND
                                                    CA.ID_ATIVIDADE = EBR.ID_ATIVIDADE)
                      LEFT JOIN (SELECT max(CA.ID_ATIVIDADE) AS ID_ATIVIDADE,
                                        CA.EMPRESA,
                                        CA.REVENDA,
                                        CA.FICHA
                                   FROM CAC_ATIVIDADE CA
                                  WHERE CA.COD_ATIVIDADE = 'TCO'
                                    AND CA.COD_TENTATIVA = 'EBR'
                                  GROUP BY CA.EMPRESA, CA.REVENDA, CA.FICHA) TCO ON (TCO.EMPRESA =
                                                                                    CF.EMPRESA AND
                                                                                    TCO.REVENDA =
                                                                                    CF.REVENDA AND
                                                                                    TCO.FICHA =
                                                                                    CF.FICHA)
																																
						left join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
						left join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
						left join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)
                        left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
					    left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
						left join CAC_INTERESSE CI on (CI.EMPRESA = CC.EMPRESA and CI.REVENDA = CC.REVENDA and CI.CONTATO = CC.CONTATO)
						left join VEI_MODELO VM on (VM.EMPRESA = CC.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,CI.MODELO)))

                        left join (select max(CA.ID_ATIVIDADE) as ID_ATIVIDADE,
                                CA.EMPRESA,
                                CA.REVENDA,
                                CA.FICHA
                            from CAC_ATIVIDADE CA
                            inner join (select CP.EMPRESA,
                                CP.REVENDA,
                                CP.CONTATO,
                                CP.PROVIDENCIA,
                                CP.FORMA_CONTATO
                                from CAC_PROVIDENCIA CP) CP on (CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
                            inner join (select CFC.EMPRESA, CFC.FORMA_CONTATO from CAC_FORMA_CONTATO CFC where CFC.TIPO_CONTATO = 'SHOW') CFC on (CFC.EMPRESA = CP.EMPRESA and CFC.FORMA_CONTATO = CP.FORMA_CONTATO)
                            where CA.STATUS <> 'P'
                            group by CA.EMPRESA,
                            CA.REVENDA,
                            CA.FICHA) SHOW on (SHOW.EMPRESA = CF.EMPRESA and SHOW.REVENDA = CF.REVENDA and SHOW.FICHA = CF.FICHA)

                     WHERE CF.EMPRESA = :Empresa AND CF.REVENDA = :Revenda AND CF.TEMPERATURA = 'D' AND CA.DTA_CONTATO_AGENDADO BETWEEN :DataInicial AND :DataFinal ";

            // Same Interesse mapping as FiltroGrafico. This query has no seller filter.
            switch (model.Interesse)
            {
                case 0:
                    select += " AND CC.NOVO_USADO = 'N' ";
                    break;

                case 1:
                    select += " AND CC.NOVO_USADO = 'U' ";
                    break;

                case 2:
                    select += " AND CC.NOVO_USADO = 'C' ";
                    break;
            }

            return select;
        }

        /// <summary>
        /// 'C' keeps fichas with no SHOW activity (IdAtividade null or 0) and 'A' keeps those with
        /// one, so the two codes split the list with no overlap. Any other code returns it whole.
        /// </summary>
        public List<DashboardBuscaResgateResult> FiltraBuscaResgate(List<DashboardBuscaResgateResult> lista, string Tipo) => Tipo switch
        {
            "C" => lista.Where(x => (x.IdAtividade ?? 0) == 0).ToList(),
            "A" => lista.Where(x => (x.IdAtividade ?? 0) > 0).ToList(),
            _ => lista
        };

        /// <summary>
        /// One query, two in-memory counts. model is the parameter object and must supply Empresa,
        /// Revenda, DataInicial and DataFinal.
        /// </summary>
        public ColunaGraficoDashBoardSimples GraficoBuscaResgate(DashboardBuscaResgateRequest model)
        {
            var like = new ColunaGraficoDashBoardSimples();

            var select = DbContext.ObterLista<DashboardBuscaResgateResult>(ConsultaBuscaResgate(model), model, buffered: true);

            var total = FiltraBuscaResgate(select, "C").Count;

            like.Tipo.Add("C");
            like.Descricao.Add($"AGUARDANDO CONTATO ({total})");
            like.Total.Add(total);

            total = FiltraBuscaResgate(select, "A").Count;

            like.Tipo.Add("A");
            like.Descricao.Add($"CONTRATADAS ({total})");
            like.Total.Add(total);

            return like;
        }

        /// <summary>
        /// Reruns ConsultaBuscaResgate and applies the chart's filter, so the list matches the
        /// chosen bar for the same data.
        /// </summary>
        public List<DashboardBuscaResgateResult> DetalhesBuscaResgate(DashboardBuscaResgateRequest model, string Tipo)
        {
            var select = DbContext.ObterLista<DashboardBuscaResgateResult>(ConsultaBuscaResgate(model), model, buffered: true);

            return FiltraBuscaResgate(select, Tipo);
        }

        /// <summary>
        /// Groups one seller's proposals whose contact has NOVO_USADO 'N', issued within the
        /// period, by family description. For each group it computes the average value, the average
        /// discount, and the discount as a percentage of value. Consultor is always bound, so the
        /// request must name one seller; -1 is not treated as "all sellers" here.
        /// </summary>
        public DashboardValoresPraticadosResult GraficoValoresPraticados(DashboardValoresVeiculosFaturadosRequest model)
        {
            var like = new DashboardValoresPraticadosResult();

            // Each proposal is joined to one negotiation: NEGOCIACAO_FINAL, or 1 when that is
            // null. VF is a left join, so proposals without a resolved family are grouped under a
            // null Descricao. Missing discounts count as 0 through COALESCE.
            var select = @"SELECT Count(0) as Quantidade,
                        VF.DES_FAMILIA as Descricao,
                        SUM(VN.VAL_VEICULO) as ValorVeiculo,
                        SUM(COALESCE(VN.VAL_DESCONTO, 0)) as ValorDesconto
                        FROM VEI_PROPOSTA VP
                        inner join VEI_NEGOCIACAO VN on(VN.EMPRESA = VP.EMPRESA AND VN.REVENDA = VP.REVENDA AND VN.PROPOSTA = VP.PROPOSTA and VN.NEGOCIACAO = coalesce(VP.NEGOCIACAO_FINAL, 1))
                        inner join CAC_CONTATO CC on(VP.EMPRESA = CC.EMPRESA and VP.REVENDA = CC.REVENDA and VP.CONTATO = CC.CONTATO)
                        inner join CAC_FICHA CF on(CF.EMPRESA = VP.EMPRESA and CF.REVENDA = VP.REVENDA and CF.CONTATO_PRINCIPAL = VP.CONTATO)
                        left join VEI_VEICULO VV on(VV.EMPRESA = CF.EMPRESA and VV.VEICULO = VP.VEICULO)
                        left join VEI_PEDIDO VPE on(CF.EMPRESA = VPE.EMPRESA AND VP.PEDIDO = VPE.PEDIDO)
                        left join CAC_INTERESSE CI on(CI.EMPRESA = CF.EMPRESA and CI.REVENDA = CF.REVENDA and CI.CONTATO = CF.CONTATO_PRINCIPAL)
                        left join VEI_MODELO VM on(VM.EMPRESA = CF.EMPRESA and VM.MODELO = COALESCE(VV.MODELO, coalesce(VPE.MODELO, CI.MODELO)))
                        left join VEI_MODELO_COR VMC on(VMC.EMPRESA = VM.EMPRESA and VMC.MODELO = VM.MODELO and VMC.ANO_FABRICACAO = VM.BUILD_YEAR and VMC.ANO_MODELO = VM.MODEL_YEAR and VMC.COR = coalesce(VV.COR, coalesce(VPE.COR, CI.COR)))
                        left join VEI_COR VC on(VC.EMPRESA = VMC.EMPRESA and VC.COR = VMC.COR)
                        left join VEI_MODELO_COR_INTERNA VMCI on(VMCI.EMPRESA = VM.EMPRESA and VMCI.MODELO = VM.MODELO and VMCI.ANO_FABRICACAO = VM.BUILD_YEAR and VMCI.ANO_MODELO = VM.MODEL_YEAR and VMCI.COR_EXTERNA = coalesce(VV.COR, coalesce(VPE.COR, CI.COR)) and VMCI.COR = coalesce(VV.COR_INTERNA, coalesce(VPE.COR_INTERNA, CI.COR_INTERNA)))
                        left join VEI_COR_INTERNA VCI on(VCI.EMPRESA = VMC.EMPRESA and VCI.COR = VMCI.COR)
                        left join VEI_FAMILIA VF on(VF.EMPRESA = VM.EMPRESA AND VF.FAMILIA = VM.FAMILIA)
                        Where CC.NOVO_USADO = 'N'
                            and VP.EMPRESA = :Empresa
                            and VP.REVENDA = :Revenda
                            and VP.DTA_EMISSAO BETWEEN :DataInicial and :DataFinal
                            and CC.USUARIO_ENCAMINHADO = :Consultor
                            group by VF.DES_FAMILIA ";

            // model supplies :Empresa, :Revenda, :DataInicial, :DataFinal and :Consultor.
            var consultaValoresPraticados = DbContext.ObterLista<ConsultaValoresPraticados>(select, model, buffered: true);

            // Every group holds at least one row, so Quantidade is never zero in the divisions
            // below. Example: 2 vehicles totalling 200000 with 10000 discount give averages of
            // 100000 and 5000.
            foreach (var item in consultaValoresPraticados)
            {
                like.Descricao.Add(item.Descricao + $" ({item.Quantidade})");
                like.MediaFaturada.Add(item.ValorVeiculo / item.Quantidade);
                like.MediaDesconto.Add(item.ValorDesconto / item.Quantidade);
                // The percentage is taken on the group totals, not averaged per vehicle. With the
                // figures above, 10000 × 100 / 200000 = 5.
                like.PercentualDesconto.Add((item.ValorDesconto * 100) / item.ValorVeiculo);
            }

            return like;
        }

        /// <summary>
        /// Builds SQL for one seller's NOVO_USADO 'N' proposals issued between DataInicial and
        /// DataFinal, joined to their final negotiation (or 1), payment rows and payment condition.
        /// VEI_PAGAMENTO and FAT_CONDICAO_PAGAMENTO are inner joins, so proposals without a payment
        /// row are left out, and each payment row of a proposal yields its own result row.
        /// </summary>
        public string ConsultaVeiculosFaturados()
        {
            var select = @"SELECT CF.FICHA as Ficha,
								FC.NOME as Nome,
								case CC.NOVO_USADO
								when 'N' then 'NOVO'
								when 'U' then 'USADO'
								else 'VENDA DIRETA'
								end Interesse,
								VM.DES_MODELO as DesModelo,
								(select COALESCE(max(DTA_CONTATO_REALIZADO), max(DTA_ATIVIDADE))
								from CAC_ATIVIDADE CA3
								where CA3.EMPRESA = CF.EMPRESA
								and CA3.REVENDA = CF.REVENDA
								and CA3.FICHA = CF.FICHA) as DtaUltimoContato,
								case CF.TEMPERATURA
								when 'A' then 'HOT'
								when 'B' then 'PROSPECT'
								when 'S' then 'INICIADO ATENDIMENTO'
								when 'D' then 'BUSCA E RESGATE'
								when 'E' then 'ENTREGUE'
								when 'F' then 'FATURADO'
								when 'I' then 'INATIVA'
								when 'K' then 'VENDA PERDIDA'
								when 'P' then 'NEGÓCIO FECHADO'
								when 'U' then 'FIRM ORDER'
								when 'X' then 'VENDA PERDIDA'
								end SituacaoAtual,
								FV.NOME as PessoaNome 
                            FROM VEI_PROPOSTA VP
                            inner join VEI_NEGOCIACAO VN on (VN.EMPRESA = VP.EMPRESA AND VN.REVENDA = VP.REVENDA AND VN.PROPOSTA = VP.PROPOSTA and VN.NEGOCIACAO = coalesce(VP.NEGOCIACAO_FINAL,1))
                            inner join CAC_CONTATO CC on (VP.EMPRESA = CC.EMPRESA and VP.REVENDA = CC.REVENDA and VP.CONTATO = CC.CONTATO)
                            inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                            inner join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                            inner join CAC_FICHA CF on (CF.EMPRESA = VP.EMPRESA and CF.REVENDA = VP.REVENDA and CF.CONTATO_PRINCIPAL = VP.CONTATO)
                            inner join VEI_PAGAMENTO VPG on (VPG.EMPRESA = VP.EMPRESA AND VPG.REVENDA = VP.REVENDA AND VPG.PROPOSTA = VP.PROPOSTA and VPG.NEGOCIACAO = coalesce(VP.NEGOCIACAO_FINAL,1))
                            inner join FAT_CONDICAO_PAGAMENTO FCP on (FCP.EMPRESA = VPG.EMPRESA and FCP.CONDICAO = VPG.CONDICAO)
                            left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
                            left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
                            left join CAC_INTERESSE CI on (CI.EMPRESA = CC.EMPRESA and CI.REVENDA = CC.REVENDA and CI.CONTATO = CC.CONTATO)
                            left join VEI_MODELO VM on (VM.EMPRESA = CC.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,CI.MODELO)))
                            Where CC.NOVO_USADO = 'N'
                                and VP.EMPRESA = :Empresa
                                and VP.REVENDA = :Revenda
                                and VP.DTA_EMISSAO BETWEEN :DataInicial and :DataFinal
                                and CC.USUARIO_ENCAMINHADO = :Consultor ";

            return select;
        }

        /// <summary>
        /// Any row with Avaliacao above 0 goes only to 'UT', because every other code needs
        /// Avaliacao null or 0. With TipoPagto 'N' and ConsorcioVeiculo 'N' or null: Alienacao 'N'
        /// or null gives 'F', 'S' gives 'L'. With any other TipoPagto: ConsorcioVeiculo 'S' gives
        /// 'C', 'N' or null gives 'RP'. Rows outside these combinations are counted in no bar.
        /// </summary>
        public List<DashboardVeiculosFaturadosResult> FiltraVeiculosFaturados(List<DashboardVeiculosFaturadosResult> lista, string tipo) => tipo switch
        {
            "F" => lista.Where(x => x.TipoPagto == 'N' && (x.Alienacao ?? 'N') == 'N' && (x.ConsorcioVeiculo ?? 'N') == 'N' && (x.Avaliacao ?? 0) == 0).ToList(),
            "C" => lista.Where(x => x.TipoPagto != 'N' && (x.ConsorcioVeiculo ?? 'N') == 'S' && (x.Avaliacao ?? 0) == 0).ToList(),
            "L" => lista.Where(x => x.TipoPagto == 'N' && x.Alienacao == 'S' && (x.ConsorcioVeiculo ?? 'N') == 'N' && (x.Avaliacao ?? 0) == 0).ToList(),
            "RP" => lista.Where(x => x.TipoPagto != 'N' && (x.ConsorcioVeiculo ?? 'N') == 'N' && (x.Avaliacao ?? 0) == 0).ToList(),
            "UT" => lista.Where(x => (x.Avaliacao ?? 0) > 0).ToList(),
            _ => lista
        };

        /// <summary>
        /// One query, five in-memory counts through FiltraVeiculosFaturados, so for the same data
        /// each bar equals DetalhesVeiculosFaturados for its code.
        /// </summary>
        public ColunaGraficoDashBoardSimples GraficoVeiculosFaturados(DashboardValoresVeiculosFaturadosRequest model)
        {
            var like = new ColunaGraficoDashBoardSimples();

            // ConsultaVeiculosFaturados takes no arguments; all filtering comes from the binds
            // that model supplies.
            var select = DbContext.ObterLista<DashboardVeiculosFaturadosResult>(ConsultaVeiculosFaturados(), model, buffered: true);

            var total = FiltraVeiculosFaturados(select, "F").Count;

            like.Tipo.Add("F");
            like.Descricao.Add($"FINANCIAMENTO ({total})");
            like.Total.Add(total);

            total = FiltraVeiculosFaturados(select, "C").Count;

            like.Tipo.Add("C");
            like.Descricao.Add($"CONSÓRCIO ({total})");
            like.Total.Add(total);

            total = FiltraVeiculosFaturados(select, "L").Count;

            like.Tipo.Add("L");
            like.Descricao.Add($"LEASING ({total})");
            like.Total.Add(total);

            total = FiltraVeiculosFaturados(select, "RP").Count;

            like.Tipo.Add("RP");
            like.Descricao.Add($"RECURSOS PRÓPRIOS ({total})");
            like.Total.Add(total);

            total = FiltraVeiculosFaturados(select, "UT").Count;

            like.Tipo.Add("UT");
            like.Descricao.Add($"USADO NA TROCA ({total})");
            like.Total.Add(total);

            return like;
        }

        public List<DashboardVeiculosFaturadosResult> DetalhesVeiculosFaturados(DashboardValoresVeiculosFaturadosRequest model, string tipo)
        {
            var select = DbContext.ObterLista<DashboardVeiculosFaturadosResult>(ConsultaVeiculosFaturados(), model, buffered: true);

            return FiltraVeiculosFaturados(select, tipo);
        }

        /// <summary>
        /// Builds SQL for one seller's fichas in one family, with no date filter. Interesse is
        /// compared directly with CC.NOVO_USADO, whose values elsewhere in this class are 'N', 'U'
        /// and 'C', not the numeric codes FiltroGrafico maps. VF.FAMILIA is tested in the WHERE
        /// clause, so the left join to VEI_FAMILIA behaves as an inner one and fichas without a
        /// resolved family are excluded.
        /// </summary>
        public string ConsultaFichas()
        {
            var select = @"Select 
                                CF.FICHA as Ficha,
								FC.NOME as Nome,
								case CC.NOVO_USADO
                                when 'N' then 'NOVO'
								when 'U' then 'USADO'
								else 'VENDA DIRETA'
								end Interesse,
                                VM.DES_MODELO,
								(select COALESCE(max(DTA_CONTATO_REALIZADO), max(DTA_ATIVIDADE))
								from CAC_ATIVIDADE CA3
                                where CA3.EMPRESA = CF.EMPRESA
                                and CA3.REVENDA = CF.REVENDA
                                and CA3.FICHA = CF.FICHA) as DtaUltimoContato,
								case CF.TEMPERATURA
                                when 'A' then 'HOT'
								when 'B' then 'PROSPECT'
								when 'S' then 'INICIADO ATENDIMENTO'
								when 'D' then 'BUSCA E RESGATE'
								when 'E' then 'ENTREGUE'
								when 'F' then 'FATURADO'
								when 'I' then 'INATIVA'
								when 'K' then 'VENDA PERDIDA'
								when 'P' then 'NEGÓCIO FECHADO'
								when 'U' then 'FIRM ORDER'
								when 'X' then 'VENDA PERDIDA'
								end SituacaoAtual,
                                FV.NOME as PessoaNome,
                                CF.TEMPERATURA as Temperatura
                    FROM CAC_FICHA CF
                    inner join CAC_CONTATO CC on(CC.EMPRESA = CF.EMPRESA and CC.REVENDA = CF.REVENDA and CC.CONTATO = CF.CONTATO_PRINCIPAL)
                    inner join FAT_CLIENTE FC on(FC.CLIENTE = CC.CLIENTE)
                    inner join FAT_VENDEDOR FV on(FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                    left join VEI_PROPOSTA VP on(VP.EMPRESA = CC.EMPRESA and VP.REVENDA = CC.REVENDA and VP.CONTATO = CC.CONTATO)
                    left join VEI_VEICULO VV on(VV.EMPRESA = CF.EMPRESA and VV.VEICULO = VP.VEICULO)
                    left join VEI_PEDIDO VPE on(CF.EMPRESA = VPE.EMPRESA AND VP.PEDIDO = VPE.PEDIDO)
                    left join CAC_INTERESSE CI on(CI.EMPRESA = CF.EMPRESA and CI.REVENDA = CF.REVENDA and CI.CONTATO = CF.CONTATO_PRINCIPAL)
                    left join VEI_MODELO VM on(VM.EMPRESA = CF.EMPRESA and VM.MODELO = COALESCE(VV.MODELO, coalesce(VPE.MODELO, CI.MODELO)))
                    left join VEI_FAMILIA VF on(VF.EMPRESA = VM.EMPRESA AND VF.FAMILIA = VM.FAMILIA)
                    Where CC.NOVO_USADO = :Interesse
                    and CF.EMPRESA = :Empresa
                    and CF.REVENDA = :Revenda
                    and CC.USUARIO_ENCAMINHADO = :Consultor
                    and VF.FAMILIA = :Familia ";

            return select;
        }

        /// <summary>
        /// 'V' keeps temperatures F and V, 'A' keeps I, X and K, and 'VP' keeps all five, so the VP
        /// total always equals V plus A. Other temperatures fall in no bar, but an unknown code
        /// returns the whole list, those rows included.
        /// </summary>
        public List<DashboardFichasResult> FiltraFichas(List<DashboardFichasResult> lista, string tipo) => tipo switch
        {
            "V" => lista.Where(x => x.Temperatura == "F" || x.Temperatura == "V").ToList(),
            "A" => lista.Where(x => x.Temperatura == "I" || x.Temperatura == "X" || x.Temperatura == "K").ToList(),
            "VP" => lista.Where(x => x.Temperatura == "F" || x.Temperatura == "V" || x.Temperatura == "I" || x.Temperatura == "X" || x.Temperatura == "K").ToList(),
            _ => lista
        };

        /// <summary>
        /// One query, three in-memory counts through FiltraFichas, so each bar matches
        /// DetalhesFichas for its code.
        /// </summary>
        public ColunaGraficoDashBoardSimples GraficoFichas(DashboardFichasRequest model)
        {
            var like = new ColunaGraficoDashBoardSimples();

            // model must supply Interesse, Empresa, Revenda, Consultor and Familia, all of which
            // ConsultaFichas binds unconditionally.
            var select = DbContext.ObterLista<DashboardFichasResult>(ConsultaFichas(), model, buffered: true);

            var total = FiltraFichas(select, "V").Count;

            like.Tipo.Add("V");
            like.Descricao.Add($"VENDA ({total})");
            like.Total.Add(total);

            total = FiltraFichas(select, "A").Count;

            like.Tipo.Add("A");
            like.Descricao.Add($"EM ANDAMENTO ({total})");
            like.Total.Add(total);

            total = FiltraFichas(select, "VP").Count;

            like.Tipo.Add("VP");
            like.Descricao.Add($"VENDA PERDIDA ({total})");
            like.Total.Add(total);

            return like;
        }

        public List<DashboardFichasResult> DetalhesFichas(DashboardFichasRequest model, string tipo)
        {
            var select = DbContext.ObterLista<DashboardFichasResult>(ConsultaFichas(), model, buffered: true);

            return FiltraFichas(select, tipo);
        }

        /// <summary>
        /// Builds SQL listing each ISC activity with STATUS 'R' in the year range. NotaPesquisa is
        /// the DES_RESPOSTA given to the question at ordem_questao 6 in the contact's latest
        /// 'PESQUISA ISC' response, taken as the highest resposta per contact. The caller binds
        /// Empresa, Revenda, DataPrimeiroDiaAno and DataUltimoDiaAno.
        /// </summary>
        public string ConsultaPesquisaISC(int Consultor)
        {
            var select = @"SELECT CA.ficha as Ficha,
                               CA.dta_contato_realizado as DtaContatoRealizado,
                               (SELECT CRI.des_resposta
                                FROM   cac_resposta CR
                                       INNER JOIN (SELECT CRI.resposta,
                                                          CRI.empresa,
                                                          CRI.questao,
                                                          CRI.escolha,
                                                          CRI.des_resposta
                                                   FROM   cac_resposta_item CRI) CRI
                                               ON ( CRI.empresa = CR.empresa
                                                    AND CRI.resposta = CR.resposta )
                                       INNER JOIN (SELECT CE.empresa,
                                                          CE.escolha,
                                                          CE.des_escolha
                                                   FROM   cac_escolha CE) CE
                                               ON ( CE.empresa = CR.empresa
                                                    AND CE.escolha = CRI.escolha )
                                       INNER JOIN (SELECT CQ.empresa,
                                                          CQ.questao
                                                   FROM   cac_questao CQ) CQ
                                               ON ( CQ.empresa = CR.empresa
                                                    AND CQ.questao = CRI.questao )
                                       INNER JOIN (SELECT CQQ.empresa,
                                                          CQQ.questionario,
                                                          CQQ.questao,
                                                          CQQ.ordem_questao
                                                   FROM   cac_que_questao CQQ) CQQ
                                               ON ( CQQ.empresa = CR.empresa
                                                    AND CQQ.questionario = CR.questionario
                                                    AND CQQ.questao = CQ.questao )
                                WHERE  CQQ.ordem_questao = 6
                                       AND CR.resposta = CRISC.resposta) AS NotaPesquisa
                        FROM   cac_atividade CA
                               INNER JOIN cac_contato CC
                                       ON ( CC.empresa = CA.empresa
                                            AND CC.revenda = CA.revenda
                                            AND CC.contato = CA.contato )
                               INNER JOIN (SELECT Max(resposta) AS RESPOSTA,
                                                  CR.empresa,
                                                  CR.revenda,
                                                  CR.contato
                                           FROM   cac_resposta CR
                                                  INNER JOIN (SELECT CQU.empresa,
                                                                     CQU.questionario,
                                                                     CQU.des_questionario
                                                              FROM   cac_questionario CQU
                                                              WHERE  CQU.des_questionario =
                                                                     'PESQUISA ISC') CQU
                                                          ON ( CQU.empresa = CR.empresa
                                                               AND CQU.questionario = CR.questionario )
                                           GROUP  BY CR.empresa,
                                                     CR.revenda,
                                                     CR.contato) CRISC
                                       ON ( CRISC.empresa = CA.empresa
                                            AND CRISC.revenda = CA.revenda
                                            AND CRISC.contato = CA.contato )
                        WHERE  CA.cod_atividade = 'ISC'
                               AND CA.status = 'R'
                               AND CA.empresa = :Empresa
                               AND CA.revenda = :Revenda
                               and CA.DTA_CONTATO_REALIZADO BETWEEN :DataPrimeiroDiaAno and :DataUltimoDiaAno ";

            // Consultor -1 or lower drops both the seller condition and the need to bind
            // :Consultor.
            if (Consultor > -1)
            {
                select += " and CC.USUARIO_ENCAMINHADO = :Consultor ";
            }

            return select;
        }

        /// <summary>
        /// Produces one Tipo/Descricao pair per loop index, where Descricao shows the month's
        /// integer average note and its row count. It also sets Status by comparing the seller's
        /// yearly average with the overall one. The year range comes from 1 January and 1 December
        /// of the current year, passed through PrimeiroDia and UltimoDia.
        /// </summary>
        public DashboardPesquisaISCResult GraficoPesquisaISC(DashboardPesquisaISCRequest model)
        {
            var like = new DashboardPesquisaISCResult();

            // The anonymous object adds the year range to the request values. Consultor is passed
            // even when the SQL, built for -1, does not use it.
            var select = DbContext.ObterLista<ConsultaPesquisaISC>(ConsultaPesquisaISC(model.Consultor), new { model.Empresa, model.Revenda, model.Consultor, DataPrimeiroDiaAno = new DateTime(DateTime.Now.Year, 1, 1).Date.PrimeiroDia(), DataUltimoDiaAno = new DateTime(DateTime.Now.Year, 12, 1).Date.UltimoDia() }, buffered: true);

            for (int i = 0; i <= 12; i++)
            {
                var listaMensal = select.Where(x => x.DtaContatoRealizado.Month == i).ToList();

                // ToInt converts each answer text to a number, and the month's total is the sum of
                // those results.
                var total = listaMensal.Sum(x => x.NotaPesquisa.ToInt());

                like.Tipo.Add(i.ToString());
                // Uses integer division: notes 9, 8 and 10 sum to 27 over 3 rows and show as '9
                // (3)', while notes 7 and 8 give 15/2, shown as '7 (2)'. A zero sum, including a
                // month with no rows, shows '-', which also avoids dividing by zero.
                like.Descricao.Add(total != 0 ? $"{total / listaMensal.Count} ({listaMensal.Count})" : "-");
            }

            // Status is computed only when one seller is chosen: it is true when the seller's
            // yearly average is at least the overall one. Both averages use integer division and
            // fall back to 0 for an empty list. With no seller chosen, Status is null.
            if (model.Consultor > -1)
            {
                // Passing -1 leaves out the seller condition and its bind, so this parameter
                // object carries no Consultor.
                var selectGeral = DbContext.ObterLista<ConsultaPesquisaISC>(ConsultaPesquisaISC(-1), new { Empresa = model.Empresa, Revenda = model.Revenda, DataPrimeiroDiaAno = new DateTime(DateTime.Now.Year, 1, 1).Date.PrimeiroDia(), DataUltimoDiaAno = new DateTime(DateTime.Now.Year, 12, 1).Date.UltimoDia() }, buffered: true);

                var totalGeral = selectGeral.Count != 0 ? selectGeral.Sum(x => x.NotaPesquisa.ToInt()) / selectGeral.Count : 0;
                var totalConsultor = select.Count != 0 ? select.Sum(x => x.NotaPesquisa.ToInt()) / select.Count : 0;

                like.Status = totalGeral <= totalConsultor;
            }
            else
            {
                like.Status = null;
            }

            return like;
        }

        /// <summary>
        /// For the month number given in tipo, returns one row per ficha with its ISC details and
        /// the integer average of that ficha's notes. It repeats ConsultaPesquisaISC's activity and
        /// note logic, adds ficha, client, seller and model columns, and filters the month in
        /// memory after loading the whole year.
        /// </summary>
        public List<DetalhesPesquisaISCResult> DetalhesPesquisaISC(DashboardPesquisaISCRequest model, string tipo)
        {
            // CAC_FICHA is joined through the contact's principal ficha. The later joins are left
            // joins, so missing client, seller or model data only leaves those columns null.
            var select = @"SELECT 

								CF.FICHA as Ficha,
								FC.NOME as Nome,
								case CC.NOVO_USADO
                                when 'N' then 'NOVO'
								when 'U' then 'USADO'
								else 'VENDA DIRETA'
								end Interesse,
                                VM.DES_MODELO,
								(select COALESCE(max(DTA_CONTATO_REALIZADO), max(DTA_ATIVIDADE))
								from CAC_ATIVIDADE CA3
                                where CA3.EMPRESA = CF.EMPRESA
                                and CA3.REVENDA = CF.REVENDA
                                and CA3.FICHA = CF.FICHA) as DtaUltimoContato,
								case CF.TEMPERATURA
                                when 'A' then 'HOT'
								when 'B' then 'PROSPECT'
								when 'S' then 'INICIADO ATENDIMENTO'
								when 'D' then 'BUSCA E RESGATE'
								when 'E' then 'ENTREGUE'
								when 'F' then 'FATURADO'
								when 'I' then 'INATIVA'
								when 'K' then 'VENDA PERDIDA'
								when 'P' then 'NEGÓCIO FECHADO'
								when 'U' then 'FIRM ORDER'
								when 'X' then 'VENDA PERDIDA'
								end SituacaoAtual,
                                FV.NOME as PessoaNome,
                                CA.dta_contato_realizado as DtaContatoRealizado,
								  (SELECT CRI.des_resposta
                                FROM   cac_resposta CR
                                       INNER JOIN (SELECT CRI.resposta,
                                                          CRI.empresa,
                                                          CRI.questao,
                                                          CRI.escolha,
                                                          CRI.des_resposta
                                                   FROM   cac_resposta_item CRI) CRI
                                               ON ( CRI.empresa = CR.empresa
                                                    AND CRI.resposta = CR.resposta )
                                       INNER JOIN (SELECT CE.empresa,
                                                          CE.escolha,
                                                          CE.des_escolha
                                                   FROM   cac_escolha CE) CE
                                               ON ( CE.empresa = CR.empresa
                                                    AND CE.escolha = CRI.escolha )
                                       INNER JOIN (SELECT CQ.empresa,
                                                          CQ.questao
                                                   FROM   cac_questao CQ) CQ
                                               ON ( CQ.empresa = CR.empresa
                                                    AND CQ.questao = CRI.questao )
                                       INNER JOIN (SELECT CQQ.empresa,
                                                          CQQ.questionario,
                                                          CQQ.questao,
                                                          CQQ.ordem_questao
                                                   FROM   cac_que_questao CQQ) CQQ
                                               ON ( CQQ.empresa = CR.empresa
                                                    AND CQQ.questionario = CR.questionario
                                                    AND CQQ.questao = CQ.questao )
                                WHERE  CQQ.ordem_questao = 6
                                       AND CR.resposta = CRISC.resposta) as NotaPesquisa
                        FROM   cac_atividade CA
                               INNER JOIN cac_contato CC
                                       ON ( CC.empresa = CA.empresa
                                            AND CC.revenda = CA.revenda
                                            AND CC.contato = CA.contato )
                               INNER JOIN (SELECT Max(resposta) AS RESPOSTA,
                                                  CR.empresa,
                                                  CR.revenda,
                                                  CR.contato
                                           FROM   cac_resposta CR
                                                  INNER JOIN (SELECT CQU.empresa,
                                                                     CQU.questionario,
                                                                     CQU.des_questionario
                                                              FROM   cac_questionario CQU
                                                              WHERE  CQU.des_questionario =
                                                                     'PESQUISA ISC') CQU
                                                          ON ( CQU.empresa = CR.empresa
                                                               AND CQU.questionario = CR.questionario )
                                           GROUP  BY CR.empresa,
                                                     CR.revenda,
                                                     CR.contato) CRISC
                                       ON ( CRISC.empresa = CA.empresa
                                            AND CRISC.revenda = CA.revenda
                                            AND CRISC.contato = CA.contato )

							 inner join CAC_FICHA CF on (CC.EMPRESA = CF.EMPRESA and CC.REVENDA = CF.REVENDA and CC.CONTATO = CF.CONTATO_PRINCIPAL)


							 left join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
							 left join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
							 left join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)
							    left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
							 left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
							left join CAC_INTERESSE CI on (CI.EMPRESA = CC.EMPRESA and CI.REVENDA = CC.REVENDA and CI.CONTATO = CC.CONTATO)
							left join VEI_MODELO VM on (VM.EMPRESA = CC.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,CI.MODELO)))
                       WHERE  CA.cod_atividade = 'ISC'
                               AND CA.status = 'R'
                               AND CA.empresa = :Empresa
                               AND CA.revenda = :Revenda
                               and CA.DTA_CONTATO_REALIZADO BETWEEN :DataPrimeiroDiaAno and :DataUltimoDiaAno ";

            if (model.Consultor > -1)
            {
                select += " and CC.USUARIO_ENCAMINHADO = :Consultor ";
            }

            select += " ORDER BY CF.FICHA ";

            // tipo.ToInt() gives the month to keep. Rows arrive ordered by CF.FICHA, and the year
            // range is built the same way as in GraficoPesquisaISC.
            var select2 = DbContext.ObterLista<DetalhesPesquisaISCResult>(select, new { model.Empresa, model.Revenda, model.Consultor, DataPrimeiroDiaAno = new DateTime(DateTime.Now.Year, 1, 1).Date.PrimeiroDia(), DataUltimoDiaAno = new DateTime(DateTime.Now.Year, 12, 1).Date.UltimoDia() }, buffered: true).Where(x => x.DtaContatoRealizado.Month == tipo.ToInt()).ToList();

            // GroupBy keeps groups in order of first appearance, so the result stays ordered by
            // ficha. Each group returns its first row with NotaPesquisa replaced by the integer
            // average: notes 7 and 10 give 17/2 = '8'. A zero sum gives an empty string.
            return select2.GroupBy(g => g.Ficha).Select(s =>
            {
                // The first row object is modified and returned, and the other rows of the group
                // are discarded.
                var item = s.First();
                var contador = s.Count();
                var nota = s.Sum(x => x.NotaPesquisa.ToInt());

                item.NotaPesquisa = contador != 0 && nota != 0 ? $"{nota / contador}" : "";

                return item;
            }).ToList();
        }
    }
}
