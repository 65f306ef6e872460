/*
 * Builds and runs one report query over closed service orders for a single company and dealer. It
 * returns one row per part item and one row per grouped service line, and each row carries its
 * order's header data and four cost totals. The method first picks the database-specific SQL
 * fragments for the vehicle identifier and the two date columns. It then writes the date range
 * into the text as literals and splices everything into a query of two UNION ALL branches, parts
 * first and services second. The text, the filter and the optional transaction go to
 * ObterListaScalar on the inherited DbContext, and no state is kept between calls.
 */
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos;

/// <summary>
/// Reads DbContext and ConexaoDat from BaseModulo and holds no fields of its own. Rows come out per
/// item, not per order. An order with three distinct parts and two grouped service lines yields
/// five rows, and all five repeat the same NroOs, customer, vehicle and totals. Parts rows are
/// grouped by stock item, and an item whose quantities net to zero, for example +2 and -2, is
/// dropped by the HAVING clause. Parts rows leave TempoPrevisto, TempoAplicado, SiglaMecanico,
/// SkillCode and LocalSkillCode null.
/// </summary>
public class ScaRelBiServicePackModulo : BaseModulo
{
    /// <summary>
    /// filtro supplies DtaInicio and DtaFim here. It is also passed to ObterListaScalar because the
    /// SQL refers to the named parameters :Empresa and :Revenda instead of inlining them. The
    /// transaction defaults to null and is handed on unchanged, so a caller can run the read inside
    /// its own transaction. Each branch inner-joins its item subquery, so an order with no
    /// surviving part line and no surviving service line produces no rows at all. Detail, order
    /// type, driver and model are left joins, so a missing record there only leaves those columns
    /// null.
    /// </summary>
    public List<ScaRelBiServicePackResult> ObterDadosRelBiServicePack(ScaRelBiRequest filtro, IDbTransaction transaction = null)
    {
        // The lower bound comes from DtaInicio through the PrimeiroDia extension and the upper
        // bound from DtaFim through UltimoDia. Both are compared against
        // OOS.DTA_HORA_ENCERRAMENTO, so the range selects orders by closing timestamp, not by
        // issue date. Only orders with SITUACAO_OS equal to 9 are considered inside that range.
        var primeiroDiaMesInicio = filtro.DtaInicio.PrimeiroDia();
        // Both bounds are rendered by CNPUtils.DataHoraPSql for the connection's BancoDados and
        // written straight into the SQL text, once in each UNION ALL branch, so the parts and
        // services branches always share the same range. BETWEEN includes both ends, so an order
        // closed exactly at either bound is reported. Whether the final moments of the last day
        // fall inside depends on the time part that UltimoDia returns.
        var ultimoDiaMesFim = filtro.DtaFim.UltimoDia();

        // The vehicle identifier is the last seven characters of OFS.CHASSI, so a chassis ending
        // in ABC1234567 yields 1234567. The same fragment goes into both branches, so the parts
        // rows and service rows of one order carry an identical IdentificacaoVeiculo. These three
        // strings hold the default forms and are replaced only when IsOracle is true.
        var agrupamentoIdentificacaoVeiculoPostgre = "RIGHT(OFS.CHASSI, 7)";
        // The default issue-date expression converts OOS.DTA_EMISSAO with CONVERT style 103, which
        // gives day/month/year text of ten characters. DataAbertura is therefore a string in
        // dd/mm/yyyy layout, not a date value, and any sorting or comparing done on it downstream
        // works on text.
        var agrupamentoDataEmissaoPostgre = "CONVERT(VARCHAR(10), OOS.DTA_EMISSAO, 103)";
        // The closing date follows the same pattern on DTA_HORA_ENCERRAMENTO. DataFechamento drops
        // the time of day even though the range filter uses the full timestamp. Two orders closed
        // at different hours of the same day show the same DataFechamento.
        var agrupamentoDataFechamentoPostgre = "CONVERT(VARCHAR(10), OOS.DTA_HORA_ENCERRAMENTO, 103)";

        // The Oracle check swaps in equivalent expressions, and any other provider keeps the
        // defaults above. Each fragment is interpolated into both branches, and UNION ALL needs
        // compatible types in every column position. A change to one fragment therefore has to
        // keep its output type in line with the matching column in the other branch.
        if (base.DbContext.IsOracle())
        {
            // On Oracle, SUBSTR with a negative start counts back from the end of the string, so
            // -7 takes the last seven characters, the same result RIGHT(..., 7) gives in the
            // default form.
            agrupamentoIdentificacaoVeiculoPostgre = "SUBSTR(OFS.CHASSI, -7)";
            // On Oracle the date is formatted as day/month/year text, so the result type of
            // DataAbertura and DataFechamento matches between the two databases.
            agrupamentoDataEmissaoPostgre = "TO_CHAR(OOS.DTA_EMISSAO, 'DD/MM/YYYY')";
            // As with the issue date, the mask has no time element, so the closing hour is lost
            // from DataFechamento on Oracle just as it is with style 103.
            agrupamentoDataFechamentoPostgre = "TO_CHAR(OOS.DTA_HORA_ENCERRAMENTO, 'DD/MM/YYYY')";
        }

        // The outer select exists so that TotalGeral can add up the four total aliases, which are
        // not visible inside the select that defines them. Each total is a correlated subquery
        // over the order's lines whose SITUACAO is not 'B', summing QUANTIDADE * (value -
        // discount). For quantity 2, unit value 100 and discount 10 this gives 180, so the
        // discount applies per unit. Parts are split by PCT.IDENTIFICACAO P, A or O versus C or L,
        // and services by TIPO_REQUISICAO 2 versus 1. COALESCE turns an empty category into 0,
        // otherwise TotalGeral would become null.
        var sqlBusca = $@"select Empresa,
                                   Revenda,
                                   Concessionaria,
                                   IdentificacaoVeiculo,
                                   DescricaoModelo,
                                   AnoFabricacao,
                                   ClienteNome,
                                   ClienteCodigo,
                                   NroOs,
                                   TipoOs,
                                   NomeMotorista,
                                   CelularMotorista,
                                   TotalMercadorias,
                                   TotalCombustiveisLubrificantes,
                                   TotalServicosTerceiros,
                                   TotalServicosProprios,
                                   (TotalMercadorias + TotalCombustiveisLubrificantes + TotalServicosTerceiros + TotalServicosProprios) TotalGeral,
                                   DescricaoServicosProprios,
                                   TempoPrevisto,
                                   TempoAplicado,
                                   SiglaMecanico,
                                   ValorCobrado,
                                   Linha,
                                   Produto,
                                   QuantidadeItem,
                                   DataAbertura,
                                   Km,
                                   Cidade,
                                   Placa,
                                   Agrupamento,
                                   FilialDeb,
                                   DeptoDeb,
                                   DeptoCred,
                                   DataFechamento,
                                   SkillCode,
                                   LocalSkillCode
                              from (
                            select OOS.EMPRESA Empresa,
                                   OOS.REVENDA Revenda,
                                   SPR.NUMERO_DN Concessionaria,
                                   {agrupamentoIdentificacaoVeiculoPostgre} IdentificacaoVeiculo,
                                   VMD.DES_MODELO DescricaoModelo,
                                   OFS.ANO_FABRICACAO AnoFabricacao,
                                   FCL.NOME ClienteNome,
                                   FCL.CLIENTE ClienteCodigo,
                                   OOS.NRO_OS NroOs,
                                   SCTOS.COD_TIPO_ORDEM_SERVICO TipoOs,
                                   SOSM.NOME_MOTORISTA NomeMotorista,  -- ajustar conforme issue do bruno
                                   SOSM.CELULAR_MOTORISTA CelularMotorista,
                                   (select COALESCE(SUM(OPO.QUANTIDADE * (OPO.VAL_UNITARIO - OPO.VAL_DESCONTO)), 0) TotalMercadorias
                                      from OFI_PECA_OS OPO
                                     inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPO.EMPRESA
                                                                     and PIE.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE)
                                     inner join PEC_CATEGORIA PCT on (PCT.EMPRESA = PIE.EMPRESA
                                                                  and PCT.CATEGORIA = PIE.CATEGORIA)
                                     where OPO.EMPRESA = OOS.EMPRESA
                                       and OPO.REVENDA = OOS.REVENDA
                                       and PCT.IDENTIFICACAO in ('P', 'A', 'O')
                                       and OPO.NRO_OS = OOS.NRO_OS
                                       and OPO.SITUACAO <> 'B') TotalMercadorias,
                                   (select COALESCE(SUM(OPO.QUANTIDADE * (OPO.VAL_UNITARIO - OPO.VAL_DESCONTO)), 0) TotalCombustiveisLubrificantes
                                      from OFI_PECA_OS OPO
                                     inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPO.EMPRESA
                                                                     and PIE.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE)
                                     inner join PEC_CATEGORIA PCT on (PCT.EMPRESA = PIE.EMPRESA
                                                                  and PCT.CATEGORIA = PIE.CATEGORIA)
                                     where OPO.EMPRESA = OOS.EMPRESA
                                       and OPO.REVENDA = OOS.REVENDA
                                       and PCT.IDENTIFICACAO in ('C', 'L')
                                       and OPO.NRO_OS = OOS.NRO_OS
                                       and OPO.SITUACAO <> 'B') TotalCombustiveisLubrificantes,
                                   (select COALESCE(SUM(OSO.QUANTIDADE * (OSO.VAL_SERVICO - OSO.VAL_DESCONTO)), 0) TotalServicosTerceiros
                                      from OFI_SERVICO_OS OSO
                                     inner join OFI_SERVICO OSE on (OSE.EMPRESA = OSO.EMPRESA
                                                                and OSE.SERVICO = OSO.SERVICO)
                                     where OSO.EMPRESA = OOS.EMPRESA
                                       and OSO.REVENDA = OOS.REVENDA
                                       and OSE.TIPO_REQUISICAO = 2
                                       and OSO.NRO_OS = OOS.NRO_OS
                                       and OSO.SITUACAO <> 'B') TotalServicosTerceiros,
                                   (select COALESCE(SUM(OSO.QUANTIDADE * (OSO.VAL_SERVICO - OSO.VAL_DESCONTO)), 0) TotalServicosProprios
                                      from OFI_SERVICO_OS OSO
                                     inner join OFI_SERVICO OSE on (OSE.EMPRESA = OSO.EMPRESA
                                                                and OSE.SERVICO = OSO.SERVICO)
                                     where OSO.EMPRESA = OOS.EMPRESA
                                       and OSO.REVENDA = OOS.REVENDA
                                       and OSE.TIPO_REQUISICAO = 1
                                       and OSO.NRO_OS = OOS.NRO_OS
                                       and OSO.SITUACAO <> 'B') TotalServicosProprios,
                                   PECASOS.DES_ITEM_ESTOQUE DescricaoServicosProprios,
                                   null TempoPrevisto,
                                   null TempoAplicado,
                                   null SiglaMecanico,
                                   PECASOS.TOTALPECASOS ValorCobrado,
                                   PECASOS.CATEGORIA Linha,
                                   PECASOS.ITEM_ESTOQUE_PUB Produto,
                                   PECASOS.QUANTIDADE QuantidadeItem,
                                   {agrupamentoDataEmissaoPostgre} DataAbertura,
                                   OAT.KILOMETRAGEM Km,
                                   FCL.MUNICIPIO_ENTREGA Cidade,
                                   OAT.PLACA Placa,
                                   SCTOS.COD_TIPO_ORDEM_SERVICO Agrupamento,
                                   OOS.REVENDA FilialDeb,
                                   OOS.DEPARTAMENTO_DEBITO DeptoDeb,
                                   OOS.DEPARTAMENTO_CREDITO DeptoCred,
                                   {agrupamentoDataFechamentoPostgre} DataFechamento,
                                   null SkillCode,
                                   null LocalSkillCode
                              from OFI_ORDEM_SERVICO OOS
                             inner join OFI_ATENDIMENTO OAT on (OAT.EMPRESA = OOS.EMPRESA
                                                            and OAT.REVENDA = OOS.REVENDA
                                                            and OAT.CONTATO = OOS.CONTATO)
                             inner join CAC_CONTATO CAC on (CAC.EMPRESA = OOS.EMPRESA
                                                        and CAC.REVENDA = OOS.REVENDA
                                                        and CAC.CONTATO = OOS.CONTATO)
                             inner join SCA_PARAMETRO SPR on (SPR.EMPRESA = OOS.EMPRESA
                                                          and SPR.REVENDA = OOS.REVENDA)
                             inner join OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = OAT.CHASSI)
                             inner join FAT_CLIENTE FCL on (FCL.CLIENTE = CAC.CLIENTE)
                             inner join (select OPO.EMPRESA,
                                                OPO.REVENDA,
                                                OPO.CONTATO,
                                                OPO.NRO_OS,
                                                OPO.ITEM_ESTOQUE,
                                                PIE.ITEM_ESTOQUE_PUB,
                                                PIE.DES_ITEM_ESTOQUE,
                                                PIE.CATEGORIA,
                                                SUM(OPO.QUANTIDADE) QUANTIDADE,
                                                COALESCE(SUM(OPO.QUANTIDADE * (OPO.VAL_UNITARIO - OPO.VAL_DESCONTO)), 0) TOTALPECASOS
                                           from OFI_PECA_OS OPO
                                          inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPO.EMPRESA
                                                                          and PIE.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE)
                                          where OPO.SITUACAO <> 'B'
                                          group by OPO.EMPRESA,
                                                   OPO.REVENDA,
                                                   OPO.CONTATO,
                                                   OPO.NRO_OS,
                                                   OPO.ITEM_ESTOQUE,
                                                   PIE.ITEM_ESTOQUE_PUB,
                                                   PIE.DES_ITEM_ESTOQUE,
                                                   PIE.CATEGORIA
                                         having sum(OPO.QUANTIDADE) <> 0) PECASOS on (PECASOS.EMPRESA = OOS.EMPRESA
                                                                                  and PECASOS.REVENDA = OOS.REVENDA
                                                                                  and PECASOS.CONTATO = OOS.CONTATO
                                                                                  and PECASOS.NRO_OS = OOS.NRO_OS)
                              left join SCA_ORDEM_SERVICO_DETALHE SOSD on (SOSD.EMPRESA = OOS.EMPRESA
                                                                       and SOSD.REVENDA = OOS.REVENDA
                                                                       and SOSD.CONTATO = OOS.CONTATO
                                                                       and SOSD.NRO_OS = OOS.NRO_OS)
                              left join SCA_CAD_TIPO_ORDEM_SERVICO SCTOS on (SCTOS.ID_TIPO_ORDEM_SERVICO = SOSD.ID_TIPO_ORDEM_SERVICO)
                              left join SCA_ORDEM_SERVICO_MOTORISTA SOSM on (SOSM.EMPRESA = OOS.EMPRESA
                                                                         and SOSM.REVENDA = OOS.REVENDA
                                                                         and SOSM.CONTATO = OOS.CONTATO)
                              left join VEI_MODELO VMD on (VMD.EMPRESA = OFS.EMPRESA
                                                       and VMD.MODELO = OFS.MODELO)
                             where OOS.EMPRESA = :Empresa
                               and OOS.REVENDA = :Revenda
                               and OOS.SITUACAO_OS = 9
                               and OOS.DTA_HORA_ENCERRAMENTO between {CNPUtils.DataHoraPSql(primeiroDiaMesInicio, base.ConexaoDat.BancoDados)} 
                                                                 and {CNPUtils.DataHoraPSql(ultimoDiaMesFim, base.ConexaoDat.BancoDados)}
                             union all
                            select OOS.EMPRESA Empresa,
                                   OOS.REVENDA Revenda,
                                   SPR.NUMERO_DN Concessionaria,
                                   {agrupamentoIdentificacaoVeiculoPostgre} IdentificacaoVeiculo,
                                   VMD.DES_MODELO DescricaoModelo,
                                   OFS.ANO_FABRICACAO AnoFabricacao,
                                   FCL.NOME ClienteNome,
                                   FCL.CLIENTE ClienteCodigo,
                                   OOS.NRO_OS NroOs,
                                   SCTOS.COD_TIPO_ORDEM_SERVICO TipoOs,
                                   SOSM.NOME_MOTORISTA NomeMotorista,  -- ajustar conforme issue do bruno
                                   SOSM.CELULAR_MOTORISTA CelularMotorista,
                                   (select COALESCE(SUM(OPO.QUANTIDADE * (OPO.VAL_UNITARIO - OPO.VAL_DESCONTO)), 0) TotalMercadorias
                                      from OFI_PECA_OS OPO
                                     inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPO.EMPRESA
                                                                     and PIE.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE)
                                     inner join PEC_CATEGORIA PCT on (PCT.EMPRESA = PIE.EMPRESA
                                                                  and PCT.CATEGORIA = PIE.CATEGORIA)
                                     where OPO.EMPRESA = OOS.EMPRESA
                                       and OPO.REVENDA = OOS.REVENDA
                                       and PCT.IDENTIFICACAO in ('P', 'A', 'O')
                                       and OPO.NRO_OS = OOS.NRO_OS
                                       and OPO.SITUACAO <> 'B') TotalMercadorias,
                                   (select COALESCE(SUM(OPO.QUANTIDADE * (OPO.VAL_UNITARIO - OPO.VAL_DESCONTO)), 0) TotalCombustiveisLubrificantes
                                      from OFI_PECA_OS OPO
                                     inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPO.EMPRESA
                                                                     and PIE.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE)
                                     inner join PEC_CATEGORIA PCT on (PCT.EMPRESA = PIE.EMPRESA
                                                                  and PCT.CATEGORIA = PIE.CATEGORIA)
                                     where OPO.EMPRESA = OOS.EMPRESA
                                       and OPO.REVENDA = OOS.REVENDA
                                       and PCT.IDENTIFICACAO in ('C', 'L')
                                       and OPO.NRO_OS = OOS.NRO_OS
                                       and OPO.SITUACAO <> 'B') TotalCombustiveisLubrificantes,
                                   (select COALESCE(SUM(OSO.QUANTIDADE * (OSO.VAL_SERVICO - OSO.VAL_DESCONTO)), 0) TotalServicosTerceiros
                                      from OFI_SERVICO_OS OSO
                                     inner join OFI_SERVICO OSE on (OSE.EMPRESA = OSO.EMPRESA
                                                                and OSE.SERVICO = OSO.SERVICO)
                                     where OSO.EMPRESA = OOS.EMPRESA
                                       and OSO.REVENDA = OOS.REVENDA
                                       and OSE.TIPO_REQUISICAO = 2
                                       and OSO.NRO_OS = OOS.NRO_OS
                                       and OSO.SITUACAO <> 'B') TotalServicosTerceiros,
                                   (select COALESCE(SUM(OSO.QUANTIDADE * (OSO.VAL_SERVICO - OSO.VAL_DESCONTO)), 0) TotalServicosProprios
                                      from OFI_SERVICO_OS OSO
                                     inner join OFI_SERVICO OSE on (OSE.EMPRESA = OSO.EMPRESA
                                                                and OSE.SERVICO = OSO.SERVICO)
                                     where OSO.EMPRESA = OOS.EMPRESA
                                       and OSO.REVENDA = OOS.REVENDA
                                       and OSE.TIPO_REQUISICAO = 1
                                       and OSO.NRO_OS = OOS.NRO_OS
                                       and OSO.SITUACAO <> 'B') TotalServicosProprios,
                                   SERVICOSOS.DES_MAODEOBRA DescricaoServicosProprios,
                                   SERVICOSOS.QUANTIDADE TempoPrevisto,
                                   CDT.HORA_REAL TempoAplicado,
                                   case when SERVICOSOS.TIPO_SERVICO = 'CKL' then OMC.SIGLA_MEC
                                        else null
                                   end SiglaMecanico,
                                   SERVICOSOS.TOTALSERVICOSOS ValorCobrado,
                                   SERVICOSOS.CATEGORIA_SERVICO Linha,
                                   SERVICOSOS.MAODEOBRA Produto,
                                   SERVICOSOS.QUANTIDADE QuantidadeItem,
                                   {agrupamentoDataEmissaoPostgre} DataAbertura,
                                   OAT.KILOMETRAGEM Km,
                                   FCL.MUNICIPIO_ENTREGA Cidade,
                                   OAT.PLACA Placa,
                                   SCTOS.COD_TIPO_ORDEM_SERVICO Agrupamento,
                                   OOS.REVENDA FilialDeb,
                                   OOS.DEPARTAMENTO_DEBITO DeptoDeb,
                                   OOS.DEPARTAMENTO_CREDITO DeptoCred,
                                   {agrupamentoDataFechamentoPostgre} DataFechamento,
                                   SSE.ID_SKILLCODE_FABRICA SkillCode,
                                   SSE.ID_SKILLCODE_LOCAL LocalSkillCode
                              from OFI_ORDEM_SERVICO OOS
                             inner join OFI_ATENDIMENTO OAT on (OAT.EMPRESA = OOS.EMPRESA
                                                            and OAT.REVENDA = OOS.REVENDA
                                                            and OAT.CONTATO = OOS.CONTATO)
                             inner join CAC_CONTATO CAC on (CAC.EMPRESA = OOS.EMPRESA
                                                        and CAC.REVENDA = OOS.REVENDA
                                                        and CAC.CONTATO = OOS.CONTATO)
                             inner join SCA_PARAMETRO SPR on (SPR.EMPRESA = OOS.EMPRESA
                                                          and SPR.REVENDA = OOS.REVENDA)
                             inner join OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = OAT.CHASSI)
                             inner join FAT_CLIENTE FCL on (FCL.CLIENTE = CAC.CLIENTE)
                             inner join (select OSO.EMPRESA,
                                                OSO.REVENDA,
                                                OSO.CONTATO,
                                                OSO.NRO_OS,
                                                OSO.SERVICO,
                                                OSE.MAODEOBRA,
                                                OM.DES_MAODEOBRA,
                                                OSE.CATEGORIA_SERVICO,
                                                OSO.TIPO_SERVICO,
                                                OSO.MECANICO,
                                                SUM(OSO.QUANTIDADE) QUANTIDADE,
                                                COALESCE(SUM(OSO.QUANTIDADE * (OSO.VAL_SERVICO - OSO.VAL_DESCONTO)), 0) TOTALSERVICOSOS
                                           from OFI_SERVICO_OS OSO
                                          inner join OFI_SERVICO OSE on (OSE.EMPRESA = OSO.EMPRESA
                                                                     and OSE.SERVICO = OSO.SERVICO)
                                          inner join OFI_MAODEOBRA OM on (OM.EMPRESA = OSE.EMPRESA
                                                                      and OM.MAODEOBRA = OSE.MAODEOBRA)
                                          where OSO.SITUACAO <> 'B'
                                          group by OSO.EMPRESA,
                                                   OSO.REVENDA,
                                                   OSO.CONTATO,
                                                   OSO.NRO_OS,
                                                   OSO.SERVICO,
                                                   OSE.MAODEOBRA,
                                                   OM.DES_MAODEOBRA,
                                                   OSE.CATEGORIA_SERVICO,
                                                   OSO.TIPO_SERVICO,
                                                   OSO.MECANICO) SERVICOSOS on (SERVICOSOS.EMPRESA = OOS.EMPRESA
                                                                            and SERVICOSOS.REVENDA = OOS.REVENDA
                                                                            and SERVICOSOS.CONTATO = OOS.CONTATO
                                                                            and SERVICOSOS.NRO_OS = OOS.NRO_OS)
                              left join (select OCDT.EMPRESA,
                                                OCDT.REVENDA,
                                                OCDT.NRO_OS,
                                                OCDT.SERVICO,
                                                SUM(OCDT.HORA_REAL) HORA_REAL
                                           from OFI_CDT OCDT
                                          group by OCDT.EMPRESA,
                                                   OCDT.REVENDA,
                                                   OCDT.NRO_OS,
                                                   OCDT.SERVICO) CDT on (CDT.EMPRESA = OOS.EMPRESA
                                                                     and CDT.REVENDA = OOS.REVENDA
                                                                     and CDT.NRO_OS = OOS.NRO_OS
                                                                     and CDT.SERVICO = SERVICOSOS.SERVICO)
                              left join SCA_ORDEM_SERVICO_DETALHE SOSD on (SOSD.EMPRESA = OOS.EMPRESA
                                                                       and SOSD.REVENDA = OOS.REVENDA
                                                                       and SOSD.CONTATO = OOS.CONTATO
                                                                       and SOSD.NRO_OS = OOS.NRO_OS)
                              left join SCA_CAD_TIPO_ORDEM_SERVICO SCTOS on (SCTOS.ID_TIPO_ORDEM_SERVICO = SOSD.ID_TIPO_ORDEM_SERVICO)
                              left join SCA_ORDEM_SERVICO_MOTORISTA SOSM on (SOSM.EMPRESA = OOS.EMPRESA
                                                                         and SOSM.REVENDA = OOS.REVENDA
                                                                         and SOSM.CONTATO = OOS.CONTATO)
                              left join VEI_MODELO VMD on (VMD.EMPRESA = OFS.EMPRESA
                                                       and VMD.MODELO = OFS.MODELO)
                              left join OFI_MECANICO OMC on (OMC.EMPRESA = OOS.EMPRESA
                                                         and OMC.REVENDA = OOS.REVENDA
                                                         and OMC.MECANICO = SERVICOSOS.MECANICO)
                              left join SCA_SERVICO_ESPECIFICACAO SSE on (SSE.EMPRESA = SERVICOSOS.EMPRESA
                                                                      and SSE.SERVICO = SERVICOSOS.SERVICO)
                             where OOS.EMPRESA = :Empresa
                               and OOS.REVENDA = :Revenda
                               and OOS.SITUACAO_OS = 9
                               and OOS.DTA_HORA_ENCERRAMENTO between {CNPUtils.DataHoraPSql(primeiroDiaMesInicio, base.ConexaoDat.BancoDados)}
                                                                 and {CNPUtils.DataHoraPSql(ultimoDiaMesFim, base.ConexaoDat.BancoDados)}
                                   ) t order by t.NroOs";

        // The list is sorted only by NroOs, so the order of rows within one service order is not
        // fixed by the query. The totals are per order and repeat on every item row, so summing
        // TotalGeral over the list counts an order once per row. Service rows are grouped by
        // service, type and mechanic, so a service split between two mechanics gives two rows.
        // Both rows show the whole HORA_REAL summed per service from OFI_CDT, and SiglaMecanico is
        // filled only when TIPO_SERVICO is 'CKL'.
        return base.DbContext.ObterListaScalar<ScaRelBiServicePackResult>(sqlBusca, filtro, transaction);
    }
}
