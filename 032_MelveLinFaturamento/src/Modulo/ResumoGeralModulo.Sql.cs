/*
 * Builds SQL count subqueries over the contact and providence tables. Each returns how many
 * contacts with ORIGEM 'V', first routed to the FVE user, fall into one origin bucket for the
 * requested period. The *Vendas variants also join VEI_PROPOSTA and VEI_NEGOCIACAO, so only
 * contacts with a proposal in situation '7' or '9' and a final negotiation approved in the period
 * are counted. Every method picks a dialect name from DbContext and formats the period bounds with
 * CNPUtils. It also splices the parametros lists and the MontaNovoUsado fragment straight into the
 * text. None of the strings is a full statement: FVE is never declared, so each must be embedded
 * in an outer query that supplies that alias and binds :Empresa and :Revenda where they appear.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Runtime;

namespace MelveLin.Faturamento.Modulo
{
    public partial class ResumoGeralModulo : BaseModulo
    {
        /// <summary>
        /// Counts contacts whose first providence with a form in RseFormapre falls in the period,
        /// whose traffic origin is neither RseOrigemLead nor RseOrigemOficina, and whose sale was
        /// approved in the period. One more condition applies: the contact's first providence with
        /// a form outside VEI_PARAMETRO.FORMA_CONTATO must be the same row as its first valid
        /// attempt ('S') with a form in RseFormatel. If either of those two minimums finds no row,
        /// it is NULL, the equality is unknown, and the contact is not counted.
        /// </summary>
        public string SqlCpOrigemTelVenda(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            // Any database that DbContext does not report as Oracle gets the "SQLSERVER" dialect
            // name. This name only steers how CNPUtils.DataPSql renders the date literals below.
            string ambiente = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // The result is count(*) over the joined rows. PROV is pinned to a single providence
            // per contact, and NEG is pinned to the proposal's final negotiation. A contact with
            // two qualifying proposals therefore adds 2 to the count. The MontaNovoUsado fragment
            // is placed between two conditions with no connector of its own, so it must be empty
            // or start with its own AND. Each parametros list is pasted inside parentheses and
            // must be a non-empty, comma-separated list of SQL literals, otherwise the text fails
            // to parse.
            return @$"select
                    count(*) 
                    from
                    CAC_CONTATO CC,
                    CAC_PROVIDENCIA PROV,
                    VEI_PROPOSTA PROP,
                    VEI_NEGOCIACAO NEG 
                    where
                    CC.EMPRESA = FVE.EMPRESA 
                    and CC.REVENDA = FVE.REVENDA 
                    and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO 
                    and CC.EMPRESA = PROV.EMPRESA 
                    and CC.REVENDA = PROV.REVENDA 
                    and CC.CONTATO = PROV.CONTATO 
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
                    {CNPUtils.DataPSql(dados.DataInicio.Date, ambiente)} and {CNPUtils.DataPSql(dados.DataFim, ambiente)}
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, ambiente)} and {CNPUtils.DataPSql(dados.DataFim, ambiente)}
                    and CC.ORIGEM = 'V' 
                    and PROV.FORMA_CONTATO in 
                    (
                    {parametros.RseFormapre}
                    )
                    and CC.ORIGEM_TRAFEGO not in 
                    (
                    {parametros.RseOrigemLead},{parametros.RseOrigemOficina}
                    )
                    and PROV.PROVIDENCIA = 
                    (
                    select
                    min(PP.PROVIDENCIA) 
                    from
                    CAC_PROVIDENCIA PP 
                    where
                    PP.EMPRESA = CC.EMPRESA 
                    and PP.REVENDA = CC.REVENDA 
                    and PP.CONTATO = CC.CONTATO 
                    and PP.FORMA_CONTATO in 
                    (
                    {parametros.RseFormapre}
                    )
                    )
                    and 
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
                    = 
                    (
                    select
                    min(PP.PROVIDENCIA) 
                    from
                    CAC_PROVIDENCIA PP 
                    where
                    PP.EMPRESA = CC.EMPRESA 
                    and PP.REVENDA = CC.REVENDA 
                    and PP.CONTATO = CC.CONTATO 
                    and PP.TENTATIVA_VALIDA = 'S' 
                    and PP.FORMA_CONTATO in 
                    (
                    {parametros.RseFormatel}
                    )
                    )
                    ";
        }

        /// <summary>
        /// Counts contacts whose traffic origin is in RseOrigemOficina and whose first RseFormapre
        /// providence is dated in the period. No proposal or negotiation is required. Contacts
        /// whose agenda survey has TIPO_PESQUISA 2 are excluded.
        /// </summary>
        public string SqlCpOrigemOficina(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            // The dialect name is chosen the same way as in SqlCpOrigemTelVenda and is used only
            // for the date literals.
            string ambiente = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // The date bounds go through DataPSql. DataInicio is cut to midnight by .Date, while
            // DataFim keeps its time of day, so a period end of 00:00 leaves out later rows on
            // that last day. The NOT IN subquery correlates on the contact's own AGENDA_PESQUISA.
            // A contact with a NULL agenda gets an empty subquery, NOT IN over an empty set is
            // true, and so that contact is kept. PROV has no separate form filter, because
            // matching the minimum of the RseFormapre providences already forces its form into
            // that list.
            return @$"select count(*)
                    from CAC_CONTATO CC, CAC_PROVIDENCIA PROV
                    where CC.EMPRESA = FVE.EMPRESA 
                    and CC.REVENDA = FVE.REVENDA 
                    and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO 
                    and CC.EMPRESA = PROV.EMPRESA 
                    and CC.REVENDA = PROV.REVENDA 
                    and CC.CONTATO = PROV.CONTATO 
                    and CC.AGENDA_PESQUISA not in (select CAP.AGENDA_PESQUISA
                    from CAC_AGENDA_PESQUISA CAP
                    where CAP.EMPRESA = CC.EMPRESA
                    and CAP.REVENDA = CC.REVENDA
                    and CAP.AGENDA_PESQUISA = CC.AGENDA_PESQUISA
                    and CAP.TIPO_PESQUISA = 2)
                    and PROV.PROVIDENCIA = 
                    (select min(PP9.PROVIDENCIA) 
                    from CAC_PROVIDENCIA PP9 
                    where PP9.EMPRESA = CC.EMPRESA 
                    and PP9.REVENDA = CC.REVENDA 
                    and PP9.CONTATO = CC.CONTATO 
                    and PP9.FORMA_CONTATO in ( {parametros.RseFormapre}))
                    {MontaNovoUsado(dados.NovoUsado)}
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, ambiente)} and {CNPUtils.DataPSql(dados.DataFim, ambiente)}
                    and CC.ORIGEM = 'V'
                    and CC.ORIGEM_TRAFEGO in ( {parametros.RseOrigemOficina} )
                    ";
        }

        /// <summary>
        /// Same bucket as SqlCpOrigemOficina, with the traffic origin in RseOrigemOficina and the
        /// first RseFormapre providence in the period. Here the proposal must also be in situation
        /// '7' or '9', and its final negotiation must have DTA_APR_GERENCIAL in the period. This
        /// query has no agenda-survey exclusion.
        /// </summary>
        public string SqlCpOrigemOficinaVendas(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            // This is the dialect name for DataPSql. All four date bounds in this query start from
            // DataInicio.Date.
            string ambiente = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // The FVE join conditions are written twice, and MontaNovoUsado is spliced at two
            // places. Whatever that method returns therefore has to stay valid and give the same
            // result when repeated in one WHERE clause. Each qualifying proposal adds its own row
            // to count(*).
            return @$"select count(*)
                    from CAC_CONTATO CC, CAC_PROVIDENCIA PROV, VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG
                    where CC.EMPRESA = FVE.EMPRESA 
                    and CC.REVENDA = FVE.REVENDA 
                    and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO 
                    and CC.EMPRESA = PROV.EMPRESA 
                    and CC.REVENDA = PROV.REVENDA 
                    and CC.CONTATO = PROV.CONTATO 
                    and CC.EMPRESA = FVE.EMPRESA  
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
                    and PROP.SITUACAO in ( '7' , '9' ) 
                    and PROV.PROVIDENCIA = 
                    (select min(PP9.PROVIDENCIA) 
                    from CAC_PROVIDENCIA PP9  
                    where PP9.EMPRESA = CC.EMPRESA 
                    and PP9.REVENDA = CC.REVENDA 
                    and PP9.CONTATO = CC.CONTATO 
                    and PP9.FORMA_CONTATO in ( {parametros.RseFormapre} ))
                    {MontaNovoUsado(dados.NovoUsado)}
                    and NEG.DTA_APR_GERENCIAL between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, ambiente)} and {CNPUtils.DataPSql(dados.DataFim, ambiente)}
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, ambiente)} and {CNPUtils.DataPSql(dados.DataFim, ambiente)}
                    and CC.ORIGEM = 'V'
                    and CC.ORIGEM_TRAFEGO in ( {parametros.RseOrigemOficina})
                    ";
        }

        /// <summary>
        /// Counts contacts whose traffic origin is outside RseOrigemLead and RseOrigemOficina and
        /// whose RseFormapre providence falls in the period. That providence must also be chosen by
        /// one of three alternative rules: it is the first providence outside VEI_PARAMETRO's
        /// forms; it opens a fresh 30-unit window for the client; or it is the latest one in the
        /// period after a gap of more than 30 since the contact's previous providence.
        /// </summary>
        public string SqlCpOrigemEspontaneo(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            // The dialect name is fed to DataPSql for the period bounds here and inside the third
            // alternative.
            string ambiente = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // For the second alternative, the minimum ranges over every 'V' contact of the same
            // client, the current one included. So it can never exceed PROV's own date, and it
            // equals that date only if no earlier RseFormapre providence lies within 30 before it.
            // For example, with PROV on day 40 and another contact's on day 20, the minimum is 20
            // and the branch fails. For the third alternative, a previous providence on day 10
            // lets one on day 45 pass, because 45 > 10 + 30. A contact with no earlier providence
            // gets a NULL maximum and fails that branch. Both later branches also need the
            // contact's first providence to be in RseFormapre.
            return @$"SELECT
                    Count(*) 
                    FROM
                    cac_contato CC,
                    cac_providencia PROV 
                    WHERE
                    CC.empresa = FVE.empresa 
                    AND CC.revenda = FVE.revenda 
                    AND CC.usuario_encaminhado_original = FVE.usuario 
                    AND CC.empresa = PROV.empresa 
                    AND CC.revenda = PROV.revenda 
                    AND CC.contato = PROV.contato 
                    AND CC.agenda_pesquisa NOT IN 
                    (
                    SELECT
                    CAP.agenda_pesquisa 
                    FROM
                    cac_agenda_pesquisa CAP 
                    WHERE
                    CAP.empresa = CC.empresa 
                    AND CAP.revenda = CC.revenda 
                    AND CAP.agenda_pesquisa = CC.agenda_pesquisa 
                    AND CAP.tipo_pesquisa = 2
                    )
                    AND 
                    (
                    PROV.providencia = 
                    (
                    SELECT
                    Min(PP9.providencia) 
                    FROM
                    cac_providencia PP9 
                    WHERE
                    PP9.empresa = CC.empresa 
                    AND PP9.revenda = CC.revenda 
                    AND PP9.contato = CC.contato 
                    AND PP9.forma_contato NOT IN 
                    (
                    select FORMA_CONTATO from VEI_PARAMETRO 
                    where EMPRESA = :Empresa
                    and REVENDA = :Revenda 
                    )
                    )
                    OR PROV.dta_providencia = 
                    (
                    SELECT
                    Min(PP1.dta_providencia) 
                    FROM
                    cac_providencia PP1,
                    cac_contato CC1 
                    WHERE
                    CC.empresa = CC1.empresa 
                    AND CC.revenda = CC1.revenda 
                    AND CC.cliente = CC1.cliente 
                    AND CC1.empresa = PP1.empresa 
                    AND CC1.revenda = PP1.revenda 
                    AND CC1.contato = PP1.contato 
                    AND CC1.origem = 'V' 
                    AND PP1.dta_providencia > ( PROV.dta_providencia - 30 ) 
                    AND PP1.forma_contato IN 
                    (
                    {parametros.RseFormapre}
                    )
                    AND EXISTS 
                    (
                    SELECT
                    CP2.contato 
                    FROM
                    cac_providencia CP2 
                    WHERE
                    CP2.empresa = CC1.empresa 
                    AND CP2.revenda = CC1.revenda 
                    AND CP2.contato = CC1.contato 
                    AND CP2.providencia = 
                    (
                    SELECT
                    Min(CP3.providencia) 
                    FROM
                    cac_providencia CP3 
                    WHERE
                    CP2.empresa = CP3.empresa 
                    AND CP2.revenda = CP3.revenda 
                    AND CP2.contato = CP3.contato
                    )
                    AND CP2.forma_contato IN 
                    (
                    {parametros.RseFormapre} 
                    )
                    )
                    )
                    OR 
                    (
                    PROV.providencia = 
                    (
                    SELECT
                    Max(CPV.providencia) 
                    FROM
                    cac_providencia CPV 
                    WHERE
                    CPV.empresa = CC.empresa 
                    AND CPV.revenda = CC.revenda 
                    AND CPV.contato = CC.contato 
                    AND CPV.forma_contato IN 
                    (
                    {parametros.RseFormapre}
                    )
                    AND CPV.dta_providencia BETWEEN
                    {CNPUtils.DataPSql(dados.DataInicio.Date, ambiente)} and {CNPUtils.DataPSql(dados.DataFim, ambiente)}
                    AND CPV.dta_providencia > (
                    SELECT
                    Max(CPV2.dta_providencia) + 30 
                    FROM
                    cac_providencia CPV2 
                    WHERE
                    CPV2.empresa = CPV.empresa 
                    AND CPV2.revenda = CPV.revenda 
                    AND CPV2.contato = CPV.contato 
                    AND CPV2.dta_providencia < CPV.dta_providencia ) 
                    AND EXISTS 
                    (
                    SELECT
                    CP2.contato 
                    FROM
                    cac_providencia CP2 
                    WHERE
                    CP2.empresa = CC.empresa 
                    AND CP2.revenda = CC.revenda 
                    AND CP2.contato = CC.contato 
                    AND CP2.providencia = 
                    (
                    SELECT
                    Min(CP3.providencia) 
                    FROM
                    cac_providencia CP3 
                    WHERE
                    CP2.empresa = CP3.empresa 
                    AND CP2.revenda = CP3.revenda 
                    AND CP2.contato = CP3.contato
                    )
                    AND CP2.forma_contato IN 
                    (
                    {parametros.RseFormapre}
                    )
                    )
                    )
                    )
                    )
                    {MontaNovoUsado(dados.NovoUsado)}
                    AND PROV.dta_providencia BETWEEN 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, ambiente)} and {CNPUtils.DataPSql(dados.DataFim, ambiente)}
                    AND CC.origem = 'V' 
                    AND PROV.forma_contato IN 
                    (
                    {parametros.RseFormapre}
                    )
                    AND CC.origem_trafego NOT IN 
                    (
                    {parametros.RseOrigemLead} , {parametros.RseOrigemOficina} 
)
                    ";
        }

        /// <summary>
        /// This is SqlCpOrigemEspontaneo's three-way rule for choosing the providence, applied only
        /// to contacts whose proposal is in situation '7' or '9' and whose final negotiation was
        /// approved in the period. It uses the same traffic-origin exclusion of RseOrigemLead and
        /// RseOrigemOficina. Unlike the non-sales version, it has no agenda-survey exclusion.
        /// </summary>
        public string SqlCpOrigemEspontaneoVendas(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            // Chooses the dialect name used by every DataPSql call in the query below.
            string ambiente = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // In the third alternative, the lower bound for CPV is built from DataInicio with its
            // time of day kept. Every other lower bound in this query uses DataInicio.Date, so a
            // start time of 14:30 lets earlier same-day providences pass the outer bound but not
            // that inner one. MontaNovoUsado is spliced twice, and the FVE conditions are
            // repeated, as in SqlCpOrigemOficinaVendas. Each qualifying proposal row adds to
            // count(*).
            return @$"select count(*)
                    from CAC_CONTATO CC, CAC_PROVIDENCIA PROV, VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG
                    where CC.EMPRESA = FVE.EMPRESA 
                    and CC.REVENDA = FVE.REVENDA 
                    and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO 
                    and CC.EMPRESA = PROV.EMPRESA 
                    and CC.REVENDA = PROV.REVENDA 
                    and CC.CONTATO = PROV.CONTATO 
                    and CC.EMPRESA = FVE.EMPRESA  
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
                    and PROP.SITUACAO in ('7','9') 
                    and  (PROV.PROVIDENCIA = 
                    (select min(PP9.PROVIDENCIA) 
                    from CAC_PROVIDENCIA PP9 
                    where PP9.EMPRESA = CC.EMPRESA 
                    and PP9.REVENDA = CC.REVENDA 
                    and PP9.CONTATO = CC.CONTATO 
                    and PP9.FORMA_CONTATO not in (
                    select FORMA_CONTATO from VEI_PARAMETRO 
                    where EMPRESA = :Empresa
                    and REVENDA = :Revenda))
                    or PROV.DTA_PROVIDENCIA = 
                    (select min(PP1.DTA_PROVIDENCIA) 
                    from CAC_PROVIDENCIA PP1, CAC_CONTATO CC1 
                    where CC.EMPRESA = CC1.EMPRESA 
                    and CC.REVENDA = CC1.REVENDA 
                    and CC.CLIENTE = CC1.CLIENTE 
                    and CC1.EMPRESA = PP1.EMPRESA 
                    and CC1.REVENDA = PP1.REVENDA 
                    and CC1.CONTATO = PP1.CONTATO 
                    and CC1.ORIGEM = 'V'
                    and PP1.DTA_PROVIDENCIA > (PROV.DTA_PROVIDENCIA - 30) 
                    and PP1.FORMA_CONTATO in (
                    {parametros.RseFormapre})
                    AND EXISTS (SELECT CP2.CONTATO 
                    FROM CAC_PROVIDENCIA CP2
                    WHERE CP2.EMPRESA   = CC1.EMPRESA
                    AND CP2.REVENDA     = CC1.REVENDA
                    AND CP2.CONTATO     = CC1.CONTATO
                    AND CP2.PROVIDENCIA =
                    (SELECT MIN(CP3.PROVIDENCIA)
                    FROM CAC_PROVIDENCIA CP3
                    WHERE CP2.EMPRESA = CP3.EMPRESA
                    AND CP2.REVENDA   = CP3.REVENDA
                    AND CP2.CONTATO   = CP3.CONTATO)
                    AND CP2.FORMA_CONTATO IN (
                    {parametros.RseFormapre}
                    ))
                    )
                    or (PROV.PROVIDENCIA = 
                    (select max(CPV.PROVIDENCIA) 
                    from CAC_PROVIDENCIA CPV 
                    where CPV.EMPRESA = CC.EMPRESA 
                    and CPV.REVENDA = CC.REVENDA 
                    and CPV.CONTATO = CC.CONTATO 
                    and CPV.FORMA_CONTATO IN ( 
                    {parametros.RseFormapre})
                    and CPV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio, ambiente)} and {CNPUtils.DataPSql(dados.DataFim, ambiente)}
                    and CPV.DTA_PROVIDENCIA  > 
                    (select max(CPV2.DTA_PROVIDENCIA) + 30 
                    from CAC_PROVIDENCIA CPV2 
                    where CPV2.EMPRESA = CPV.EMPRESA 
                    and CPV2.REVENDA = CPV.REVENDA 
                    and CPV2.CONTATO = CPV.CONTATO 
                    and CPV2.DTA_PROVIDENCIA < 
                    CPV.DTA_PROVIDENCIA )
                    AND EXISTS
                    (SELECT CP2.CONTATO
                    FROM CAC_PROVIDENCIA CP2
                    WHERE CP2.EMPRESA   = CC.EMPRESA
                    AND CP2.REVENDA     = CC.REVENDA
                    AND CP2.CONTATO     = CC.CONTATO
                    AND CP2.PROVIDENCIA =
                    (SELECT MIN(CP3.PROVIDENCIA)
                    FROM CAC_PROVIDENCIA CP3
                    WHERE CP2.EMPRESA = CP3.EMPRESA
                    AND CP2.REVENDA   = CP3.REVENDA
                    AND CP2.CONTATO   = CP3.CONTATO) 
                    AND CP2.FORMA_CONTATO IN (
                    {parametros.RseFormapre}))
                    )))
                    {MontaNovoUsado(dados.NovoUsado)}
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, ambiente)} and {CNPUtils.DataPSql(dados.DataFim, ambiente)}
                    and NEG.DTA_APR_GERENCIAL between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, ambiente)} and {CNPUtils.DataPSql(dados.DataFim, ambiente)}
                    and CC.ORIGEM = 'V'
                    and PROV.FORMA_CONTATO in ( {parametros.RseFormapre})
                    and CC.ORIGEM_TRAFEGO not in ( {parametros.RseOrigemLead} , {parametros.RseOrigemOficina})
                    ";
        }

        /// <summary>
        /// Counts every RseFormapre providence of a 'V' contact in the period that follows an
        /// earlier RseFormapre providence of the same client within the 30 before it. PROV is not
        /// limited to one providence per contact, so a contact can contribute several rows. There
        /// is no traffic-origin filter, and contacts whose agenda survey has TIPO_PESQUISA 2 are
        /// excluded.
        /// </summary>
        public string SqlCpOrigemRetorno(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            // The dialect name goes to both DataPSql and DataHoraPSql in this query.
            string ambiente = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // The inner minimum includes PROV itself, since PROV is in the period and dated after
            // PROV minus 30. So the strict ">" holds only when some earlier qualifying providence
            // exists. For example, with providences on day 5 and day 20, day 20 is counted because
            // the minimum is 5, while day 5 is not counted because the minimum is 5 itself. The
            // extra bound at DataInicio.Date minus 30 days, rendered with DataHoraPSql, keeps the
            // inner search from reaching further back than that.
            return @$"SELECT
                    Count(*) 
                    FROM
                    cac_contato CC,
                    cac_providencia PROV 
                    WHERE
                    CC.empresa = FVE.empresa 
                    AND CC.revenda = FVE.revenda 
                    AND CC.usuario_encaminhado_original = FVE.usuario 
                    {MontaNovoUsado(dados.NovoUsado)}
                    AND PROV.empresa = CC.empresa 
                    AND PROV.revenda = CC.revenda 
                    AND PROV.contato = CC.contato 
                    AND CC.agenda_pesquisa NOT IN 
                    (
                    SELECT
                    CAP.agenda_pesquisa 
                    FROM
                    cac_agenda_pesquisa CAP 
                    WHERE
                    CAP.empresa = CC.empresa 
                    AND CAP.revenda = CC.revenda 
                    AND CAP.agenda_pesquisa = CC.agenda_pesquisa 
                    AND CAP.tipo_pesquisa = 2
                    )
                    AND CC.origem = 'V' 
                    AND PROV.forma_contato IN 
                    (
                    {parametros.RseFormapre} 
                    )
                    AND PROV.dta_providencia BETWEEN 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, ambiente)} and {CNPUtils.DataPSql(dados.DataFim, ambiente)}

                    AND PROV.dta_providencia > (
                    SELECT
                    Min(PP1.dta_providencia) 
                    FROM
                    cac_providencia PP1, cac_contato CC1 
                    WHERE
                    CC.empresa = CC1.empresa 
                    AND CC.revenda = CC1.revenda 
                    AND CC.cliente = CC1.cliente 
                    AND CC1.empresa = PP1.empresa 
                    AND CC1.revenda = PP1.revenda 
                    AND CC1.contato = PP1.contato 
                    AND CC1.origem = 'V' 
                    AND PP1.dta_providencia > {CNPUtils.DataHoraPSql(dados.DataInicio.Date.AddDays(-30), ambiente)}
                    AND PP1.dta_providencia > ( PROV.dta_providencia - 30 ) 
                    AND PP1.forma_contato IN 
                    (
                    {parametros.RseFormapre}
                    )
                    )
                    ";
        }

        /// <summary>
        /// Repeat-providence count restricted to sales. It counts each RseFormapre providence in
        /// the period that has an earlier RseFormapre providence for the same client within the 30
        /// before it. The contact must have a proposal in situation '7' or '9' whose final
        /// negotiation was approved in the period.
        /// </summary>
        public string SqlCpOrigemRetornoVendas(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            // Dialect name for the DataPSql period bounds.
            string ambiente = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // Unlike SqlCpOrigemRetorno, this version has no agenda-survey exclusion and no fixed
            // DataInicio-minus-30 bound in the inner minimum. The look-back is limited only by
            // PROV's own date minus 30. Because PROV is not pinned to a single providence, the
            // rows multiply: a contact with two repeat providences and one qualifying proposal
            // adds 2 to count(*).
            return @$"select count(*)
                    from CAC_PROVIDENCIA PROV, CAC_CONTATO CC, VEI_PROPOSTA PROP, VEI_NEGOCIACAO  NEG
                    where CC.EMPRESA = FVE.EMPRESA 
                    and CC.REVENDA = FVE.REVENDA 
                    and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO 
                    {MontaNovoUsado(dados.NovoUsado)}
                    and PROV.EMPRESA = CC.EMPRESA 
                    and PROV.REVENDA = CC.REVENDA 
                    and PROV.CONTATO = CC.CONTATO 
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, ambiente)} and {CNPUtils.DataPSql(dados.DataFim, ambiente)}
                    and CC.EMPRESA = FVE.EMPRESA 
                    and CC.REVENDA = FVE.REVENDA 
                    and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO 
                    and CC.EMPRESA = PROP.EMPRESA 
                    and CC.REVENDA = PROP.REVENDA 
                    and CC.CONTATO = PROP.CONTATO 
                    and PROP.EMPRESA = NEG.EMPRESA 
                    and PROP.REVENDA = NEG.REVENDA 
                    and PROP.PROPOSTA = NEG.PROPOSTA
                    and PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO 
                    and PROP.SITUACAO in ('7','9') 
                    and NEG.DTA_APR_GERENCIAL between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, ambiente)} and {CNPUtils.DataPSql(dados.DataFim, ambiente)}
                    and CC.ORIGEM = 'V'
                    and PROV.FORMA_CONTATO in ( {parametros.RseFormapre}) 
                    and PROV.DTA_PROVIDENCIA > 
                    (select min(PP1.DTA_PROVIDENCIA) 
                    from CAC_PROVIDENCIA PP1, CAC_CONTATO CC1 
                    where CC.EMPRESA = CC1.EMPRESA 
                    and CC.REVENDA = CC1.REVENDA 
                    and CC.CLIENTE = CC1.CLIENTE 
                    and CC1.EMPRESA = PP1.EMPRESA 
                    and CC1.REVENDA = PP1.REVENDA 
                    and CC1.CONTATO = PP1.CONTATO 
                    and CC1.ORIGEM = 'V'
                    and PP1.DTA_PROVIDENCIA > (PROV.DTA_PROVIDENCIA - 30) 
                    and PP1.FORMA_CONTATO in ( {parametros.RseFormapre})) 
                    ";
        }
    }
}
