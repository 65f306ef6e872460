/*
 * Builds a sales-floor funnel report for each salesperson: prospections by phone and web, visits
 * that came from those prospections, walk-in and return visits, test drives, negotiations, sales,
 * deliveries and billed totals. BuscarInformacoes checks the filter, turns it into a date range
 * and a new/used list, and stores them in private fields. The Sql* builders read those fields to
 * produce count subqueries. AlimentaFluxoLoja nests the count subqueries in one query over
 * FAT_VENDEDOR, and BuscaContatosFluxoLoja reuses the same builders in detail mode to list the
 * contacts behind a cell. BuscarInformacoes must therefore run before any builder in the same
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;
using static MelveLin.Utils.CNPComponentes.CNPUtils;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Holds per-request state in its Pv* fields, so one instance should serve one report at a
    /// time; a second BuscarInformacoes call overwrites the period and filter that the builders of
    /// the first call would read.
    /// </summary>
    public class FluxoLojaModulo : BaseModulo
    {
        /// <summary>
        /// Dialect name handed to DataHoraPSql so that date literals embedded in the SQL match the
        /// connected database; it is read again on every access and never cached.
        /// </summary>
        private string BancoDados { get => DbContext.IsOracle() ? "ORACLE" : "SQLSERVER"; }
        /// <summary>
        /// Start of the reporting period, set only by BuscarInformacoes; until then it holds
        /// DateTime.MinValue and every builder would filter from that value.
        /// </summary>
        private DateTime PvDataContatoIni;

        /// <summary>
        /// End of the reporting period, normally the last moment of the final day (see
        /// BuscarInformacoes), so a BETWEEN on it includes events on that day.
        /// </summary>
        private DateTime PvDataContatoFim;

        /// <summary>
        /// Comma-separated SQL literal list such as " 'N', 'U'", or empty for no new/used filter;
        /// MontaNovoUsado turns it into a clause.
        /// </summary>
        private string PvNovoUsado = "";

        /// <summary>
        /// Returns a as a whole-number percentage of b with a "%" suffix, e.g. a=1, b=4 gives 25
        /// and "25%"; a zero divisor yields "0%" instead of throwing, so rows with no base count
        /// still render.
        /// </summary>
        public string CalculaMedia(int a, int b)
        {
            decimal valor;
            if (b != 0)
                valor = ((decimal)a / (decimal)b * 100).Arredonda(0).Trunca(0);
            else
                valor = 0;
            return valor.ToString() + "%";
        }

        /// <summary>
        /// Last parameter row read by ParametrosCac; each call overwrites it, and no method here
        /// reads it back except through the return value.
        /// </summary>
        private ParametrosCAC parametrosCAC = null;
        /// <summary>
        /// Reads the three contact-form lists (telephone, web, presential) for the given company
        /// and branch; each call hits the database again, and the Sql* builders call it several
        /// times per query they build.
        /// </summary>
        public ParametrosCAC ParametrosCac(int Empresa, int Revenda)
        {
            string sql = $"SELECT RSE_FORMATEL AS RSEFormaTel, RSE_FORMAWEB AS RSEFormaWeb, RSE_FORMAPRE AS RSEFormaPre from CAC_PARAMETRO" +
                               $"\n                            where EMPRESA = :{nameof(Empresa)}" +
                               $"\n                                and REVENDA = :{nameof(Revenda)}";
            parametrosCAC = this.DbContext.Obter<ParametrosCAC>(sql, new { Empresa, Revenda });

            return parametrosCAC;
        }

        /// <summary>
        /// The report needs all three lists because each is pasted inside an SQL IN (...); any null
        /// or empty one makes this return false, and AlimentaFluxoLoja then stops with a message.
        /// </summary>
        public bool TestaParametrosFluxo(ParametrosCAC parametrosCac)
        {
            if (string.IsNullOrEmpty(parametrosCac.RSEFormaTel) ||
                    string.IsNullOrEmpty(parametrosCac.RSEFormaWeb) ||
                    string.IsNullOrEmpty(parametrosCac.RSEFormaPre))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Builds the optional new/used filter on CC.NOVO_USADO; for " 'N', 'C'" it returns " AND
        /// CC.NOVO_USADO IN ( 'N', 'C')", and an empty or null list returns "" so no filter is
        /// applied.
        /// </summary>
        public string MontaNovoUsado(string novoUsado)
        {
            if (!string.IsNullOrEmpty(novoUsado))
                return " AND CC.NOVO_USADO IN (" + novoUsado + ")";
            else
                return "";
        }

        /// <summary>
        /// Reads VEI_PARAMETRO.FORMA_CONTATO, which the builders paste inside NOT IN (...) to leave
        /// those contact forms out when choosing a contact's first providence; the value goes into
        /// the SQL exactly as stored.
        /// </summary>
        public string FormaAteVeiculo(int Empresa, int Revenda)
        {
            string sql = $"SELECT FORMA_CONTATO as FormaContato from VEI_PARAMETRO" +
                                        $"\n                                        where EMPRESA = :{nameof(Empresa)}" +
                                        $"\n                                            and REVENDA = :{nameof(Revenda)}";

            return this.DbContext.Obter<string>(sql, new { Empresa, Revenda });
        }

        /// <summary>
        /// Builds the phone-prospection query: active ('A') contacts of origin 'V' whose first
        /// providence, ignoring the FormaAteVeiculo forms, lies in the period and uses a telephone
        /// form. With Detalhamento false it is a SELECT COUNT(*) meant to be nested; with true it
        /// is a column-list continuation for AlimentaMergulho.
        /// </summary>
        public string SqlCnpTel(int Empresa, int Revenda, bool Detalhamento)
        {
            var qry = "";

            parametrosCAC = new ParametrosCAC();

            // In count mode FVE is not added to FROM, so the FVE references below bind to the
            // outer FAT_VENDEDOR row of AlimentaFluxoLoja, which makes the count per salesperson;
            // the fragment is invalid on its own.
            if (!Detalhamento)
                qry = "SELECT count (*) ";
            else if (DbContext.IsOracle())
                qry = ", PROV.PROVIDENCIA, 'PROSPECÇÃO TEL - ' || CC.DES_CONTATO DesProvidencia ";
            else
                qry = ", PROV.PROVIDENCIA, 'PROSPECÇÃO TEL - ' + CC.DES_CONTATO DesProvidencia ";

            qry += " FROM CAC_CONTATO CC, CAC_PROVIDENCIA PROV";

            // Only detail mode brings FVE into its own FROM, where AlimentaMergulho later filters
            // it by company, branch and salesperson.
            if (Detalhamento)
                qry += ", FAT_VENDEDOR FVE ";

            // PROV.PROVIDENCIA equal to the lowest providence number of the contact, after leaving
            // out the FormaAteVeiculo forms, restricts each contact to one row, so the count is
            // per contact and not per providence.
            qry += $" where CC.EMPRESA = FVE.EMPRESA" +
                            $"\n                            and CC.REVENDA = FVE.REVENDA" +
                            $"\n                            and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO " +
                            $"\n                            and CC.EMPRESA = PROV.EMPRESA " +
                            $"\n                            and CC.REVENDA = PROV.REVENDA" +
                            $"\n                            and CC.CONTATO = PROV.CONTATO" +
                            $"\n                            and PROV.PROVIDENCIA =   " +
                            $"\n                            (SELECT min(PP9.PROVIDENCIA)" +
                            $"\n                                    from CAC_PROVIDENCIA PP9" +
                            $"\n                                    where PP9.EMPRESA = CC.EMPRESA" +
                            $"\n                                    and PP9.REVENDA = CC.REVENDA" +
                            $"\n                                    and PP9.CONTATO = CC.CONTATO" +
                            $"\n                                    and PP9.FORMA_CONTATO not in ({FormaAteVeiculo(Empresa, Revenda)}))" +
                            $"{MontaNovoUsado(PvNovoUsado)}" +
                            $"\n                                    and PROV.DTA_PROVIDENCIA between {DataHoraPSql(PvDataContatoIni, BancoDados)} " +
                            $"\n                                    and {DataHoraPSql(PvDataContatoFim, BancoDados)}" +
                            $"\n                                    and CC.ORIGEM = 'V'" +
                            $"\n                                    and CC.ATIVO_PASSIVO = 'A'" +
                            $"\n                                    and PROV.FORMA_CONTATO in ({(ParametrosCac(Empresa, Revenda)).RSEFormaTel})";

            return qry.ToString();
        }

        /// <summary>
        /// Same structure as SqlCnpTel but counts active prospections whose first relevant
        /// providence uses a web form (RSEFormaWeb); the same count and detail modes and the outer
        /// FVE dependency apply.
        /// </summary>
        public string SqlCnpWeb(int Empresa, int Revenda, bool Detalhamento)
        {
            var qry = "";

            if (!Detalhamento)
                qry = "select count (*) ";
            else if (DbContext.IsOracle())
                qry = ", PROV.PROVIDENCIA, 'PROSPECÇÃO WEB - ' || CC.DES_CONTATO DesProvidencia ";
            else
                qry = ", PROV.PROVIDENCIA, 'PROSPECÇÃO WEB - ' + CC.DES_CONTATO DesProvidencia ";

            qry += " from CAC_CONTATO CC, CAC_PROVIDENCIA PROV";

            if (Detalhamento)
                qry += ", FAT_VENDEDOR FVE ";

            // The new/used clause follows the closing parenthesis of the MIN subquery, so it
            // filters the outer contact and not the subquery rows.
            qry += $" where CC.EMPRESA = FVE.EMPRESA" +
                        $"\n                            and CC.REVENDA = FVE.REVENDA" +
                        $"\n                            and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO" +
                        $"\n                            and CC.EMPRESA = PROV.EMPRESA" +
                        $"\n                            and CC.REVENDA = PROV.REVENDA" +
                        $"\n                            and CC.CONTATO = PROV.CONTATO" +
                        $"\n                            and PROV.PROVIDENCIA = " +
                        $"\n                                        (select min(PP9.PROVIDENCIA)" +
                        $"\n                                            from CAC_PROVIDENCIA PP9 " +
                        $"\n                                                where PP9.EMPRESA = CC.EMPRESA" +
                        $"\n                                                    and PP9.REVENDA = CC.REVENDA" +
                        $"\n                                                    and PP9.CONTATO = CC.CONTATO" +
                        $"\n                                                    and PP9.FORMA_CONTATO not in ({FormaAteVeiculo(Empresa, Revenda)}))" +
                        $"{MontaNovoUsado(PvNovoUsado)}" +
                        $"\n                                                    and PROV.DTA_PROVIDENCIA between {DataHoraPSql(PvDataContatoIni, BancoDados)}  " +
                        $"\n                                                    and {DataHoraPSql(PvDataContatoFim, BancoDados)}" +
                        $"\n                                                    and CC.ORIGEM = 'V'" +
                        $"\n                                                    and CC.ATIVO_PASSIVO = 'A'" +
                        $"\n                                                    and PROV.FORMA_CONTATO in ({(ParametrosCac(Empresa, Revenda)).RSEFormaWeb})";

            return qry.ToString();
        }

        /// <summary>
        /// Counts contacts prospected by phone who later came in person: PROV must be the contact's
        /// first presential providence within the period, and the contact's first providence
        /// outside the FormaAteVeiculo forms must equal its first telephone-form providence.
        /// </summary>
        public string SqlCpOrigemTel(int Empresa, int Revenda, bool Detalhamento)
        {
            var qry = "";

            if (!Detalhamento)
                qry = "select count (*) ";
            else if (DbContext.IsOracle())
                qry = ", PROV.PROVIDENCIA, 'PROSPECTADO TEL - ' || CC.DES_CONTATO DesProvidencia ";
            else
                qry = ", PROV.PROVIDENCIA, 'PROSPECTADO TEL - ' + CC.DES_CONTATO DesProvidencia ";

            qry += " from CAC_CONTATO CC, CAC_PROVIDENCIA PROV";

            if (Detalhamento)
                qry += ", FAT_VENDEDOR FVE ";

            // The last condition compares two MIN subqueries; when a contact has no telephone
            // providence that MIN is NULL, the equality is unknown and the contact is left out, so
            // only contacts that began by phone are counted; there is no ATIVO_PASSIVO test here.
            qry += $" where CC.EMPRESA = FVE.EMPRESA" +
                            $"\n                            and CC.REVENDA = FVE.REVENDA" +
                            $"\n                            and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO" +
                            $"\n                            and CC.EMPRESA = PROV.EMPRESA" +
                            $"\n                            and CC.REVENDA = PROV.REVENDA" +
                            $"\n                            and CC.CONTATO = PROV.CONTATO" +
                            $"\n                            {MontaNovoUsado(PvNovoUsado)}" +
                            $"\n                            and PROV.DTA_PROVIDENCIA between {DataHoraPSql(PvDataContatoIni, BancoDados)}" +
                            $"\n                            and {DataHoraPSql(PvDataContatoFim, BancoDados)}" +
                            $"\n                            and CC.ORIGEM = 'V'" +
                            $"\n                            and PROV.FORMA_CONTATO in ({(ParametrosCac(Empresa, Revenda)).RSEFormaPre})" +
                            $"\n                            and PROV.PROVIDENCIA = " +
                            $"\n                                (select min(PP.PROVIDENCIA)" +
                            $"\n                                        from CAC_PROVIDENCIA PP" +
                            $"\n                                    where PP.EMPRESA = CC.EMPRESA" +
                            $"\n                                        and PP.REVENDA = CC.REVENDA" +
                            $"\n                                        and PP.CONTATO = CC.CONTATO" +
                            $"\n                                        and PP.FORMA_CONTATO in ({(ParametrosCac(Empresa, Revenda)).RSEFormaPre}))" +
                            $"\n                            and (select min(PP9.PROVIDENCIA)" +
                            $"\n                                from CAC_PROVIDENCIA PP9" +
                            $"\n                                where PP9.EMPRESA = CC.EMPRESA" +
                            $"\n                                    and PP9.REVENDA = CC.REVENDA" +
                            $"\n                                    and PP9.CONTATO = CC.CONTATO" +
                            $"\n                                    and PP9.FORMA_CONTATO not in ({(this.FormaAteVeiculo(Empresa, Revenda))}))" +
                            $"\n                            =" +
                            $"\n                            (select min (PP.PROVIDENCIA)" +
                            $"\n                            from CAC_PROVIDENCIA PP" +
                            $"\n                            where PP.EMPRESA = CC.EMPRESA" +
                            $"\n                                and PP.REVENDA = CC.REVENDA" +
                            $"\n                                and PP.CONTATO = CC.CONTATO" +
                            $"\n                                and PP.FORMA_CONTATO in ({(ParametrosCac(Empresa, Revenda)).RSEFormaTel}))";

            return qry.ToString();
        }

        /// <summary>
        /// Web counterpart of SqlCpOrigemTel: a first presential providence inside the period for a
        /// contact whose first relevant providence is its first web-form providence.
        /// </summary>
        public string SqlCpOrigemWeb(int Empresa, int Revenda, bool Detalhamento)
        {
            var qry = "";

            if (!Detalhamento)
                qry = "select count(*) ";
            else if (DbContext.IsOracle())
                qry = ", PROV.PROVIDENCIA, 'PROSPECTADO WEB - ' || CC.DES_CONTATO DesProvidencia ";
            else
                qry = ", PROV.PROVIDENCIA, 'PROSPECTADO WEB - ' + CC.DES_CONTATO DesProvidencia ";

            qry += " from CAC_CONTATO CC, CAC_PROVIDENCIA PROV ";

            if (Detalhamento)
                qry += ", FAT_VENDEDOR FVE ";

            // Choosing PROV as the minimum presential providence makes each contact count once,
            // even when the customer visited several times during the period.
            qry += $" where CC.EMPRESA = FVE.EMPRESA" +
                        $"\n                        and CC.REVENDA = FVE.REVENDA" +
                        $"\n                        and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO" +
                        $"\n                        and CC.EMPRESA = PROV.EMPRESA" +
                        $"\n                        and CC.REVENDA = PROV.REVENDA" +
                        $"\n                        and CC.CONTATO = PROV.CONTATO" +
                        $"\n                        {MontaNovoUsado(PvNovoUsado)}" +
                        $"\n                        and PROV.DTA_PROVIDENCIA between {DataHoraPSql(PvDataContatoIni, BancoDados)}" +
                        $"\n                        and {DataHoraPSql(PvDataContatoFim, BancoDados)}" +
                        $"\n                        and CC.ORIGEM = 'V'" +
                        $"\n                        and PROV.FORMA_CONTATO in ({(ParametrosCac(Empresa, Revenda)).RSEFormaPre})" +
                        $"\n                        and PROV.PROVIDENCIA = " +
                        $"\n                                    (select min (PP.PROVIDENCIA)" +
                        $"\n                                            from CAC_PROVIDENCIA PP" +
                        $"\n                                        where PP.EMPRESA = CC.EMPRESA" +
                        $"\n                                            and PP.REVENDA = CC.REVENDA" +
                        $"\n                                            and PP.CONTATO = CC.CONTATO" +
                        $"\n                                            and PP.FORMA_CONTATO in ({(ParametrosCac(Empresa, Revenda)).RSEFormaPre}))" +
                        $"\n                        and " +
                        $"\n                            (select min(PP9.PROVIDENCIA)" +
                        $"\n                                    from CAC_PROVIDENCIA PP9" +
                        $"\n                                    where PP9.EMPRESA = CC.EMPRESA" +
                        $"\n                                    and PP9.REVENDA = CC.REVENDA" +
                        $"\n                                    and PP9.CONTATO = CC.CONTATO" +
                        $"\n                                    and PP9.FORMA_CONTATO not in ({(this.FormaAteVeiculo(Empresa, Revenda))}))" +
                        $"\n                            =" +
                        $"\n                            (select min (PP.PROVIDENCIA) " +
                        $"\n                                from CAC_PROVIDENCIA PP" +
                        $"\n                                    where PP.EMPRESA = CC.EMPRESA" +
                        $"\n                                    and PP.REVENDA = CC.REVENDA" +
                        $"\n                                    and PP.CONTATO = CC.CONTATO" +
                        $"\n                                    and PP.FORMA_CONTATO in ({(ParametrosCac(Empresa, Revenda)).RSEFormaWeb}))";

            return qry.ToString();
        }

        /// <summary>
        /// Counts return visits: presential providences in the period for which the same customer
        /// (CC.CLIENTE, any origin-'V' contact) already had an earlier presential providence less
        /// than 30 days before.
        /// </summary>
        public string SqlCpOrigemRetorno(int Empresa, int Revenda, bool Detalhamento)
        {
            var qry = "";

            if (!Detalhamento)
                qry = "SELECT COUNT(*) ";
            else if (DbContext.IsOracle())
                qry = ", PROV.PROVIDENCIA, 'RETORNO - ' || PROV.DES_PROVIDENCIA DesProvidencia ";
            else
                qry = ", PROV.PROVIDENCIA, 'RETORNO - ' + PROV.DES_PROVIDENCIA DesProvidencia ";

            qry += " FROM CAC_PROVIDENCIA PROV, CAC_CONTATO CC ";

            if (Detalhamento)
                qry += ", FAT_VENDEDOR FVE ";

            // The inner MIN covers presential providences of the customer later than PROV date
            // minus 30 and always includes PROV itself, so it is at most PROV's date; PROV's date
            // is strictly greater only when another visit came first. For example, visits at days
            // 10 and 25 count day 25 as a return (min 10 < 25); a lone visit gives min = itself
            // and is not counted.
            qry += $" WHERE CC.EMPRESA = FVE.EMPRESA " +
                        $"\n                        AND CC.REVENDA = FVE.REVENDA " +
                        $"\n                        AND CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO" +
                        $"\n                        {MontaNovoUsado(PvNovoUsado)}" +
                        $"\n                        AND PROV.EMPRESA = CC.EMPRESA" +
                        $"\n                        AND PROV.REVENDA = CC.REVENDA" +
                        $"\n                        AND PROV.CONTATO = CC.CONTATO" +
                        $"\n                        AND PROV.DTA_PROVIDENCIA BETWEEN" +
                        $"\n                        {DataHoraPSql(PvDataContatoIni, BancoDados)}" +
                        $"\n                        AND {DataHoraPSql(PvDataContatoFim, BancoDados)}" +
                        $"\n                        AND CC.ORIGEM = 'V'" +
                        $"\n                        AND PROV.FORMA_CONTATO IN ({(ParametrosCac(Empresa, Revenda)).RSEFormaPre})" +
                        $"\n                        AND PROV.DTA_PROVIDENCIA > " +
                        $"\n                                (SELECT MIN(PP1.DTA_PROVIDENCIA) " +
                        $"\n                                    FROM CAC_PROVIDENCIA PP1, CAC_CONTATO CC1" +
                        $"\n                                    WHERE CC.EMPRESA = CC1.EMPRESA" +
                        $"\n                                    AND CC.REVENDA = CC1.REVENDA" +
                        $"\n                                    AND CC.CLIENTE = CC1.CLIENTE" +
                        $"\n                                    AND CC1.EMPRESA = PP1.EMPRESA" +
                        $"\n                                    AND CC1.REVENDA = PP1.REVENDA" +
                        $"\n                                    AND CC1.CONTATO = PP1.CONTATO" +
                        $"\n                                    AND CC1.ORIGEM = 'V'" +
                        $"\n                                    AND PP1.DTA_PROVIDENCIA > (PROV.DTA_PROVIDENCIA - 30)" +
                        $"\n                                    AND PP1.FORMA_CONTATO IN ({(ParametrosCac(Empresa, Revenda)).RSEFormaPre}))";

            return qry.ToString();
        }

        /// <summary>
        /// Counts walk-ins: contacts whose first relevant providence is presential, lies in the
        /// period, and is the customer's earliest presential providence within the 30 days before
        /// it, so no visit came shortly before.
        /// </summary>
        public string SqlCpOrigemEspontaneo(int Empresa, int Revenda, bool Detalhamento)
        {
            var qry = "";
            if (!Detalhamento)
                qry = "select count(*) ";
            else if (DbContext.IsOracle())
                qry = ", PROV.PROVIDENCIA, 'ESPONTÂNEO - ' || CC.DES_CONTATO DesProvidencia ";
            else
                qry = ", PROV.PROVIDENCIA, 'ESPONTÂNEO - ' + CC.DES_CONTATO DesProvidencia ";

            qry += " from CAC_CONTATO CC, CAC_PROVIDENCIA PROV";

            if (Detalhamento)
                qry += ", FAT_VENDEDOR FVE ";

            // The PROV.DTA_PROVIDENCIA = MIN(...) test is the reverse of the one in
            // SqlCpOrigemRetorno; with the same window, a visit is either a walk-in here or a
            // return there, except that this query also requires PROV to be the contact's first
            // providence.
            qry += $" where CC.EMPRESA = FVE.EMPRESA" +
                            $"\n                            and CC.REVENDA = FVE.REVENDA" +
                            $"\n                            and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO" +
                            $"\n                            and CC.EMPRESA = PROV.EMPRESA" +
                            $"\n                            and CC.REVENDA = PROV.REVENDA" +
                            $"\n                            and CC.CONTATO = PROV.CONTATO" +
                            $"\n                            and PROV.PROVIDENCIA =" +
                            $"\n                                (select min(PP9.PROVIDENCIA)" +
                            $"\n                                    from CAC_PROVIDENCIA PP9" +
                            $"\n                                    where PP9.EMPRESA = CC.EMPRESA" +
                            $"\n                                    and PP9.REVENDA = CC.REVENDA" +
                            $"\n                                    and PP9.CONTATO = CC.CONTATO" +
                            $"\n                                    and PP9.FORMA_CONTATO not in ({(this.FormaAteVeiculo(Empresa, Revenda))}))" +
                            $"\n                            and PROV.DTA_PROVIDENCIA = " +
                            $"\n                                (select min(PP1.DTA_PROVIDENCIA)" +
                            $"\n                                    from CAC_PROVIDENCIA PP1, CAC_CONTATO CC1" +
                            $"\n                                where CC.EMPRESA = CC1.EMPRESA" +
                            $"\n                                    and CC.REVENDA = CC1.REVENDA" +
                            $"\n                                    and CC.CLIENTE = CC1.CLIENTE" +
                            $"\n                                    and CC1.EMPRESA = PP1.EMPRESA" +
                            $"\n                                    and CC1.REVENDA = PP1.REVENDA" +
                            $"\n                                    and CC1.CONTATO = PP1.CONTATO" +
                            $"\n                                    and CC1.ORIGEM = 'V'" +
                            $"\n                                    and PP1.DTA_PROVIDENCIA > (PROV.DTA_PROVIDENCIA - 30)" +
                            $"\n                                    and PP1.FORMA_CONTATO in ({(ParametrosCac(Empresa, Revenda)).RSEFormaPre}))" +
                            $"\n                                    {MontaNovoUsado(PvNovoUsado)}" +
                            $"\n                                    and PROV.DTA_PROVIDENCIA between {DataHoraPSql(PvDataContatoIni, BancoDados)}" +
                            $"\n                                    and {DataHoraPSql(PvDataContatoFim, BancoDados)}" +
                            $"\n                                    and CC.ORIGEM = 'V'" +
                            $"\n                                    and PROV.FORMA_CONTATO in ({(ParametrosCac(Empresa, Revenda)).RSEFormaPre})";

            return qry.ToString();
        }

        /// <summary>
        /// Counts test-drive rows of CAC_CONTATO_TESTDRIVE whose DTA_HORA lies in the period; it
        /// takes no company arguments because it reads no parameter lists, and detail rows carry
        /// the constant 1 as PROVIDENCIA.
        /// </summary>
        public string SqlTd(bool Detalhamento)
        {
            var qry = "";
            if (!Detalhamento)
                qry = "select count (*) ";
            else
                qry = ", 1 PROVIDENCIA, 'TEST-DRIVE' DesProvidencia";

            // The test-drive table has its own NOVO_USADO column, fixed here to 'N' and 'U', while
            // MontaNovoUsado filters the contact's column.
            qry += " from CAC_CONTATO_TESTDRIVE TEST, CAC_CONTATO CC";

            if (Detalhamento)
                qry += ", FAT_VENDEDOR FVE";

            qry += $" where CC.EMPRESA = FVE.EMPRESA" +
                            $"\n                            and CC.REVENDA = FVE.REVENDA" +
                            $"\n                            and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO" +
                            $"\n                            {MontaNovoUsado(PvNovoUsado)}" +
                            $"\n                            and CC.EMPRESA = TEST.EMPRESA" +
                            $"\n                            and CC.REVENDA = TEST.REVENDA" +
                            $"\n                            and CC.CONTATO = TEST.CONTATO" +
                            $"\n                            and TEST.NOVO_USADO in ('N' , 'U')" +
                            $"\n                            and TEST.DTA_HORA between {DataHoraPSql(PvDataContatoIni, BancoDados)}" +
                            $"\n                            and {DataHoraPSql(PvDataContatoFim, BancoDados)}" +
                            $"\n                            and CC.ORIGEM = 'V'";

            return qry.ToString();
        }

        /// <summary>
        /// Counts VEI_FORMACAO records linked to origin-'V' contacts with DTA_FORMACAO in the
        /// period; in detail mode the sequence number is used both as the PROVIDENCIA value and in
        /// the label.
        /// </summary>
        public string SqlNegociacao(bool Detalhamento)
        {
            var qry = "";
            if (!Detalhamento)
                qry = "SELECT COUNT(*) ";
            else if (DbContext.IsOracle())
                qry = ", VFM.SEQUENCIA PROVIDENCIA, 'NEGOCIAÇÃO N.' || VFM.SEQUENCIA DesProvidencia ";
            else
                qry = ", VFM.SEQUENCIA PROVIDENCIA, 'NEGOCIAÇÃO N.' +  cast(VFM.SEQUENCIA as varchar(8)) DesProvidencia ";

            qry += " FROM CAC_CONTATO CC, VEI_FORMACAO VFM ";

            if (Detalhamento)
                qry += ", FAT_VENDEDOR FVE ";

            qry += $" WHERE CC.EMPRESA = FVE.EMPRESA" +
                                    $"\n                                    AND CC.REVENDA = FVE.REVENDA" +
                                    $"\n                                    AND CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO" +
                                    $"\n                                    {MontaNovoUsado(PvNovoUsado)}" +
                                    $"\n                                    AND CC.EMPRESA = VFM.EMPRESA" +
                                    $"\n                                    AND CC.REVENDA = VFM.REVENDA" +
                                    $"\n                                    AND CC.CONTATO = VFM.CONTATO" +
                                    $"\n                                    AND VFM.DTA_FORMACAO BETWEEN" +
                                    $"\n                                    {DataHoraPSql(PvDataContatoIni, BancoDados)}" +
                                    $"\n                                    AND {DataHoraPSql(PvDataContatoFim, BancoDados)}" +
                                    $"\n                                    AND CC.ORIGEM = 'V' ";

            return qry.ToString();
        }
        /// <summary>
        /// Counts proposals whose PROP.SITUACAO is '7' or '9', joined to their final negotiation
        /// (PROP.NEGOCIACAO_FINAL) whose DTA_APR_GERENCIAL lies in the period; this base of sales
        /// is shared by the other Vendas* builders.
        /// </summary>
        public string SqlVendasQtd(bool Detalhamento)
        {
            var qry = "";
            if (!Detalhamento)
                qry = $"SELECT COUNT(*) ";
            else
                qry = ", 1 PROVIDENCIA, 'VENDA REALIZADA' DesProvidencia ";

            qry += " FROM CAC_CONTATO CC, VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG";

            if (Detalhamento)
                qry += ", FAT_VENDEDOR FVE ";

            // Matching NEG.NEGOCIACAO to PROP.NEGOCIACAO_FINAL keeps one negotiation per proposal,
            // so a proposal with several negotiations still counts once.
            qry += $" WHERE CC.EMPRESA = FVE.EMPRESA" +
                                $"\n                                AND CC.REVENDA = FVE.REVENDA" +
                                $"\n                                AND CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO" +
                                $"\n                                {MontaNovoUsado(PvNovoUsado)}" +
                                $"\n                                AND CC.EMPRESA = PROP.EMPRESA" +
                                $"\n                                AND CC.REVENDA = PROP.REVENDA" +
                                $"\n                                AND CC.CONTATO = PROP.CONTATO " +
                                $"\n                                AND PROP.EMPRESA = NEG.EMPRESA " +
                                $"\n                                AND PROP.REVENDA = NEG.REVENDA" +
                                $"\n                                AND PROP.PROPOSTA = NEG.PROPOSTA" +
                                $"\n                                AND PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO " +
                                $"\n                                AND PROP.SITUACAO IN ('7', '9')" +
                                $"\n                                AND NEG.DTA_APR_GERENCIAL BETWEEN" +
                                $"\n                                {DataHoraPSql(PvDataContatoIni, BancoDados)} " +
                                $"\n                                AND {DataHoraPSql(PvDataContatoFim, BancoDados)}";

            return qry.ToString();
        }
        /// <summary>
        /// Same sales as SqlVendasQtd, kept only when the contact's first providence, by lowest
        /// number and with no form excluded, uses a telephone form; its total is later shown as a
        /// share of all sales.
        /// </summary>
        public string SqlVendasTel(int Empresa, int Revenda, bool Detalhamento)
        {
            var qry = "";
            if (!Detalhamento)
                qry = "SELECT COUNT (*) ";
            else
                qry = ", 1 PROVIDENCIA, 'VENDA TELEFONE' DesProvidencia";

            qry += " FROM CAC_CONTATO CC, VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG ";

            if (Detalhamento)
                qry += ", FAT_VENDEDOR FVE ";

            // The outer MIN over FORMA_CONTATO only turns the single first-providence row into a
            // scalar for the IN test; a contact with no providence yields NULL and is left out.
            qry += $" WHERE CC.EMPRESA = FVE.EMPRESA" +
                                $"\n                                AND CC.REVENDA = FVE.REVENDA" +
                                $"\n                                AND CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO" +
                                $"\n                                {MontaNovoUsado(PvNovoUsado)}" +
                                $"\n                                AND CC.EMPRESA = PROP.EMPRESA" +
                                $"\n                                AND CC.REVENDA = PROP.REVENDA" +
                                $"\n                                AND CC.CONTATO = PROP.CONTATO" +
                                $"\n                                AND PROP.EMPRESA = NEG.EMPRESA" +
                                $"\n                                AND PROP.REVENDA = NEG.REVENDA" +
                                $"\n                                AND PROP.PROPOSTA = NEG.PROPOSTA" +
                                $"\n                                AND PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO" +
                                $"\n                                AND PROP.SITUACAO IN ('7', '9')" +
                                $"\n                                AND (SELECT MIN(CP.FORMA_CONTATO)" +
                                $"\n                                    FROM CAC_PROVIDENCIA CP" +
                                $"\n                                    WHERE CP.EMPRESA = CC.EMPRESA" +
                                $"\n                                    AND CP.REVENDA = CC.REVENDA" +
                                $"\n                                    AND CP.CONTATO = CC.CONTATO" +
                                $"\n                                    AND CP.PROVIDENCIA = (SELECT MIN(CP1.PROVIDENCIA)" +
                                $"\n                                                                FROM CAC_PROVIDENCIA CP1" +
                                $"\n                                                                WHERE CP1.EMPRESA = CP.EMPRESA" +
                                $"\n                                                                AND CP1.REVENDA = CP.REVENDA" +
                                $"\n                                                                AND CP1.CONTATO = CP.CONTATO))" +
                                $"\n                                                                IN ({(ParametrosCac(Empresa, Revenda)).RSEFormaTel})" +
                                $"\n                            AND NEG.DTA_APR_GERENCIAL BETWEEN" +
                                $"\n                            {DataHoraPSql(PvDataContatoIni, BancoDados)}" +
                                $"\n                            AND {DataHoraPSql(PvDataContatoFim, BancoDados)}";

            return qry.ToString();
        }

        /// <summary>
        /// Counts sales that have a VEI_AGENDA_ENTREGA row with SITUACAO 'E'; with Prorrogada true,
        /// only rows whose predicted delivery date is later than the original one.
        /// </summary>
        public string SqlVendasEntregas(bool Detalhamento, bool Prorrogada)
        {
            var qry = "";
            if (!Detalhamento)
                qry = "SELECT COUNT(*) ";
            else
                qry = ", 1 PROVIDENCIA, 'VENDA TELEFONE' DesProvidencia";

            qry += " FROM CAC_CONTATO CC, VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG ";

            if (Detalhamento)
                qry += ", FAT_VENDEDOR FVE ";

            // The EXISTS parenthesis opens here and is closed only after the optional clause
            // below, so that clause stays inside the subquery; this order must be kept when
            // editing.
            qry += $" WHERE CC.EMPRESA = FVE.EMPRESA" +
                                $"\n                                AND CC.REVENDA = FVE.REVENDA" +
                                $"\n                                AND CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO" +
                                $"\n                                {MontaNovoUsado(PvNovoUsado)}" +
                                $"\n                                AND CC.EMPRESA = PROP.EMPRESA" +
                                $"\n                                AND CC.REVENDA = PROP.REVENDA" +
                                $"\n                                AND CC.CONTATO = PROP.CONTATO" +
                                $"\n                                AND PROP.EMPRESA = NEG.EMPRESA" +
                                $"\n                                AND PROP.REVENDA = NEG.REVENDA" +
                                $"\n                                AND PROP.PROPOSTA = NEG.PROPOSTA" +
                                $"\n                                AND PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO" +
                                $"\n                                AND PROP.SITUACAO IN ('7', '9')" +
                                $"\n                                AND EXISTS (SELECT VAE.PROPOSTA" +
                                $"\n                                            FROM VEI_AGENDA_ENTREGA VAE" +
                                $"\n                                            WHERE VAE.EMPRESA = PROP.EMPRESA" +
                                $"\n                                            AND VAE.REVENDA = PROP.REVENDA" +
                                $"\n                                            AND VAE.PROPOSTA = PROP.PROPOSTA" +
                                $"\n                                            AND VAE.SITUACAO = 'E' ";
            if (Prorrogada)
                qry += " AND VAE.DTA_ENTREGA_PREVISTA > VAE.DTA_ENTREGA_PREVISTA_ORI  ";

            qry += $" )" +
                        $"\n                        AND NEG.DTA_APR_GERENCIAL BETWEEN" +
                        $"\n                        {DataHoraPSql(PvDataContatoIni, BancoDados)} " +
                        $"\n                        AND {DataHoraPSql(PvDataContatoFim, BancoDados)}";

            return qry.ToString();
        }
        /// <summary>
        /// Counts active ('A') contacts whose first providence, with no form excluded, falls in the
        /// period; unlike the prospection counts it neither restricts the contact form nor applies
        /// the new/used filter.
        /// </summary>
        public string SqlAtivoQtd(bool Detalhamento)
        {
            var qry = "";
            if (!Detalhamento)
                qry = "SELECT COUNT(*) ";
            else
                qry = ", PROV.PROVIDENCIA PROVIDENCIA, 'ATIVO' DesProvidencia ";

            qry += " FROM CAC_CONTATO CC, CAC_PROVIDENCIA PROV ";

            if (Detalhamento)
                qry += ", FAT_VENDEDOR FVE ";

            qry += $" WHERE CC.EMPRESA = FVE.EMPRESA" +
                        $"\n                        AND CC.REVENDA = FVE.REVENDA" +
                        $"\n                        AND CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO" +
                        $"\n                        AND CC.EMPRESA = PROV.EMPRESA" +
                        $"\n                        AND CC.REVENDA = PROV.REVENDA" +
                        $"\n                        AND CC.CONTATO = PROV.CONTATO" +
                        $"\n                        AND PROV.PROVIDENCIA = " +
                        $"\n                                (SELECT MIN(PP9.PROVIDENCIA)" +
                        $"\n                                    FROM CAC_PROVIDENCIA PP9" +
                        $"\n                                    WHERE PP9.EMPRESA = CC.EMPRESA" +
                        $"\n                                    AND PP9.REVENDA = CC.REVENDA" +
                        $"\n                                    AND PP9.CONTATO = CC.CONTATO)" +
                        $"\n                        AND PROV.DTA_PROVIDENCIA BETWEEN" +
                        $"\n                        {DataHoraPSql(PvDataContatoIni, BancoDados)}" +
                        $"\n                        AND" +
                        $"\n                        {DataHoraPSql(PvDataContatoFim, BancoDados)} " +
                        $"\n                        AND CC.ATIVO_PASSIVO = 'A'" +
                        $"\n                        AND CC.ORIGEM = 'V' ";

            return qry.ToString();
        }

        /// <summary>
        /// Passive ('P') counterpart of SqlAtivoQtd, with the same first-providence rule and
        /// likewise without the new/used filter.
        /// </summary>
        public string SqlReceptivoQtd(bool Detalhamento)
        {
            var qry = "";

            if (!Detalhamento)
                qry = "SELECT COUNT(*) ";
            else
                qry = ", PROV.PROVIDENCIA PROVIDENCIA, 'RECEPTIVO' DesProvidencia ";

            qry += " FROM CAC_CONTATO CC, CAC_PROVIDENCIA PROV ";

            if (Detalhamento)
                qry += ", FAT_VENDEDOR FVE ";

            qry += $" WHERE CC.EMPRESA = FVE.EMPRESA" +
                            $"\n                            AND CC.REVENDA = FVE.REVENDA" +
                            $"\n                            AND CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO" +
                            $"\n                            AND CC.EMPRESA = PROV.EMPRESA" +
                            $"\n                            AND CC.REVENDA = PROV.REVENDA" +
                            $"\n                            AND CC.CONTATO = PROV.CONTATO" +
                            $"\n                            AND PROV.PROVIDENCIA =" +
                            $"\n                                (SELECT MIN(PP9.PROVIDENCIA)" +
                            $"\n                                        FROM CAC_PROVIDENCIA PP9" +
                            $"\n                                        WHERE PP9.EMPRESA = CC.EMPRESA" +
                            $"\n                                        AND PP9.REVENDA = CC.REVENDA" +
                            $"\n                                        AND PP9.CONTATO = CC.CONTATO)" +
                            $"\n                            AND PROV.DTA_PROVIDENCIA BETWEEN" +
                            $"\n                            {DataHoraPSql(PvDataContatoIni, BancoDados)}" +
                            $"\n                            AND" +
                            $"\n                            {DataHoraPSql(PvDataContatoFim, BancoDados)}" +
                            $"\n                            AND CC.ATIVO_PASSIVO = 'P'" +
                            $"\n                            AND CC.ORIGEM = 'V' ";

            return qry.ToString();
        }

        /// <summary>
        /// Sums payments of the sales found by SqlVendasQtd's conditions: each negotiation's
        /// VEI_PAGAMENTO values are added in an inner SUM, and count mode adds those
        /// per-negotiation sums again.
        /// </summary>
        public string SqlVendasTotais(bool Detalhamento)
        {
            var qry = "";
            // Over no sales this outer SUM returns NULL rather than 0, which is why
            // AlimentaFluxoLoja wraps it in coalesce.
            if (!Detalhamento)
                qry = "SELECT SUM((SELECT SUM(PAG.VAL_PAGAMENTO)" +
                                    $"\n                                    FROM VEI_PAGAMENTO PAG" +
                                    $"\n                                    WHERE NEG.EMPRESA = PAG.EMPRESA" +
                                    $"\n                                    AND NEG.REVENDA = PAG.REVENDA" +
                                    $"\n                                    AND NEG.PROPOSTA = PAG.PROPOSTA" +
                                    $"\n                                    AND NEG.NEGOCIACAO = PAG.NEGOCIACAO)) ";
            else
                qry = ", 1 PROVIDENCIA," +
                        $"\n                        (SELECT SUM(PAG.VAL_PAGAMENTO)" +
                                    $"\n                                    FROM VEI_PAGAMENTO PAG" +
                                    $"\n                                    WHERE NEG.EMPRESA = PAG.EMPRESA" +
                                    $"\n                                    AND NEG.REVENDA = PAG.REVENDA" +
                                    $"\n                                    AND NEG.PROPOSTA = PAG.PROPOSTA" +
                                    $"\n                                    AND NEG.NEGOCIACAO = PAG.NEGOCIACAO) VALOR, 'TOTAL FATURADO' DesProvidencia ";

            qry += " FROM CAC_CONTATO CC, VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG ";

            if (Detalhamento)
                qry += ", FAT_VENDEDOR FVE ";

            qry += $" WHERE CC.EMPRESA = FVE.EMPRESA" +
                                $"\n                                AND CC.REVENDA = FVE.REVENDA" +
                                $"\n                                AND CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO" +
                                $"\n                                {MontaNovoUsado(PvNovoUsado)}" +
                                $"\n                                AND CC.EMPRESA = PROP.EMPRESA" +
                                $"\n                                AND CC.REVENDA = PROP.REVENDA" +
                                $"\n                                AND CC.CONTATO = PROP.CONTATO" +
                                $"\n                                AND PROP.EMPRESA = NEG.EMPRESA" +
                                $"\n                                AND PROP.REVENDA = NEG.REVENDA" +
                                $"\n                                AND PROP.PROPOSTA = NEG.PROPOSTA" +
                                $"\n                                AND PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO" +
                                $"\n                                AND PROP.SITUACAO IN ('7', '9')" +
                                $"\n                                AND NEG.DTA_APR_GERENCIAL BETWEEN" +
                                $"\n                                {DataHoraPSql(PvDataContatoIni, BancoDados)}" +
                                $"\n                                AND {DataHoraPSql(PvDataContatoFim, BancoDados)}";

            return qry.ToString();
        }

        /// <summary>
        /// Loads the per-salesperson targets; the :name placeholders come from nameof, so they
        /// always match the anonymous object's property names, and binding an unused semana or mes
        /// is harmless.
        /// </summary>
        public List<FatObjetivoGasModel> GetObjetivosFluxoLoja(int empresa, int revenda, int ano, int semana, int mes, int tipoFiltro)
        {
            string sql = $"SELECT ID as {nameof(FatObjetivoGasModel.Id)}," +
                                $"\n                                EMPRESA as {nameof(FatObjetivoGasModel.Empresa)}," +
                                $"\n                                REVENDA as {nameof(FatObjetivoGasModel.Revenda)}," +
                                $"\n                                VENDEDOR as {nameof(FatObjetivoGasModel.Vendedor)}," +
                                $"\n                                ANO as {nameof(FatObjetivoGasModel.Ano)}," +
                                $"\n                                SEMANA as {nameof(FatObjetivoGasModel.Semana)}," +
                                $"\n                                MES as {nameof(FatObjetivoGasModel.Mes)}," +
                                $"\n                                PROSPECCAO as {nameof(FatObjetivoGasModel.Prospeccao)}," +
                                $"\n                                COMPARECIDOS as {nameof(FatObjetivoGasModel.Comparecidos)}," +
                                $"\n                                ESPONTANEOS as {nameof(FatObjetivoGasModel.Espontaneos)}," +
                                $"\n                                RETORNO as {nameof(FatObjetivoGasModel.Retorno)}," +
                                $"\n                                TEST_DRIVE as {nameof(FatObjetivoGasModel.TestDrive)}," +
                                $"\n                                NEGOCIACAO as {nameof(FatObjetivoGasModel.Negociacao)}," +
                                $"\n                                VENDAS_QTD as {nameof(FatObjetivoGasModel.VendasQtd)}" +
                                $"\n                            FROM FAT_OBJETIVO_GAS" +
                                $"\n                            where EMPRESA = :{nameof(empresa)}" +
                                $"\n                            and REVENDA = :{nameof(revenda)}" +
                                $"\n                            and ANO = :{nameof(ano)}";
            // tipoFiltro 0 selects by week; every other value, including 2, selects by month, so a
            // custom-range call uses the month of the given start date.
            if (tipoFiltro == 0)
                sql += $" and SEMANA = :{nameof(semana)}";
            else
                sql += $" and MES = :{nameof(mes)}";

            return DbContext.ObterLista<FatObjetivoGasModel>(sql, new { empresa, revenda, ano, semana, mes });
        }

        /// <summary>
        /// Produces the grid rows: for each active salesperson a result row, a target row, then a
        /// single Total row. It fails early when a CAC parameter list is missing, because each list
        /// is pasted into an IN (...) and an empty one would give invalid SQL.
        /// </summary>
        public List<Fluxo> AlimentaFluxoLoja(int Empresa, int Revenda, int? UsuarioLogado, int? CodGerente,
                                            string NovoUsado, DateTime DataHoraIni, DateTime DataHoraFim, int TipoFiltro)
        {
            if (!TestaParametrosFluxo(ParametrosCac(Empresa, Revenda)))
            {
                throw new BeltaroException("Parâmetros obrigatórios não informados." +
                                    $"\nAcesse a aba de configurações para preencher os campos solicitados.", null, 412);
            }

            int TotalProspeccaoTel = 0;
            int TotalProspeccaoWeb = 0;
            int TotalCompareceramTel = 0;
            int TotalCompareceramWeb = 0;
            int TotalEspontaneo = 0;
            int TotalRetorno = 0;
            int TotalTestDrive = 0;
            int TotalNegociacao = 0;
            int TotalVendasQtd = 0;
            int TotalVendasTel = 0;
            int TotalVendasEntregas = 0;
            int TotalVendasProrrogadas = 0;
            double TotalVendasTotais = 0;
            int TotalAtivoQtd = 0;
            int TotalReceptivoQtd = 0;

            // Targets are keyed by the period's start date: its year, its week as computed by
            // WeekOfTheYear, and its month.
            int ano = DataHoraIni.Year;
            int semana = DataHoraIni.WeekOfTheYear();
            int mes = DataHoraIni.Month;

            // Targets exist only for week (0) and month (1) filters; for a custom range
            // p_objetivos stays empty and the target rows carry only identifiers.
            bool filtraSemana = TipoFiltro == 0 || TipoFiltro == 1;

            List<FatObjetivoGasModel> p_objetivos = new List<FatObjetivoGasModel>();
            if (filtraSemana)
            {
                p_objetivos = GetObjetivosFluxoLoja(Empresa, Revenda, ano, semana, mes, TipoFiltro);
            }

            // Each Sql* fragment becomes a correlated scalar subquery that reads the FVE row of
            // this outer query, so all fifteen counts are computed per salesperson in a single
            // round trip; building the string also runs the parameter queries many times.
            var sql = $"SELECT FVE.EMPRESA as Empresa," +
                            $"\n                                FVE.REVENDA as Revenda," +
                            $"\n                                FVE.VENDEDOR as Vendedor," +
                            $"\n                                FVE.NOME as Nome," +
                            $"\n                                FVE.USUARIO as Usuario," +
                            $"\n                                ({SqlCnpTel(Empresa, Revenda, false)}) CnpTel," +
                            $"\n                                ({SqlCnpWeb(Empresa, Revenda, false)}) CnpWeb," +
                            $"\n                                ({SqlCpOrigemTel(Empresa, Revenda, false)}) CpOrigemTel," +
                            $"\n                                ({SqlCpOrigemWeb(Empresa, Revenda, false)}) CpOrigemWeb," +
                            $"\n                                ({SqlCpOrigemRetorno(Empresa, Revenda, false)}) CpOrigemRetorno," +
                            $"\n                                ({SqlCpOrigemEspontaneo(Empresa, Revenda, false)}) CpOrigemEspontaneo," +
                            $"\n                                ({SqlTd(false)}) Td," +
                            $"\n                                ({SqlNegociacao(false)}) Negociacao," +
                            $"\n                                ({SqlVendasQtd(false)}) VendasQtd," +
                            $"\n                                ({SqlVendasTel(Empresa, Revenda, false)}) VendasTel," +
                            $"\n                                ({SqlVendasEntregas(false, false)}) VendasEntregas," +
                            $"\n                                ({SqlVendasEntregas(false, true)}) VendasProrrogadas," +
                            $"\n                                ({SqlAtivoQtd(false)}) AtivoQtd," +
                            $"\n                                ({SqlReceptivoQtd(false)}) ReceptivoQtd," +
                            $"\n                                coalesce(({SqlVendasTotais(false)}), 0) VendasTotais" +
                            $"\n                            from FAT_VENDEDOR FVE, GER_DEPARTAMENTO DEP" +
                            $"\n                            where FVE.EMPRESA = DEP.EMPRESA" +
                            $"\n                                and FVE.REVENDA = DEP.REVENDA" +
                            $"\n                                and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO" +
                            $"\n                                and DEP.IDENTIFICACAO = 'V'" +
                            $"\n                                and FVE.FUNCAO = 'V'" +
                            $"\n                                and coalesce(FVE.ATIVO, 'S') = 'S'" +
                            $"\n                                and FVE.EMPRESA = :{nameof(Empresa)}" +
                            $"\n                                and FVE.REVENDA = :{nameof(Revenda)}";
            // A null UsuarioLogado compares false, as does -1, so neither adds a filter;
            // BuscarInformacoes passes -1 when the user holds the permission it checks, which
            // shows every salesperson.
            if (UsuarioLogado >= 0)
            {
                sql += $" and FVE.USUARIO = {UsuarioLogado}";
            }

            // -1 or null means no manager filter; otherwise only salespeople whose GER_USUARIO row
            // names this manager.
            if (CodGerente >= 0)
            {
                sql += $" and FVE.USUARIO in (SELECT UU.USUARIO" +
                                                    $"\n                                                    from GER_USUARIO UU" +
                                                    $"\n                                                    where UU.GERENTE = {CodGerente})";
            }

            sql += " order by FVE.NOME";

            // The aliases in the SELECT (CnpTel, Td, VendasTotais and so on) must match
            // FluxoLojaModel property names for the values to be mapped.
            var fluxoLojaModels = this.DbContext.ObterLista<FluxoLojaModel>(sql, new { Empresa, Revenda, UsuarioLogado, CodGerente });

            List<Fluxo> result = new List<Fluxo>();
            // With no salespeople no rows are added, not even the Total row, so the caller gets an
            // empty list.
            if (fluxoLojaModels.Count > 0)
            {
                // Id runs across all rows: with two salespeople the ids are 1 and 2 for the first
                // (result, target), 3 and 4 for the second, and 5 for Total.
                int i = 0;
                foreach (var model in fluxoLojaModels)
                {
                    i++;

                    TotalProspeccaoTel += Convert.ToInt32(model.CnpTel);

                    TotalProspeccaoWeb += Convert.ToInt32(model.CnpWeb);

                    TotalCompareceramTel += Convert.ToInt32(model.CpOrigemTel);

                    TotalCompareceramWeb += Convert.ToInt32(model.CpOrigemWeb);

                    TotalEspontaneo += Convert.ToInt32(model.CpOrigemEspontaneo);

                    TotalRetorno += Convert.ToInt32(model.CpOrigemRetorno);

                    TotalTestDrive += Convert.ToInt32(model.Td);

                    TotalNegociacao += Convert.ToInt32(model.Negociacao);

                    TotalVendasQtd += Convert.ToInt32(model.VendasQtd);

                    TotalVendasTel += Convert.ToInt32(model.VendasTel);

                    TotalVendasEntregas += Convert.ToInt32(model.VendasEntregas);

                    TotalVendasProrrogadas += Convert.ToInt32(model.VendasProrrogadas);

                    TotalVendasTotais += model.VendasTotais.ToFloat();

                    TotalAtivoQtd += Convert.ToInt32(model.AtivoQtd);

                    TotalReceptivoQtd += Convert.ToInt32(model.ReceptivoQtd);

                    // The percentage columns are not filled yet; the loop after this block adds
                    // them to every row that has a Vendedor.
                    Fluxo fluxo = new Fluxo
                    {
                        Id = i,
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Vendedor = model.Vendedor,
                        Nome = model.Nome,
                        Usuario = model.Usuario,
                        CnpTel = model.CnpTel,
                        CnpWeb = model.CnpWeb,
                        CpOrigemTel = model.CpOrigemTel,
                        CpOrigemWeb = model.CpOrigemWeb,
                        CpOrigemEspontaneo = model.CpOrigemEspontaneo,
                        CpOrigemRetorno = model.CpOrigemRetorno,
                        Td = model.Td,
                        Negociacao = model.Negociacao,
                        VendasQtd = model.VendasQtd,
                        VendasTel = model.VendasTel,
                        VendasEntregas = model.VendasEntregas,
                        VendasProrrogadas = model.VendasProrrogadas,
                        AtivoQtd = model.AtivoQtd,
                        ReceptivoQtd = model.ReceptivoQtd,
                        VendasTotais = model.VendasTotais.ToFloat().ToString("C2")
                    };
                    result.Add(fluxo);

                    #region Adiciona os Objetivos

                    // The target row copies only identifiers and leaves Vendedor unset, which
                    // keeps it out of the percentage pass and out of AnaliseVendedor's lookup.
                    i++;
                    fluxo = new Fluxo
                    {
                        Id = i,
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Usuario = model.Usuario
                    };

                    // Targets are matched on the salesperson code; without a match the row stays
                    // blank apart from its identifiers.
                    if (filtraSemana && p_objetivos.Any())
                    {
                        var objetivo = p_objetivos.Where(y => y.Vendedor == model.Vendedor).FirstOrDefault();
                        if (objetivo != null)
                        {
                            fluxo.TotalProspeccao = $"Obj: {objetivo.Prospeccao}";
                            fluxo.TotalComp = $"Obj: {objetivo.Comparecidos}";
                            fluxo.CpOrigemEspontaneo = $"Obj: {objetivo.Espontaneos}";
                            fluxo.CpOrigemRetorno = $"Obj: {objetivo.Retorno}";
                            fluxo.Td = $"Obj: {objetivo.TestDrive}";
                            fluxo.Negociacao = $"Obj: {objetivo.Negociacao}";
                            fluxo.VendasQtd = $"Obj: {objetivo.VendasQtd}";
                        }
                    }

                    result.Add(fluxo);

                    #endregion
                }

                ///Totalizador

                i++;
                // The Total row gets its text columns directly and has no Vendedor, so the final
                // loop does not touch it; only its two Vendas columns carry a percentage, each
                // computed from the summed counts.
                Fluxo total = new Fluxo
                {
                    Id = i,
                    Nome = "Total",
                    CnpTel = TotalProspeccaoTel,
                    CnpWeb = TotalProspeccaoWeb,
                    TotalProspeccao = (TotalProspeccaoTel + TotalProspeccaoWeb).ToString(),
                    CpOrigemTelTxt = TotalCompareceramTel.ToString(),
                    CpOrigemWebTxt = TotalCompareceramWeb.ToString(),
                    TotalComp = (TotalCompareceramTel + TotalCompareceramWeb).ToString(),
                    CpOrigemEspontaneo = TotalEspontaneo.ToString(),
                    CpOrigemRetorno = TotalRetorno.ToString(),
                    TotalAtendimentos = (TotalCompareceramTel + TotalCompareceramWeb + TotalEspontaneo + TotalRetorno).ToString(),
                    Td = TotalTestDrive.ToString(),
                    Negociacao = TotalNegociacao.ToString(),
                    VendasQtd = TotalVendasQtd.ToString(),
                    VendasTel = TotalVendasTel + " (" + CalculaMedia(TotalVendasTel, TotalVendasQtd) + ")",
                    VendasEntregas = TotalVendasEntregas.ToString(),
                    VendasProrrogadas = TotalVendasProrrogadas + " (" + CalculaMedia(TotalVendasProrrogadas, TotalVendasEntregas) + ")",
                    VendasTotais = "R$ " + TotalVendasTotais.ToString("C2"),
                    AtivoQtd = TotalAtivoQtd.ToString(),
                    ReceptivoQtd = TotalReceptivoQtd.ToString()
                };
                result.Add(total);
            }

            // Runs after all rows exist and fills the derived columns of the result rows only;
            // target and Total rows keep the values set above.
            if (result.Count > 0)
            {
                foreach (var res in result)
                {
                    if (res.Vendedor != null)
                    {
                        // Visits from prospection as a share of prospections: 3 phone and 1 web
                        // visits out of 6 and 2 prospections give "4 (50%)".
                        res.TotalComp = (res.CpOrigemTel + res.CpOrigemWeb.ToInt()) + " (" + CalculaMedia(res.CpOrigemTel + res.CpOrigemWeb.ToInt(), (res.CnpTel + res.CnpWeb)) + ")";
                        res.CpOrigemTelTxt = res.CpOrigemTel + " (" + CalculaMedia(res.CpOrigemTel, res.CnpTel) + ")";
                        res.CpOrigemWebTxt = res.CpOrigemWeb + " (" + CalculaMedia(res.CpOrigemWeb.ToInt(), res.CnpWeb) + ")";
                        res.TotalProspeccao = (res.CnpTel + res.CnpWeb).ToString();
                        res.TotalAtendimentos = (res.CpOrigemTel + res.CpOrigemWeb.ToInt() + res.CpOrigemEspontaneo.ToInt() + res.CpOrigemRetorno.ToInt()).ToString();
                        // Overwrites the raw count with "count (pct)", e.g. 1 phone sale out of 4
                        // becomes "1 (25%)"; later readers of these two fields get text, not a
                        // bare number.
                        res.VendasTel = res.VendasTel + " (" + CalculaMedia(res.VendasTel.ToInt(), res.VendasQtd.ToInt()) + ")";
                        res.VendasProrrogadas = res.VendasProrrogadas + " (" + CalculaMedia(res.VendasProrrogadas.ToInt(), res.VendasEntregas.ToInt()) + ")";
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks the filter, converts it into an inclusive date range and a new/used list, stores
        /// them in the Pv* fields the builders read, and returns the normalized values for
        /// AlimentaFluxoLoja.
        /// </summary>
        public BuscarInformacoesResult BuscarInformacoes(ResultadoFluxoLoja model)
        {
            BuscarInformacoesResult result = new BuscarInformacoesResult();
            int Empresa = model.Empresa;
            int Revenda = model.Revenda;
            int UsuarioLogado = model.UsuarioLogado;
            int? GerenteTemp = model.IdGerente;
            DateTime? DataIni = model.DataInicial;
            DateTime? DataFim = model.DataFinal;
            bool chkNovosVarejo = model.NovoVarejo;
            bool chkUsados = model.Usados;
            bool chkVendasCorp = model.VendasCorp;
            FuncoesGerais permissoesGerais = new FuncoesGerais();
            int UsuarioTemp;
            var NovoUsado = "";

            var pCac = ParametrosCac(Empresa, Revenda);
            var FormaAteVeic = FormaAteVeiculo(Empresa, Revenda);

            // Each filter type needs its own inputs: 2 needs both dates in order, 0 needs year and
            // week, 1 needs year and month; any other value only needs a year.
            if (model.TipoFiltro == 2)
            {
                if (!model.DataInicial.HasValue || !model.DataFinal.HasValue)
                    throw new BeltaroException("Preencha o período de pesquisa para continuar!", null, 412);

                if (DateTime.Compare(model.DataInicial.Value.Date, model.DataFinal.Value.Date) == 1)
                    throw new BeltaroException("Data inicial não pode ser maior que a data final!", null, 412);
            }
            else
            {
                if (!model.Ano.HasValue)
                    throw new BeltaroException("Preencha o ano de pesquisa para continuar!", null, 412);

                if (model.TipoFiltro == 0)
                {
                    if (!model.Semana.HasValue)
                        throw new BeltaroException("Preencha a semana de pesquisa para continuar!", null, 412);
                }

                if (model.TipoFiltro == 1)
                {
                    if (!model.Mes.HasValue)
                        throw new BeltaroException("Preencha o mes de pesquisa para continuar!", null, 412);
                }
            }

            // Ticking no box or all three boxes both mean no filter; an empty string makes
            // MontaNovoUsado add nothing.
            if ((chkNovosVarejo == false
                   && chkUsados == false
                   && chkVendasCorp == false)
                   || (chkNovosVarejo == true
                   && chkUsados == true
                   && chkVendasCorp == true))
            {
                NovoUsado = "";
            }
            else
            {
                if (chkNovosVarejo == true)
                {
                    NovoUsado = NovoUsado + " 'N',";
                }
                if (chkUsados == true)
                {
                    NovoUsado = NovoUsado + " 'U',";
                }
                if (chkVendasCorp == true)
                {
                    NovoUsado = NovoUsado + " 'C',";
                }
                // Removes the trailing comma: ticking Novos and Usados builds " 'N', 'U'," and
                // leaves " 'N', 'U'".
                NovoUsado = NovoUsado.Substring(0, (NovoUsado.Length - 1));
            }

            // Users who pass this permission check get -1, which AlimentaFluxoLoja reads as all
            // salespeople; others see only their own row.
            if (permissoesGerais.PermissaoFuncao(UsuarioLogado, 152))
            {
                UsuarioTemp = -1;
            }
            else
            {
                UsuarioTemp = UsuarioLogado;
            }

            if (!GerenteTemp.HasValue)
            {
                GerenteTemp = -1;
            }


            // Week and month ranges are built from the year fields; for any filter value other
            // than 0, 1 or 2 the dates stay as given in the model, and the .Value reads below
            // throw if they are null.
            if (model.TipoFiltro == 0)
            {
                DataIni = model.Ano.Value.StartOfAWeek(model.Semana.Value);
                DataFim = model.Ano.Value.EndOfAWeek(model.Semana.Value);
            }
            else if (model.TipoFiltro == 1)
            {
                // The month runs from day 1 to the last moment of its final day, so BETWEEN
                // includes everything on that day.
                DataIni = new DateTime(model.Ano.Value, model.Mes.Value, 1);
                DataFim = DataIni.Value.UltimoDia().UltimaHora();
            }
            else if (model.TipoFiltro == 2)
            {
                // The start is cut to midnight and the end pushed to the last moment of its day,
                // so both whole days are included.
                DataIni = model.DataInicial.Value.Date;
                DataFim = model.DataFinal.Value.UltimaHora();
            }

            // These assignments are what the Sql* builders depend on; any path that builds queries
            // must pass through here first.
            PvNovoUsado = NovoUsado;
            PvDataContatoIni = DataIni.Value;
            PvDataContatoFim = DataFim.Value;

            result.Empresa = model.Empresa;
            result.Revenda = model.Revenda;
            result.UsuarioTemp = UsuarioTemp;
            result.IdGerente = GerenteTemp;
            result.DataInicial = DataIni.Value;
            result.DataFinal = DataFim.Value;
            result.NovoUsado = NovoUsado;

            return result;
        }

        /// <summary>
        /// Entry point for the grid: normalization first, since it sets the shared period and
        /// filter, then row building.
        /// </summary>
        public List<Fluxo> BuscarInformacoesFluxoLoja(ResultadoFluxoLoja model)
        {
            var tratativas = BuscarInformacoes(model);
            return AlimentaFluxoLoja(tratativas.Empresa, tratativas.Revenda, tratativas.UsuarioTemp, tratativas.IdGerente, tratativas.NovoUsado,
                                tratativas.DataInicial, tratativas.DataFinal, model.TipoFiltro);
        }

        /// <summary>
        /// Shows the indicator definitions by always throwing a BeltaroException that carries a
        /// confirmation dialog with one OK button; it never returns normally, so callers see the
        /// help through their exception handling.
        /// </summary>
        public void GetAjuda()
        {
            string Ajuda = "";
            Ajuda = "Origem dos Indicadores" +
                "\r\nProspecções Telefone" +
                "\r\nQuantidade de contatos cuja iniciativa seja <Ativo>, e a primeira providência válida seja com forma de contato <Telefone>." +
                "\r\nProspecções Web" +
                "\r\nQuantidade de contatos cuja iniciativa seja <Ativo>, e a primeira providência válida seja com forma de contato <Web>" +
                "\r\nClientes Prospectados - Telefone e Web" +
                "\r\nSão todas as propecções cujo cliente compareceu na loja, após o contato do vendedor." +
                "\r\nPossuem as características de contato de prospecção, e possuem, também, alguma providência com forma de contato do tipo <Presencial>" +
                "\r\nEspontâneo" +
                "\r\nÉ o cliente que visitou a loja sem ter sido contatado, ou ainda, sem ter visitado a loja, nos últimos 30 dias." +
                "\r\nRetorno" +
                "\r\nSão todos os atendimentos cujo cliente já esteve anteriormente na loja, nos últimos 30 dias." +
                "\r\nTest-Drive" +
                "\r\nQuantidade de registros de test-drive durante os atendimentos." +
                "\r\nNegociações" +
                "\r\nQuantidade de negociações registradas nas propostas de venda." +
                "\r\nVendas" +
                "\r\nQuantidade de veículos faturados no período selecionado.";

            List<BeltaroButtonConfirmationModel> ListaDeBotoes = new List<BeltaroButtonConfirmationModel>();

            ListaDeBotoes.Add(new BeltaroButtonConfirmationModel()
            {
                IdentificadorIcone = 'U',
                PosicaoDoIcone = 'L',
                TextoDoBotao = "OK"
            });

            BeltaroDialogConfirmationModel LDCM = new BeltaroDialogConfirmationModel()
            {
                IdentificadorIcone = '!',
                TextoDeConfirmacao = Ajuda,
                ListaDeBotoes = ListaDeBotoes
            };

            throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", LDCM);

        }

        /// <summary>
        /// Returns the Monday that starts ISO week semanaDoAno. It moves from 1 January to the
        /// Thursday of its Sunday-based week and counts whole weeks from there.
        /// </summary>
        public DateTime PrimeiraDataDaSemanaISO8601(int ano, int semanaDoAno)
        {
            var dataReferencia = new DateTime(ano, 1, 1);
            // DayOfWeek counts from Sunday (0), so the offset lands on a Thursday; if 1 January is
            // a Friday, dta is -1 and the Thursday falls on 31 December of the previous year.
            var dta = 4 - (int)dataReferencia.DayOfWeek;
            var primeiroDiaDoAno1 = dataReferencia.AddDays(dta);
            // If that Thursday is in ISO week 1, week n lies n-1 weeks after it; otherwise (the
            // previous-year case) it lies n weeks after.
            var r = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(primeiroDiaDoAno1, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            int n = semanaDoAno;
            if (r == 1)
                n--;

            // Subtracting three days moves from Thursday to Monday. In the Friday case, week 1 is
            // 31 December + 7 - 3, the Monday 4 January.
            return primeiroDiaDoAno1.AddDays(n * 7).AddDays(-3);
        }
        /// <summary>
        /// Turns a year and week into the text "De dd/MM/yyyy a dd/MM/yyyy", Monday to Sunday;
        /// weeks above the year's ISO week count are rejected with a message.
        /// </summary>
        public string AnoSemanaAlterada(int ano, int semanaSelecionada)
        {
            // Under ISO 8601, 28 December always falls in the year's last week, so its week number
            // is the number of weeks, 52 or 53.
            var semanasDoAno = new DateTime(ano, 12, 28).SemanaDoAnoISO8601();

            if (semanaSelecionada > semanasDoAno)
            {
                throw new BeltaroException("Número da semana não pode ser maior que [" + semanasDoAno.ToString() + "]", null, 412);
            }

            var primeiraDataDaSemana = PrimeiraDataDaSemanaISO8601(ano, semanaSelecionada);

            var ultimaDataDaSemana = primeiraDataDaSemana.AddDays(6);

            return "De " + primeiraDataDaSemana.ToString("dd/MM/yyyy") + " a " + ultimaDataDaSemana.ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// Drill-down entry point; BuscarInformacoes runs first only to set the shared period and
        /// new/used fields, and the detail queries are then built from those fields.
        /// </summary>
        public List<BuscaContatosFluxoLojaResult> BuscarInformacoesContatoFluxoLoja(BuscaMergulhoContatosFluxoLojaRequest model)
        {
            var tratativas = BuscarInformacoes(model.ProcurarInfo);

            var result = BuscaContatosFluxoLoja(model);

            return result;
        }
        /// <summary>
        /// Lists the contacts behind one grid cell: NomeCampo names the column, and composite
        /// columns run several detail queries whose rows are appended to one list. It relies on the
        /// Pv* fields already being set and returns an empty list for an unknown column name.
        /// </summary>
        public List<BuscaContatosFluxoLojaResult> BuscaContatosFluxoLoja(BuscaMergulhoContatosFluxoLojaRequest model)
        {
            List<BuscaContatosFluxoLojaResult> result = new List<BuscaContatosFluxoLojaResult>();
            ResultadoFluxoLoja fluxoModel = model.ProcurarInfo;

            // The Total row and blank rows have no single salesperson to filter by, so nothing is
            // listed for them.
            if (string.IsNullOrEmpty(model.Nome) || model.Nome == "Total")
            {
                return result;
            }

            if (model.NomeCampo == "CnpTel")
            {
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlCnpTel(fluxoModel.Empresa, fluxoModel.Revenda, true));
            }
            if (model.NomeCampo == "CnpWeb")
            {
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlCnpWeb(fluxoModel.Empresa, fluxoModel.Revenda, true));
            }
            // A composite cell runs each part's query separately, so a contact counted by both
            // parts appears twice, matching how the sums were built.
            if (model.NomeCampo == "TotalProspeccao")
            {
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlCnpTel(fluxoModel.Empresa, fluxoModel.Revenda, true));
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlCnpWeb(fluxoModel.Empresa, fluxoModel.Revenda, true));
            }

            if (model.NomeCampo == "CpOrigemTel")
            {
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlCpOrigemTel(fluxoModel.Empresa, fluxoModel.Revenda, true));
            }
            if (model.NomeCampo == "CpOrigemWeb")
            {
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlCpOrigemWeb(fluxoModel.Empresa, fluxoModel.Revenda, true));
            }
            if (model.NomeCampo == "TotalComp")
            {
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlCpOrigemTel(fluxoModel.Empresa, fluxoModel.Revenda, true));
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlCpOrigemWeb(fluxoModel.Empresa, fluxoModel.Revenda, true));
            }

            if (model.NomeCampo == "CpOrigemEspontaneo")
            {
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlCpOrigemEspontaneo(fluxoModel.Empresa, fluxoModel.Revenda, true));
            }
            if (model.NomeCampo == "CpOrigemRetorno")
            {
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlCpOrigemRetorno(fluxoModel.Empresa, fluxoModel.Revenda, true));
            }
            if (model.NomeCampo == "TotalAtendimentos")
            {
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlCpOrigemTel(fluxoModel.Empresa, fluxoModel.Revenda, true));
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlCpOrigemWeb(fluxoModel.Empresa, fluxoModel.Revenda, true));
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlCpOrigemEspontaneo(fluxoModel.Empresa, fluxoModel.Revenda, true));
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlCpOrigemRetorno(fluxoModel.Empresa, fluxoModel.Revenda, true));
            }

            if (model.NomeCampo == "Td")
            {
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlTd(true));
            }
            if (model.NomeCampo == "Negociacao")
            {
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlNegociacao(true));
            }
            if (model.NomeCampo == "VendasQtd")
            {
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlVendasQtd(true));
            }
            if (model.NomeCampo == "VendasTel")
            {
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlVendasTel(fluxoModel.Empresa, fluxoModel.Revenda, true));
            }
            // Only the billed-total cell shows the payment sum in Valor; every other cell shows
            // the providence number.
            if (model.NomeCampo == "VendasTotais")
            {
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlVendasTotais(true), true);
            }

            if (model.NomeCampo == "VendasEntregas")
            {
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlVendasEntregas(true, false));
            }
            if (model.NomeCampo == "VendasProrrogadas")
            {
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlVendasEntregas(true, true));
            }

            if (model.NomeCampo == "AtivoQtd")
            {
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlAtivoQtd(true));
            }
            if (model.NomeCampo == "ReceptivoQtd")
            {
                AlimentaMergulho(ref result, fluxoModel.Empresa, fluxoModel.Revenda, model.Vendedor, SqlReceptivoQtd(true));
            }

            return result;
        }

        /// <summary>
        /// Runs one detail query for a salesperson and appends its rows to result, which is also
        /// returned. The fixed column list here must come first, because every detail fragment
        /// starts with a comma and adds PROVIDENCIA and DesProvidencia before its FROM.
        /// </summary>
        public List<BuscaContatosFluxoLojaResult> AlimentaMergulho(ref List<BuscaContatosFluxoLojaResult> result, int empresa, int revenda, int vendedor, string sqlSalvar, bool mostraValor = false)
        {
            string sql = $"select CC.EMPRESA, CC.REVENDA, CC.CONTATO, " +
                         $"\n                 CC.DTA_CONTATO DtaContato, CC.DTA_FECHAMENTO DtaFechamento, " +
                         $"\n                 (select CLI.NOME from FAT_CLIENTE CLI where CC.CLIENTE = CLI.CLIENTE) CLIENTE, " +
                         $"\n                 case CC.SITUACAO " +
                         $"\n                   when 'F' then 'Fechado'" +
                         $"\n                 else 'Aberto' end SITUACAO ";

            // The fragment supplies the remaining columns, FROM (including FVE) and WHERE, so the
            // clauses below can start with "and".
            sql += sqlSalvar;

            sql += $" and FVE.EMPRESA = :{nameof(empresa)}" +
                         $"\n                         and FVE.REVENDA = :{nameof(revenda)}" +
                         $"\n                         and FVE.VENDEDOR = :{nameof(vendedor)} ";

            var lista = this.DbContext.ObterLista<ConsultaProvidenciasFLuxoLoja>(sql, new { empresa, revenda, vendedor });

            foreach (var l in lista)
            {
                var dataRow = new BuscaContatosFluxoLojaResult()
                {
                    Empresa = l.Empresa,
                    Revenda = l.Revenda,
                    Contato = l.Contato,
                    DtaContato = l.DtaContato,
                    DtaFechamento = l.DtaFechamento,
                    Cliente = l.Cliente,
                    Situacao = l.Situacao,
                    Motivo = l.DesProvidencia
                };


                if (mostraValor)
                {
                    dataRow.Valor = l.Valor;
                }
                else
                {
                    dataRow.Valor = l.Providencia;
                }

                result.Add(dataRow);
            }

            return result;
        }


        /// <summary>
        /// Builds a bar chart of target against result for one salesperson. It reruns the whole
        /// report and picks the result row, whose Vendedor is set, while target rows have none.
        /// </summary>
        public DadosGraficoFormatado AnaliseVendedor(ResultadoFluxoLoja model, int vendedor)
        {
            var tratativas = BuscarInformacoes(model);
            var fluxo = AlimentaFluxoLoja(tratativas.Empresa, tratativas.Revenda, tratativas.UsuarioTemp, tratativas.IdGerente, tratativas.NovoUsado, tratativas.DataInicial,
                tratativas.DataFinal, model.TipoFiltro)
                .Where(x => x.Vendedor == vendedor).FirstOrDefault();

            // No matching row, e.g. the salesperson is hidden by the user or manager filter, gives
            // an empty chart object.
            if (fluxo == null)
                return new DadosGraficoFormatado();

            DadosGraficoModel modelGrafico = new DadosGraficoModel();
            modelGrafico.LabelsChave = new List<string>();
            modelGrafico.labels = new List<string>();
            modelGrafico.Dataset = new List<List<decimal>>();
            modelGrafico.TipoGrafico = "bar";

            modelGrafico.fill = false;

            // Every dataset holds two values in this order, target then result, for example
            // prospection target 10 with 4 phone and 3 web prospections gives [10, 7].
            modelGrafico.labels = new List<string> { "Objetivo", "Resultado" };

            int PROSPECÇÃO = 0;
            int COMPARECIDOS = 0;
            int ESPONTÂNEOS = 0;
            int RETORNO = 0;
            int TEST_DRIVE = 0;
            int NEGOCIACAO = 0;
            int VENDAS = 0;

            int p1 = 0;
            int p2 = 0;
            int p3 = 0;
            int p4 = 0;
            int p5 = 0;
            int p6 = 0;
            int p7 = 0;

            // The fields read here keep plain numbers after the percentage pass in
            // AlimentaFluxoLoja, which changes only VendasTel, VendasProrrogadas and the *Txt and
            // Total* columns.
            p1 = fluxo.CnpTel + fluxo.CnpWeb;
            p2 = fluxo.CpOrigemTel + fluxo.CpOrigemWeb.ToInt();
            p3 = fluxo.CpOrigemEspontaneo.ToInt();
            p4 = fluxo.CpOrigemRetorno.ToInt();
            p5 = fluxo.Td.ToInt();
            p6 = fluxo.Negociacao.ToInt();
            p7 = fluxo.VendasQtd.ToInt();

            int ano = tratativas.DataInicial.Year;
            int semana = tratativas.DataInicial.WeekOfTheYear();
            int mes = tratativas.DataInicial.Month;

            // Unlike AlimentaFluxoLoja this always looks up targets, so for a custom range
            // (TipoFiltro 2) the month of the start date is used.
            var p_objetivos = GetObjetivosFluxoLoja(tratativas.Empresa, tratativas.Revenda, ano, semana, mes, model.TipoFiltro);
            if (p_objetivos.Any())
            {
                var objetivo = p_objetivos.Where(y => y.Vendedor == vendedor).FirstOrDefault();
                if (objetivo != null)
                {
                    PROSPECÇÃO = objetivo.Prospeccao.GetValueOrDefault(0);
                    COMPARECIDOS = objetivo.Comparecidos.GetValueOrDefault(0);
                    ESPONTÂNEOS = objetivo.Espontaneos.GetValueOrDefault(0);
                    RETORNO = objetivo.Retorno.GetValueOrDefault(0);
                    TEST_DRIVE = objetivo.TestDrive.GetValueOrDefault(0);
                    NEGOCIACAO = objetivo.Negociacao.GetValueOrDefault(0);
                    VENDAS = objetivo.VendasQtd.GetValueOrDefault(0);

                }
            }

            List<decimal> Linha;

            // LabelsChave and Dataset are filled in step, one label per two-value line, so their
            // positions must stay aligned.
            Linha = new List<decimal>();
            modelGrafico.LabelsChave.Add("PROSPECÇÃO");
            Linha.Add(PROSPECÇÃO);
            Linha.Add(p1);
            modelGrafico.Dataset.Add(Linha);

            Linha = new List<decimal>();
            modelGrafico.LabelsChave.Add("COMPARECIDOS");
            Linha.Add(COMPARECIDOS);
            Linha.Add(p2);
            modelGrafico.Dataset.Add(Linha);

            Linha = new List<decimal>();
            modelGrafico.LabelsChave.Add("ESPONTÂNEOS");
            Linha.Add(ESPONTÂNEOS);
            Linha.Add(p3);
            modelGrafico.Dataset.Add(Linha);


            Linha = new List<decimal>();
            modelGrafico.LabelsChave.Add("RETORNO");
            Linha.Add(RETORNO);
            Linha.Add(p4);
            modelGrafico.Dataset.Add(Linha);


            Linha = new List<decimal>();
            modelGrafico.LabelsChave.Add("TEST-DRIVE");
            Linha.Add(TEST_DRIVE);
            Linha.Add(p5);
            modelGrafico.Dataset.Add(Linha);

            Linha = new List<decimal>();
            modelGrafico.LabelsChave.Add("NEGOCIAÇÃO");
            Linha.Add(NEGOCIACAO);
            Linha.Add(p6);
            modelGrafico.Dataset.Add(Linha);


            Linha = new List<decimal>();
            modelGrafico.LabelsChave.Add("VENDAS");
            Linha.Add(VENDAS);
            Linha.Add(p7);
            modelGrafico.Dataset.Add(Linha);



            // MontaDadosGrafico converts the assembled model into the formatted chart data that is
            // returned.
            return new FuncoesDashboard().MontaDadosGrafico(modelGrafico);
        }
    }
}
