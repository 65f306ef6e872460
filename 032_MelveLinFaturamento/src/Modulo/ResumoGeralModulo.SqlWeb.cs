/*
 * Builds SQL text for the counts of the general summary; no method runs a query, each returns a
 * "select count(*)" string over contacts (CAC_CONTATO) and their actions (CAC_PROVIDENCIA), some
 * joined to proposals and negotiations. Each method follows the same steps: it picks a dialect
 * name from DbContext.IsOracle, inlines date literals built by CNPUtils.DataPSql, splices in the
 * fragment from MontaNovoUsado, and inlines the list texts of a ParametrosCAC object, fetched with
 * RetornaCacParametro or passed in by the caller. Most of the texts keep :Empresa and :Revenda as
 * named bind placeholders, which the caller must bind before execution. Several texts use the
 * alias FVE without declaring FAT_VENDEDOR in their FROM list, so they only resolve when nested in
 * a query that defines FVE.
 */
using System;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Rotinas para retornar os dados do resumo geral
    /// </summary>
    public partial class ResumoGeralModulo : BaseModulo
    {
        /// <summary>
        /// Counts contacts whose proposal is in situation '7' or '9' and whose final negotiation
        /// has its manager approval date in the range, provided the contact has at least one action
        /// whose form is in RseFormaWeb. FVE is read but not declared here, so the outer query must
        /// supply it. Unlike the other methods, this text has no :Empresa or :Revenda placeholder;
        /// company and dealer come only through the FVE join and the proposal joins.
        /// </summary>
        public string SqlVendasQtd(string NovoUsado, Int32 empresa, Int32 revenda, DateTime DataInicio, DateTime DataFim)
        {
            // Moves the end to the last whole second of its day, so BETWEEN keeps every row
            // stamped that day: an end at 14:30 on day 10 becomes 23:59:59 on day 10. The time of
            // day passed in is discarded.
            DataFim = new Infra.Utils.DateTimeBeltaro(DataFim.Day, DataFim.Month, DataFim.Year, 23, 59, 59).ToDateTime();
            // Drops the time from the start: 08:15 on day 3 becomes 00:00:00 on day 3, so the
            // whole first day is included.
            DataInicio = DataInicio.Date;

            // The dialect name is handed to CNPUtils.DataPSql with every date, so the literals
            // follow the backend; any context that is not Oracle is treated as "SQLSERVER".
            string Banco = this.DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // The list properties of this object are pasted as raw SQL inside "in (...)", so they
            // must already hold text that is valid in an IN list.
            var parametrosCAC = RetornaCacParametro(empresa, revenda);

            // Concatenation places the MontaNovoUsado fragment between the FVE join and the
            // proposal join; the single spaces on both sides keep the fragment from fusing with
            // the neighbouring SQL words.
            return $@"select count(*) 
                    from CAC_CONTATO CC, VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG
                    where CC.EMPRESA = FVE.EMPRESA 
                    and CC.REVENDA = FVE.REVENDA 
                    and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO " + " " + MontaNovoUsado(NovoUsado) + " " + $@" and CC.EMPRESA = PROP.EMPRESA 
                          and CC.REVENDA = PROP.REVENDA 
                          and CC.CONTATO = PROP.CONTATO 
                          and PROP.EMPRESA = NEG.EMPRESA 
                          and PROP.REVENDA = NEG.REVENDA 
                          and PROP.PROPOSTA = NEG.PROPOSTA 
                          and PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO 
                          and PROP.SITUACAO in ( '7' ,'9') 
                          and NEG.DTA_APR_GERENCIAL between 
                          {CNPUtils.DataPSql(DataInicio, Banco)} and {CNPUtils.DataPSql(DataFim, Banco)}
                          and CC.CONTATO in (select PROV.CONTATO 
                          from CAC_PROVIDENCIA PROV 
                          where CC.EMPRESA = PROV.EMPRESA 
                          and CC.REVENDA = PROV.REVENDA 
                          and CC.CONTATO = PROV.CONTATO 
                          and PROV.FORMA_CONTATO in ({parametrosCAC.RseFormaWeb}))";
        }

        /// <summary>
        /// Counts passive ('P'), origin 'V' contacts of the given company and dealer whose first
        /// action, meaning the lowest PROVIDENCIA that skips the forms listed in VEI_PARAMETRO, has
        /// a form in RseFormaWeb and a date in the range. The EXISTS clause only asks for a valid
        /// attempt ('S') anywhere in the contact's actions, not in the first one. Contacts with
        /// traffic origin in RseOrigemLead or RseOrigemOficina are left out.
        /// </summary>
        public string SqlVendedorContatou(String NovoUsado, Int32 empresa, Int32 revenda, DateTime DataInicio, DateTime DataFim)
        {
            // Same end-of-day widening as in SqlVendasQtd: the end becomes 23:59:59 of its own
            // day.
            DataFim = new Infra.Utils.DateTimeBeltaro(DataFim.Day, DataFim.Month, DataFim.Year, 23, 59, 59).ToDateTime();
            // The start loses its time, so the range opens at midnight.
            DataInicio = DataInicio.Date;

            // Passed to DataPSql below so the inlined dates match the backend.
            string Banco = this.DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // Only the list properties are used, inlined as SQL text into the IN and NOT IN
            // clauses.
            var parametrosCAC = RetornaCacParametro(empresa, revenda);

            // Matching PROV.PROVIDENCIA to the min subquery pins each contact to a single action
            // row, so the count grows with contacts rather than with actions. :Empresa and
            // :Revenda each appear twice and must be bound by name.
            return $@"select count(*)  
                       from CAC_CONTATO CC, CAC_PROVIDENCIA PROV
                       , FAT_VENDEDOR FVE
                       where CC.EMPRESA = FVE.EMPRESA 
                       and CC.REVENDA = FVE.REVENDA 
                       and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO 
                       and CC.EMPRESA = PROV.EMPRESA 
                       and CC.REVENDA = PROV.REVENDA 
                       and CC.CONTATO = PROV.CONTATO 
                       and PROV.PROVIDENCIA = 
                       (select min(PP9.PROVIDENCIA)
                       from CAC_PROVIDENCIA PP9 
                       where PP9.EMPRESA = CC.EMPRESA 
                       and PP9.REVENDA = CC.REVENDA 
                       and PP9.CONTATO = CC.CONTATO
                       and PP9.FORMA_CONTATO not in (select FORMA_CONTATO
                       from VEI_PARAMETRO 
                       where EMPRESA = :Empresa
                       and REVENDA = :Revenda))
                       and EXISTS (select PP9.PROVIDENCIA
                       from CAC_PROVIDENCIA PP9 
                       where PP9.EMPRESA = CC.EMPRESA 
                       and PP9.REVENDA = CC.REVENDA 
                       and PP9.CONTATO = CC.CONTATO 
                       and PP9.TENTATIVA_VALIDA = 'S')
                        {MontaNovoUsado(NovoUsado)}
                        and PROV.DTA_PROVIDENCIA between 
                                {CNPUtils.DataPSql(DataInicio, Banco)} and {CNPUtils.DataPSql(DataFim, Banco)}
                                and CC.ORIGEM = 'V'
                                and CC.EMPRESA = :Empresa
                                and CC.REVENDA = :Revenda
                                and CC.ATIVO_PASSIVO = 'P'
                                and PROV.FORMA_CONTATO in ({parametrosCAC.RseFormaWeb})
                                and CC.ORIGEM_TRAFEGO not in ({parametrosCAC.RseOrigemLead},
                                {parametrosCAC.RseOrigemOficina}) ";
        }

        /// <summary>
        /// Counts passive origin 'V' contacts whose first action, skipping the VEI_PARAMETRO forms,
        /// falls in the range with a web form. The web forms come from a CAC_PARAMETRO subquery at
        /// run time, not from the fetched object. There is no valid-attempt check here, and the
        /// leads flag chooses which traffic origins are excluded.
        /// </summary>
        public string SqlCnpIcWeb(Int32 empresa, Int32 revenda, String NovoUsado, DateTime dataInicio, DateTime dataFinal, bool leads)
        {
            // Widens the end to 23:59:59 of its day, as in the methods above.
            dataFinal = new Infra.Utils.DateTimeBeltaro(dataFinal.Day, dataFinal.Month, dataFinal.Year, 23, 59, 59).ToDateTime();
            // Truncates the start to midnight.
            dataInicio = dataInicio.Date;

            // Here the fetched parameters feed only the traffic-origin exclusion appended below.
            var parametrosCAC = RetornaCacParametro(empresa, revenda);

            // The dialect name drives the two DataPSql date literals.
            string Banco = this.DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // The base text ends with a space after its last parenthesis, so the appended origin
            // filter can start directly with "and". :Empresa appears three times and :Revenda
            // three times.
            string select = $@"select count(*) 
                       from CAC_CONTATO CC, CAC_PROVIDENCIA PROV,
                       FAT_VENDEDOR FVE 
                       where CC.EMPRESA = FVE.EMPRESA 
                       and CC.REVENDA = FVE.REVENDA 
                       and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO 
                       and CC.EMPRESA = PROV.EMPRESA 
                       and CC.REVENDA = PROV.REVENDA 
                       and CC.CONTATO = PROV.CONTATO 
                       and PROV.PROVIDENCIA = 
                       (select min(PP9.PROVIDENCIA) 
                       from CAC_PROVIDENCIA PP9 
                       where PP9.EMPRESA = CC.EMPRESA 
                       and PP9.REVENDA = CC.REVENDA 
                       and PP9.CONTATO = CC.CONTATO 
                       and PP9.FORMA_CONTATO not in (select FORMA_CONTATO from VEI_PARAMETRO 
                       where EMPRESA = :Empresa
                       and REVENDA = :Revenda ))
                        {MontaNovoUsado(NovoUsado)}
                        and PROV.DTA_PROVIDENCIA between 
                        {CNPUtils.DataPSql(dataInicio, Banco)} and {CNPUtils.DataPSql(dataFinal, Banco)}
                        and CC.ORIGEM = 'V'
                        and CC.EMPRESA = :Empresa
                        and CC.REVENDA = :Revenda
                        and CC.ATIVO_PASSIVO = 'P'
                        and PROV.FORMA_CONTATO in ( select RSE_FORMAWEB from CAC_PARAMETRO 
                        where EMPRESA = :Empresa
                        and REVENDA = :Revenda ) ";

            // With leads true, only RseOrigemOficina is excluded, so contacts from lead origins
            // are counted as well; with leads false, both RseOrigemLead and RseOrigemOficina are
            // excluded.
            if (leads)
            { select = select + " and CC.ORIGEM_TRAFEGO not in (" + parametrosCAC.RseOrigemOficina + ") "; }
            else
            {
                // Builds the same NOT IN clause as the true branch, with the lead origins added to
                // the list.
                select += $@"and CC.ORIGEM_TRAFEGO not in ( {parametrosCAC.RseOrigemLead} , {parametrosCAC.RseOrigemOficina} ) ";
            }
            // The text is returned unbound; the caller must supply :Empresa and :Revenda.
            return select;
        }

        /// <summary>
        /// Counts origin 'V' contacts whose traffic origin is in RseOrigemLead, leaving out
        /// contacts whose agenda is a TIPO_PESQUISA 2 research. PROV must be the contact's first
        /// action with a form in RseFormapre, dated in the range. The contact's first action that
        /// skips the VEI_PARAMETRO forms must also be its first valid action with a form in
        /// RseFormaWeb or RseFormatel. If either of those subqueries finds no row, the equality is
        /// unknown and the contact is dropped. No ATIVO_PASSIVO filter is applied, and FVE must
        /// come from an outer query.
        /// </summary>
        public string SqlCpOrigemLeadVw(ResumoGerencialInputModel dados)
        {
            // Company and dealer come from the input model; its list texts are inlined below.
            var parametrosCAC = RetornaCacParametro(dados.Empresa, dados.Revenda);

            // The dialect name is used for the DataPSql literals.
            string Banco = this.DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // The start is cut to its date, but DataFim is used with the time it carries, so its
            // time of day is the upper bound. A contact whose AGENDA_PESQUISA is null fails the
            // NOT IN test, because a null comparison is unknown.
            return $@"select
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
                    and CC.AGENDA_PESQUISA not in 
                    (
                    select
                    CAP.AGENDA_PESQUISA 
                    from
                    CAC_AGENDA_PESQUISA CAP 
                    where
                    CAP.EMPRESA = CC.EMPRESA 
                    and CAP.REVENDA = CC.REVENDA 
                    and CAP.AGENDA_PESQUISA = CC.AGENDA_PESQUISA 
                    and CAP.TIPO_PESQUISA = 2
                    )
                    {MontaNovoUsado(dados.NovoUsado)}
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, Banco)} and {CNPUtils.DataPSql(dados.DataFim, Banco)}                    
                    and CC.ORIGEM = 'V' 
                    and CC.ORIGEM_TRAFEGO in 
                    (
                    {parametrosCAC.RseOrigemLead}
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
                    {parametrosCAC.RseFormapre}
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
                    {parametrosCAC.RseFormaWeb} , {parametrosCAC.RseFormatel}
                    )
                    )
                    ";
        }
        /// <summary>
        /// Counts pairs of an approved sale and an action for origin 'V' contacts that have a
        /// campaign. The sale is in situation '7' or '9', approved in the range. The action is
        /// valid, dated in the range, and numbered after the contact's first valid action that
        /// skips the VEI_PARAMETRO forms. PROV is not pinned to one row, so a contact with three
        /// qualifying later actions adds three to the count. Lead and RseOrigemOficina origins are
        /// excluded.
        /// </summary>
        public string SqlCnpVendasCampanhas(ResumoGerencialInputModel dados)
        {
            // The dialect name serves all four inlined dates.
            string Banco = this.DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // Only RseOrigemLead and RseOrigemOficina are used from this object.
            var parametrosCAC = RetornaCacParametro(dados.Empresa, dados.Revenda);

            // The approval range starts at DataInicio.Date, but the action range starts at
            // DataInicio with its time. Both ranges end at DataFim exactly as passed in.
            return $@"select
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
                    {CNPUtils.DataPSql(dados.DataInicio.Date, Banco)} and {CNPUtils.DataPSql(dados.DataFim, Banco)}           
                    and PROV.PROVIDENCIA > (
                    select
                    min(PP9.PROVIDENCIA) 
                    from
                    CAC_PROVIDENCIA PP9 
                    where
                    PP9.EMPRESA = CC.EMPRESA 
                    and PP9.REVENDA = CC.REVENDA 
                    and PP9.CONTATO = CC.CONTATO 
                    and PP9.TENTATIVA_VALIDA = 'S' 
                    and PP9.FORMA_CONTATO not in 
                    (
                    select FORMA_CONTATO from VEI_PARAMETRO 
                    where EMPRESA = :Empresa
                    and REVENDA = :Revenda
                    )
                    ) 
                    {MontaNovoUsado(dados.NovoUsado)}
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio, Banco)} and {CNPUtils.DataPSql(dados.DataFim, Banco)}                
                    and CC.ORIGEM = 'V' 
                    and CC.CAMPANHA is not null 
                    and PROV.TENTATIVA_VALIDA = 'S' 
                    and CC.ORIGEM_TRAFEGO not in 
                    (
                    {parametrosCAC.RseOrigemLead} ,{parametrosCAC.RseOrigemOficina}
                    )
                    ";
        }
        /// <summary>
        /// Counts passive origin 'V' contacts whose first valid action, skipping the VEI_PARAMETRO
        /// forms, has a form in RseFormatel and a date in the range. Contacts whose agenda is a
        /// TIPO_PESQUISA 2 research, or whose traffic origin is a lead or RseOrigemOficina origin,
        /// are excluded. FVE is resolved from the outer query.
        /// </summary>
        public string SqlCnpIcTel(ResumoGerencialInputModel dados)
        {
            // The dialect name is used for the two date literals.
            string Banco = this.DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // Supplies RseFormatel and the two origin lists inlined below.
            var parametrosCAC = RetornaCacParametro(dados.Empresa, dados.Revenda);

            // Because PROV equals the min over valid actions, the PROV.TENTATIVA_VALIDA = 'S' test
            // always holds for a matched row. The range runs from the start date at midnight to
            // DataFim as given.
            return $@"select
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
                    and CC.AGENDA_PESQUISA not in 
                    (
                    select
                    CAP.AGENDA_PESQUISA 
                    from
                    CAC_AGENDA_PESQUISA CAP 
                    where
                    CAP.EMPRESA = CC.EMPRESA 
                    and CAP.REVENDA = CC.REVENDA 
                    and CAP.AGENDA_PESQUISA = CC.AGENDA_PESQUISA 
                    and CAP.TIPO_PESQUISA = 2
                    )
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
                    and PP9.TENTATIVA_VALIDA = 'S' 
                    and PP9.FORMA_CONTATO not in 
                    (
                    select FORMA_CONTATO from VEI_PARAMETRO 
                    where EMPRESA = :Empresa
                    and REVENDA = :Revenda
                    )
                    )
                    {MontaNovoUsado(dados.NovoUsado)}
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, Banco)} and {CNPUtils.DataPSql(dados.DataFim, Banco)}                    
                    and CC.ORIGEM = 'V' 
                    and CC.ATIVO_PASSIVO = 'P' 
                    and PROV.FORMA_CONTATO in 
                    (
                    {parametrosCAC.RseFormatel}
                    )
                    and PROV.TENTATIVA_VALIDA = 'S' 
                    and CC.ORIGEM_TRAFEGO not in 
                    (
                    {parametrosCAC.RseOrigemLead},{parametrosCAC.RseOrigemOficina}
                    )
                    ";
        }
        /// <summary>
        /// Counts active ('A') origin 'V' contacts whose approved sale, in situation '7' or '9',
        /// falls in the range. The matched action is the contact's first valid action among the
        /// RseFormaWeb forms, skipping the VEI_PARAMETRO forms, and it is dated in the range.
        /// Unlike SqlCnpIcWeb, the web filter sits inside the min subquery, so earlier actions with
        /// other forms do not disqualify the contact.
        /// </summary>
        public string SqlCnpVendasWeb(ResumoGerencialInputModel dados)
        {
            // The dialect name serves all four date literals.
            string Banco = this.DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // Supplies RseFormaWeb for the subquery and the origin lists for the exclusion.
            var parametrosCAC = RetornaCacParametro(dados.Empresa, dados.Revenda);

            // Both date ranges start at DataInicio.Date and end at DataFim unchanged. A contact
            // counts once for each proposal and negotiation row that passes the join.
            return $@"select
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
                    {CNPUtils.DataPSql(dados.DataInicio.Date, Banco)} and {CNPUtils.DataPSql(dados.DataFim, Banco)}                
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
                    and PP9.TENTATIVA_VALIDA = 'S' 
                    and PP9.FORMA_CONTATO in 
                    (
                    {parametrosCAC.RseFormaWeb}
                    )
                    and PP9.FORMA_CONTATO not in 
                    (
                    select FORMA_CONTATO from VEI_PARAMETRO 
                    where EMPRESA = :Empresa
                    and REVENDA = :Revenda
                    )
                    )
                    {MontaNovoUsado(dados.NovoUsado)}
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, Banco)} and {CNPUtils.DataPSql(dados.DataFim, Banco)}
                    and CC.ORIGEM = 'V' 
                    and CC.ATIVO_PASSIVO = 'A' 
                    and PROV.TENTATIVA_VALIDA = 'S' 
                    and CC.ORIGEM_TRAFEGO not in 
                    (
                    {parametrosCAC.RseOrigemLead},{parametrosCAC.RseOrigemOficina}
                    )
                    ";
        }
        /// <summary>
        /// Takes the parameters from the caller instead of fetching them, so one ParametrosCAC can
        /// serve several texts. The text matches the model overload of SqlCnpIcWeb except that it
        /// keeps active ('A') contacts instead of passive ones: the first valid action must have a
        /// web form and a date in the range.
        /// </summary>
        public string SqlCnpIvWeb(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            // The only local step is choosing the dialect name for DataPSql.
            string Banco = this.DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // The :Empresa and :Revenda placeholders sit only inside the VEI_PARAMETRO subquery.
            // Company and dealer filtering otherwise rests on the FVE join from the enclosing
            // query.
            return $@"select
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
                        and CC.AGENDA_PESQUISA not in 
                        (
                        select
                        CAP.AGENDA_PESQUISA 
                        from
                        CAC_AGENDA_PESQUISA CAP 
                        where
                        CAP.EMPRESA = CC.EMPRESA 
                        and CAP.REVENDA = CC.REVENDA 
                        and CAP.AGENDA_PESQUISA = CC.AGENDA_PESQUISA 
                        and CAP.TIPO_PESQUISA = 2
                        )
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
                        and PP9.TENTATIVA_VALIDA = 'S' 
                        and PP9.FORMA_CONTATO not in 
                        (
                        select FORMA_CONTATO from VEI_PARAMETRO 
                        where EMPRESA = :Empresa
                        and REVENDA = :Revenda
                        )
                        )
                        {MontaNovoUsado(dados.NovoUsado)}
                        and PROV.DTA_PROVIDENCIA between 
                        {CNPUtils.DataPSql(dados.DataInicio.Date, Banco)} and {CNPUtils.DataPSql(dados.DataFim, Banco)}
                        and CC.ORIGEM = 'V' 
                        and CC.ATIVO_PASSIVO = 'A' 
                        and PROV.FORMA_CONTATO in 
                        (
                        {parametros.RseFormaWeb}
                        )
                        and PROV.TENTATIVA_VALIDA = 'S' 
                        and CC.ORIGEM_TRAFEGO not in 
                        (
                        {parametros.RseOrigemLead}, {parametros.RseOrigemOficina}
                        )
                    ";
        }
        /// <summary>
        /// Model-based overload: it keeps passive ('P') contacts, requires a valid attempt in the
        /// first action subquery, and excludes TIPO_PESQUISA 2 agendas. Unlike the first overload,
        /// it takes no leads flag, always excludes both lead and RseOrigemOficina origins, and
        /// reads web forms from the passed parameters rather than from CAC_PARAMETRO.
        /// </summary>
        public string SqlCnpIcWeb(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            // The dialect name is used for the start and end literals.
            string Banco = this.DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // The end is DataFim as passed, without the 23:59:59 widening done in the first
            // overload.
            return $@"select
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
                    and CC.AGENDA_PESQUISA not in 
                    (
                    select
                    CAP.AGENDA_PESQUISA 
                    from
                    CAC_AGENDA_PESQUISA CAP 
                    where
                    CAP.EMPRESA = CC.EMPRESA 
                    and CAP.REVENDA = CC.REVENDA 
                    and CAP.AGENDA_PESQUISA = CC.AGENDA_PESQUISA 
                    and CAP.TIPO_PESQUISA = 2
                    )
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
                    and PP9.TENTATIVA_VALIDA = 'S' 
                    and PP9.FORMA_CONTATO not in 
                    (
                    select FORMA_CONTATO from VEI_PARAMETRO 
                    where EMPRESA = :Empresa
                    and REVENDA = :Revenda
                    )
                    )
                    {MontaNovoUsado(dados.NovoUsado)}
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, Banco)} and {CNPUtils.DataPSql(dados.DataFim, Banco)}
                    and CC.ORIGEM = 'V' 
                    and CC.ATIVO_PASSIVO = 'P' 
                    and PROV.FORMA_CONTATO in 
                    (
                    {parametros.RseFormaWeb}
                    )
                    and PROV.TENTATIVA_VALIDA = 'S' 
                    and CC.ORIGEM_TRAFEGO not in 
                    (
                    {parametros.RseOrigemLead} , {parametros.RseOrigemOficina}
                    ) 
                    ";
        }
        /// <summary>
        /// Counts valid actions with a form in RseFormapre, dated in the range, made by active
        /// origin 'V' contacts after the contact's first RseFormaWeb action. That first action is
        /// not filtered by validity or by VEI_PARAMETRO. A contact with no web action gets a null
        /// min, fails the comparison and is not counted. Each qualifying later action adds one to
        /// the count.
        /// </summary>
        public string SqlCnpVisitasWeb(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            // The dialect name feeds the two DataPSql literals.
            string Banco = this.DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // RseFormaWeb marks the reference action and RseFormapre selects the counted actions.
            // Origins in RseOrigemLead or RseOrigemOficina are excluded.
            return $@"select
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
                    and PROV.PROVIDENCIA > (
                    select
                    min(PP9.PROVIDENCIA) 
                    from
                    CAC_PROVIDENCIA PP9 
                    where
                    PP9.EMPRESA = CC.EMPRESA 
                    and PP9.REVENDA = CC.REVENDA 
                    and PP9.CONTATO = CC.CONTATO 
                    and PP9.FORMA_CONTATO in 
                    (
                    {parametros.RseFormaWeb}
                    )
                    ) 
                    {MontaNovoUsado(dados.NovoUsado)}
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, Banco)} and {CNPUtils.DataPSql(dados.DataFim, Banco)}
                    and CC.ORIGEM = 'V' 
                    and CC.ATIVO_PASSIVO = 'A' 
                    and PROV.FORMA_CONTATO in 
                    (
                    {parametros.RseFormapre}
                    )
                    and PROV.TENTATIVA_VALIDA = 'S' 
                    and CC.ORIGEM_TRAFEGO not in 
                    (
                    {parametros.RseOrigemLead},{parametros.RseOrigemOficina}
                    )
                    ";
        }
    }
}
