/*
 * Builds the SQL behind a management summary of showroom sales activity. The count methods return
 * unexecuted subquery text that refers to an FVE alias they never declare, so a caller must place
 * them inside an outer query that supplies FVE and, for some of them, binds :Empresa and :Revenda.
 * The list methods run complete queries at once through DbContext.ObterLista and return typed
 * rows. GravarFluxoDiario appends seller filters to a query the caller passes in. Every method
 * chooses the SQL dialect per call from DbContext.IsOracle and writes its period dates through
 * CNPUtils.DataPSql.
 */
using MelveLin.DTO;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Fabrica.VW;
using MelveLin.Fabrica.Renault;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using MelveLin.Infra;
using MelveLin.DTO.Enums;
using MelveLin.Utils;
using System.Runtime;
using Microsoft.IdentityModel.Tokens;
using System.Reflection.PortableExecutable;
using AspNetCore.Reporting;
using System.Data.Common;
using System.Linq.Expressions;
using MelveLin.ExceptionManager;

namespace MelveLin.Faturamento.Modulo
#nullable enable
{
    public partial class ResumoGeralModulo : BaseModulo
    {

       /// <summary>
       /// Returns a count subquery without running it. It is only valid inside an outer query that
       /// exposes FVE with EMPRESA, REVENDA and USUARIO, and each outer FVE row gets its own count.
       /// The count covers joined contact, proposal and negotiation rows, so a contact with two
       /// qualifying proposals adds 2.
       /// </summary>
       public string SqlVendasShowroom(ResumoGerencialInputModel dados, ParametrosCAC parametros)
        {
            // tipoBanco is set to one of two labels by DbContext.IsOracle on every call. It is
            // passed to each CNPUtils.DataPSql call below so the date text follows the database
            // the context uses.
            string tipoBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // A sale counts when the proposal's final negotiation has status 7 or 9 and was
            // approved by management in the period. It counts as showroom only when the contact
            // has origin 'V' and at least one action with a contact form listed in RseFormapre.
            // RseFormapre is written into the text as it stands, so it must already be a
            // comma-separated SQL list; an empty value produces "in ()", which is invalid SQL.
            // Contacts whose survey agenda is of type 2 are excluded from every count in this
            // class.
            string sql = $@"select count(*)
                    from CAC_CONTATO CC, VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG
                    where CC.EMPRESA = FVE.EMPRESA 
                    and CC.REVENDA = FVE.REVENDA 
                    and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO 
                    {MontaNovoUsado(dados.NovoUsado)}
                    and CC.EMPRESA = PROP.EMPRESA 
                    and CC.REVENDA = PROP.REVENDA 
                    and CC.CONTATO = PROP.CONTATO 
                    and CC.AGENDA_PESQUISA not in (select CAP.AGENDA_PESQUISA
                    from CAC_AGENDA_PESQUISA CAP
                    where CAP.EMPRESA = CC.EMPRESA
                    and CAP.REVENDA = CC.REVENDA
                    and CAP.AGENDA_PESQUISA = CC.AGENDA_PESQUISA
                    and CAP.TIPO_PESQUISA = 2)
                    and PROP.EMPRESA = NEG.EMPRESA 
                    and PROP.REVENDA = NEG.REVENDA 
                    and PROP.PROPOSTA = NEG.PROPOSTA 
                    and PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO 
                    and PROP.SITUACAO in ('7' ,'9' ) 
                    and NEG.DTA_APR_GERENCIAL between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, tipoBanco)} and {CNPUtils.DataPSql(dados.DataFim, tipoBanco)}
                    and CC.ORIGEM = 'V'
                    and CC.CONTATO in (select PROV.CONTATO 
                    from CAC_PROVIDENCIA PROV 
                    where CC.EMPRESA = PROV.EMPRESA 
                    and CC.REVENDA = PROV.REVENDA 
                    and CC.CONTATO = PROV.CONTATO 
                    and PROV.FORMA_CONTATO in ({parametros.RseFormapre})) 
                    ";

            return sql;
        }

       /// <summary>
       /// Also a subquery fragment that depends on an outer FVE. It counts all sales for that user,
       /// with no origin or contact-form filter, so it is the denominator against
       /// SqlVendasShowroom. It accepts statuses 7 and 9, the same status set as
       /// SqlVendasShowroom.
       /// </summary>
       public string SqlVendasTotais(ResumoGerencialInputModel dados)
        {
            string tipoBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // The period starts at midnight of DataInicio because of .Date, while DataFim keeps
            // its time. With DataInicio at 10:30 and DataFim at 00:00 of a later day, approvals
            // from 00:00 of the first day count. Approvals after 00:00 of the last day do not,
            // because between includes both ends exactly.
            string sql = $@"select count(*)
                    from CAC_CONTATO CC, VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG
                    where CC.EMPRESA = FVE.EMPRESA 
                    and CC.REVENDA = FVE.REVENDA 
                    and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO 
                    {MontaNovoUsado(dados.NovoUsado)}
                    and CC.EMPRESA = PROP.EMPRESA 
                    and CC.REVENDA = PROP.REVENDA 
                    and CC.CONTATO = PROP.CONTATO 
                    and CC.AGENDA_PESQUISA not in (select CAP.AGENDA_PESQUISA
                    from CAC_AGENDA_PESQUISA CAP
                    where CAP.EMPRESA = CC.EMPRESA
                    and CAP.REVENDA = CC.REVENDA
                    and CAP.AGENDA_PESQUISA = CC.AGENDA_PESQUISA
                    and CAP.TIPO_PESQUISA = 2)
                    and PROP.EMPRESA = NEG.EMPRESA 
                    and PROP.REVENDA = NEG.REVENDA 
                    and PROP.PROPOSTA = NEG.PROPOSTA 
                    and PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO 
                    and PROP.SITUACAO in ('7' ,'9' ) 
                    and NEG.DTA_APR_GERENCIAL between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, tipoBanco)} and {CNPUtils.DataPSql(dados.DataFim, tipoBanco)}
                    ";

            return sql;
        }

       /// <summary>
       /// Count fragment for first test drives in the period whose NOVO_USADO is 'N' or 'U', for
       /// showroom-origin contacts of the outer FVE user. Unlike the sales fragments, it takes
       /// company and dealership from the :Empresa and :Revenda placeholders, so the enclosing
       /// query must bind them. The user still comes from FVE.
       /// </summary>
       public string DriveRealizado(ResumoGerencialInputModel dados)
        {
            string tipoBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // Only the row with the lowest SEQUENCIA for each contact and VERIFICADOR can count.
            // That minimum is taken over all rows, whatever their NOVO_USADO or date. Example:
            // sequences 1 with '*' and 2 with 'N' under one VERIFICADOR add nothing here, because
            // row 2 fails the minimum test and row 1 fails the NOVO_USADO test.
            string sql = $@"select count(*)
                    from CAC_CONTATO_TESTDRIVE TEST, CAC_CONTATO CC
                    where CC.EMPRESA = :Empresa
                    and CC.REVENDA = :Revenda
                and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO 
                    {MontaNovoUsado(dados.NovoUsado)}
                    and CC.EMPRESA = TEST.EMPRESA 
                    and CC.REVENDA = TEST.REVENDA 
                    and CC.CONTATO = TEST.CONTATO 
                    and CC.AGENDA_PESQUISA not in (select CAP.AGENDA_PESQUISA
                    from CAC_AGENDA_PESQUISA CAP
                    where CAP.EMPRESA = CC.EMPRESA
                    and CAP.REVENDA = CC.REVENDA
                    and CAP.AGENDA_PESQUISA = CC.AGENDA_PESQUISA
                    and CAP.TIPO_PESQUISA = 2)
                    and TEST.SEQUENCIA = (select min(TEST2.SEQUENCIA) 
                    from CAC_CONTATO_TESTDRIVE TEST2 
                    where TEST2.EMPRESA = CC.EMPRESA 
                    and TEST2.REVENDA = CC.REVENDA 
                    and TEST2.CONTATO = CC.CONTATO 
                    and TEST2.VERIFICADOR = TEST.VERIFICADOR)
                    and TEST.NOVO_USADO in ('N','U')
                    and TEST.DTA_HORA between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, tipoBanco)} and {CNPUtils.DataPSql(dados.DataFim, tipoBanco)}
                    and CC.ORIGEM = 'V'";

            return sql;
        }

       /// <summary>
       /// Same as DriveRealizado except that the first test-drive row must have NOVO_USADO '*'. A
       /// row holds one NOVO_USADO value, so the two fragments never count the same row.
       /// </summary>
       public string DriveNaoRealizado(ResumoGerencialInputModel dados)
        {
            string tipoBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // The not in test keeps a contact whose AGENDA_PESQUISA is null. In that case the
            // correlated subquery finds no row, and not in over an empty set is true. The same
            // holds in every fragment that uses this exclusion.
            string sql = $@"select count(*)
                    from CAC_CONTATO_TESTDRIVE TEST, CAC_CONTATO CC
                    where CC.EMPRESA = :Empresa
                    and CC.REVENDA = :Revenda
                    and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO
                    {MontaNovoUsado(dados.NovoUsado)}
                    and CC.EMPRESA = TEST.EMPRESA 
                    and CC.REVENDA = TEST.REVENDA 
                    and CC.CONTATO = TEST.CONTATO 
                    and CC.AGENDA_PESQUISA not in (select CAP.AGENDA_PESQUISA
                    from CAC_AGENDA_PESQUISA CAP
                    where CAP.EMPRESA = CC.EMPRESA
                    and CAP.REVENDA = CC.REVENDA
                    and CAP.AGENDA_PESQUISA = CC.AGENDA_PESQUISA
                    and CAP.TIPO_PESQUISA = 2)
                    and TEST.SEQUENCIA = (select min(TEST2.SEQUENCIA) 
                    from CAC_CONTATO_TESTDRIVE TEST2 
                    where TEST2.EMPRESA = CC.EMPRESA 
                    and TEST2.REVENDA = CC.REVENDA 
                    and TEST2.CONTATO = CC.CONTATO 
                    and TEST2.VERIFICADOR = TEST.VERIFICADOR)
                    and TEST.NOVO_USADO in ('*' )
                    and TEST.DTA_HORA between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, tipoBanco)} and {CNPUtils.DataPSql(dados.DataFim, tipoBanco)}
                    and CC.ORIGEM = 'V'";

            return sql;
        }

       /// <summary>
       /// Narrows DriveRealizado to contacts that also have a proposal approved in the same period.
       /// The first test-drive date and the approval date must both fall between DataInicio and
       /// DataFim, but they need not be in any order relative to each other.
       /// </summary>
       public string DriveRealizadoVenda(ResumoGerencialInputModel dados)
        {
            string tipoBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // count(*) counts each combination of test-drive row and approved proposal. One
            // qualifying first test drive and two approved proposals for the contact therefore add
            // 2, and two verifiers with one proposal also add 2.
            string sql = $@"select count(*)
                    from CAC_CONTATO_TESTDRIVE TEST, CAC_CONTATO CC ,VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG
                    where CC.EMPRESA = :Empresa
                    and CC.REVENDA = :Revenda
                    and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO 
                    {MontaNovoUsado(dados.NovoUsado)}
                    and CC.EMPRESA = TEST.EMPRESA 
                    and CC.REVENDA = TEST.REVENDA 
                    and CC.CONTATO = TEST.CONTATO 
                    and CC.AGENDA_PESQUISA not in (select CAP.AGENDA_PESQUISA
                    from CAC_AGENDA_PESQUISA CAP
                    where CAP.EMPRESA = CC.EMPRESA
                    and CAP.REVENDA = CC.REVENDA
                    and CAP.AGENDA_PESQUISA = CC.AGENDA_PESQUISA
                    and CAP.TIPO_PESQUISA = 2)
                    and TEST.SEQUENCIA = (select min(TEST2.SEQUENCIA) 
                    from CAC_CONTATO_TESTDRIVE TEST2 
                    where TEST2.EMPRESA = CC.EMPRESA 
                    and TEST2.REVENDA = CC.REVENDA 
                    and TEST2.CONTATO = CC.CONTATO 
                    and TEST2.VERIFICADOR = TEST.VERIFICADOR)
                    and TEST.NOVO_USADO in ('N' ,'U' )
                    and TEST.DTA_HORA between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, tipoBanco)} and {CNPUtils.DataPSql(dados.DataFim, tipoBanco)}
                    and CC.ORIGEM = 'V'
                    and CC.EMPRESA = PROP.EMPRESA 
                    and CC.REVENDA = PROP.REVENDA 
                    and CC.CONTATO = PROP.CONTATO 
                    and PROP.EMPRESA = NEG.EMPRESA 
                    and PROP.REVENDA = NEG.REVENDA 
                    and PROP.PROPOSTA = NEG.PROPOSTA 
                    and PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO 
                    and PROP.SITUACAO in ('7' ,'9' ) 
                    and NEG.DTA_APR_GERENCIAL between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, tipoBanco)} and {CNPUtils.DataPSql(dados.DataFim, tipoBanco)}";

            return sql;
        }

       /// <summary>
       /// Sale-matched counterpart of DriveNaoRealizado. Here company and dealership come from FVE
       /// instead of the placeholders, so this fragment needs no bound parameters and follows
       /// whichever FVE row encloses it.
       /// </summary>
       public string DriveNaoRealizadoVenda(ResumoGerencialInputModel dados)
        {
            string tipoBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // A contact whose first test-drive row has '*' and who buys in the period is counted
            // here and not in DriveRealizadoVenda. This holds even if a later test-drive row has
            // 'N' or 'U', because only the lowest SEQUENCIA per VERIFICADOR is examined.
            string sql = $@"select count(*)
                    from CAC_CONTATO_TESTDRIVE TEST, CAC_CONTATO CC, VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG
                    where CC.EMPRESA = FVE.EMPRESA
                    and CC.REVENDA = FVE.REVENDA 
                    and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO 
                    {MontaNovoUsado(dados.NovoUsado)}
                    and CC.EMPRESA = TEST.EMPRESA 
                    and CC.REVENDA = TEST.REVENDA 
                    and CC.CONTATO = TEST.CONTATO 
                    and CC.AGENDA_PESQUISA not in (select CAP.AGENDA_PESQUISA
                    from CAC_AGENDA_PESQUISA CAP
                    where CAP.EMPRESA = CC.EMPRESA
                    and CAP.REVENDA = CC.REVENDA
                    and CAP.AGENDA_PESQUISA = CC.AGENDA_PESQUISA
                    and CAP.TIPO_PESQUISA = 2)
                    and TEST.SEQUENCIA = (select min(TEST2.SEQUENCIA) 
                    from CAC_CONTATO_TESTDRIVE TEST2 
                    where TEST2.EMPRESA = CC.EMPRESA 
                    and TEST2.REVENDA = CC.REVENDA 
                    and TEST2.CONTATO = CC.CONTATO 
                    and TEST2.VERIFICADOR = TEST.VERIFICADOR) 
                    and TEST.NOVO_USADO in ('*' )
                    and TEST.DTA_HORA between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, tipoBanco)} and {CNPUtils.DataPSql(dados.DataFim, tipoBanco)}
                    and CC.ORIGEM = 'V'
                    and CC.EMPRESA = PROP.EMPRESA 
                    and CC.REVENDA = PROP.REVENDA 
                    and CC.CONTATO = PROP.CONTATO 
                    and PROP.EMPRESA = NEG.EMPRESA 
                    and PROP.REVENDA = NEG.REVENDA 
                    and PROP.PROPOSTA = NEG.PROPOSTA 
                    and PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO 
                    and PROP.SITUACAO in ('7' ,'9' ) 
                    and NEG.DTA_APR_GERENCIAL between 
                    {CNPUtils.DataPSql(dados.DataInicio.Date, tipoBanco)} and {CNPUtils.DataPSql(dados.DataFim, tipoBanco)}";

            return sql;
        }

       /// <summary>
       /// Runs at once and returns one row per seller name with the average score. Only responses
       /// to the questionnaire named in CAC_PARAMETRO.FAA_QUESTIONARIO_RESGATE count, on the
       /// question in FAA_QUESTAO_RESG_AVAL_VEND marked QUESTAO_CHAVE 'S', from showroom-origin
       /// contacts. The seller is taken from the response row, not from the contact.
       /// </summary>
       public List<SatisfacaoClienteModel> SatisfacaoAtendimento(ResumoGerencialInputModel dados)
        {
            // Unlike most methods here, DataInicio is passed below with its time kept. A start of
            // 10:30 therefore leaves out answers given earlier that same day.
            string tipoBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // The average is taken over CAC_QUE_ESCOLHA.NOTA for the choice picked in
            // CAC_RESPOSTA_ITEM, so each answer contributes the score of its chosen option.
            string sql = $@"select avg(CQE.NOTA) Nota, FV.NOME NomeVendedor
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
                          inner join CAC_QUE_ESCOLHA CQE on (CQE.EMPRESA = CRI.EMPRESA 
                          and CQE.QUESTAO = CRI.QUESTAO
                          and CQE.ESCOLHA = CRI.ESCOLHA)
                          inner join FAT_VENDEDOR FV on (FV.EMPRESA = CR.EMPRESA and 
                          FV.REVENDA = CR.REVENDA and 
                          FV.VENDEDOR = CR.VENDEDOR)
                          where CP.FAA_QUESTIONARIO_RESGATE is not null 
                          and CQQ.QUESTAO_CHAVE = 'S'
                          and CC.ORIGEM = 'V'
                          and CQQ.QUESTAO = CP.FAA_QUESTAO_RESG_AVAL_VEND 
                          and CC.EMPRESA = :Empresa
                          and CC.REVENDA =  :Revenda
                          and CR.DTA_RESPOSTA between 
                          {CNPUtils.DataPSql(dados.DataInicio, tipoBanco)} and {CNPUtils.DataPSql(dados.DataFim, tipoBanco)}
                          group by FV.NOME ";
            // The :Empresa and :Revenda placeholders must be bound when ObterLista runs the text,
            // and dados is the only other argument it receives. Grouping uses FV.NOME alone, so
            // two seller records that share a name come back as one averaged row.
            return DbContext.ObterLista<SatisfacaoClienteModel>(sql, dados);
        }

       /// <summary>
       /// Counts answers to the best-drive question for each chosen option's description. Each
       /// answer item is counted once for each joined questionnaire and question row, so the
       /// numbers depend on those joins. The company and dealership come from the bound :Empresa
       /// and :Revenda parameters.
       /// </summary>
       public List<OferecimentoBestDriveModel> OferencimentoTestDrive(ResumoGerencialInputModel dados)
        {
            string tipoBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // The question filter is applied to both CQQ and CRI, so only answer items to the
            // best-drive question reach the count. CP.REVENDA = CC.REVENDA ties the parameter row
            // to the contact's dealership, which SatisfacaoAtendimento does not do.
            // COUNT(CQU.DES_QUESTAO) skips rows where that description is null.
            string sql = $@"select COUNT(CQU.DES_QUESTAO) Quantidade,
                          CE.DES_ESCOLHA Descricao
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
                          and CQQ.QUESTAO_CHAVE = 'S'
                          and CC.ORIGEM = 'V'
                          and CQQ.QUESTAO = CP.FAA_QUESTAO_RESG_BESTDRIVE 
                          and CRI.QUESTAO = CP.FAA_QUESTAO_RESG_BESTDRIVE 
                          and CP.REVENDA = CC.REVENDA 
                          and CC.EMPRESA = :Empresa
                          and CC.REVENDA =  :Revenda
                          and CR.DTA_RESPOSTA between 
                          {CNPUtils.DataPSql(dados.DataInicio.Date, tipoBanco)} and {CNPUtils.DataPSql(dados.DataFim, tipoBanco)}
                          group by CE.DES_ESCOLHA ";
            return DbContext.ObterLista<OferecimentoBestDriveModel>(sql, dados);
        }

       /// <summary>
       /// Lists each vehicle family that showroom-origin contacts with an action in the period
       /// showed interest in. Grouping on family, contact and PRETENDIDO_NU collapses repeated
       /// actions and interest rows, so a contact appears once per family and intent. Values other
       /// than 'N' and 'U' give a null NovoUsado.
       /// </summary>
       public List<ProcurarVeiculosModel> ProcuraVeiculo(ResumoGerencialInputBaseModel dados)
        {
            string tipoBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // The period filters the action date CP.DTA_PROVIDENCIA, not the contact's date. A
            // contact opened before DataInicio still appears if one of its actions falls inside
            // the period. Interests whose model or family has no matching row are dropped by the
            // inner joins.
            string sql = $@"select VF.DES_FAMILIA NomeFamilia, 
                        CC.CONTATO Contato, 
                        case CI.PRETENDIDO_NU  
                        when 'N' then 'Novos'
                        when 'U' then 'Usados'
                        end NovoUsado 
                        from CAC_CONTATO CC 
                        inner join CAC_PROVIDENCIA CP on (CP.EMPRESA = CC.EMPRESA 
                        and CP.REVENDA = CC.REVENDA 
                        and CP.CONTATO = CC.CONTATO) 
                        inner join CAC_INTERESSE CI on (CI.EMPRESA = CC.EMPRESA 
                        and CI.REVENDA = CC.REVENDA 
                        and CI.CONTATO = CC.CONTATO) 
                        inner join VEI_MODELO VM on (VM.EMPRESA = CI.EMPRESA
                        and VM.MODELO = CI.MODELO ) 
                        inner join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA 
                        and VF.FAMILIA = VM.FAMILIA) 
                        where CP.DTA_PROVIDENCIA between 
                        {CNPUtils.DataPSql(dados.DataInicio.Date, tipoBanco)} and {CNPUtils.DataPSql(dados.DataFim, tipoBanco)}
                        and CC.ORIGEM = 'V'
                        and CP.EMPRESA = :Empresa
                        and CP.REVENDA = :Revenda
                        group by VF.DES_FAMILIA, CC.CONTATO, CI.PRETENDIDO_NU";
            return DbContext.ObterLista<ProcurarVeiculosModel>(sql, dados);
        }

       /// <summary>
       /// Totals by intent instead of listing, and does not collapse duplicates as ProcuraVeiculo
       /// does. COUNT(*) counts joined action and interest rows, so a contact with three actions in
       /// the period and one interest adds 3 to its group.
       /// </summary>
       public List<TiposProcuraModel> TiposProcura(ResumoGerencialInputModel dados)
        {
            string tipoBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // Rows whose PRETENDIDO_NU is neither 'N' nor 'U' form their own groups, with a null
            // TipoProcura.
            string sql = $@"select  
               case CI.PRETENDIDO_NU  
               when 'N' then 'Novos'
               when 'U' then 'Usados'
               end TipoProcura,
			   COUNT(*) Quantidade
               from CAC_CONTATO CC 
               inner join CAC_PROVIDENCIA CP on (CP.EMPRESA = CC.EMPRESA 
               and CP.REVENDA = CC.REVENDA 
               and CP.CONTATO = CC.CONTATO) 
               inner join CAC_INTERESSE CI on (CI.EMPRESA = CC.EMPRESA 
               and CI.REVENDA = CC.REVENDA 
               and CI.CONTATO = CC.CONTATO) 
               inner join VEI_MODELO VM on (VM.EMPRESA = CI.EMPRESA 
               and VM.MODELO = CI.MODELO ) 
               inner join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA 
               and VF.FAMILIA = VM.FAMILIA) 
               where CP.DTA_PROVIDENCIA between 
               {CNPUtils.DataPSql(dados.DataInicio.Date, tipoBanco)} and {CNPUtils.DataPSql(dados.DataFim, tipoBanco)}
               and CC.ORIGEM = 'V'
               and CP.EMPRESA = :Empresa
               and CP.REVENDA = :Revenda
               group by  CI.PRETENDIDO_NU";
            return DbContext.ObterLista<TiposProcuraModel>(sql, dados);
        }

       /// <summary>
       /// Counts invoiced vehicle lines per family in the period, filtered on
       /// FMC.DTA_ENTRADA_SAIDA. FMC and FMV rows are matched on company, dealership, invoice
       /// number, series, transaction type and counter. Only FMC rows with STATUS 'F' and
       /// transaction types with TIPO 'S' and SUBTIPO_TRANSACAO 'N' count.
       /// </summary>
       public List<VendaVeiculosModel> VendaVeiculo(ResumoGerencialInputBaseModel dados)
        {
            string tipoBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // The transaction type is joined on TIPO_TRANSACAO alone, without company. order by 1
            // desc sorts by the first select column, the count, so the family with most lines
            // comes first and ties come back in no set order.
            string sql = $@"Select COUNT(VF.DES_FAMILIA) Quantidade,
                            VF.DES_FAMILIA NomeFamilia 
                            from FAT_MOVIMENTO_CAPA FMC, 
                            FAT_MOVIMENTO_VEICULO FMV,
                            VEI_VEICULO VEI, 
                            VEI_MODELO MOD, 
                            FAT_TIPO_TRANSACAO TT, 
                            VEI_FAMILIA VF 
                            where FMC.EMPRESA = FMV.EMPRESA 
                            and FMC.REVENDA = FMV.REVENDA 
                            and FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL 
                            and FMC.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL 
                            and FMC.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO 
                            and FMC.CONTADOR = FMV.CONTADOR 
                            and FMV.EMPRESA = VEI.EMPRESA 
                            and FMV.VEICULO = VEI.VEICULO 
                            and VEI.EMPRESA = MOD.EMPRESA 
                            and VEI.MODELO = MOD.MODELO 
                            and FMC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO 
                            and FMC.STATUS = 'F' and TT.TIPO = 'S' 
                            and TT.SUBTIPO_TRANSACAO = 'N' 
                            and VF.EMPRESA = MOD.EMPRESA 
                            and VF.FAMILIA = MOD.FAMILIA 
                            and FMC.EMPRESA = :Empresa 
                            and FMC.REVENDA = :Revenda
                            and FMC.DTA_ENTRADA_SAIDA between 
                            {CNPUtils.DataPSql(dados.DataInicio.Date, tipoBanco)} and {CNPUtils.DataPSql(dados.DataFim, tipoBanco)}
                            group by VF.DES_FAMILIA order by 1 desc";
            return DbContext.ObterLista<VendaVeiculosModel>(sql, dados);
        }

       /// <summary>
       /// Returns every test-drive row in the period that has a GER_MOTIVO match on
       /// MOTIVO_NAO_TESTDRIVE, with contact, customer and motive details. There is no
       /// first-sequence filter, so a contact with several such rows appears several times. Rows
       /// without a matching motive are left out by the inner join.
       /// </summary>
       public List<BestDriveModel> BestDriveNaoRealizado(ResumoGerencialInputBaseModel dados)
        {

            string tipoBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // The date and company conditions sit in the ON clause of the FAT_CLIENTE join. With
            // inner joins this filters the same way as a where clause would. FAT_CLIENTE is
            // matched on CLIENTE alone, and DataInicio keeps its time here as well.
            string sql = $@"select CCT.CONTATO Contato ,
                    CCT.EMPRESA Empresa,
                    CCT.REVENDA Revenda,
                    CC.DTA_CONTATO DtaContato,
                    CC.DTA_FECHAMENTO DtaFechamento,
                    FC.NOME Nome,
                    CC.SITUACAO Situacao,
                    GM.DES_MOTIVO DesMotivo,
                    GM.MOTIVO Motivo
                    from CAC_CONTATO_TESTDRIVE CCT 
                    inner join GER_MOTIVO GM 
                    ON(CCT.EMPRESA = GM.EMPRESA AND CCT.REVENDA = GM.REVENDA AND CCT.MOTIVO_NAO_TESTDRIVE = GM.MOTIVO) 
                    inner join CAC_CONTATO CC ON(CC.EMPRESA = CCT.EMPRESA AND CC.REVENDA = CCT.REVENDA AND CC.CONTATO = CCT.CONTATO) 
                    inner join FAT_CLIENTE FC ON(FC.CLIENTE = CC.CLIENTE) 
                    and CCT.DTA_HORA between 
                    {CNPUtils.DataPSql(dados.DataInicio, tipoBanco)} and {CNPUtils.DataPSql(dados.DataFim, tipoBanco)}
                    and CC.EMPRESA = :Empresa and CC.REVENDA = :Revenda 

                        ";
            return DbContext.ObterLista<BestDriveModel>(sql, dados);
        }
        
        /// <summary>
        /// Appends seller filters to a query supplied by the caller and returns the longer text.
        /// The appended text starts with and, so sql must already be inside a where clause and must
        /// declare the aliases DEP and FVE. :Empresa and :Revenda are left for whoever runs the
        /// result to bind.
        /// </summary>
        public string GravarFluxoDiario(string sql,int? gerente)
        {
            // These four conditions are appended on every call, whatever the dialect or manager.
            sql += @" and DEP.IDENTIFICACAO = 'V'
                    and FVE.FUNCAO = 'V'
                    and FVE.EMPRESA = :Empresa
                    and FVE.REVENDA = :Revenda ";
            // The dialect decides the length function: length on Oracle, len on SQL Server. On
            // both, a null COD_VW yields a null length, which fails the > 0 test.
            if (DbContext.IsOracle())
            {
                sql += " and length(FVE.COD_VW) > 0 ";
            }
            else
            {
                sql += "  and len(FVE.COD_VW) > 0  ";
            }

            // With gerente null, every seller that passes the earlier filters remains. Otherwise
            // gerente is written into the text as a number: gerente 15 adds UU.GERENTE = 15, which
            // limits FVE to users under that manager in GER_USUARIO.
            if (gerente != null)
            {
                sql += $@" and FVE.USUARIO in (select UU.USUARIO 
                             from GER_USUARIO UU 
                               where UU.GERENTE = {gerente}) ";
            }

            return sql;

        }
       
    }
}
