/*
 * Builds the filter text and screen state for a CRM screen of contacts and their interests, and
 * creates, updates and deletes contact records. MontaConsultaContatosInteresses runs a chain of
 * helpers that append " AND ..." fragments to one shared StringBuilder; several helpers also
 * rewrite fields of the shared parameter model so that the named binds match their fragments.
 * InicializaTelaContatosInteresses passes one result object through a fixed sequence of helpers,
 * and some helpers read flags that earlier ones set. The insert path validates the request, fills
 * a CacContatoModel, takes the next contact number, writes the record and logs it. The update path
 * diffs the stored record against the request to build a column list for a dynamic UPDATE.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.Veiculo.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Fabrica.VW.Modulo;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Holds no fields of its own: it uses DbContext from BaseModulo for the dialect check, the
    /// scalar query and the update execution, and creates every other module it needs locally
    /// inside each call, so nothing carries over between calls.
    /// </summary>
    public class ContatosInteressesModulo : BaseModulo
    {
        /// <summary>
        /// Returns only conditions plus the ORDER BY, and every fragment starts with " AND", so the
        /// caller must place the result after a WHERE over CAC_CONTATO. The caller must also bind
        /// the same parametros instance afterwards, because helpers change ClienteCon,
        /// ModeloInteresseCon, DataContatoFim and DataProvidenciaFim in place. Building twice from
        /// one instance appends a second "%" and moves each end date forward by another day.
        /// </summary>
        public StringBuilder MontaConsultaContatosInteresses(ParametrosConsultaContatosInteressesModel parametros)
        {
            var sql = new StringBuilder();

            bool utilizaFiltroProvidencia = false;
            bool utilizaFiltroInteresse = false;

            // The helpers are called in a fixed order, but every fragment is joined with AND, so
            // the order only changes the text and not which rows match; only the ORDER BY has to
            // come last.
            this.AdicionarCondicaoContatos(ref sql, parametros);
            this.AdicionarCondicoesSms(ref sql, parametros);
            // Always appended, whatever the filters, so the returned text always holds at least
            // one condition and always needs :Empresa and :Revenda bound.
            this.AdicionaCondicaoLgpd(ref sql);
            AdicionaCondicaoReclamacaoPrevidencia(ref sql, parametros);

            this.AdicionarCondicoesLeadsAtualizacoes(ref sql, parametros);
            this.AdicionarCondicoesDdt(ref sql, parametros);

            this.AdicionarCondicoesOperacoes(ref sql, parametros);
            this.AdicionarCondicoesContato(ref sql, parametros);
            this.AdicionarCondicoesDeDatas(ref sql, parametros);
            this.AdicionarCondicaoPeriodoSituacao(ref sql, parametros);
            this.AdicionarCondicoesDeLeads(ref sql, parametros);

            this.AdicionarCondicoesProvidencias(ref utilizaFiltroProvidencia, ref sql, parametros);
            this.AdicionarCondicoesInteresseCon(ref utilizaFiltroInteresse, ref sql, parametros);

            // Added after every condition, because any fragment appended after it would land
            // outside the WHERE clause.
            sql.Append(" order by EMPRESA, REVENDA, CONTATO ");
            return sql;
        }

        /// <summary>
        /// Adds filters for the service order, customer, traffic, users and department. Text fields
        /// are checked with IsNullOrWhiteSpace, and numeric fields count as absent at zero or
        /// below.
        /// </summary>
        private void AdicionarCondicoesOperacoes(ref StringBuilder sql, ParametrosConsultaContatosInteressesModel parametros)
        {
            if (!string.IsNullOrWhiteSpace(parametros.NrOSCon))
            {
                sql.Append(" AND NRO_OS = :NrOSCon");
            }
            if (!string.IsNullOrWhiteSpace(parametros.ClienteCon))
            {
                // Turns the name into a prefix pattern in place: "SILVA" becomes "SILVA%", which
                // matches every customer whose name starts with that text. The bound value
                // therefore differs from what the caller passed in.
                parametros.ClienteCon += "%";
                sql.Append(" AND CLIENTE IN (SELECT CLIENTE FROM FAT_CLIENTE WHERE NOME LIKE :ClienteCon )");
            }
            if (!string.IsNullOrWhiteSpace(parametros.ClienteNF))
            {
                sql.Append(" AND CLIENTE = :ClienteNF");
            }
            if (parametros.OrigemTrafegoCon > 0)
            {
                sql.Append(" AND ORIGEM_TRAFEGO = :OrigemTrafegoCon");
            }
            if (!string.IsNullOrWhiteSpace(parametros.SubTipoTrafegoFiltro))
            {
                // CNPUtils.RetornaFiltroStringParaIn turns the comma-separated filter text into
                // the contents of the IN list, and that list is written straight into the SQL text
                // rather than bound.
                sql.Append($" AND SUBTIPO_TRAFEGO IN ( {CNPUtils.RetornaFiltroStringParaIn(parametros.SubTipoTrafegoFiltro, ',')} )");
            }
            if (parametros.AbertoPor > 0)
            {
                sql.Append(" AND USUARIO_ABRIU = :AbertoPor");
            }
            if (parametros.EncaminhadoPara > 0)
            {
                sql.Append(" AND USUARIO_ENCAMINHADO = :EncaminhadoPara");
            }
            // Only a department number above 1 filters. Both 0 and 1 leave the department
            // unrestricted.
            if (parametros.NrDepto > 1)
            {
                sql.Append(" AND DEPARTAMENTO = :NrDepto");
            }
        }

        /// <summary>
        /// Adds filters on the contact's own key and on its classification lists. These checks use
        /// IsNullOrEmpty, so a value made only of spaces still adds its condition.
        /// </summary>
        private void AdicionarCondicaoContatos(ref StringBuilder sql, ParametrosConsultaContatosInteressesModel parametros)
        {
            if (!string.IsNullOrEmpty(parametros.NrContatoCon))
            {
                sql.Append(" AND CONTATO = :NrContatoCon");
            }
            if (!string.IsNullOrEmpty(parametros.ChaveSincronizacaoCon))
            {
                sql.Append(" AND CONTATO_SINCRONIZACAO = :ChaveSincronizacaoCon");
            }
            if (!string.IsNullOrEmpty(parametros.TiposAtendimentosFiltro))
            {
                sql.Append($" AND TIPO_ATENDIMENTO IN ({CNPUtils.RetornaFiltroStringParaIn(parametros.TiposAtendimentosFiltro, ',')})");
            }
            if (!string.IsNullOrEmpty(parametros.StatusContatoFiltro))
            {
                sql.Append($" AND STATUS_CONTATO IN ({CNPUtils.RetornaFiltroStringParaIn(parametros.StatusContatoFiltro, ',')})");
            }
            if (!string.IsNullOrEmpty(parametros.TipoTrafegoFiltro))
            {
                sql.Append($" AND TIPO_TRAFEGO IN ({CNPUtils.RetornaFiltroStringParaIn(parametros.TipoTrafegoFiltro, ',')})");
            }
            if (!string.IsNullOrEmpty(parametros.CanalAcessoFiltro))
            {
                sql.Append($" AND CANAL_ACESSO IN ({CNPUtils.RetornaFiltroStringParaIn(parametros.CanalAcessoFiltro, ',')})");
            }
        }

        /// <summary>
        /// When the flag is set, keeps only contacts that have at least one providência marked
        /// RECLAMACAO = 'S'. The subquery is tied to the outer row through EMPRESA, REVENDA and
        /// CONTATO of CAC_CONTATO.
        /// </summary>
        private void AdicionaCondicaoReclamacaoPrevidencia(ref StringBuilder sql, ParametrosConsultaContatosInteressesModel parametros)
        {
            if (parametros.ProvidenciaReclamacao)
            {
                sql.Append(" AND EXISTS (SELECT PROVIDENCIA FROM CAC_PROVIDENCIA WHERE EMPRESA = CAC_CONTATO.EMPRESA AND REVENDA = CAC_CONTATO.REVENDA AND CONTATO = CAC_CONTATO.CONTATO AND RECLAMACAO = 'S')");
            }
        }

        /// <summary>
        /// Removes every contact whose customer has asked to be forgotten. COALESCE makes a null
        /// DIREITO_ESQUECIMENTO count as 'N', so only an explicit 'S' excludes the contact.
        /// </summary>
        private void AdicionaCondicaoLgpd(ref StringBuilder sql)
        {
            sql.Append(" AND NOT EXISTS (SELECT 1 FROM FAT_CLIENTE_LGPD WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CLIENTE = CAC_CONTATO.CLIENTE AND COALESCE(DIREITO_ESQUECIMENTO, 'N') = 'S')");
        }
        /// <summary>
        /// Adds the SMS filters. The phone filters compare the contact row only. The date, status
        /// and type filters each match either the contact's own SMS columns or those of any of its
        /// providências.
        /// </summary>
        private void AdicionarCondicoesSms(ref StringBuilder sql, ParametrosConsultaContatosInteressesModel parametros)
        {
            // The dialect name is passed to CNPUtils.DataPSql, so the SMS dates become date
            // literals in the syntax of the connected database instead of bound parameters.
            string owner = this.DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            if (parametros.PaisSMSFiltro.HasValue)
            {
                // Each phone filter binds one value inside IN ( ), so in effect it is an equality
                // test.
                sql.Append(" AND PAIS_CELULAR_SMS IN ( :PaisSMSFiltro )");
            }
            if (parametros.DDDSMSFiltro.HasValue)
            {
                sql.Append(" AND DDD_CELULAR_SMS IN ( :DDDSMSFiltro )");
            }
            if (parametros.CelularSMSFiltro.HasValue)
            {
                sql.Append(" AND CELULAR_SMS IN ( :CelularSMSFiltro)");
            }
            // The range starts only when the initial date is set and later than DateTime.MinValue.
            // The final date is used as given, with no extra day added.
            if (parametros.DataInicialSMS != null && parametros.DataInicialSMS > DateTime.MinValue)
            {
                // The outer parentheses opened here close at the end of the EXISTS, so the OR
                // stays inside one AND term. If they were dropped, the OR would split the whole
                // WHERE clause.
                sql.Append($" AND (DTA_ENVIO_SMS BETWEEN {CNPUtils.DataPSql(parametros.DataInicialSMS, owner)} AND {CNPUtils.DataPSql(parametros.DataFinalSMS, owner)}");
                sql.Append($" OR EXISTS (SELECT PROVIDENCIA FROM CAC_PROVIDENCIA WHERE EMPRESA = CAC_CONTATO.EMPRESA AND REVENDA = CAC_CONTATO.REVENDA AND CONTATO = CAC_CONTATO.CONTATO");
                sql.Append($" AND DTA_ENVIO_SMS BETWEEN {CNPUtils.DataPSql(parametros.DataInicialSMS, owner)} AND {CNPUtils.DataPSql(parametros.DataFinalSMS, owner)}))");
            }
            if (!string.IsNullOrWhiteSpace(parametros.StatusFiltro))
            {
                // Same shape as the date filter: the status list is checked against the contact's
                // STATUS_SMS or against any of its providências, all inside one parenthesised
                // term.
                sql.Append($" AND (STATUS_SMS IN ({CNPUtils.RetornaFiltroStringParaIn(parametros.StatusFiltro, ',')})");
                sql.Append($" OR EXISTS (SELECT PROVIDENCIA FROM CAC_PROVIDENCIA WHERE EMPRESA = CAC_CONTATO.EMPRESA AND REVENDA = CAC_CONTATO.REVENDA AND CONTATO = CAC_CONTATO.CONTATO");
                sql.Append($" AND STATUS_SMS IN ({CNPUtils.RetornaFiltroStringParaIn(parametros.StatusFiltro, ',')})))");
            }
            if (!string.IsNullOrWhiteSpace(parametros.TipoSMSFiltro))
            {
                // Same shape again for the SMS type list, with the closing parentheses balancing
                // the three opened across these appends.
                sql.Append($" AND (TIPO_SMS IN ({CNPUtils.RetornaFiltroStringParaIn(parametros.TipoSMSFiltro, ',')})");
                sql.Append($" OR EXISTS (SELECT PROVIDENCIA FROM CAC_PROVIDENCIA WHERE EMPRESA = CAC_CONTATO.EMPRESA AND REVENDA = CAC_CONTATO.REVENDA AND CONTATO = CAC_CONTATO.CONTATO");
                sql.Append($" AND TIPO_SMS IN ( {CNPUtils.RetornaFiltroStringParaIn(parametros.TipoSMSFiltro, ',')} )))");
            }
        }
        /// <summary>
        /// Emits a single EXISTS over CAC_LEAD_CONTATO when any of the three lead options is set.
        /// The join to pending updates (ENVIOU = 'N') is added only for the "not sent" option. For
        /// example, with only IDLead filled in, the subquery becomes a correlated match plus
        /// CLC.ID_LEAD_VW = :IDLead.
        /// </summary>
        private void AdicionarCondicoesLeadsAtualizacoes(ref StringBuilder sql, ParametrosConsultaContatosInteressesModel parametros)
        {
            if (parametros.SomenteContatosComLeadVW || parametros.SomenteContatosComAtualizacaoNaoEnviada || !string.IsNullOrWhiteSpace(parametros.IDLead))
            {
                sql.Append(" AND EXISTS (SELECT CONTATO FROM CAC_LEAD_CONTATO CLC");
                if (parametros.SomenteContatosComAtualizacaoNaoEnviada)
                {
                    sql.Append(" INNER JOIN CAC_ATUALIZACOES_LEADVW CAL ON CAL.ID_LEAD_VW = CLC.ID_LEAD_VW AND CAL.ENVIOU = 'N'");
                }
                sql.Append(" WHERE CLC.EMPRESA = CAC_CONTATO.EMPRESA AND CLC.REVENDA = CAC_CONTATO.REVENDA AND CLC.CONTATO = CAC_CONTATO.CONTATO");
                if (!string.IsNullOrWhiteSpace(parametros.IDLead))
                {
                    sql.Append(" AND CLC.ID_LEAD_VW = :IDLead");
                }
                // Closes the EXISTS opened above. Every branch that opens it reaches this line, so
                // the parentheses always balance.
                sql.Append(")");
            }
        }

        /// <summary>
        /// The two conditions can both apply. Asking only for contacts with a DDT adds IS NOT NULL,
        /// and giving an id also pins it to :IDDDT.
        /// </summary>
        private void AdicionarCondicoesDdt(ref StringBuilder sql, ParametrosConsultaContatosInteressesModel parametros)
        {
            if (parametros.SomenteContatosComDDT || !string.IsNullOrWhiteSpace(parametros.IDDDT))
            {
                if (parametros.SomenteContatosComDDT)
                {
                    sql.Append(" AND CAC_CONTATO.ID_DDT IS NOT NULL");
                }
                if (!string.IsNullOrWhiteSpace(parametros.IDDDT))
                {
                    sql.Append(" AND CAC_CONTATO.ID_DDT = :IDDDT");
                }
            }
        }

        /// <summary>
        /// Form and type filter only when not null. The initiative index 0 selects active ('A') and
        /// 1 selects passive ('P'); any other index, such as one meaning "all", adds nothing.
        /// </summary>
        private void AdicionarCondicoesContato(ref StringBuilder sql, ParametrosConsultaContatosInteressesModel parametros)
        {
            if (parametros.FormaContatoCon != null)
                sql.Append(" AND FORMA_CONTATO = :FormaContatoCon");
            if (parametros.TipoContatoCon != null)
                sql.Append(" AND TIPO_CONTATO = :TipoContatoCon");
            if (parametros.IniciativaConIndex == 0)
            {
                sql.Append(" AND ATIVO_PASSIVO = 'A'");
                return;
            }
            if (parametros.IniciativaConIndex == 1)
            {
                sql.Append(" AND ATIVO_PASSIVO = 'P'");
            }
        }

        /// <summary>
        /// The indexes select from fixed code arrays, so only those codes reach the SQL text. For
        /// example, MelhorPeriodoConIndex 1 gives MELHOR_PERIODO = 'T', and SituacaoConIndex 2
        /// gives SITUACAO = 'F'. An index outside the array throws IndexOutOfRangeException.
        /// </summary>
        private void AdicionarCondicaoPeriodoSituacao(ref StringBuilder sql, ParametrosConsultaContatosInteressesModel parametros)
        {
            if (parametros.MelhorPeriodoConIndex.HasValue)
            {
                string[] periodos = new[] { "M", "T", "N" };
                sql.AppendFormat(" AND MELHOR_PERIODO = '{0}'", periodos[parametros.MelhorPeriodoConIndex.Value]);
            }

            if (parametros.SituacaoConIndex.HasValue)
            {
                // Follows the same A, S, F order as the Situacao list in
                // RetornaComboBoxesContatosInteresse, so the combo's selected index maps directly
                // to the code.
                string[] situacoes = new[] { "A", "S", "F" };
                sql.AppendFormat(" AND SITUACAO = '{0}'", situacoes[parametros.SituacaoConIndex.Value]);
            }
        }

        /// <summary>
        /// Adds date filters on contact, closing and next-contact dates. Only the contact date
        /// range is widened by a day; the other two use their bounds as given, or an exact match
        /// when no end is set.
        /// </summary>
        private void AdicionarCondicoesDeDatas(ref StringBuilder sql, ParametrosConsultaContatosInteressesModel parametros)
        {
            if (parametros.DataContatoIni.HasValue)
            {
                if (parametros.DataContatoFim.HasValue)
                {
                    // Pushes the end one day forward so that BETWEEN takes in the whole last day.
                    // With both bounds on the same day at midnight, the range runs to the next
                    // midnight. This change is written back into parametros, which is what gets
                    // bound.
                    parametros.DataContatoFim = parametros.DataContatoFim.Value.AddDays(1D);
                }
                else
                {
                    // With no end date, the range covers just the start day: the start at midnight
                    // up to the next midnight.
                    parametros.DataContatoFim = parametros.DataContatoIni.Value.AddDays(1D);
                }
                sql.Append(" and DTA_CONTATO between :DataContatoIni AND :DataContatoFim");
            }

            if (parametros.DataFechamentoIni.HasValue)
            {
                if (parametros.DataFechamentoFim.HasValue)
                {
                    sql.Append(" and DTA_FECHAMENTO between :DataFechamentoIni AND :DataFechamentoFim");
                }
                else
                {
                    sql.Append(" and DTA_FECHAMENTO = :DataFechamentoIni");
                }
            }

            if (parametros.DataNovoContatoIni.HasValue)
            {
                if (parametros.DataNovoContatoFim.HasValue)
                {
                    sql.Append(" AND DTA_NOVO_CONTATO BETWEEN :DataNovoContatoIni AND :DataNovoContatoFim");
                }
                else
                {
                    sql.Append(" and DTA_NOVO_CONTATO = :DataNovoContatoIni");
                }
            }
        }

        /// <summary>
        /// Keeps contacts that appear in GMC_LEADS_CONTATO for the same EMPRESA and REVENDA. A lead
        /// id narrows this to one lead, and setting the id alone is enough to turn the filter on.
        /// </summary>
        private void AdicionarCondicoesDeLeads(ref StringBuilder sql, ParametrosConsultaContatosInteressesModel parametros)
        {
            if (parametros.SomenteContatosComLeadGM || parametros.LeadIDGM.HasValue)
            {
                sql.Append(" AND CONTATO IN (SELECT GLC.CONTATO FROM GMC_LEADS_CONTATO GLC WHERE GLC.EMPRESA = CAC_CONTATO.EMPRESA AND GLC.REVENDA = CAC_CONTATO.REVENDA");
                if (parametros.LeadIDGM.HasValue)
                {
                    sql.Append(" AND GLC.LEAD_ID = :LeadIDGM");
                }
                sql.Append(")");
            }
        }

        /// <summary>
        /// Collects the providência conditions in a separate builder first. They are wrapped in a
        /// CONTATO IN subquery only when at least one condition was produced, so with no
        /// providência filter the query gets no subquery at all.
        /// </summary>
        private void AdicionarCondicoesProvidencias(ref bool utilizaFiltroProvidencia, ref StringBuilder sql, ParametrosConsultaContatosInteressesModel parametros)
        {
            var sqlSB = new StringBuilder();

            if (parametros.DataProvidenciaIni.HasValue)
            {
                if (parametros.DataProvidenciaFim.HasValue)
                {
                    // Same one-day widening as the contact date range, written back into
                    // parametros for binding.
                    parametros.DataProvidenciaFim = parametros.DataProvidenciaFim.Value.AddDays(1D);
                }
                else
                {
                    parametros.DataProvidenciaFim = parametros.DataProvidenciaIni.Value.AddDays(1D);
                }
                // No leading space is needed here, because either WHERE text written before this
                // builder is appended ends with a space.
                sqlSB.Append("and DTA_PROVIDENCIA between :DataProvidenciaIni and :DataProvidenciaFim");
            }

            if (parametros.TipoProvidenciaConIndex.HasValue)
            {
                string[] tipoProvidencia = new[] { "C", "S", "F" };
                // Index 0, 1 and 2 map to C, S and F. Any other index throws.
                sqlSB.AppendFormat(" and TIPO_PROVIDENCIA = '{0}'", tipoProvidencia[parametros.TipoProvidenciaConIndex.Value]);
            }

            if (parametros.SubTipoProvidenciaConIndex.HasValue)
            {
                string[] subTipoProvidencia = new[] { "N", "O", "R", "A", "P", "C" };
                // Six sub-types in a fixed order. For example, index 2 gives SUB_TIPO_PROVIDENCIA
                // = 'R'.
                sqlSB.AppendFormat(" and SUB_TIPO_PROVIDENCIA = '{0}'", subTipoProvidencia[parametros.SubTipoProvidenciaConIndex.Value]);
            }

            if (parametros.ProvidenciaEncaminhada.HasValue)
            {
                sqlSB.Append(" and USUARIO_ENCAMINHADO = :ProvidenciaEncaminhada");
            }

            // Reports back through the ref flag whether the subquery was emitted.
            utilizaFiltroProvidencia = sqlSB.Length > 0;
            if (utilizaFiltroProvidencia)
            {
                sql.Append(" and CONTATO in (select  CONTATO from CAC_PROVIDENCIA ");

                // When not showing all contacts, the subquery is limited to the bound company and
                // dealer. Either branch leaves a WHERE in place, so the collected conditions,
                // which all start with "and", still parse.
                if (!parametros.MostrarTodosContatos)
                {
                    sql.Append(" where EMPRESA = :Empresa and REVENDA = :Revenda ");
                }
                else
                {
                    // Um register burro para que funcione a condição
                    sql.Append(" where EMPRESA > 0 and REVENDA > 0 ");
                }

                sql.Append(sqlSB);
                sql.Append(")");
            }
        }

        /// <summary>
        /// Builds the interest conditions the same way as the providência ones: it collects them,
        /// then wraps them in CONTATO IN (select CONTATO from CAC_INTERESSE ...) only when there is
        /// at least one.
        /// </summary>
        private void AdicionarCondicoesInteresseCon(ref bool utilizaFiltroInteresse, ref StringBuilder sql, ParametrosConsultaContatosInteressesModel parametros)
        {
            var sqlSB = new StringBuilder();

            if (parametros.NroInteresseCon.HasValue)
            {
                sqlSB.Append(" and INTERESSE = :NroInteresseCon");
            }
            if (!string.IsNullOrEmpty(parametros.ModeloInteresseCon))
            {
                // Prefix match on the model description, changed in place. The nested subquery is
                // tied to CAC_INTERESSE.EMPRESA, so models are looked up in the interest's own
                // company.
                parametros.ModeloInteresseCon += "%";
                sqlSB.Append(" and MODELO in (SELECT MODELO FROM VEI_MODELO");
                sqlSB.Append(" where EMPRESA = CAC_INTERESSE.EMPRESA and DES_MODELO LIKE :ModeloInteresseCon)");
            }

            if (parametros.AnoInteresseCon.HasValue)
            {
                sqlSB.Append(" and ANO = :AnoInteresseCon");
            }

            if (!string.IsNullOrEmpty(parametros.CorInteresseCon))
            {
                sqlSB.Append(" and COR = :CorInteresseCon");
            }
            if (parametros.InteresseEmConIndex.HasValue)
            {
                // Index 0 gives 'N' and index 1 gives 'U'. A larger index throws.
                string[] interesseEm = new[] { "N", "U" };
                sqlSB.AppendFormat(" and PRETENDIDO_NU = '{0}'", interesseEm[parametros.InteresseEmConIndex.Value]);
            }

            utilizaFiltroInteresse = sqlSB.Length > 0;
            if (utilizaFiltroInteresse)
            {
                sql.Append(" and CONTATO in (select  CONTATO from CAC_INTERESSE");

                if (!parametros.MostrarTodosContatos)
                {
                    sql.Append(" where EMPRESA = :Empresa and REVENDA = :Revenda ");
                }
                else
                {
                    // Um register burro para que funcione a condição
                    sql.Append(" where EMPRESA > 0 and REVENDA > 0 ");
                }

                sql.Append(sqlSB);
                sql.Append(")");
            }
        }

        /// <summary>
        /// Inicializa os componentes da tela e variaveis locais.
        /// </summary>
        /// <param name="parametros">Parametros respectivos à inicialização dos componentes da tela e suas variaveis locais.</param>
        /// <returns>Retorna objeto com informações dos componentes(visible, enable) da tela e seus valores diversos.</returns> 
        public InicializaTelaContatosInteresses InicializaTelaContatosInteresses(ParametrosIncializaTelaContatosInteresses parametros)
        {
            // These three instances are shared by several helpers below, so each is created only
            // once per call.
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            CacParametroModulo cacParametroModulo = new CacParametroModulo();
            LanreriaParametroModulo lanreriaParametroModulo = new LanreriaParametroModulo();

            // Both inner objects are created up front, so every helper can set flags on them
            // directly. Anything no helper sets keeps its default.
            InicializaTelaContatosInteresses result = new InicializaTelaContatosInteresses()
            {
                InicializaComponenetes = new ComponentesInicializados(),
                InicializaVariaveisLocais = new VariaveisLocaisInicializadas()
            };

            // The order matters: InicializaComponentesConformeGerUsuario sets
            // PvHabilitarAgendaTipoFrota, and InicializaComponentesAgendaFrota reads it later.
            // Calling them the other way round would leave the agenda tab hidden.
            this.InicializaComponentesReferentesAMarca(result, parametros, cacParametroModulo);
            this.InicializaComponentesCentralTelefonica(result, parametros);
            this.InicializaComponentesConformeGerUsuario(result, parametros);
            this.InicializaComponentesConformePermissaoUsuario(result, parametros, funcoesGerais);
            result.InicializaVariaveisLocais.UtilizaWCD = lanreriaParametroModulo.UtilizaWCD(parametros.Empresa, parametros.Revenda);
            this.InicializaComponentesAgendaFrota(result, parametros, cacParametroModulo);
            this.InicializaVariaveisVeiParametro(result, parametros);
            this.InicializaComponentesSms(result, parametros, funcoesGerais);
            this.HabilitaBotaoInteresse(result, parametros, cacParametroModulo);

            return result;
        }

        private void InicializaComponentesConformePermissaoUsuario(InicializaTelaContatosInteresses result, ParametrosIncializaTelaContatosInteresses parametros, FuncoesGerais funcoesGerais)
        {
            // Each feature is gated by a numeric function or menu code passed to FuncoesGerais,
            // and the code values are used as they stand.
            result.InicializaComponenetes.ComboBoxAtivoPassivoHabilitada = funcoesGerais.PermissaoFuncao(parametros.Usuario, 465);

            // A single menu permission turns on the three tabs together. Without it they keep
            // their default visibility.
            if (funcoesGerais.PermissaoMenu(70780, parametros.Empresa, parametros.Revenda, parametros.Usuario))
            {
                result.InicializaComponenetes.TabPageSolicitacoesVisivel = true;
                result.InicializaComponenetes.TabPagePecasVisivel = true;
                result.InicializaComponenetes.TabPageServicosVisivel = true;
            }
        }

        /// <summary>
        /// Both SMS tabs, the filter tab and the maintenance tab, depend on the same company and
        /// dealer setting.
        /// </summary>
        private void InicializaComponentesSms(InicializaTelaContatosInteresses result, ParametrosIncializaTelaContatosInteresses parametros, FuncoesGerais funcoesGerais)
        {
            if (funcoesGerais.UsaSMS(parametros.Empresa, parametros.Revenda))
            {
                result.InicializaComponenetes.TabPageSMSFiltroVisivel = true;
                result.InicializaComponenetes.TabPageSMSManutencaoVisivel = true;
            }
        }

        /// <summary>
        /// Reads four integer defaults for new contacts from VeiParametroModulo by key name, for
        /// the given company and dealer.
        /// </summary>
        private void InicializaVariaveisVeiParametro(InicializaTelaContatosInteresses result, ParametrosIncializaTelaContatosInteresses parametros)
        {
            VeiParametroModulo veiParametroModulo = new VeiParametroModulo();

            result.InicializaVariaveisLocais.TipoContato = veiParametroModulo.ObterParametro<int>(parametros.Empresa, parametros.Revenda, "TIPO_CONTATO");
            result.InicializaVariaveisLocais.SubTipoContato = veiParametroModulo.ObterParametro<int>(parametros.Empresa, parametros.Revenda, "SUB_TIPO_CONTATO");
            result.InicializaVariaveisLocais.FormaContato = veiParametroModulo.ObterParametro<int>(parametros.Empresa, parametros.Revenda, "FORMA_CONTATO");
            result.InicializaVariaveisLocais.OrigemTrafego = veiParametroModulo.ObterParametro<int>(parametros.Empresa, parametros.Revenda, "ORIGEM_TRAFEGO");
        }

        /// <summary>
        /// Acts only when the user-level flag set earlier is on. It then loads the reception days
        /// and the salesperson's settings and decides whether the agenda timer starts.
        /// </summary>
        private void InicializaComponentesAgendaFrota(InicializaTelaContatosInteresses result, ParametrosIncializaTelaContatosInteresses parametros, CacParametroModulo cacParametroModulo)
        {
            FuncoesGeraisOficinaModulo funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo();
            FatVendedorModulo fatVendedorModulo = new FatVendedorModulo();
            CacContatoModulo cacContatoModulo = new CacContatoModulo();

            // The salesperson is resolved even when the flag is off, and its value is used only
            // inside the branch.
            var vendedor = funcoesGeraisOficinaModulo.VendedorUsuario(parametros.Empresa, parametros.Revenda, parametros.Usuario);

            if (result.InicializaVariaveisLocais.PvHabilitarAgendaTipoFrota)
            {
                result.InicializaComponenetes.TabPageSistematicaVisivel = true;

                result.InicializaVariaveisLocais.DiasRecepcao = cacParametroModulo.ObtemDiasRecepcaoCacParametro(parametros.Empresa, parametros.Revenda);
                // The setting comes back as a character code, so it is compared with (int)'S'.
                result.InicializaVariaveisLocais.PvCenterBus = fatVendedorModulo.ObtemCenterBusFatVendedor(parametros.Empresa, parametros.Revenda, vendedor) == (int)'S';
                result.InicializaVariaveisLocais.MesNaoValidar = fatVendedorModulo.ObtemMesNaoValidarFatVendedor(parametros.Empresa, parametros.Revenda, vendedor);

                // For example, if the salesperson's MesNaoValidar equals the current month, the
                // check is skipped and the timer stays off. Otherwise VerificaContatos looks at
                // the current month and year with type "C" to decide.
                if (result.InicializaVariaveisLocais.PvCenterBus && result.InicializaVariaveisLocais.MesNaoValidar != DateTime.Now.Month)
                {
                    if (cacContatoModulo.VerificaContatos(parametros.Empresa, parametros.Revenda, DateTime.Now.Month, DateTime.Now.Year, parametros.Usuario, "C"))
                    {
                        result.InicializaComponenetes.TimerAgendaHabilitado = true;
                    }
                }
            }
        }

        /// <summary>
        /// Sets visibility by the dealer's brand code from ObterMarca, with TIPO_MARCA as a second
        /// condition on some tabs. Several brand checks pass a pipe-separated list of codes to
        /// CNPMarcas.VerificaMarca.
        /// </summary>
        private void InicializaComponentesReferentesAMarca(InicializaTelaContatosInteresses result, ParametrosIncializaTelaContatosInteresses parametros, CacParametroModulo cacParametroModulo)
        {
            string tipoMarca = GerRevendaModulo.BuscaGerRevenda(parametros.Empresa, parametros.Revenda, "TIPO_MARCA");
            string marcaRevendaModelo = new GerRevendaModulo().ObterMarca(parametros.Empresa, parametros.Revenda);

            if (CNPMarcas.VerificaMarca(marcaRevendaModelo, "VW"))
            {
                result.InicializaComponenetes.LabelTestDriveTexto = "Best-drive";

                result.InicializaVariaveisLocais.TipoAtendimento = cacParametroModulo.ObtemTipoAtendimentoCacParametro(parametros.Empresa, parametros.Revenda).ToString();
                // UtilizaIntegracaoLeadVW is set only inside the "VW" branch. A null parameter
                // counts as not 'S'.
                result.InicializaVariaveisLocais.UtilizaIntegracaoLeadVW = cacParametroModulo.ObtemUtilizaIntegracaoLeadvwCacParametro(parametros.Empresa, parametros.Revenda).GetValueOrDefault() == 'S';
            }
            // Computed for every brand, but it can only be true when the "VW" branch above has
            // turned the integration flag on and TIPO_MARCA is "A".
            result.InicializaComponenetes.TabPageFiltrosLeadsVW = result.InicializaVariaveisLocais.UtilizaIntegracaoLeadVW && tipoMarca == "A";

            if (CNPMarcas.VerificaMarca(marcaRevendaModelo, "RENA"))
            {
                result.InicializaComponenetes.LabelStatusLeadsVisivel = true;
                result.InicializaComponenetes.TextBoxStatusLeadsVisivel = true;
                result.InicializaComponenetes.LabelHorarioAtendimentoVisivel = true;
                result.InicializaComponenetes.ComboBoxHorarioAtendimentoVisivel = true;
                result.InicializaComponenetes.RadioButtonSituacaoContemplacaoVisivel = true;
                result.InicializaComponenetes.CheckBoxEhClienteRenaultVisivel = true;
                result.InicializaComponenetes.ButtonCoresVisivel = true;
            }
            if (CNPMarcas.VerificaMarca(marcaRevendaModelo, "RENNOTIA") && tipoMarca == "A")
            {
                result.InicializaComponenetes.ComboBoxMotivoContatoVisivel = true;
                result.InicializaComponenetes.LabelMotivoContatoVisivel = true;
                result.InicializaComponenetes.TabPageStarClassVisivel = true;
            }
            if (CNPMarcas.VerificaMarca(marcaRevendaModelo, "'NISS'"))
            {
                result.InicializaComponenetes.TabPageHotLeadDrabetixVisivel = true;
                result.InicializaComponenetes.TabPageFiltrosDrabetix = true;
            }
            if (CNPMarcas.VerificaMarca(marcaRevendaModelo, "HYUN|HYD|HYU|HMB"))
            {
                result.InicializaComponenetes.TabPageHyundaiBDC = true;
            }
            if (CNPMarcas.VerificaMarca(marcaRevendaModelo, "GM"))
            {
                // Both tabs follow the same flag, so they are shown or hidden together.
                result.InicializaVariaveisLocais.PvUtilizaCRMGM = new GmcParametroModulo().VerificaUtilizaIntegracaoCrm(parametros.Empresa, parametros.Revenda) == 'S';
                result.InicializaComponenetes.TabPageAprimo = result.InicializaVariaveisLocais.PvUtilizaCRMGM;
                result.InicializaComponenetes.TabPageAprimoConsulta = result.InicializaVariaveisLocais.PvUtilizaCRMGM;
            }
        }

        /// <summary>
        /// Does nothing in management mode. Otherwise it asks CentralTelefonicaModulo for the
        /// user's phone settings and shows the call controls to match.
        /// </summary>
        private void InicializaComponentesCentralTelefonica(InicializaTelaContatosInteresses result, ParametrosIncializaTelaContatosInteresses parametros)
        {
            if (!parametros.Gerencial)
            {
                CentralTelefonicaModulo centralTelefonicaModulo = new CentralTelefonicaModulo();
                RetornaParametrosCentralTelefonica centralTelefonica = centralTelefonicaModulo.AtualizaParametros(new CentralTelefonicaConstructorModel()
                {
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    UsuarioVendedor = parametros.Usuario
                });

                // The call buttons need an active central and an extension with a number above
                // zero. For example, an active central with no extension shows the calls tab and
                // timer, but no call buttons.
                if (!parametros.Gerencial && (centralTelefonica is object) && centralTelefonica.CentralAtiva && centralTelefonica.Ramal is object && centralTelefonica.Ramal.Numero > 0)
                {
                    result.InicializaComponenetes.ButtonChamarClienteVisivel = true;
                    result.InicializaComponenetes.ButtonConferenciaVisivel = true;
                    result.InicializaComponenetes.ButtonDesconectaVisivel = true;
                }

                // The calls tab and its timer depend only on the central being active.
                if ((centralTelefonica is object) && centralTelefonica.CentralAtiva)
                {
                    result.InicializaComponenetes.TimerLigacoesHabilitado = true;
                    result.InicializaComponenetes.TabPageLigacoesVisivel = true;
                }
            }
        }

        /// <summary>
        /// Reads the user's settings as nullable character codes. A null value leaves the matching
        /// flag at its default.
        /// </summary>
        private void InicializaComponentesConformeGerUsuario(InicializaTelaContatosInteresses result, ParametrosIncializaTelaContatosInteresses parametros)
        {
            GerUsuarioModulo gerUsuarioModulo = new GerUsuarioModulo();
            GerUsuarioBcoDadosModel gerUsuario = gerUsuarioModulo.RetornaRegistrosContatosInteressesGerUsuario(parametros.Usuario);

            // This test is inverted compared with the others: column 5 becomes visible when the
            // setting exists and is anything other than 'S'.
            if (gerUsuario.HabilitarVlrNegociacao != null && (int?)gerUsuario.HabilitarVlrNegociacao.GetValueOrDefault() != (int)'S')
            {
                result.InicializaComponenetes.DataGridViewProvidenciasColuna5Visivel = true;
            }
            if (gerUsuario.AbrirRegistroVisita != null && (int?)gerUsuario.AbrirRegistroVisita.GetValueOrDefault() == (int)'S')
            {
                result.InicializaVariaveisLocais.PvAbrirRegistroVisita = true;
            }
            if (gerUsuario.HabilitarAgendaTipoFrota != null && (int?)gerUsuario.HabilitarAgendaTipoFrota.GetValueOrDefault() == (int)'S')
            {
                result.InicializaVariaveisLocais.PvHabilitarAgendaTipoFrota = true;
            }

            // The two checks are exclusive. 'S' selects origin "G", 'C' selects "C", and any other
            // value leaves OrigemContato unchanged.
            if (gerUsuario.TipoContatoPadrao != null && (int?)gerUsuario.TipoContatoPadrao.GetValueOrDefault() == (int)'S')
            {
                result.InicializaVariaveisLocais.OrigemContato = "G";
            }
            if (gerUsuario.TipoContatoPadrao != null && (int?)gerUsuario.TipoContatoPadrao.GetValueOrDefault() == (int)'C')
            {
                result.InicializaVariaveisLocais.OrigemContato = "C";
            }

            if (gerUsuario.HabilitarContatoPadrao != null && (int?)gerUsuario.HabilitarContatoPadrao.GetValueOrDefault() == (int)'S')
            {
                result.InicializaComponenetes.ComboBoxOrigemContatoHabilitada = true;
            }
        }

        /// <summary>
        /// Shows the button when there are no interest records, or fewer than the configured limit.
        /// For example, with a limit of 3, a count of 2 shows it and a count of 3 hides it. A null
        /// limit becomes 0, so the button appears only while the count is 0.
        /// </summary>
        private void HabilitaBotaoInteresse(InicializaTelaContatosInteresses result, ParametrosIncializaTelaContatosInteresses parametros, CacParametroModulo cacParametroModulo)
        {
            CacInteresseModulo cacInteresseModulo = new CacInteresseModulo();
            int interesseExist = cacInteresseModulo.VerificaQuantidadeRegistrosInteresse(parametros.Empresa, parametros.Revenda);

            int QuantidadeInteressesPorCliente = cacParametroModulo.ObtemInteressesPorContatoCacParametro(parametros.Empresa, parametros.Revenda).GetValueOrDefault();
            result.InicializaComponenetes.ButtonInteresseVisivel = (interesseExist == 0 || interesseExist < QuantidadeInteressesPorCliente);
        }

        /// <summary>
        /// Uses plain string equality with "RENNOTIA", not CNPMarcas.VerificaMarca. Only that exact
        /// code gets the longer caption and the sistemática group.
        /// </summary>
        public InicializaAbaSistematicaContatosInteressesResult InicializaAbaSistematicaContatosInteresses(int empresa, int revenda)
        {
            InicializaAbaSistematicaContatosInteressesResult result = new InicializaAbaSistematicaContatosInteressesResult();
            var marcaRevenda = new GerRevendaModulo().ObterMarca(empresa, revenda);

            if (marcaRevenda == "RENNOTIA")
            {
                result.CheckboxEspecialistaAxorCaption = "Especialista Axor?";
                result.GroupBoxTipoSistematicaVisivel = true;
                return result;
            }

            result.CheckboxEspecialistaAxorCaption = "Especialista?";
            result.GroupBoxTipoSistematicaVisivel = false;
            return result;
        }

        /// <summary>
        /// "T" shows the specialist checkbox, "S" shows the StarClass tab, and any other value
        /// leaves both hidden.
        /// </summary>
        public AlteraRadioButtonSistematicaResult AlteraRadioButtonSistematica(string idTipoSistematica)
        {
            AlteraRadioButtonSistematicaResult result = new AlteraRadioButtonSistematicaResult();

            if (idTipoSistematica == "T")
            {
                result.CheckboxEspecialistaAxorVisivel = true;
            }

            if (idTipoSistematica == "S")
            {
                result.TabPageStarClassVisivel = true;
            }

            return result;
        }

        /// <summary>
        /// Gathers four independent data sets for the StarClass tab: customer, reception within
        /// DiasRecepcao days, vehicle interests and proposal checklist. Each comes from its own
        /// module.
        /// </summary>
        public InicializaAbaStarclassContatosInteresseModel InicializaAbaStarClassContatosInteresse(InicializaAbaStarClassModel parametros)
        {
            FatClienteModulo fatClienteModulo = new FatClienteModulo();
            CacContatoRecepcaoModulo cacContatoRecepcaoModulo = new CacContatoRecepcaoModulo();
            CacInteresseModulo cacInteresseModulo = new CacInteresseModulo();
            VeiPropostaModulo veiPropostaModulo = new VeiPropostaModulo();

            var registroClienteStarclass = fatClienteModulo.RetornaRegistroClienteStarclass(parametros.Cliente);
            var registroContatoRecepcao = cacContatoRecepcaoModulo.ObterRegistroCacContatoRecepcaoPorData(parametros.Empresa, parametros.Revenda, parametros.Contato, parametros.DiasRecepcao, null);
            var registroInteresses = cacInteresseModulo.InicializaStarClassAutomoveisContatosInteresse(parametros.Empresa, parametros.Revenda, parametros.Contato);
            var registroChecklist = veiPropostaModulo.RetornaCheckListStarClass(parametros.Empresa, parametros.Revenda, parametros.Contato);

            return new InicializaAbaStarclassContatosInteresseModel()
            {
                RegistrosAbaClientes = registroClienteStarclass,
                RegistrosAbaRecepcao = registroContatoRecepcao,
                RegistrosAbaVeiculo = registroInteresses,
                RegistrosChecklist = registroChecklist
            };
        }

        /// <summary>
        /// Returns fixed code lists for the screen's combos. The list order counts, because the
        /// filter helpers turn a selected index back into a code by position, as with Situacao A,
        /// S, F. An enum value without a case throws ArgumentOutOfRangeException.
        /// </summary>
        public List<ComboBoxContatosInteressesModel> RetornaComboBoxesContatosInteresse(EnumComboBoxesContatosInteresse tipo)
        {
            List<ComboBoxContatosInteressesModel> result = new List<ComboBoxContatosInteressesModel>();

            switch (tipo)
            {
                case EnumComboBoxesContatosInteresse.Sexo:
                    {
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Feminino", Valor = "F" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Masculino", Valor = "M" });
                        break;
                    }
                case EnumComboBoxesContatosInteresse.Situacao:
                    {
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Aberto", Valor = "A" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Suspenso", Valor = "S" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Fechado", Valor = "F" });
                        break;
                    }
                case EnumComboBoxesContatosInteresse.AtivoPassivo:
                    {
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Ativo", Valor = "A" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Passivo", Valor = "P" });
                        break;
                    }
                case EnumComboBoxesContatosInteresse.Origem:
                    {
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Manual", Valor = "M" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Oficina", Valor = "O" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Peças", Valor = "P" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Veículos", Valor = "V" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Seguro", Valor = "G" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Consórcio", Valor = "C" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "SMS", Valor = "A" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Revisão", Valor = "R" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "KM", Valor = "K" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Retenção", Valor = "N" });
                        break;
                    }
                case EnumComboBoxesContatosInteresse.TipoSubtipoAtendimento:
                    {
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Prospecção", Valor = "P" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Contato de propensão de compra", Valor = "C" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Visita Agendada", Valor = "V" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Test-drive", Valor = "T" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Entrega Técnica", Valor = "E" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Follow up de Vendas", Valor = "F" });
                        break;
                    }
                case EnumComboBoxesContatosInteresse.SubtipoOrigensTrafego:
                    {
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Abertura de O.S.", Valor = "A" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Início de Serviço", Valor = "I" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Conclusão de O.S.", Valor = "C" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Recebimento de Peça Requisitada", Valor = "P" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Orçamento", Valor = "O" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Vencimento de Seguro", Valor = "S" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Revisão", Valor = "R" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Aniversário", Valor = "N" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Recall", Valor = "E" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Agendamento da Oficina", Valor = "G" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Mala Direta", Valor = "M" });
                        break;
                    }
                case EnumComboBoxesContatosInteresse.TipoPessoaContato:
                    {
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Próprio comprador", Valor = "P" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Marido", Valor = "M" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Esposa", Valor = "E" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Filho", Valor = "F" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Funcionário", Valor = "U" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Outros", Valor = "O" });
                        break;
                    }

                case EnumComboBoxesContatosInteresse.TipoFrota:
                    {
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Lazer", Valor = "L" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Trabalho", Valor = "T" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Viagens", Valor = "V" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Uso esporádico", Valor = "U" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Outro", Valor = "O" });
                        break;
                    }

                case EnumComboBoxesContatosInteresse.SituacaoContemplacao:
                    {
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Lance", Valor = "L" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Sorteio", Valor = "S" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Nenhum", Valor = "*" });
                        break;
                    }
                case EnumComboBoxesContatosInteresse.TipoSistematicaContato:
                    {
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "TruckPlus", Valor = "T" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "CenterBus", Valor = "C" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "StarClass Automóveis", Valor = "S" });
                        break;
                    }
                // The display order differs from the value order. "Quente" has Valor "2" but comes
                // last, so callers must use Valor and not the position.
                case EnumComboBoxesContatosInteresse.Temperatura:
                    {
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Frio", Valor = "0" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Morno", Valor = "1" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Não Classificado", Valor = "4" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Não Disponível", Valor = "5" });
                        result.Add(new ComboBoxContatosInteressesModel() { Descricao = "Quente", Valor = "2" });
                        break;
                    }

                default:
                    throw new ArgumentOutOfRangeException(nameof(tipo), tipo, "Tipo de ComboBox não definido.");

            }
            return result;

        }

        /// <summary>
        /// Returns the customer of the given service order, or throws BeltaroException in three
        /// cases: no order number, no order found, or a contact customer that differs from the
        /// order's customer. A null Cliente on the request skips the comparison.
        /// </summary>
        public int? SaidaCampoNroOsContatosInteresse(SaidaCampoNroOsModel parametros)
        {
            CacContatoModulo cacContatoModulo = new CacContatoModulo();
            if (parametros.NroOs != null)
            {
                var clientekOrigem = cacContatoModulo.ProcuraClienteOrdemServico(parametros.Empresa, parametros.Revenda, parametros.NroOs.Value);
                if (clientekOrigem == null)
                {
                    throw new BeltaroException($"Ordem de Serviço não encontrada.", null, 412, "");
                }

                if (parametros.Cliente != null && parametros.Cliente != clientekOrigem)
                {
                    throw new BeltaroException($"Cliente da O.S. informada é diferente do cliente do contato.", null, 412, "");
                }
                return clientekOrigem;
            }
            throw new BeltaroException("Informe uma Ordem de Serviço Válida.", null, 412, "");
        }

        /// <summary>
        /// Fills age data only for a non-zero customer who is a natural person. With no birth date,
        /// it shows the "not registered" label and leaves Idade unset.
        /// </summary>
        public CamposIdadeModel ValidaCamposIdadeCliente(int cliente)
        {
            FatClienteModulo fatClienteModulo = new FatClienteModulo();
            FatPessoaFisicaModulo fatPessoaFisicaModulo = new FatPessoaFisicaModulo();

            CamposIdadeModel result = new CamposIdadeModel();

            if (cliente != 0 && fatClienteModulo.ObterTipoPessoa(cliente) == TipoPessoaEnum.Fisica)
            {
                var dtaNascimento = fatPessoaFisicaModulo.ObterDataNascimento(cliente);
                if (dtaNascimento == null)
                {
                    result.LabelNascNaoCadastradaVisivel = true;
                }
                else
                {
                    // Counts calendar years only. Someone born in December is counted as 30 in
                    // January of the thirtieth year after, before the birthday has passed.
                    result.Idade = DateTime.Now.Year - dtaNascimento.Value.Year;
                }
            }
            return result;
        }

        /// <summary>
        /// Sets up the maintenance tab for the chosen contact from its origin, SMS data, situation
        /// and the user's function permissions.
        /// </summary>
        public InicializaAbaManutencaoContatosInteresseResult InicializaAbaManutençãoContatosInteresse(InicializaAbaManutencaoContatosInteresseModel parametros)
        {
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            InicializaAbaManutencaoContatosInteresseResult result = new InicializaAbaManutencaoContatosInteresseResult();
            if (parametros.VariaveisLocais.PvHabilitarAgendaTipoFrota)
            {
                if (parametros.ContatoEscolhido.TipoSistematica == (int)'S')
                {
                    result.TabPageStarClassVisivel = true;
                }
            }

            // Origin 'A' is the code the Origem combo lists as "SMS", so only those contacts get
            // the SMS maintenance tab.
            result.TabPageSMSManutencaoVisivel = parametros.ContatoEscolhido.Origem == (int)'A';
            if (parametros.ContatoEscolhido.Sms == 0)
            {
                result.IdentificadorSms = string.Empty;
            }
            else
            {
                // Joins company (2 digits), dealer (2 digits) and SMS number (8 digits), each
                // padded with zeros. For example, company 1, dealer 3 and SMS 456 give
                // "010300000456".
                result.IdentificadorSms = parametros.ContatoEscolhido.Empresa.ToString().PadLeft(2, '0') + parametros.ContatoEscolhido.Revenda.ToString().PadLeft(2, '0') + parametros.ContatoEscolhido.Sms.ToString().PadLeft(8, '0');
            }

            if (parametros.ContatoEscolhido.Sms == null)
            {
                result.LabelStatusSmsAdicionalCaption = new CacStatusSmsModulo().ObterDesAdicionalStatusSms();
            }

            result.ButtonReenviarSmsEnabled = !string.IsNullOrEmpty(parametros.ContatoEscolhido.StatusSms);
            result.ButtonExcluirProvidenciaEnabled = funcoesGerais.PermissaoFuncao(parametros.Usuario, 662);
            // Open contacts check separate permission codes for adding and changing providências.
            // For any other situation only the add permission is checked, under another code, and
            // the change button keeps its default.
            if (parametros.ContatoEscolhido.Situacao == 'A')
            {
                result.ButtonIncluirProvidenciaEnabled = funcoesGerais.PermissaoFuncao(parametros.Usuario, 872);
                result.ButtonAlterarProvidenciaEnabled = funcoesGerais.PermissaoFuncao(parametros.Usuario, 338);
            }
            else
            {
                result.ButtonIncluirProvidenciaEnabled = funcoesGerais.PermissaoFuncao(parametros.Usuario, 118);
            }

            if (parametros.ContatoEscolhido.Situacao == 'F')
            {
                result.ButtonIncluirProvidenciaHint = "Reabre contatos com providências de continuidade";
            }

            result.ButtonAlterarInteresseEnabled = true;

            // The VW leads tab needs both the integration flag from screen setup and at least one
            // lead linked to this contact.
            if (parametros.VariaveisLocais.UtilizaIntegracaoLeadVW)
            {
                if (new CacAtualizacoesLeadvwModulo().ContatoPossuiLead(parametros.ContatoEscolhido.Empresa, parametros.ContatoEscolhido.Revenda, parametros.ContatoEscolhido.Contato))
                {
                    result.TabPageLeadsVwVisivel = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds one row per interest of the contact. Brand, family and model description are
        /// looked up separately for each row.
        /// </summary>
        public List<InicializaAbaInteresseResult> InicializaAbaInteressesContatosInteresses(int empresa, int revenda, int contato)
        {
            CacInteresseModulo cacInteresseModulo = new CacInteresseModulo();
            List<CacInteresseModelCompleta> interesses = cacInteresseModulo.ObterDadosInteressePorContato(empresa, revenda, contato);
            var result = new List<InicializaAbaInteresseResult>();

            foreach (var interesse in interesses)
            {
                result.Add(new InicializaAbaInteresseResult()
                {
                    Interesse = interesse.Interesse,
                    Modelo = interesse.Modelo,
                    Marca = RetornaMarcaModeloInteresse(empresa, revenda, interesse.Modelo),
                    Familia = RetornaFamiliaInteresse(empresa, interesse.Modelo),
                    DesModelo = new VeiModeloModulo().ObterDescricaoModelo(empresa, interesse.Modelo),
                    Ano = interesse.Ano,
                    InteresseEm = interesse.PretendidoNu,
                    Quantidade = interesse.QtdPretendida,
                    PrevisaoDaCompra = interesse.DtaFechamento,
                    Preco = interesse.Preco,
                    TipoMoeda = interesse.TipoMoeda,
                    Placa = interesse.PlacaVeiInteresse,
                    PossibilidadeFechar = interesse.PossibilidadeFechar switch
                    {
                        0 => "Frio    0",
                        1 => "Morno    1",
                        2 => "Quente    2",
                        3 => "Super-Quente    3",
                        _ => null
                    }
                });
            }

            return result;
        }

        /// <summary>
        /// Returns the model's family, counting only models whose OCULTAR_REGISTRO is 'N' or null.
        /// The property names of the anonymous object supply the :empresa and :codModelo binds.
        /// </summary>
        private int? RetornaFamiliaInteresse(int empresa, string codModelo)
        {
            var sqlFamilia = @"SELECT VM.FAMILIA Familia
                 from VEI_MODELO VM, VEI_FAMILIA VF
                 where VM.EMPRESA = VF.EMPRESA
                   and VM.FAMILIA = VF.FAMILIA
                   and VM.EMPRESA =:empresa
                   and VM.MODELO = :codModelo
                   and (VM.OCULTAR_REGISTRO = 'N'
                    or  VM.OCULTAR_REGISTRO IS NULL)
                 order by VM.DES_MODELO ";

            return base.DbContext.ObterScalar<int?>(sqlFamilia, new { empresa, codModelo });
        }

        /// <summary>
        /// Prefers the model's own brand and falls back to the dealer's brand when the model code
        /// is empty or the lookup returns an empty value. The dealer's brand is fetched either way.
        /// </summary>
        public string RetornaMarcaModeloInteresse(int empresa, int revenda, string codModelo)
        {
            var marcaRevenda = new GerRevendaModulo().ObterMarca(empresa, revenda);
            var marcaModelo = string.Empty;

            if (!string.IsNullOrEmpty(codModelo))
            {
                marcaModelo = new VeiModeloModulo().RetornaMarcaModelo(empresa, codModelo);
            }

            if (string.IsNullOrEmpty(marcaModelo))
            {
                marcaModelo = marcaRevenda;
            }
            return marcaModelo;
        }

        /// <summary>
        /// Runs both validations before anything is written, so a rejected request changes nothing.
        /// It then builds the record, applies brand-specific defaults, takes a new contact number,
        /// writes the record and logs it, and finally updates the customer's sistemática and sex.
        /// </summary>
        public String RealizaInsertContatosInteresses(RealizaInsertContatosInteressesModel registro)
        {
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            FatVendedorModulo fatVendedorModulo = new FatVendedorModulo();
            CacContatoModulo cacContatoModulo = new CacContatoModulo();

            string marcaRevenda = gerRevendaModulo.ObterMarca(registro.Empresa, registro.Revenda);

            this.ValidaTipoContatoLeadsVw(registro.NovosRegistros.TipoContato, registro.NovosRegistros.DesContato, marcaRevenda);
            this.ValidaCamposObrigatorios(marcaRevenda, registro);

            // Some values are fixed for every new contact: situation 'A', passive initiative, best
            // phone 1 and best period 'M', with the current time as the contact date. The casts of
            // Cliente and UsuarioEncaminhadoOriginal depend on ValidaCamposObrigatorios having
            // already rejected null for both.
            CacContatoModel insertDados = new CacContatoModel()
            {
                Empresa = registro.Empresa,
                Revenda = registro.Revenda,
                Contato = registro.NovosRegistros.Contato,
                DtaContato = DateTime.Now,
                UsuarioAbriu = registro.Usuario,
                Situacao = 'A',
                DtaFechamento = registro.NovosRegistros.DtaFechamento,
                NroOs = registro.NovosRegistros.NroOs,
                Cliente = (int)registro.NovosRegistros.Cliente,
                Sexo = registro.NovosRegistros.Sexo,
                PessoaContato = registro.NovosRegistros.PessoaContato,
                UsuarioEncaminhadoOriginal = registro.Usuario,
                FormaContato = registro.NovosRegistros.FormaContato,
                OrigemTrafego = registro.NovosRegistros.OrigemTrafego,
                SubtipoTrafego = registro.NovosRegistros.SubtipoTrafego,
                AtivoPassivo = 'P',
                TipoContato = registro.NovosRegistros.TipoContato,
                SubTipoContato = registro.NovosRegistros.SubTipoContato,
                TipoAtendimento = registro.NovosRegistros.TipoAtendimento,
                CanalAcesso = registro.NovosRegistros.CanalAcesso,
                Campanha = registro.NovosRegistros.Campanha,
                TipoTrafego = registro.NovosRegistros.TipoTrafego,
                StatusContato = registro.NovosRegistros.StatusContato,
                ContatoSincronizacao = registro.NovosRegistros.ContatoSincronizacao,
                MotivoContato = registro.NovosRegistros.MotivoContato,
                DesContato = registro.NovosRegistros.DesContato,
                SituacaoContemplacao = registro.NovosRegistros.SituacaoContemplacao,
                StatusLeads = registro.NovosRegistros.StatusLeads,
                EhClienteRenault = registro.NovosRegistros.EhClienteRenault,
                HorarioAtendimento = registro.NovosRegistros.HorarioAtendimento,
                Bolsao = registro.NovosRegistros.Bolsao,
                Prospectado = registro.NovosRegistros.Prospectado,
                NaoAgendada = registro.NovosRegistros.NaoAgendada,
                Axor = registro.NovosRegistros.Axor,
                TipoFrota = registro.NovosRegistros.TipoFrota,
                DtaOriginal = registro.NovosRegistros.DtaOriginal,
                TipoSistematica = registro.NovosRegistros.TipoSistematica,
                PendenciasBrirazo = registro.NovosRegistros.PendenciasBrirazo,
                Sms = registro.NovosRegistros.Sms,
                PaisCelularSms = registro.NovosRegistros.PaisCelularSms,
                DddCelularSms = registro.NovosRegistros.DddCelularSms,
                CelularSms = registro.NovosRegistros.CelularSms,
                DtaEnvioSms = registro.NovosRegistros.DtaEnvioSms,
                StatusSms = registro.NovosRegistros.StatusSms,
                TipoSms = registro.NovosRegistros.TipoSms,
                CodigoLeadNaRenault = registro.NovosRegistros.CodigoLeadNaRenault,
                ClienteMarca = registro.NovosRegistros.ClienteMarca,
                PossuiFinanciamento = registro.NovosRegistros.PossuiFinanciamento,
                ValParcelaFinanciamento = registro.NovosRegistros.ValParcelaFinanciamento,
                FinanciamentoPreAprovado = registro.NovosRegistros.FinanciamentoPreAprovado,
                PossuiConsorcio = registro.NovosRegistros.PossuiConsorcio,
                RealizouTestDrive = registro.NovosRegistros.RealizouTestDrive,
                LocalTestDrive = registro.NovosRegistros.LocalTestDrive,
                DataPreAgendadaLead = registro.NovosRegistros.DataPreAgendadaLead,
                DtaLeadsOrigem = registro.NovosRegistros.DtaLeadsOrigem,
                PeriodoPreAgendada = registro.NovosRegistros.PeriodoPreAgendada,
                ObsNegociacao = registro.NovosRegistros.ObsNegociacao,
                DtaNegociacao = registro.NovosRegistros.DtaNegociacao,
                DtaEntregaAgen = registro.NovosRegistros.DtaEntregaAgen,
                ObsEntrega = registro.NovosRegistros.ObsEntrega,
                DtaEntregaReal = registro.NovosRegistros.DtaEntregaReal,
                UsuarioEncaminhado = (int)registro.NovosRegistros.UsuarioEncaminhadoOriginal,
                MelhorTelefone = 1,
                MelhorPeriodo = 'M',
                Origem = registro.NovosRegistros.Origem.GetValueOrDefault()
            };

            // The department comes from the user's salesperson record and replaces the default
            // only when it is non-zero.
            int departamento = fatVendedorModulo.ObterDepartamento(registro.Empresa, registro.Revenda, registro.Usuario);

            if (departamento != 0)
                insertDados.Departamento = departamento;

            // For "RENA", the DN code is filled in and StatusLeads is forced to 4, replacing
            // whatever the request sent. A missing contemplation situation becomes '*', the
            // "Nenhum" entry of the combo.
            if (marcaRevenda == "RENA")
            {
                insertDados.NumeroDn = cacContatoModulo.BuscaCodigoDNRenault(registro.Empresa, registro.Revenda);
                insertDados.StatusLeads = 4;
                if (registro.NovosRegistros.SituacaoContemplacao == null)
                {
                    insertDados.SituacaoContemplacao = '*';
                }
            }

            // GetValueOrDefault above gives '\0' for a null origin, and this replaces it with 'M',
            // listed as "Manual" in the Origem combo.
            if (registro.NovosRegistros.Origem == null)
            {
                insertDados.Origem = 'M';
            }

            // This early 'P' can still be overwritten by ValidaMotivoContato below when the
            // sistemática is 'S'.
            if (CNPMarcas.VerificaMarca(marcaRevenda, "MB|RENNOTIA"))
            {
                if (registro.NovosRegistros.Prospectado == (int)'S')
                {
                    insertDados.MotivoContato = 'P';
                }
            }

            // The contact number sent in the request is replaced here by the next free CAC_CONTATO
            // number. The "RENA" lead code below is set after this line, so it copies the new
            // number.
            insertDados.Contato = funcoesGerais.BuscaProximoNumero(registro.Empresa, registro.Revenda, "CAC_CONTATO", "CONTATO", 1);

            if (marcaRevenda == "RENA")
            {
                insertDados.DtaLeadsOrigem = DateTime.Now;
                insertDados.CodigoLeadNaOrigem = insertDados.Contato.ToString();
            }
            this.ValidaMotivoContato(marcaRevenda, registro, insertDados);
            this.ValidaAlteracaoClienteContato(registro);

            // The record is written with no transaction. The log entry then stores the request as
            // both its old and new values.
            cacContatoModulo.CriaRegistroCacContato(insertDados, null);
            funcoesGerais.GravaLogAlteracao(registro.Empresa, registro.Revenda, "I", "CAC_CONTATO", $"{registro.Empresa}-{registro.Revenda}-{registro.NovosRegistros.Contato}", registro, registro);
            this.VerificaEAtualizaSistematicacliente(marcaRevenda, registro.NovosRegistros.Cliente);
            this.VerificaEAtualizaSexoCliente(registro.NovosRegistros.Sexo, registro.NovosRegistros.Cliente);

            return "Registro criado com Sucesso.";
        }

        /// <summary>
        /// A customer change is refused outright when the contact is linked to a service order.
        /// When it is linked to a proposal, it is refused only for users without permission code
        /// 372. For example, a user with that permission can change the customer on a contact that
        /// has a proposal but no order.
        /// </summary>
        private void ValidaAlteracaoClienteContato(RealizaInsertContatosInteressesModel registro)
        {
            CacContatoModulo cacContatoModulo = new CacContatoModulo();
            OfiAtendimentoModulo ofiAtendimentoModulo = new OfiAtendimentoModulo();
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            VeiPropostaModulo veiPropostaModulo = new VeiPropostaModulo();

            var clienteAtual = cacContatoModulo.ObterCliente(registro.Empresa, registro.Revenda, registro.NovosRegistros.Contato);
            if (clienteAtual != registro.NovosRegistros.Cliente)
            {
                var empresaVinculadaOS = ofiAtendimentoModulo.RetornaEmpresaContato(registro.Empresa, registro.Revenda, registro.NovosRegistros.Contato);
                if (empresaVinculadaOS.HasValue)
                {
                    throw new BeltaroException($"[Erro 2366] O cliente deste contato não pode ser alterado.", null, 412, "");
                }

                if (!funcoesGerais.PermissaoFuncao(registro.Usuario, 372))
                {
                    var empresaVinculadaProposta = veiPropostaModulo.RetornaEmpresaContato(registro.Empresa, registro.Revenda, registro.NovosRegistros.Contato);
                    if (empresaVinculadaProposta.HasValue)
                    {
                        throw new BeltaroException($"[Erro 2366] O cliente deste contato não pode ser alterado.", null, 412, "");
                    }
                }
            }
        }

        /// <summary>
        /// Applies only to "MB|RENNOTIA" brands with sistemática 'S', and the first matching step
        /// wins. Real delivery date gives 'F', scheduled delivery 'E', scheduled test drive 'T', an
        /// existing interest 'C', prospected 'P', and otherwise 'V'. For example, a scheduled test
        /// drive gives 'T' even when an interest exists.
        /// </summary>
        private void ValidaMotivoContato(string marcaRevenda, RealizaInsertContatosInteressesModel registro, CacContatoModel insertDados)
        {
            // The interest lookup runs before the brand check, so it happens for every brand.
            var interesseVerify = new CacInteresseModulo().ObterInteresseContato(registro.Empresa, registro.Revenda, registro.NovosRegistros.Contato);
            if (CNPMarcas.VerificaMarca(marcaRevenda, "MB|RENNOTIA"))
            {
                if (registro.NovosRegistros.TipoSistematica == (int)'S')
                {
                    if (registro.NovosRegistros.DtaEntregaReal != null)
                    {
                        insertDados.MotivoContato = 'F';
                        return;
                    }
                    else
                    {
                        if (registro.NovosRegistros.DtaEntregaAgen != null)
                        {
                            insertDados.MotivoContato = 'E';
                            return;
                        }
                        else
                        {
                            if (registro.NovosRegistros.DtaTestDriveAge != null)
                            {
                                insertDados.MotivoContato = 'T';
                                return;
                            }
                            else
                            {
                                if (interesseVerify != 0)
                                {
                                    insertDados.MotivoContato = 'C';
                                    return;
                                }
                                else
                                {
                                    if (registro.NovosRegistros.Prospectado == (int)'S')
                                    {
                                        insertDados.MotivoContato = 'P';
                                        return;
                                    }
                                    else
                                    {
                                        insertDados.MotivoContato = 'V';
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gathers every missing field before throwing, so the user sees the full list at once.
        /// Cliente, OrigemTrafego, UsuarioEncaminhadoOriginal and AtivoPassivo count as missing
        /// when null, the numeric ids when 0, and the text fields when empty.
        /// </summary>
        private void ValidaCamposObrigatorios(string marcaRevenda, RealizaInsertContatosInteressesModel registro)
        {
            StringBuilder erroValidacao = new StringBuilder();

            if (registro.NovosRegistros.Cliente == null)
            {
                erroValidacao.Append("Cliente, ");
            }
            if (registro.NovosRegistros.OrigemTrafego == null)
            {
                erroValidacao.Append("Origem do Tráfego, ");
            }
            if (registro.NovosRegistros.UsuarioEncaminhadoOriginal == null)
            {
                erroValidacao.Append("Primeiro Encaminhado, ");
            }
            if (registro.NovosRegistros.Departamento == 0)
            {
                erroValidacao.Append("Departamento, ");
            }
            if (registro.NovosRegistros.FormaContato == 0)
            {
                erroValidacao.Append("Forma de Contato, ");
            }
            if (registro.NovosRegistros.TipoContato == 0)
            {
                erroValidacao.Append("Tipo de Contato, ");
            }
            if (registro.NovosRegistros.SubTipoContato == 0)
            {
                erroValidacao.Append("Subtipo Contato, ");
            }
            if (registro.NovosRegistros.AtivoPassivo == null)
            {
                erroValidacao.Append("Iniciativa, ");
            }
            if (string.IsNullOrEmpty(registro.NovosRegistros.DesContato))
            {
                erroValidacao.Append("Descrição do contato, ");
            }
            if (marcaRevenda == "RENA" && string.IsNullOrEmpty(registro.NovosRegistros.HorarioAtendimento))
            {
                erroValidacao.Append("Horário de Atendimento, ");
            }

            if (erroValidacao.Length > 0)
            {
                // Formats the list. With "Cliente, Departamento, " the trailing ", " is removed,
                // the last comma is found at index 7 and replaced, giving "Cliente e
                // Departamento". The final "." then completes it. A single field has no comma
                // left, so it just gets the period.
                erroValidacao.Remove(erroValidacao.Length - 2, 2);
                var lastCommaIndex = erroValidacao.ToString().LastIndexOf(", ");
                if (lastCommaIndex != -1)
                {
                    erroValidacao.Replace(",", " e", lastCommaIndex, 2);
                }
                erroValidacao.Append(".");

                throw new BeltaroException($"Campo requerido não informado. {erroValidacao.ToString()}", null, 412, "");
            }
        }

        /// <summary>
        /// For "MB|RENNOTIA" brands with a known customer, records today's date (time removed) on
        /// the customer's sistemática register.
        /// </summary>
        private void VerificaEAtualizaSistematicacliente(string marcaRevenda, int? cliente)
        {
            if (CNPMarcas.VerificaMarca(marcaRevenda, "MB|RENNOTIA") && cliente != null)
            {
                var fat_cliente_rennotia = new FatClienteRennotiaModulo();
                fat_cliente_rennotia.AtualizaCadastroSistematicaCliente(DateTime.Now.Date, (long)cliente);
            }
        }
        /// <summary>
        /// A null sex or a space leaves the customer unchanged. When a sex is given, cliente must
        /// be non-null, because .Value throws InvalidOperationException otherwise.
        /// </summary>
        private void VerificaEAtualizaSexoCliente(char? sexo, int? cliente)
        {
            if (sexo != null && sexo != (int)' ')
            {
                var fatPessoaFisicaModulo = new FatPessoaFisicaModulo();
                fatPessoaFisicaModulo.AtualizaSexoCliente(sexo.Value, cliente.Value);
            }
        }

        /// <summary>
        /// Loads the stored record by the original keys, not by the possibly edited ones. The
        /// customer sistemática and sex are updated before the diff, so they run even when no
        /// contact column changed.
        /// </summary>
        public string RealizaUpdateContatosInteresses(RealizaUpdateContatosInteressesModel registro)
        {
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
            CacContatoModulo cacContatoModulo = new CacContatoModulo();

            string marcaRevenda = gerRevendaModulo.ObterMarca(registro.Empresa, registro.Revenda);
            this.ValidaTipoContatoLeadsVw(registro.TipoContato, registro.DesContato, marcaRevenda);

            // This original record is both the base for the diff and the "before" value in the
            // change log.
            CacContatoModel dadosOriginais = new CacContatoModulo().ObterDetalheCacContato(registro.EmpresaOriginal, registro.RevendaOriginal, registro.ContatoOriginal);

            VerificaEAtualizaSistematicacliente(marcaRevenda, registro.Cliente);
            VerificaEAtualizaSexoCliente(registro.Sexo, registro.Cliente);

            // registro is passed where a ConsultaContatosInteressesResult is expected, so its
            // properties are the new values being compared.
            List<string> camposAlterados = this.ObterCamposAlteradosContatosInteresses(dadosOriginais, registro);

            if (camposAlterados.Count > 0)
            {
                // Only the changed columns go into the UPDATE text, and the same registro object
                // supplies the values for its binds.
                string sql = cacContatoModulo.ConstruirSqlUpdateCacContato(camposAlterados);
                return this.AlteraRegistroCacContatoDinamico(sql, registro, dadosOriginais);
            }
            else
            {
                return "Nenhum campo Alterado";
            }
        }

        /// <summary>
        /// For "RENA" dealers, contact types 2 to 8 inclusive can only come from the leads
        /// integration. For example, type 5 is rejected with the contact's description in the
        /// message, and type 9 passes.
        /// </summary>
        private void ValidaTipoContatoLeadsVw(long tipoContato, string desContato, string marcaRevenda)
        {
            if (marcaRevenda == "RENA")
            {
                if (tipoContato >= 2 && tipoContato <= 8)
                {
                    throw new BeltaroException($"Tipo de contato [{desContato}] somente via integração Leads.", null, 412, "");
                }
            }
        }

        /// <summary>
        /// Each group helper appends the column names whose values differ, and each column is
        /// checked in one place only, so no name appears twice. An empty list means nothing to
        /// update.
        /// </summary>
        public List<string> ObterCamposAlteradosContatosInteresses(CacContatoModel original, ConsultaContatosInteressesResult atualizado)
        {
            List<string> camposAlterados = new List<string>();

            this.VerificarInformacoesCliente(original, atualizado, camposAlterados);
            this.VerificarInformacoesGerais(original, atualizado, camposAlterados);
            this.VerificarInformacoesDeContato(original, atualizado, camposAlterados);
            this.VerificarInformacoesSistematica(original, atualizado, camposAlterados);
            this.ValidaCamposSms(original, atualizado, camposAlterados);
            this.VerificarInformacoesHotLeadDrabetix(original, atualizado, camposAlterados);
            this.VerificarInformacoesStarclass(original, atualizado, camposAlterados);

            return camposAlterados;
        }

        private void VerificarInformacoesGerais(CacContatoModel original, ConsultaContatosInteressesResult atualizado, List<string> camposAlterados)
        {
            if (original.UsuarioEncaminhadoOriginal != atualizado.UsuarioEncaminhadoOriginal)
                camposAlterados.Add("USUARIO_ENCAMINHADO_ORIGINAL");
            if (original.Departamento != atualizado.Departamento)
                camposAlterados.Add("DEPARTAMENTO");
            if (original.OrigemTrafego != atualizado.OrigemTrafego)
                camposAlterados.Add("ORIGEM_TRAFEGO");
            if (original.SubtipoTrafego != atualizado.SubtipoTrafego)
                camposAlterados.Add("SUBTIPO_TRAFEGO");
            // Char and nullable-char fields are compared as int? character codes, which makes null
            // on either side count as a change.
            if ((int)original.AtivoPassivo != (int?)atualizado.AtivoPassivo)
                camposAlterados.Add("ATIVO_PASSIVO");
            if (original.SubTipoContato != atualizado.SubTipoContato)
                camposAlterados.Add("SUB_TIPO_CONTATO");
            if (original.TipoAtendimento != atualizado.TipoAtendimento)
                camposAlterados.Add("TIPO_ATENDIMENTO");
            if ((int)original.Origem != (int?)atualizado.Origem)
                camposAlterados.Add("ORIGEM");
            if (original.CanalAcesso != atualizado.CanalAcesso)
                camposAlterados.Add("CANAL_ACESSO");
            if (original.Campanha != atualizado.Campanha)
                camposAlterados.Add("CAMPANHA");
            if (original.TipoTrafego != atualizado.TipoTrafego)
                camposAlterados.Add("TIPO_TRAFEGO");
            if ((int?)original.SituacaoContemplacao != (int?)atualizado.SituacaoContemplacao)
                camposAlterados.Add("SITUACAO_CONTEMPLACAO");
            if (original.StatusLeads != atualizado.StatusLeads)
                camposAlterados.Add("STATUS_LEADS");
        }

        private void VerificarInformacoesSistematica(CacContatoModel original, ConsultaContatosInteressesResult atualizado, List<string> camposAlterados)
        {
            if ((int?)original.Bolsao != (int?)atualizado.Bolsao)
                camposAlterados.Add("BOLSAO");
            if ((int?)original.Prospectado != (int?)atualizado.Prospectado)
                camposAlterados.Add("PROSPECTADO");
            if ((int?)original.NaoAgendada != (int?)atualizado.NaoAgendada)
                camposAlterados.Add("NAO_AGENDADA");
            if ((int?)original.Axor != (int?)atualizado.Axor)
                camposAlterados.Add("AXOR");
            if (original.TipoFrota != atualizado.TipoFrota)
                camposAlterados.Add("TIPO_FROTA");
            if (original.DtaOriginal != atualizado.DtaOriginal)
                camposAlterados.Add("DTA_ORIGINAL");
            if ((int?)original.TipoSistematica != (int?)atualizado.TipoSistematica)
                camposAlterados.Add("TIPO_SISTEMATICA");
            if (original.PendenciasBrirazo != atualizado.PendenciasBrirazo)
                camposAlterados.Add("PENDENCIAS_BRIRAZO");
        }

        private void VerificarInformacoesHotLeadDrabetix(CacContatoModel original, ConsultaContatosInteressesResult atualizado, List<string> camposAlterados)
        {
            if (original.CodigoLeadNaRenault != atualizado.CodigoLeadNaRenault)
            {
                camposAlterados.Add("CODIGO_LEAD_NA_RENAULT");
            }
            if ((int?)original.ClienteMarca != (int?)atualizado.ClienteMarca)
            {
                camposAlterados.Add("CLIENTE_MARCA");
            }

            if ((int?)original.PossuiFinanciamento != (int?)atualizado.PossuiFinanciamento)
            {
                camposAlterados.Add("POSSUI_FINANCIAMENTO");
            }
            // A change counts when exactly one side is null, or when both are set and differ by
            // more than 0.01. For example, 100.00 against 100.005 counts as unchanged, while
            // 100.00 against 100.02 is a change.
            if ((original.ValParcelaFinanciamento == null && atualizado.ValParcelaFinanciamento != null) || (original.ValParcelaFinanciamento != null && atualizado.ValParcelaFinanciamento == null)
                || ((original.ValParcelaFinanciamento != null && atualizado.ValParcelaFinanciamento != null) && (Math.Abs(original.ValParcelaFinanciamento.Value - atualizado.ValParcelaFinanciamento.Value) > 0.01)))
            {
                camposAlterados.Add("VAL_PARCELA_FINANCIAMENTO");
            }
            if ((int?)original.FinanciamentoPreAprovado != (int?)atualizado.FinanciamentoPreAprovado)
            {
                camposAlterados.Add("FINANCIAMENTO_PRE_APROVADO");
            }
            if ((int?)original.PossuiConsorcio != (int?)atualizado.PossuiConsorcio)
            {
                camposAlterados.Add("POSSUI_CONSORCIO");
            }
            if ((int?)original.RealizouTestDrive != (int?)atualizado.RealizouTestDrive)
            {
                camposAlterados.Add("REALIZOU_TEST_DRIVE");
            }
            if (original.LocalTestDrive != atualizado.LocalTestDrive)
            {
                camposAlterados.Add("LOCAL_TEST_DRIVE");
            }
            if (original.DataPreAgendadaLead != atualizado.DataPreAgendadaLead)
            {
                camposAlterados.Add("DATA_PRE_AGENDADA_LEAD");
            }
            if (original.DtaLeadsOrigem != atualizado.DtaLeadsOrigem)
            {
                camposAlterados.Add("DTA_LEADS_ORIGEM");
            }
            if ((int?)original.PeriodoPreAgendada != (int?)atualizado.PeriodoPreAgendada)
            {
                camposAlterados.Add("PERIODO_PRE_AGENDADA");
            }
        }

        private void VerificarInformacoesStarclass(CacContatoModel original, ConsultaContatosInteressesResult atualizado, List<string> camposAlterados)
        {
            if (original.ObsNegociacao != atualizado.ObsNegociacao)
            {
                camposAlterados.Add("OBS_NEGOCIACAO");
            }
            if (original.DtaNegociacao != atualizado.DtaNegociacao)
            {
                camposAlterados.Add("DTA_NEGOCIACAO");
            }
            if (original.DtaEntregaAgen != atualizado.DtaEntregaAgen)
            {
                camposAlterados.Add("DTA_ENTREGA_AGEN");
            }
            if (original.ObsEntrega != atualizado.ObsEntrega)
            {
                camposAlterados.Add("OBS_ENTREGA");
            }
            if (original.DtaEntregaReal != atualizado.DtaEntregaReal)
            {
                camposAlterados.Add("DTA_ENTREGA_REAL");
            }
        }

        private void VerificarInformacoesCliente(CacContatoModel original, ConsultaContatosInteressesResult atualizado, List<string> camposAlterados)
        {
            if ((int?)original.EhClienteRenault != (int?)atualizado.EhClienteRenault)
                camposAlterados.Add("EH_CLIENTE_RENAULT");
            if (original.Cliente != atualizado.Cliente)
                camposAlterados.Add("CLIENTE");
            if ((int?)original.Sexo != (int?)atualizado.Sexo)
                camposAlterados.Add("SEXO");
            if (original.PessoaContato != atualizado.PessoaContato)
                camposAlterados.Add("PESSOA_CONTATO");
            if (original.HorarioAtendimento != atualizado.HorarioAtendimento)
                camposAlterados.Add("HORARIO_ATENDIMENTO");
            if (original.TipoContato != atualizado.TipoContato)
                camposAlterados.Add("TIPO_CONTATO");
        }

        private void VerificarInformacoesDeContato(CacContatoModel original, ConsultaContatosInteressesResult atualizado, List<string> camposAlterados)
        {
            if (original.DtaContato != atualizado.DtaContato)
                camposAlterados.Add("DTA_CONTATO");

            if (original.UsuarioAbriu != atualizado.UsuarioAbriu)
                camposAlterados.Add("USUARIO_ABRIU");

            if (original.Situacao != atualizado.Situacao)
                camposAlterados.Add("SITUACAO");

            if (original.DtaFechamento != atualizado.DtaFechamento)
                camposAlterados.Add("DTA_FECHAMENTO");

            if (original.NroOs != atualizado.NroOs)
                camposAlterados.Add("NRO_OS");

            if (original.FormaContato != atualizado.FormaContato)
                camposAlterados.Add("FORMA_CONTATO");

            if ((int?)original.StatusContato != (int?)atualizado.StatusContato)
                camposAlterados.Add("STATUS_CONTATO");

            if (original.ContatoSincronizacao != atualizado.ContatoSincronizacao)
                camposAlterados.Add("CONTATO_SINCRONIZACAO");

            if ((int?)original.MotivoContato != (int?)atualizado.MotivoContato)
                camposAlterados.Add("MOTIVO_CONTATO");

            if (original.DesContato != atualizado.DesContato)
                camposAlterados.Add("DES_CONTATO");
        }

        private void ValidaCamposSms(CacContatoModel original, ConsultaContatosInteressesResult atualizado, List<string> camposAlterados)
        {
            if (original.Sms != atualizado.Sms)
                camposAlterados.Add("SMS");
            if (original.PaisCelularSms != atualizado.PaisCelularSms)
                camposAlterados.Add("PAIS_CELULAR_SMS");
            if (original.DddCelularSms != atualizado.DddCelularSms)
                camposAlterados.Add("DDD_CELULAR_SMS");
            if (original.CelularSms != atualizado.CelularSms)
                camposAlterados.Add("CELULAR_SMS");
            if (original.DtaEnvioSms != atualizado.DtaEnvioSms)
                camposAlterados.Add("DTA_ENVIO_SMS");
            if (original.StatusSms != atualizado.StatusSms)
                camposAlterados.Add("STATUS_SMS");
            if ((int?)original.TipoSms != (int?)atualizado.TipoSms)
                camposAlterados.Add("TIPO_SMS");
        }

        /// <summary>
        /// Writes the change log only when at least one row was affected, and returns a message for
        /// both outcomes. Any exception is rethrown as a BeltaroException whose text ends with the
        /// full original exception.
        /// </summary>
        private string AlteraRegistroCacContatoDinamico(String sql, RealizaUpdateContatosInteressesModel registro, CacContatoModel dadosOriginais, IDbTransaction transaction = null)
        {
            try
            {
                if (DbContext.Execute(sql, registro, transaction, true) > 0)
                {
                    new FuncoesGerais().GravaLogAlteracao(registro.Empresa, registro.Revenda, "A", "CAC_CONTATO", $"{registro.EmpresaOriginal}-{registro.RevendaOriginal}-{registro.ContatoOriginal}", dadosOriginais, registro);
                    return "Registro atualizado com sucesso";
                }
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'CAC_CONTATO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412, "");
            }
        }

        public string RealizaDeleteContatosInteresses(int empresa, int revenda, long contato)
        {
            // The contact is read before deletion so that the log can still record what was
            // removed.
            List<ListaConsultaContatoModel> contatoExcluido = new CacContatoModulo().ObterCacContato(empresa, revenda, contato, null);

            // Deletion is refused while any interest or providência refers to the contact, so
            // child rows always have to be removed first.
            if (new CacInteresseModulo().ExisteRegistroInteresse(empresa, revenda, contato) || new CacProvidenciaModulo().ExisteRegistroProvidencia(empresa, revenda, contato))
            {
                throw new BeltaroException("[Erro 2446] O contato possui providência(s) e/ou interesse(s) registrado(s)! Impossível excluir!", null, 412, "");
            }

            new CacContatoModulo().DeletarContato(empresa, revenda, contato);
            new FuncoesGerais().GravaLogAlteracao(empresa, revenda, "E", "CAC_CONTATO", $"{empresa}-{revenda}-{contato}", contatoExcluido, contatoExcluido);
            return "Contato Excluído com sucesso!";
        }

        /// <summary>
        /// Deletes the interest, then works out a new contact motive if the deletion left the
        /// contact without interests. The motive is only returned in the result and never written
        /// here, so the caller has to apply it.
        /// </summary>
        public DeleteRegistroInteresseContatoResult RealizaExclusaoRegistroInteresseContatosInteresses(DeleteRegistroInteresseContatoRequest request)
        {
            DeleteRegistroInteresseContatoResult result = new DeleteRegistroInteresseContatoResult();
            string tipoMarca = GerRevendaModulo.BuscaGerRevenda(request.Empresa, request.Revenda, "TIPO_MARCA");
            string marcaRevenda = new GerRevendaModulo().ObterMarca(request.Empresa, request.Revenda);

            new CacInteresseModulo().ExcluiRegistroCacInteresse(request.Interesse, null);

            // This is checked after the deletion, so "no interest left" already reflects the
            // removed row. It applies only to "MB|RENNOTIA" brands with TIPO_MARCA "A".
            if (CNPMarcas.VerificaMarca(marcaRevenda, "MB|RENNOTIA") && tipoMarca == "A" && !new CacInteresseModulo().ExisteRegistroInteresse(request.Empresa, request.Revenda, request.Contato))
            {
                // A motive of 'C' (has interest) no longer fits, so it falls back the same way as
                // ValidaMotivoContato: 'P' if prospected, otherwise 'V'. Any other motive leaves
                // result.MotivoContato at its default.
                if (request.MotivoContato == 'C')
                {
                    if (request.Prospectado == 'S')
                    {
                        result.MotivoContato = 'P';
                    }
                    else
                    {
                        result.MotivoContato = 'V';
                    }
                }
            }

            return result;
        }
    }
}
