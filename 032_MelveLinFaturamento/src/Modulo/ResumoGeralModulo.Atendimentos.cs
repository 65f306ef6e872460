/*
 * Builds a period dashboard of customer attendances. It runs six SQL queries over contacts and
 * their providences, appends all their rows to one list, and derives four views from that shared
 * list: daily counts, counts per traffic origin, counts per weekday, and age/sex bands. Two
 * further queries return seller satisfaction averages and best-drive answer counts, and the method
 * returns everything in one AtendimentoTotalModel. The CAC parameter object read first supplies
 * the contact-form and traffic-origin lists pasted into every query. Each query text is passed
 * through GravarFluxoDiario before it is executed.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Faturamento.Modulo
{
    public partial class ResumoGeralModulo : BaseModulo
    {

        /// <summary>
        /// Every attendance view in the result comes from the same combined row list, so a row
        /// counted in one chart is counted in all of them. Nothing is cached, so each call reruns
        /// all eight queries against the database.
        /// </summary>
        public AtendimentoTotalModel FazerAtendimentos(ResumoGerencialInputModel dados)
        {
            // RseFormapre, RseFormatel, RseFormaWeb, RseOrigemLead and RseOrigemOficina from this
            // object are pasted verbatim inside SQL IN (...) lists below. Each must render as a
            // non-empty, comma-separated list of literals, because an empty value leaves "in ( )"
            // and the database rejects the statement.
            var paramCAC = RetornaCacParametro(dados.Empresa, dados.Revenda);
            // The dialect name is passed only to the CNPUtils date helpers. The rest of every
            // query text is identical for both databases, so any dialect-specific SQL added below
            // must branch on this value as well.
            var bancoDados = base.DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // Rows from all six attendance queries are appended here in query order, with no
            // duplicate removal. A contact matched by two queries therefore contributes two rows
            // to every count derived later.
            var lstAtendimentos = new List<AtendimentoBaseModel>();

            // Query 1 selects contacts with ORIGEM 'V' whose traffic origin is in neither
            // RseOrigemLead nor RseOrigemOficina, and skips contacts whose agenda is a type-2
            // research agenda. PROV is pinned to the contact's first RseFormapre providence. The
            // row is kept only when the first providence outside the VEI_PARAMETRO forms is also
            // the first valid attempt ('S') in RseFormatel. Only this query truncates DataInicio
            // with .Date; the others pass DataInicio with its time part.
            string Fluxo =
            $@"--1
                        select
                        convert(varchar, PROV.DTA_PROVIDENCIA , 103)  DtaProvidencia,
                        COT.ORIGEM_TRAFEGO OrigemTrafego,
                        COT.DES_ORIGEM_TRAFEGO DesOrigemTrafego,
                        FPF.DTA_NASCIMENTO DataNascimento,
                        FPF.SEXO Sexo
                        from
                        CAC_CONTATO CC 
                        inner join
                        CAC_ORIGEM_TRAFEGO COT 
                        ON( COT.EMPRESA = CC.EMPRESA 
                        and COT.ORIGEM_TRAFEGO = CC.ORIGEM_TRAFEGO) 
                        left join
                        FAT_PESSOA_FISICA FPF 
                        ON(FPF.CLIENTE = CC.CLIENTE),
                        FAT_VENDEDOR FVE 
                        inner join
                        GER_DEPARTAMENTO DEP 
                        ON(FVE.EMPRESA = DEP.EMPRESA 
                        and FVE.REVENDA = DEP.REVENDA 
                        and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO ),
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
                        {CNPUtils.DataPSql(dados.DataInicio.Date, bancoDados)} and {CNPUtils.DataPSql(dados.DataFim, bancoDados)}
                        and CC.ORIGEM = 'V' 
                        and PROV.FORMA_CONTATO in 
                        (
                        {paramCAC.RseFormapre}
                        )
                        and CC.ORIGEM_TRAFEGO not in 
                        (
                        {paramCAC.RseOrigemLead} , {paramCAC.RseOrigemOficina}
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
                        {paramCAC.RseFormapre}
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
                        {paramCAC.RseFormatel}
                        )
                        )
                        ";

            // The text that actually runs is whatever GravarFluxoDiario returns for this query and
            // dados.Gerente. Every attendance query follows the same pattern of rewriting the text
            // before ObterLista executes it.
            Fluxo = GravarFluxoDiario(Fluxo, dados.Gerente);

            // The anonymous object supplies Empresa and Revenda for the :Empresa and :Revenda
            // placeholders in the VEI_PARAMETRO subqueries, while the period is already inlined as
            // literals. All six queries share the same joins. The inner joins require a
            // CAC_ORIGEM_TRAFEGO row, plus a FAT_VENDEDOR row with a GER_DEPARTAMENTO for the
            // contact's USUARIO_ENCAMINHADO_ORIGINAL. The left join to FAT_PESSOA_FISICA keeps
            // contacts with no person record, leaving DataNascimento and Sexo null.
            lstAtendimentos.AddRange(base.DbContext.ObterLista<AtendimentoBaseModel>(Fluxo, new { dados.Empresa, dados.Revenda, dados.DataFim, dados.DataInicio }));

            // Query 2 repeats query 1 filter for filter, including the first-RseFormapre pin and
            // the origin exclusions. The only difference is in the last comparison: the first
            // providence outside the VEI_PARAMETRO forms must equal the first valid attempt among
            // RseFormaWeb instead of RseFormatel.
            string Midia =
            $@"   --2
                        select
                        convert(varchar,PROV.DTA_PROVIDENCIA ,103) DtaProvidencia
                        ,COT.ORIGEM_TRAFEGO OrigemTrafego 
                        ,COT.DES_ORIGEM_TRAFEGO DesOrigemTrafego
                        ,FPF.DTA_NASCIMENTO DataNascimento
                        ,FPF.SEXO Sexo
                        from
                        CAC_CONTATO CC 
                        inner join
                        CAC_ORIGEM_TRAFEGO COT 
                        ON( COT.EMPRESA = CC.EMPRESA 
                        and COT.ORIGEM_TRAFEGO = CC.ORIGEM_TRAFEGO) 
                        left join
                        FAT_PESSOA_FISICA FPF 
                        ON(FPF.CLIENTE = CC.CLIENTE),
                        FAT_VENDEDOR FVE 
                        inner join
                        GER_DEPARTAMENTO DEP 
                        ON(FVE.EMPRESA = DEP.EMPRESA 
                        and FVE.REVENDA = DEP.REVENDA 
                        and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO ),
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
                        {CNPUtils.DataPSql(dados.DataInicio, bancoDados)} and {CNPUtils.DataPSql(dados.DataFim, bancoDados)}
                        and CC.ORIGEM = 'V' 
                        and PROV.FORMA_CONTATO in 
                        (
                        {paramCAC.RseFormapre}
                        )
                        and CC.ORIGEM_TRAFEGO not in 
                        (
                        {paramCAC.RseOrigemLead} , {paramCAC.RseOrigemOficina}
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
                        {paramCAC.RseFormapre}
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
                        {paramCAC.RseFormaWeb}
                        )
                        )
                         ";

            Midia = GravarFluxoDiario(Midia, dados.Gerente);

            lstAtendimentos.AddRange(base.DbContext.ObterLista<AtendimentoBaseModel>(Midia, new { dados.Empresa, dados.Revenda, dados.DataFim, dados.DataInicio }));

            // Query 3 keeps only contacts whose traffic origin is in RseOrigemLead. PROV is still
            // pinned to the first RseFormapre providence, and that pin alone guarantees PROV's
            // form is in RseFormapre. The first non-VEI_PARAMETRO providence must equal the first
            // valid attempt in either RseFormaWeb or RseFormatel.
            string Lead =
            $@"--3
                    select
                    convert(varchar,PROV.DTA_PROVIDENCIA ,103) DtaProvidencia
                    ,COT.ORIGEM_TRAFEGO OrigemTrafego 
                    ,COT.DES_ORIGEM_TRAFEGO DesOrigemTrafego
                    ,FPF.DTA_NASCIMENTO DataNascimento
                    ,FPF.SEXO Sexo
                    from
                    CAC_CONTATO CC 
                    inner join
                    CAC_ORIGEM_TRAFEGO COT 
                    ON( COT.EMPRESA = CC.EMPRESA 
                    and COT.ORIGEM_TRAFEGO = CC.ORIGEM_TRAFEGO) 
                    left join
                    FAT_PESSOA_FISICA FPF 
                    ON(FPF.CLIENTE = CC.CLIENTE),
                    FAT_VENDEDOR FVE 
                    inner join
                    GER_DEPARTAMENTO DEP 
                    ON(FVE.EMPRESA = DEP.EMPRESA 
                    and FVE.REVENDA = DEP.REVENDA 
                    and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO ),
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
                    {CNPUtils.DataPSql(dados.DataInicio, bancoDados)} and {CNPUtils.DataPSql(dados.DataFim, bancoDados)}
                    and CC.ORIGEM = 'V' 
                    and CC.ORIGEM_TRAFEGO in 
                    (
                    {paramCAC.RseOrigemLead}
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
                    {paramCAC.RseFormapre}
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
                    {paramCAC.RseFormaWeb} , {paramCAC.RseFormatel}
                    )
                    )
                    ";

            Lead = GravarFluxoDiario(Lead, dados.Gerente);

            lstAtendimentos.AddRange(base.DbContext.ObterLista<AtendimentoBaseModel>(Lead, new { dados.Empresa, dados.Revenda, dados.DataFim, dados.DataInicio }));

            // Query 4 keeps contacts whose traffic origin is in RseOrigemOficina and counts their
            // first RseFormapre providence when it falls in the period. Unlike queries 1 to 3, it
            // has no valid-attempt comparison and no VEI_PARAMETRO subquery, so :Empresa and
            // :Revenda do not appear in its text.
            string Oficina =
            $@"--4
                    select
                    convert(varchar,PROV.DTA_PROVIDENCIA ,103) DtaProvidencia
                    ,COT.ORIGEM_TRAFEGO OrigemTrafego 
                    ,COT.DES_ORIGEM_TRAFEGO DesOrigemTrafego
                    ,FPF.DTA_NASCIMENTO DataNascimento
                    ,FPF.SEXO Sexo
                    from
                    CAC_CONTATO CC 
                    inner join
                    CAC_ORIGEM_TRAFEGO COT 
                    ON( COT.EMPRESA = CC.EMPRESA 
                    and COT.ORIGEM_TRAFEGO = CC.ORIGEM_TRAFEGO) 
                    left join
                    FAT_PESSOA_FISICA FPF 
                    ON(FPF.CLIENTE = CC.CLIENTE),
                    FAT_VENDEDOR FVE 
                    inner join
                    GER_DEPARTAMENTO DEP 
                    ON(FVE.EMPRESA = DEP.EMPRESA 
                    and FVE.REVENDA = DEP.REVENDA 
                    and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO ),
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
                    and PP9.FORMA_CONTATO in 
                    (
                    {paramCAC.RseFormapre}
                    )
                    )
                    {MontaNovoUsado(dados.NovoUsado)}
                    and PROV.DTA_PROVIDENCIA between
                    {CNPUtils.DataPSql(dados.DataInicio, bancoDados)} and {CNPUtils.DataPSql(dados.DataFim, bancoDados)}
                    and CC.ORIGEM = 'V' 
                    and CC.ORIGEM_TRAFEGO in 
                    (
                    {paramCAC.RseOrigemOficina}
                    )
                    ";

            Oficina = GravarFluxoDiario(Oficina, dados.Gerente);

            lstAtendimentos.AddRange(base.DbContext.ObterLista<AtendimentoBaseModel>(Oficina, new { dados.Empresa, dados.Revenda, dados.DataFim, dados.DataInicio }));

            // Query 5 keeps RseFormapre providences in the period for contacts outside
            // RseOrigemLead and RseOrigemOficina when any of three cases holds. First, PROV is the
            // contact's first providence outside the VEI_PARAMETRO forms. Second, PROV's date
            // equals the earliest RseFormapre date later than PROV minus 30 days across the same
            // client's 'V' contacts whose very first providence was RseFormapre. Third, PROV is
            // the contact's last RseFormapre providence in the period, more than 30 days after its
            // previous providence, and the contact's first providence was RseFormapre.
            string DistribuicaoEtaria =
            $@"--5
                    select
                    convert(varchar, PROV.DTA_PROVIDENCIA , 103) DtaProvidencia,
                    COT.ORIGEM_TRAFEGO OrigemTrafego, 
                    COT.DES_ORIGEM_TRAFEGO DesOrigemTrafego,
                    FPF.DTA_NASCIMENTO DataNascimento,
                    FPF.SEXO Sexo
                    from
                    CAC_CONTATO CC 
                    inner join
                    CAC_ORIGEM_TRAFEGO COT 
                    ON( COT.EMPRESA = CC.EMPRESA 
                    and COT.ORIGEM_TRAFEGO = CC.ORIGEM_TRAFEGO) 
                    left join
                    FAT_PESSOA_FISICA FPF 
                    ON(FPF.CLIENTE = CC.CLIENTE),
                    FAT_VENDEDOR FVE 
                    inner join
                    GER_DEPARTAMENTO DEP 
                    ON(FVE.EMPRESA = DEP.EMPRESA 
                    and FVE.REVENDA = DEP.REVENDA 
                    and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO ),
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
                    and 
                    (
                    PROV.PROVIDENCIA = 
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
                    or PROV.DTA_PROVIDENCIA = 
                    (
                    select
                    min(PP1.DTA_PROVIDENCIA) 
                    from
                    CAC_PROVIDENCIA PP1,
                    CAC_CONTATO CC1 
                    where
                    CC.EMPRESA = CC1.EMPRESA 
                    and CC.REVENDA = CC1.REVENDA 
                    and CC.CLIENTE = CC1.CLIENTE 
                    and CC1.EMPRESA = PP1.EMPRESA 
                    and CC1.REVENDA = PP1.REVENDA 
                    and CC1.CONTATO = PP1.CONTATO 
                    and CC1.ORIGEM = 'V' 
                    and PP1.DTA_PROVIDENCIA > (PROV.DTA_PROVIDENCIA - 30) 
                    and PP1.FORMA_CONTATO in 
                    (
                    {paramCAC.RseFormapre}
                    )
                    AND EXISTS 
                    (
                    SELECT
                    CP2.CONTATO 
                    FROM
                    CAC_PROVIDENCIA CP2 
                    WHERE
                    CP2.EMPRESA = CC1.EMPRESA 
                    AND CP2.REVENDA = CC1.REVENDA 
                    AND CP2.CONTATO = CC1.CONTATO 
                    AND CP2.PROVIDENCIA = 
                    (
                    SELECT
                    MIN(CP3.PROVIDENCIA) 
                    FROM
                    CAC_PROVIDENCIA CP3 
                    WHERE
                    CP2.EMPRESA = CP3.EMPRESA 
                    AND CP2.REVENDA = CP3.REVENDA 
                    AND CP2.CONTATO = CP3.CONTATO
                    )
                    AND CP2.FORMA_CONTATO IN 
                    (
                    {paramCAC.RseFormapre}
                    )
                    )
                    )
                    or 
                    (
                    PROV.PROVIDENCIA = 
                    (
                    select
                    MAX(CPV.PROVIDENCIA) 
                    from
                    CAC_PROVIDENCIA CPV 
                    where
                    CPV.EMPRESA = CC.EMPRESA 
                    and CPV.REVENDA = CC.REVENDA 
                    and CPV.CONTATO = CC.CONTATO 
                    and CPV.FORMA_CONTATO IN 
                    (
                    {paramCAC.RseFormapre}
                    )
                    and CPV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio, bancoDados)} and {CNPUtils.DataPSql(dados.DataFim, bancoDados)}
                    and CPV.DTA_PROVIDENCIA > (
                    select
                    MAX(CPV2.DTA_PROVIDENCIA) + 30 
                    from
                    CAC_PROVIDENCIA CPV2 
                    where
                    CPV2.EMPRESA = CPV.EMPRESA 
                    and CPV2.REVENDA = CPV.REVENDA 
                    and CPV2.CONTATO = CPV.CONTATO 
                    and CPV2.DTA_PROVIDENCIA < CPV.DTA_PROVIDENCIA ) 
                    AND EXISTS 
                    (
                    SELECT
                    CP2.CONTATO 
                    FROM
                    CAC_PROVIDENCIA CP2 
                    WHERE
                    CP2.EMPRESA = CC.EMPRESA 
                    AND CP2.REVENDA = CC.REVENDA 
                    AND CP2.CONTATO = CC.CONTATO 
                    AND CP2.PROVIDENCIA = 
                    (
                    SELECT
                    MIN(CP3.PROVIDENCIA) 
                    FROM
                    CAC_PROVIDENCIA CP3 
                    WHERE
                    CP2.EMPRESA = CP3.EMPRESA 
                    AND CP2.REVENDA = CP3.REVENDA 
                    AND CP2.CONTATO = CP3.CONTATO
                    )
                    AND CP2.FORMA_CONTATO IN 
                    (
                    {paramCAC.RseFormapre}
                    )
                    )
                    )
                    )
                    )
                    {MontaNovoUsado(dados.NovoUsado)}
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio, bancoDados)} and {CNPUtils.DataPSql(dados.DataFim, bancoDados)}
                    and CC.ORIGEM = 'V' 
                    and PROV.FORMA_CONTATO in 
                    (
                    {paramCAC.RseFormapre}
                    )
                    and CC.ORIGEM_TRAFEGO not in 
                    (
                    {paramCAC.RseOrigemLead},
                    {paramCAC.RseOrigemOficina}
                    )
                    ";

            DistribuicaoEtaria = GravarFluxoDiario(DistribuicaoEtaria, dados.Gerente);

            // In query 5's third case, a previous providence on day 1 and an RseFormapre
            // providence on day 40 give 40 > 1 + 30, so the providence qualifies; on day 25 it
            // would not. A contact with no earlier providence yields a null MAX, the comparison is
            // not true, and only the first two cases can admit that row.
            lstAtendimentos.AddRange(base.DbContext.ObterLista<AtendimentoBaseModel>(DistribuicaoEtaria, new { dados.Empresa, dados.Revenda, dados.DataFim, dados.DataInicio }));

            // Query 6 counts return visits: RseFormapre providences in the period of 'V' contacts,
            // with no traffic-origin exclusion and no first-providence pin. A row is kept only
            // when PROV's date is later than the earliest RseFormapre date among the same client's
            // 'V' contacts after both DataInicio minus 30 days and PROV minus 30 days. With
            // providences on days 10 and 20, day 20 qualifies (20 > 10), while day 10 finds itself
            // as the earliest and fails.
            string Retorno =
            $@"--6
                    select
                    convert(varchar,PROV.DTA_PROVIDENCIA ,103) DtaProvidencia
                    ,COT.ORIGEM_TRAFEGO OrigemTrafego 
                    ,COT.DES_ORIGEM_TRAFEGO DesOrigemTrafego
                    ,FPF.DTA_NASCIMENTO DataNascimento
                    ,FPF.SEXO Sexo
                    from
                    CAC_CONTATO CC 
                    inner join
                    CAC_ORIGEM_TRAFEGO COT 
                    ON( COT.EMPRESA = CC.EMPRESA 
                    and COT.ORIGEM_TRAFEGO = CC.ORIGEM_TRAFEGO) 
                    left join
                    FAT_PESSOA_FISICA FPF 
                    ON(FPF.CLIENTE = CC.CLIENTE),
                    FAT_VENDEDOR FVE 
                    inner join
                    GER_DEPARTAMENTO DEP 
                    ON(FVE.EMPRESA = DEP.EMPRESA 
                    and FVE.REVENDA = DEP.REVENDA 
                    and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO ),
                    CAC_PROVIDENCIA PROV 
                    where
                    CC.EMPRESA = FVE.EMPRESA 
                    and CC.REVENDA = FVE.REVENDA 
                    and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO 
                    {MontaNovoUsado(dados.NovoUsado)}
                    and PROV.EMPRESA = CC.EMPRESA 
                    and PROV.REVENDA = CC.REVENDA 
                    and PROV.CONTATO = CC.CONTATO 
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
                    and CC.ORIGEM = 'V' 
                    and PROV.FORMA_CONTATO in 
                    (
                    {paramCAC.RseFormapre}
                    )
                    and PROV.DTA_PROVIDENCIA between 
                    {CNPUtils.DataPSql(dados.DataInicio, bancoDados)} and {CNPUtils.DataPSql(dados.DataFim, bancoDados)}
                    and PROV.DTA_PROVIDENCIA > (
                    select
                    min(PP1.DTA_PROVIDENCIA) 
                    from
                    CAC_PROVIDENCIA PP1, CAC_CONTATO CC1 
                    where
                    CC.EMPRESA = CC1.EMPRESA 
                    and CC.REVENDA = CC1.REVENDA 
                    and CC.CLIENTE = CC1.CLIENTE 
                    and CC1.EMPRESA = PP1.EMPRESA 
                    and CC1.REVENDA = PP1.REVENDA 
                    and CC1.CONTATO = PP1.CONTATO 
                    and CC1.ORIGEM = 'V' 
                    and PP1.DTA_PROVIDENCIA > {CNPUtils.DataHoraPSql(dados.DataInicio.AddDays(-30), bancoDados)}
                    and PP1.DTA_PROVIDENCIA > (PROV.DTA_PROVIDENCIA - 30) 
                    and PP1.FORMA_CONTATO in 
                    (
                    {paramCAC.RseFormapre}
                    )
                    ) 
                    ";

            Retorno = GravarFluxoDiario(Retorno, dados.Gerente);

            lstAtendimentos.AddRange(base.DbContext.ObterLista<AtendimentoBaseModel>(Retorno, new { dados.Empresa, dados.Revenda, dados.DataFim, dados.DataInicio }));

            // Only FluxoDiario is initialised at this point; the other lists are assigned in the
            // blocks below.
            AtendimentoTotalModel atendimento = new AtendimentoTotalModel();
            FluxoDiarioModel fluxoDiario = new FluxoDiarioModel();
            atendimento.FluxoDiario = new List<FluxoDiarioModel>();

            // Produces one entry per distinct DtaProvidencia text. LINQ GroupBy yields groups in
            // order of first appearance, so days follow the order in which rows came back from
            // queries 1 to 6, not calendar order. If query 1 returns a later day before an earlier
            // one, the later day is listed first.
            foreach (var item in lstAtendimentos.GroupBy(x => x.DtaProvidencia))
            {
                // The key is the dd/mm/yyyy text from convert(varchar, ..., 103), not a DateTime,
                // so providences at different times on the same day collapse into one entry.
                fluxoDiario.Dia = item.Key;
                fluxoDiario.Quantidade = item.Count();

                atendimento.FluxoDiario.Add(fluxoDiario);
                // A fresh instance is needed after each Add because the list stores references.
                // Reusing one object would leave every entry pointing at the last group's values.
                fluxoDiario = new FluxoDiarioModel();
            }

            MidiaLocalModel midiaLocal = new MidiaLocalModel();
            atendimento.MidiaLocal = new List<MidiaLocalModel>();
            // Counts rows per DesOrigemTrafego description, so two origin codes sharing one
            // description are merged into one entry. Entries follow the same first-appearance
            // order as the daily list.
            foreach (var item in lstAtendimentos.GroupBy(x => x.DesOrigemTrafego))
            {
                midiaLocal.DescMidia = item.Key;
                midiaLocal.Quantidade = item.Count();

                atendimento.MidiaLocal.Add(midiaLocal);
                midiaLocal = new MidiaLocalModel();
            }

            DiaSemanaModel diaSemama = new DiaSemanaModel();
            atendimento.DiaSemana = new List<DiaSemanaModel>();

            // This stage first counts per date. Convert.ToDateTime parses the key with the current
            // culture, and style 103 yields dd/mm/yyyy, so the weekday matches the stored date
            // only under a culture that reads the day before the month.
            foreach (var item in lstAtendimentos.GroupBy(x => x.DtaProvidencia))
            {
                diaSemama.DiaSemana = Convert.ToDateTime(item.Key).DiaDaSemana();
                diaSemama.Quantidade = item.Count();

                atendimento.DiaSemana.Add(diaSemama);
                diaSemama = new DiaSemanaModel();
            }

            // The second stage merges the per-date entries by weekday: dates with 3 and 5 rows
            // that fall on the same weekday become one entry of 8. GroupBy captures the list it is
            // called on, so replacing atendimento.DiaSemana on the next line does not change what
            // this deferred grouping enumerates.
            var listaAtendimentos = atendimento.DiaSemana.GroupBy(x => x.DiaSemana);

            atendimento.DiaSemana = new List<DiaSemanaModel>();
            foreach (var item in listaAtendimentos)
            {

                // At this point diaSemama is the fresh instance created after the last add of the
                // previous loop, so no entry already in a list is overwritten.
                diaSemama.DiaSemana = item.Key;
                // Adds up the per-date counts rather than counting dates, so the weekday totals
                // equal the number of rows.
                diaSemama.Quantidade = item.Sum(x => x.Quantidade);
                atendimento.DiaSemana.Add(diaSemama);
                diaSemama = new DiaSemanaModel();

            }

            // Each attendance row gets its own model carrying sex and age band.
            // listDistribuicaoEtaria is only a working list; just its grouped counts reach
            // atendimento.DistribuicaoEtaria.
            DistribuicaoEtariaModel distribuicaoEtaria = new DistribuicaoEtariaModel();
            List<DistribuicaoEtariaModel> listDistribuicaoEtaria = new List<DistribuicaoEtariaModel>();
            atendimento.DistribuicaoEtaria = new List<DistribuicaoEtariaModel>();

            // Pre-seeding all eight bands with 0 means the dictionary always holds every band,
            // even when there are no rows, and lets the loop below use += on existing keys. A band
            // label added to the if-chain but not here would throw KeyNotFoundException on its
            // first increment.
            atendimento.TotalDistribuicaoEtaria = new Dictionary<string, int>();

            atendimento.TotalDistribuicaoEtaria.Add("acima de 55 anos", 0);
            atendimento.TotalDistribuicaoEtaria.Add("50 a 55 anos", 0);
            atendimento.TotalDistribuicaoEtaria.Add("45 a 50 anos", 0);
            atendimento.TotalDistribuicaoEtaria.Add("40 a 45 anos", 0);
            atendimento.TotalDistribuicaoEtaria.Add("35 a 40 anos", 0);
            atendimento.TotalDistribuicaoEtaria.Add("30 a 35 anos", 0);
            atendimento.TotalDistribuicaoEtaria.Add("25 a 30 anos", 0);
            atendimento.TotalDistribuicaoEtaria.Add("18 a 25 anos", 0);

            // Walks every attendance row once, so each band total counts rows rather than distinct
            // contacts.
            foreach (var item in lstAtendimentos)
            {
                distribuicaoEtaria = new DistribuicaoEtariaModel();

                // CalculaIdade receives DataNascimento as read from the query; it is null from the
                // database whenever the contact has no FAT_PESSOA_FISICA record.
                int idade = CalculaIdade(item.DataNascimento);

                // Sex is set to 'F' only when Sexo equals 70. Every other value, including a null
                // Sexo from a contact with no person record, is reported as 'M'.
                if (item.Sexo != null)
                {

                    if (item.Sexo == 70)
                    {
                        distribuicaoEtaria.Sexo = 'F';
                    }
                    else
                    {
                        distribuicaoEtaria.Sexo = 'M';

                    }
                }
                else
                {
                    distribuicaoEtaria.Sexo = 'M';
                }

                // Bands are chosen by the first lower bound reached, top to bottom. An age of 56
                // lands in "acima de 55 anos", 55 or 50 in "50 a 55 anos", 49 in "45 a 50 anos",
                // and 25 in "25 a 30 anos". Below 18 no branch runs, Distribuicao stays null, and
                // the row is counted in no band.
                if (idade >= 56)
                {
                    distribuicaoEtaria.Distribuicao = "acima de 55 anos";
                    atendimento.TotalDistribuicaoEtaria["acima de 55 anos"] += 1;

                }
                else if (idade >= 50)
                {
                    distribuicaoEtaria.Distribuicao = "50 a 55 anos";
                    atendimento.TotalDistribuicaoEtaria["50 a 55 anos"] += 1;

                }
                else if (idade >= 45)
                {
                    distribuicaoEtaria.Distribuicao = "45 a 50 anos";
                    atendimento.TotalDistribuicaoEtaria["45 a 50 anos"] += 1;

                }
                else if (idade >= 40)
                {
                    distribuicaoEtaria.Distribuicao = "40 a 45 anos";
                    atendimento.TotalDistribuicaoEtaria["40 a 45 anos"] += 1;

                }
                else if (idade >= 35)
                {
                    distribuicaoEtaria.Distribuicao = "35 a 40 anos";
                    atendimento.TotalDistribuicaoEtaria["35 a 40 anos"] += 1;

                }
                else if (idade >= 30)
                {
                    distribuicaoEtaria.Distribuicao = "30 a 35 anos";
                    atendimento.TotalDistribuicaoEtaria["30 a 35 anos"] += 1;

                }
                else if (idade >= 25)
                {
                    distribuicaoEtaria.Distribuicao = "25 a 30 anos";
                    atendimento.TotalDistribuicaoEtaria["25 a 30 anos"] += 1;

                }
                else if (idade >= 18)
                {
                    distribuicaoEtaria.Distribuicao = "18 a 25 anos";
                    atendimento.TotalDistribuicaoEtaria["18 a 25 anos"] += 1;

                }

                // Rows without a band are still added here, but the null-band check in the
                // grouping loop drops them. They therefore appear neither in the totals nor in
                // DistribuicaoEtaria.
                listDistribuicaoEtaria.Add(distribuicaoEtaria);
            }


            // Produces one entry per (Sexo, Distribuicao) pair with its row count. Three 'F' rows
            // and two 'M' rows in "30 a 35 anos" give two entries, with 3 and 2. Group order
            // follows first appearance in the working list.
            foreach (var item in listDistribuicaoEtaria.GroupBy(x => new { x.Sexo, x.Distribuicao }))
            {
                if (item.Key.Distribuicao != null)
                {
                    distribuicaoEtaria.Sexo = item.Key.Sexo;
                    distribuicaoEtaria.Distribuicao = item.Key.Distribuicao;
                    distribuicaoEtaria.Quantidade = item.Count();

                    atendimento.DistribuicaoEtaria.Add(distribuicaoEtaria);
                    distribuicaoEtaria = new DistribuicaoEtariaModel();
                }
            }

            atendimento.SatisfacaoCliente = new List<SatisfacaoClienteModel>();

            // Averages CQE.NOTA per seller name over answers given in the period to the
            // questionnaire named in CAC_PARAMETRO.FAA_QUESTIONARIO_RESGATE. Only the question in
            // FAA_QUESTAO_RESG_AVAL_VEND counts, and only 'V' contacts of this Empresa and
            // Revenda. Grouping is by FV.NOME, so two sellers with the same name share one
            // average.
            var SatisfacaoClienteDadosQuery = $@"select avg(CQE.NOTA) Nota, FV.NOME NomeVendedor
                    from CAC_PARAMETRO CP 
                    inner join CAC_QUESTIONARIO CQ on (CQ.EMPRESA = CP.EMPRESA 
                    and  CQ.QUESTIONARIO = CP.FAA_QUESTIONARIO_RESGATE) 
                    inner join CAC_RESPOSTA CR on (CR.EMPRESA = CQ.EMPRESA 
                    and CR.QUESTIONARIO = CQ.QUESTIONARIO) 
                    inner join CAC_CONTATO CC on (CC.EMPRESA = CR.EMPRESA 
                    and CC.REVENDA = CR.REVENDA 
                    and CC.CONTATO = CR.CONTATO) 
                    inner join CAC_QUE_QUESTAO CQQ on (CQQ.EMPRESA = CQ.EMPRESA 
                    and CQQ.QUESTIONARIO = CQ.QUESTIONARIO) 
                    inner join CAC_RESPOSTA_ITEM CRI on (CRI.RESPOSTA = CR.RESPOSTA 
                    and CRI.QUESTAO = CQQ.QUESTAO) 
                    inner join CAC_QUE_ESCOLHA CQE on (CQE.EMPRESA = CQQ.EMPRESA 
                    and CQE.QUESTAO = CQQ.QUESTAO
                    and CQE.ESCOLHA = CRI.ESCOLHA)
                    inner join FAT_VENDEDOR FV on (FV.EMPRESA = CR.EMPRESA and 
                    FV.REVENDA = CR.REVENDA and 
                    FV.VENDEDOR = CR.VENDEDOR)
                    where CP.FAA_QUESTIONARIO_RESGATE is not null 
                    and CC.ORIGEM = 'V'
                    and CQQ.QUESTAO = CP.FAA_QUESTAO_RESG_AVAL_VEND 
                    and CC.EMPRESA = :Empresa
                    and CC.REVENDA = :Revenda
                    and CR.DTA_RESPOSTA between 
                    {CNPUtils.DataPSql(dados.DataInicio, bancoDados)} and {CNPUtils.DataPSql(dados.DataFim, bancoDados)}
                    group by FV.NOME";

            // The query's rows become SatisfacaoCliente directly, with no further aggregation in
            // C#, and replace the empty list assigned before the query. Unlike the attendance
            // views, this list does not depend on lstAtendimentos.
            atendimento.SatisfacaoCliente = base.DbContext.ObterLista<SatisfacaoClienteModel>(SatisfacaoClienteDadosQuery, new { dados.Empresa, dados.Revenda, dados.DataInicio, dados.DataFim });

            // Counts answers per choice description for the question in
            // FAA_QUESTAO_RESG_BESTDRIVE, within the same questionnaire and period, for 'V'
            // contacts whose Revenda matches the CAC_PARAMETRO row. Choices with different codes
            // but the same DES_ESCOLHA are merged into one count. COUNT(CQU.DES_QUESTAO) counts
            // only rows where that description is not null.
            var BestDriveAceitouDadosQuery = $@"select COUNT(CQU.DES_QUESTAO) QTD,
                    CE.DES_ESCOLHA 
                    from CAC_PARAMETRO CP 
                    inner join CAC_QUESTIONARIO CQ on (CQ.EMPRESA = CP.EMPRESA 
                    and  CQ.QUESTIONARIO = CP.FAA_QUESTIONARIO_RESGATE) 
                    inner join CAC_QUESTAO CQU on (CQU.EMPRESA = CP.EMPRESA 
                    AND CQU.QUESTAO = CP.FAA_QUESTAO_RESG_BESTDRIVE) 
                    inner join CAC_RESPOSTA CR on (CR.EMPRESA = CQ.EMPRESA 
                    and CR.QUESTIONARIO = CQ.QUESTIONARIO) 
                    inner join CAC_CONTATO CC on (CC.EMPRESA = CR.EMPRESA 
                    and CC.REVENDA = CR.REVENDA 
                    and CC.CONTATO = CR.CONTATO) 
                    inner join CAC_QUE_QUESTAO CQQ on (CQQ.EMPRESA = CQ.EMPRESA 
                    and CQQ.QUESTIONARIO = CQ.QUESTIONARIO) 
                    inner join CAC_RESPOSTA_ITEM CRI ON (CRI.RESPOSTA = CR.RESPOSTA  ) 
                    inner join CAC_QUE_ESCOLHA CQE on (CQE.EMPRESA = cri.EMPRESA 
                    and CQE.QUESTAO = cri.QUESTAO  
                    and cri.escolha = cqe.escolha) 
                    inner join CAC_ESCOLHA CE on (CE.EMPRESA = CRI.EMPRESA 
                    and CE.ESCOLHA = CRI.ESCOLHA) 
                    where CP.FAA_QUESTIONARIO_RESGATE is not null
                    and CC.ORIGEM = 'V'
                    and CQQ.QUESTAO = CP.FAA_QUESTAO_RESG_BESTDRIVE 
                    and CRI.QUESTAO = CP.FAA_QUESTAO_RESG_BESTDRIVE 
                    and CP.REVENDA = CC.REVENDA 
                    and CC.EMPRESA = :Empresa
                    and CC.REVENDA = :Revenda
                    and CR.DTA_RESPOSTA between 
                    {CNPUtils.DataPSql(dados.DataInicio, bancoDados)} and {CNPUtils.DataPSql(dados.DataFim, bancoDados)}
                    group by CE.DES_ESCOLHA";

           // Like the satisfaction list, this list comes straight from its query and is
           // independent of the attendance rows and their groupings.
           atendimento.OferecimentoBestDrive = base.DbContext.ObterLista<OferecimentoBestDriveModel>(BestDriveAceitouDadosQuery, new { dados.Empresa, dados.Revenda , dados.DataFim, dados.DataInicio });


            // With no attendance rows, FluxoDiario, MidiaLocal, DiaSemana and DistribuicaoEtaria
            // are returned as empty lists. TotalDistribuicaoEtaria still holds all eight bands at
            // 0.
            return atendimento;

        }
    }
}
