/*
 * Builds SQL text for count queries over CAC_CONTATO and CAC_PROVIDENCIA, some also joined to
 * VEI_PROPOSTA and VEI_NEGOCIACAO, and returns each as a string without running it. Every method
 * picks a database token from DbContext.IsOracle() and passes it, with the input dates, to
 * CNPUtils.DataPSql to render the date literals. Each also splices MontaNovoUsado's output and the
 * ParametrosCAC lists straight into the text. No query declares alias FVE, yet all tie CC to
 * FVE.EMPRESA, FVE.REVENDA and FVE.USUARIO, so each string only runs as a correlated subquery
 * inside a statement that supplies FVE. Most also carry :Empresa and :Revenda bind parameters that
 * whoever runs that statement must bind.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Net.WebSockets;
using System.Text.Json;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using ParametrosCAC = MelveLin.DTO.Models.Faturamento.ParametrosCAC;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo
{
    public partial class ResumoGeralModulo : BaseModulo
    {

        /// <summary>
        /// Counts, per FVE row, contacts with ORIGEM 'V' and ATIVO_PASSIVO 'A' whose earliest valid
        /// providência outside the VEI_PARAMETRO forms is itself in RseFormatel, valid and dated in
        /// the range. PROV.PROVIDENCIA must equal that single minimum, so a contact matches through
        /// one providência number only. When no providência qualifies, the minimum is null, the
        /// equality is not true and the contact drops out. Example: valid providências 3
        /// (RseFormatel) and 5 give a minimum of 3, so row 3 counts if its date is in range. If 3
        /// used a form outside RseFormatel, nothing counts.
        /// </summary>
        public String SqlCnpIvTel(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            // The token only tells CNPUtils.DataPSql which dialect to render the date literals
            // for; the rest of the text is identical for both databases.
            var dataBase = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // The AGENDA_PESQUISA filter drops contacts whose own agenda has TIPO_PESQUISA 2. A
            // null AGENDA_PESQUISA leaves the correlated subquery empty, and NOT IN over an empty
            // set is true, so such contacts stay. MontaNovoUsado's text lands between two
            // conditions, so it must be empty or begin with 'and'. The start is cut to midnight by
            // .Date while DataFim keeps its time: a 14:30 start becomes 00:00 of that day. The
            // interpolated RseFormatel and origin lists must be non-empty lists of SQL literals,
            // or the IN clauses will not parse.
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
                    {CNPUtils.DataPSql(dados.DataInicio.Date, dataBase)} and {CNPUtils.DataPSql(dados.DataFim, dataBase)}
                    and CC.ORIGEM = 'V' 
                    and CC.ATIVO_PASSIVO = 'A' 
                    and PROV.FORMA_CONTATO in 
                    (
                    {parametros.RseFormatel}
                    )
                    and PROV.TENTATIVA_VALIDA = 'S' 
                    and CC.ORIGEM_TRAFEGO not in 
                    (
                    {parametros.RseOrigemLead},{parametros.RseOrigemOficina}
                    )
                    ";
        }

        /// <summary>
        /// Counts CAC_PROVIDENCIA rows, not contacts. A row counts if it comes after the contact's
        /// first providência in an RseFormatel form, is valid, uses an RseFormapre form and falls
        /// in the date range. Unlike SqlCnpIvTel, this baseline minimum ignores TENTATIVA_VALIDA
        /// and VEI_PARAMETRO. Example: providências 3 (RseFormatel) plus 5 and 8 (RseFormapre,
        /// valid, in range) give a minimum of 3, and rows 5 and 8 add 2. A contact with no
        /// RseFormatel providência has a null minimum, every &gt; comparison fails, and it adds
        /// nothing.
        /// </summary>
        public String SqlCnpVisitasTel(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            var dataBase = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // No ATIVO_PASSIVO filter applies here, and this text names neither :Empresa nor
            // :Revenda, unlike the other queries built from CAC_PROVIDENCIA.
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
                    {parametros.RseFormatel}
                    )
                    ) 
                    {MontaNovoUsado(dados.NovoUsado)}
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, dataBase)} and {CNPUtils.DataPSql(dados.DataFim, dataBase)}
                    and CC.ORIGEM = 'V' 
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

        /// <summary>
        /// Counts distinct contacts that have a proposal in SITUACAO '7' or '9' whose
        /// NEGOCIACAO_FINAL negotiation has DTA_APR_GERENCIAL in the range. The contact also needs
        /// at least one valid providência in range after its first valid RseFormatel providência
        /// outside the VEI_PARAMETRO forms. count(distinct PROV.CONTATO) matters because the joins
        /// multiply rows: two qualifying proposals times three later providências give six rows but
        /// one contact. The same range gates both the approval date and the providência date, and
        /// PROV's own form is not filtered.
        /// </summary>
        public String SqlCnpVendasTel(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            var dataBase = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // The baseline subquery needs a form that is both in RseFormatel and outside
            // VEI_PARAMETRO. If every RseFormatel form is listed in VEI_PARAMETRO for :Empresa and
            // :Revenda, the minimum is null and no contact is counted.
            return $@"select
                    count(distinct PROV.CONTATO) 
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
                    {CNPUtils.DataPSql(dados.DataInicio.Date, dataBase)} and {CNPUtils.DataPSql(dados.DataFim, dataBase)}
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
                    and PP9.FORMA_CONTATO in 
                    (
                    {parametros.RseFormatel}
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
                    {CNPUtils.DataPSql(dados.DataInicio.Date, dataBase)} and {CNPUtils.DataPSql(dados.DataFim, dataBase)}
                    and CC.ORIGEM = 'V' 
                    and PROV.TENTATIVA_VALIDA = 'S' 
                    and CC.ORIGEM_TRAFEGO not in 
                    (
                    {parametros.RseOrigemLead},{parametros.RseOrigemOficina}
                    )
                    ";
        }

        /// <summary>
        /// Counts contact rows directly, with no providência join. A contact counts with ORIGEM
        /// 'V', ATIVO_PASSIVO 'A', a non-null CAMPANHA, DTA_CONTATO in the range and ORIGEM_TRAFEGO
        /// outside the RseOrigemLead and RseOrigemOficina lists. The FVE conditions come last here
        /// but still tie each contact to the outer row's EMPRESA, REVENDA and USUARIO. No :Empresa
        /// or :Revenda appears in this text.
        /// </summary>
        public string SqlCnpContatosCampanhas(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            var dataBase = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // The two origin lists are joined by a comma into one IN list, so each must be a
            // non-empty list of SQL literals. MontaNovoUsado's text again follows a complete
            // condition and must start with 'and' when not empty.
            return $@"select
                    count(*) 
                    from
                    CAC_CONTATO CC 
                    where
                    CC.DTA_CONTATO between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date,dataBase)} and {CNPUtils.DataPSql(dados.DataFim, dataBase)}
                    and CC.ORIGEM = 'V' 
                    and CC.CAMPANHA is not null 
                    and CC.ATIVO_PASSIVO = 'A' 
                    {MontaNovoUsado(dados.NovoUsado)}
                    and CC.ORIGEM = 'V' 
                    and CC.ORIGEM_TRAFEGO not in 
                    (
                    {parametros.RseOrigemLead},
                    {parametros.RseOrigemOficina}
                    )
                    and CC.EMPRESA = FVE.EMPRESA 
                    and CC.REVENDA = FVE.REVENDA 
                    and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO";
        }


        /// <summary>
        /// Counts providência rows of contacts with a non-null CAMPANHA that are valid, use an
        /// RseFormapre form and fall in range. Each row must also come after the contact's first
        /// providência in any form outside VEI_PARAMETRO. That baseline ignores TENTATIVA_VALIDA
        /// and the form lists. Example: providências 2, 4 and 7, all RseFormapre and none excluded,
        /// give a minimum of 2, so only 4 and 7 can add to the count.
        /// </summary>
        public string SqlCnpVisitasCampanhas(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            var dataBase = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // The strict > against the baseline keeps the contact's first non-excluded providência
            // out of the count, even when it is itself a valid in-range RseFormapre row.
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
                    and PP9.FORMA_CONTATO not in 
                    (
                    select FORMA_CONTATO from VEI_PARAMETRO 
                    where EMPRESA = :Empresa
                    and REVENDA = :Revenda 
                    )
                    ) 
                    {MontaNovoUsado(dados.NovoUsado)}
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, dataBase)} and {CNPUtils.DataPSql(dados.DataFim, dataBase)}
                    and CC.ORIGEM = 'V' 
                    and CC.CAMPANHA is not null 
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
        /// <summary>
        /// Counts a contact's first RseFormapre providência (lowest number among RseFormapre forms,
        /// validity ignored) when it falls in the range. The contact's first providência outside
        /// VEI_PARAMETRO must also be its first valid RseFormatel one. Example: providências 2
        /// (RseFormatel, valid), 4 and 6 (RseFormapre) make PROV 4, and both other minimums are 2,
        /// so row 4 counts if it is in range. If a non-excluded providência 1 in another form came
        /// first, the minimums 1 and 2 differ and the contact is skipped.
        /// </summary>
        public string SqlCpOrigemTel(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            var dataBase = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // The alias PP is reused by two independent scalar subqueries, each scoped to its own
            // parentheses. A null on either side of the final equality makes the comparison
            // unknown and drops the contact; for example, a contact with no valid RseFormatel
            // providência. PROV's own TENTATIVA_VALIDA is not checked in this query.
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
                    {CNPUtils.DataPSql(dados.DataInicio.Date, dataBase)} and {CNPUtils.DataPSql(dados.DataFim, dataBase)}
                    and CC.ORIGEM = 'V' 
                    and PROV.FORMA_CONTATO in 
                    (
                    {parametros.RseFormapre}
                    )
                    and CC.ORIGEM_TRAFEGO not in 
                    (
                    {parametros.RseOrigemLead} , {parametros.RseOrigemOficina}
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
        /// Same selection as SqlCpOrigemTel, except the contact's first non-excluded providência
        /// must match its first valid providência in an RseFormaWeb form. Example: providências 1
        /// (RseFormaWeb, valid) and 3 (RseFormapre) make PROV 3, and both other minimums are 1, so
        /// row 3 counts if its date is in range.
        /// </summary>
        public string SqlCpOrigemWeb(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            var dataBase = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // The outer RseFormapre test on PROV is already implied by PROV equalling the
            // RseFormapre minimum below. Changing only one of the two lists changes which rows can
            // match, so the two lists must be kept in step.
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
                    {CNPUtils.DataPSql(dados.DataInicio.Date, dataBase)} and {CNPUtils.DataPSql(dados.DataFim, dataBase)}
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
                    {parametros.RseFormaWeb}
                    )
                    )
                    ";
        }

        /// <summary>
        /// This is the only method that keeps ORIGEM_TRAFEGO inside RseOrigemLead instead of
        /// excluding it. It counts rows for contacts whose first RseFormapre providência is in
        /// range and who have a proposal in SITUACAO '7' or '9' with its final negotiation approved
        /// in the same range. The contact's first non-excluded providência must also be its first
        /// in RseFormaWeb or RseFormatel, with validity ignored in that last minimum. count(*)
        /// counts joined rows, so a contact with two qualifying proposals adds 2.
        /// </summary>
        public string SqlCpOrigemLeadVwVenda(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            var dataBase = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // MontaNovoUsado's text sits right after the PROV join here, before the proposal
            // joins, and still needs to start with 'and'. The combined list built from RseFormaWeb
            // and RseFormatel needs both parts non-empty.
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
                    {CNPUtils.DataPSql(dados.DataInicio.Date, dataBase)} and {CNPUtils.DataPSql(dados.DataFim, dataBase)}
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, dataBase)} and {CNPUtils.DataPSql(dados.DataFim, dataBase)}
                    and CC.ORIGEM = 'V' 
                    and CC.ORIGEM_TRAFEGO in 
                    (
                    {parametros.RseOrigemLead}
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
                    and PP.FORMA_CONTATO in 
                    (
                    {parametros.RseFormaWeb} ,{parametros.RseFormatel}
                    )
                    )
                    ";
        }

        /// <summary>
        /// Applies SqlCpOrigemWeb's selection to contacts that also have a sale. It joins
        /// VEI_PROPOSTA and VEI_NEGOCIACAO and demands SITUACAO '7' or '9' and DTA_APR_GERENCIAL in
        /// the same range as the providência. Because of count(*), a contact whose first
        /// RseFormapre providência qualifies and who has two such proposals adds 2, not 1.
        /// </summary>
        public string SqlCpOrigemWebVenda(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            var dataBase = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // Excludes RseOrigemLead and RseOrigemOficina traffic, whereas SqlCpOrigemLeadVwVenda
            // keeps only RseOrigemLead. The first valid RseFormaWeb providência must be the first
            // non-excluded one, and RseFormatel plays no part in this query.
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
                    {CNPUtils.DataPSql(dados.DataInicio.Date, dataBase)} and {CNPUtils.DataPSql(dados.DataFim, dataBase)}
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, dataBase)} and {CNPUtils.DataPSql(dados.DataFim, dataBase)}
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
                    {parametros.RseFormaWeb}
                    )
                    )
                    ";
        }
    }
}
