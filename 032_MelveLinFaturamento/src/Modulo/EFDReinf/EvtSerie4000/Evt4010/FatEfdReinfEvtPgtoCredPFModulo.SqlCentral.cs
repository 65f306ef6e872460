/*
 * Builds the SQL that gathers payment records for individuals (CPF holders) in the Evt4010 module,
 * and maps each resulting row into the response InfoPgto object. MontarSqlCentral joins three
 * SELECTs with UNION. The first reads payment data already stored in EFD_INFOPGTO. The other two
 * read finalized invoices from FAT_MOVIMENTO_CAPA, split into "IR" (income tax withheld) and "SEM"
 * (no tax but with a REINF payment code). Each invoice SELECT is assembled by
 * AdicionarCamposNoSqlCentral from separate select, from/where, client-filter and group-by pieces.
 * MontarListaSql turns comma lists into quoted SQL list bodies. MontarInfoPgto then formats one
 * queried row and attaches its child lists.
 */
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.DTO.Requests.Faturamento.EFDReinf;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using DetDed = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.DetDed;
using InfoPgto = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.InfoPgto;
using InfoPgtoExt = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.InfoPgtoExt;
using InfoProcJud = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.InfoProcJud;
using InfoProcRet = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.InfoProcRet;
using InfoRRA = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.InfoRRA;
using RendIsento = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.RendIsento;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4010
{
    public partial class FatEfdReinfEvtPgtoCredPFModulo : BaseModulo, IFatEFDReinfEvtPgtoCredPFModulo
    {
        /// <summary>
        /// Returns the full query text. A non-blank id switches the outer filter to a list of event
        /// IDs. Otherwise the outer filter is cnpjs plus the DTFG range. The inner branches always
        /// filter by cnpjs and the date range, so those arguments matter in both modes.
        /// codFornecedor only restricts the two invoice branches, not the stored-record branch.
        /// dataPeriodo has its single quotes doubled before it is placed in the PERAPUR comparison.
        /// </summary>
        private string MontarSqlCentral(string id, DateTime? dataInicial = null, DateTime? dataFinal = null, string cnpjs = null, string dataPeriodo = "", string codFornecedor = "")
        {
            // Branch one: stored payment records. EN keeps the highest EFD_NFS ID per document,
            // series, inscription and OBS, joined to EFD_EVTRET_RETORNO for the period with a join
            // kind chosen from id. Rows are limited to inscriptions of at most 11 characters, the
            // listed establishment CNPJs, DTFG in range, and the latest ID_INFOPGTO per
            // note/service/date/establishment group. NOT EXISTS drops notes that also exist as
            // finalized invoices for the same CPF and CNPJ, since the invoice branches report
            // those. UNION matches columns by position, so all three SELECTs must keep this exact
            // column order.
            string SQL = $@"SELECT
                           X.*
                         FROM 
                         (
                            SELECT  
                                    EIP.TRIBUTO                                                           as TRIBUTO
                                    ,{FatEfdReinfUtils.RetonarTipoDeDadoData(BancoDeDados, "EIP.DTFG")}   as DTFG
                                    ,{FatEfdReinfUtils.RetonarTipoDeDadoData(BancoDeDados, "EIP.DtNFSe")} as DtNFSe
                                    ,coalesce(EDP.OBSERV, ' ')           as OBSERV
                                    ,EIP.NroNFSe                         as NroNFSe
                                    ,EIP.SerieNFSe                       as SerieNFSe
                                    ,coalesce(EDP.NATREND,'0')           as NatRend
                                    ,EER.NR_INSC_ESTAB                   as CNPJ_REVENDA
                                    ,EER.NM_RAZAO_ESTAB                  as NOME_REVENDA
                                    ,coalesce(EN.ID, ' ')                as ID
                                    ,{FatEfdReinfUtils.RetornarFormatoTextoCpf(BancoDeDados, "EN.NRINSC")} as CPF_FORN
                                    ,COALESCE(FPF.CLIENTE, 0)            as FORNECEDOR
                                    ,cast(COALESCE(EIP.VlrRendTrib, 0)   as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15,2))  as VlrRendTrib
                                    ,cast(COALESCE(EIP.VlrRendBruto, 0)  as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15,2)) as VlrRendBruto
                                    ,EIP.ServicoNFSe                     as ServicoNFSe
                                    ,EVRET.STATUS                        as STATUSEVTRET
                                    ,EVEN.CDRETORNO                      as STATUSEVENTO
                                    ,COALESCE(EVRET.PROTOCOLO_ENVIO,' ') as PROTOCOLOENVIO
                                    ,COALESCE(EER.NRRECIBO, ' ')         as NRRECIBO
                                    ,EIP.ORIGEM_INFO                     as ORIGEM
                                    ,cast(COALESCE(EIP.VLRIR, 0) as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15,2))        as VlrIR
                              FROM EFD_INFOPGTO EIP
                              JOIN(SELECT MAX(F.ID) ID, F.NUMDOCTO, F.SERIE, F.NRINSC, F.OBS
                                     FROM EFD_NFS F                             
                                     {FatEfdReinfUtils.RetonarLeftOuInnerJoin(id)} JOIN EFD_EVTRET_RETORNO R ON (F.ID  = R.ID_EVENTO AND R.PERAPUR = '{dataPeriodo?.Replace("'", "''")}')
                                     GROUP BY F.NUMDOCTO, F.SERIE, F.NRINSC, F.OBS) EN ON (EN.NUMDOCTO = EIP.NRONFSE AND  EN.SERIE = EIP.SERIENFSE)
                              JOIN EFD_IDEPGTO EDP ON (EDP.ID_IDEPGTO = EIP.ID_IDEPGTO)
                              JOIN EFD_EVTRET_RETORNO EER ON (EER.ID_EVENTO = EDP.ID_EVENTO)
                              LEFT JOIN (SELECT MAX(E.ID_EVTRET) ID_EVTRET, E.ID_EVENTO FROM EFD_EVTRETTPEVENTOS E GROUP BY E.ID_EVENTO) EVE ON (EVE.ID_EVENTO = EN.ID)
                              LEFT JOIN EFD_EVTRET EVRET ON (EVRET.ID_EVTRET = EVE.ID_EVTRET) 
                              LEFT JOIN EFD_EVENTOS EVEN ON (EVEN.IDEVENTO = EN.ID)
                              LEFT JOIN (SELECT F.CLIENTE, F.CPF FROM FAT_PESSOA_FISICA F) FPF ON (FPF.CPF = EN.NRINSC) 
                             WHERE {FatEfdReinfUtils.RetonarTipoDeLengthCorreto(BancoDeDados, "EN.NRINSC")} <= 11
                               AND EER.NR_INSC_ESTAB in ('{MontarListaSql(cnpjs)}')
                               AND {FatEfdReinfUtils.RetonarTipoDeDadoData(BancoDeDados, "EIP.DTFG")} between {CNPUtils.DataHoraPSql(dataInicial, BancoDeDados)}
                                                   AND {CNPUtils.DataHoraPSql(dataFinal, BancoDeDados)}
                               AND EIP.ID_INFOPGTO IN (SELECT MAX(I.ID_INFOPGTO)
                                                         FROM EFD_INFOPGTO I
                                                        GROUP BY I.NRONFSE, I.SERIENFSE, I.SERVICONFSE, I.DTNFSE, I.DTFG, I.NRINSCESTAB)
                               AND NOT EXISTS (SELECT 1 FROM FAT_MOVIMENTO_CAPA FMC, FAT_PESSOA_FISICA FPF, GER_REVENDA GER
                                                WHERE FMC.CLIENTE = FPF.CLIENTE
                                                  AND CAST(FMC.NUMERO_NOTA_FISCAL AS VARCHAR(12)) = EN.NUMDOCTO
                                                  AND FMC.SERIE_NOTA_FISCAL = EN.SERIE
                                                  AND FPF.CPF = EN.NRINSC
                                                  AND GER.EMPRESA = FMC.EMPRESA
                                                  AND GER.REVENDA = FMC.REVENDA
                                                  AND FMC.CANCELAR = 'E'
                                                  AND FMC.STATUS = 'F'
                                                  AND GER.CNPJ = EIP.NRINSCESTAB)
                             GROUP BY EIP.TRIBUTO
                                     ,{FatEfdReinfUtils.RetonarTipoDeDadoData(BancoDeDados, "EIP.DTFG")}
                                     ,{FatEfdReinfUtils.RetonarTipoDeDadoData(BancoDeDados, "EIP.DtNFSe")}
                                     ,coalesce(EDP.OBSERV, ' ')
                                     ,EIP.NroNFSe
                                     ,EIP.SerieNFSe
                                     ,coalesce(EDP.NATREND, '0')
                                     ,EER.NR_INSC_ESTAB
                                     ,EER.NM_RAZAO_ESTAB
                                     ,coalesce(EN.ID, ' ')
                                     ,{FatEfdReinfUtils.RetornarFormatoTextoCpf(BancoDeDados, "EN.NRINSC")} 
                                     ,COALESCE(FPF.CLIENTE, 0)
                                     ,cast(COALESCE(EIP.VLRIR, 0) AS {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15, 2))
                                     ,cast(COALESCE(EIP.VlrRendTrib, 0) AS {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15, 2))
                                     ,cast(COALESCE(EIP.VlrRendBruto, 0) AS {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15, 2))
                                     ,EIP.ServicoNFSe
                                     ,EVRET.STATUS
                                     ,EVEN.CDRETORNO
                                     ,COALESCE(EVRET.PROTOCOLO_ENVIO, ' ')
                                     ,COALESCE(EER.NRRECIBO, ' ')
                                     ,EIP.ORIGEM_INFO
                            UNION  
                                 {AdicionarCamposNoSqlCentral("IR", id, dataPeriodo, dataInicial, dataFinal, cnpjs, codFornecedor)}
                            UNION 
                                 {AdicionarCamposNoSqlCentral("SEM", id, dataPeriodo, dataInicial, dataFinal, cnpjs, codFornecedor)}
                ) X ";
            // The outer filter repeats the CNPJ and date checks on the union. In the invoice
            // branches, CNPJ_REVENDA is COALESCE(EPG.NRINSCESTAB, GR.CNPJ), which can differ from
            // the GR.CNPJ value checked inside them.
            if (string.IsNullOrWhiteSpace(id))
            {
                // A null cnpjs makes MontarListaSql return null, which interpolates as nothing and
                // yields IN (''), so only rows with an empty CNPJ could match.
                SQL += $@" WHERE  X.CNPJ_REVENDA in ('{MontarListaSql(cnpjs)}')
                          and X.DTFG between {CNPUtils.DataHoraPSql(dataInicial, BancoDeDados)}
                                      and {CNPUtils.DataHoraPSql(dataFinal, BancoDeDados)}";
            }
            else
            {
                // id may hold several comma-separated IDs. Rows with no EFD_NFS match carry ID ' '
                // from the COALESCE, so they are left out in this mode.
                SQL += " \n WHERE X.ID in ('" + MontarListaSql(id) + "') ";
            }
            // The finished SQL is written to the log under a fixed tag before it is handed back to
            // the caller.
            GravarLog.GravarLogSQLeJSON(SQL, "001-4010-MontarSqlCentral", null);
            return SQL;
        }
        /// <summary>
        /// Builds the inside of a quoted SQL IN list; callers add the outer (' and '). For example,
        /// "123, '456'" splits into " 123" and " '456'", is cleaned to 123 and 456, and is joined
        /// as 123','456, giving IN ('123','456'). Null input returns null. An empty string gives a
        /// single empty item.
        /// </summary>
        private static string MontarListaSql(string valores)
        {
            if (valores == null)
            {
                return null;
            }
            string[] itens = valores.Split(',');
            for (int i = 0; i < itens.Length; i++)
            {
                // Trim('\'') removes every leading and trailing quote the caller may have added.
                // Any quote left inside an item is then doubled so it stays inside its SQL
                // literal.
                itens[i] = itens[i].Trim().Trim('\'').Replace("'", "''");
            }
            return string.Join("','", itens);
        }
        /// <summary>
        /// Assembles one invoice SELECT, putting the tipoReg literal in the TRIBUTO column; the
        /// shown callers pass "IR" and "SEM". The order is fixed. The FROM piece ends with its
        /// WHERE conditions. The client filter is appended as an extra AND to that WHERE. GROUP BY
        /// must come last.
        /// </summary>
        private string AdicionarCamposNoSqlCentral(string tipoReg, string id, string dataPeriodo, DateTime? dataInicial, DateTime? dataFinal, string cnpjs, string codFornecedor)
        {
            return $@"SELECT '{tipoReg}'                  as TRIBUTO
                      {AdicionarCamposDoSelectNoSqlCentral(tipoReg)}
                      {AdicionarCamposDoFromNoSqlCentral(tipoReg, id, dataPeriodo, dataInicial, dataFinal, cnpjs)}
                      {AdicionarCodClienteNaSelecaoSqlCentral(codFornecedor)}
                      {AdicionarCamposDoGroupByNoSqlCentral(tipoReg)}";
        }
        private string AdicionarCamposDoSelectNoSqlCentral(string tipoReg)
        {
            // VlrRendBruto is the invoice total minus both discounts. When NF_DESPESA_VAL_LIQUIDO
            // is 'S', it adds back IR, INSS and ISS withheld. When NF_DESPESA_ABATEU_PCC is also
            // 'S', it adds CSLL, COFINS and PIS too. Example: total 1000, discounts 50 and 0, IR
            // 15, INSS 110, ISS 20 gives 1000 - 50 + 145 = 1095; adding CSLL 10, COFINS 30 and PIS
            // 6.5 gives 1141.5. VlrRendTrib is BASE_DESCONTO_IRRF when not null, else the same
            // sum. NatRend falls back from the stored value to the invoice payment code, then to
            // '0'.
            string SQL = $@" ,FMC.DTA_ENTRADA_SAIDA                       as DTFG
                          ,FMC.DTA_DOCUMENTO                           as DtNFSe
                          ,coalesce(EPG.OBSERV, ' ')                   as OBSERV
                          ,cast(FMC.NUMERO_NOTA_FISCAL as varchar(12)) as NroNFSe
                          ,FMC.SERIE_NOTA_FISCAL                       as SerieNFSe
                          ,COALESCE(COALESCE(EPG.NATREND, CAST(FMC.CODIGOS_PAGTO_IR_REINF AS VARCHAR(5))), '0') as NatRend
                          ,COALESCE(EPG.NRINSCESTAB, GR.CNPJ)          as CNPJ_REVENDA
                          ,GR.RAZAO_SOCIAL                             as NOME_REVENDA
                          ,coalesce(EN.ID, ' ')                        as ID
                          ,{FatEfdReinfUtils.RetornarFormatoTextoCpf(BancoDeDados, "FPF.CPF")} as CPF_FORN
                          ,FPF.CLIENTE                                 as FORNECEDOR
                          ,COALESCE(FMC.BASE_DESCONTO_IRRF, (COALESCE(FMC.TOT_NOTA_FISCAL, 0) - (COALESCE(FMC.VALDESCONTO, 0) + COALESCE(FMC.VALDESCONTO_MO, 0)) +
                           CASE WHEN FMC.NF_DESPESA_VAL_LIQUIDO = 'S' THEN
                                COALESCE(FMC.VAL_IMPOSTO_RENDA, 0) + COALESCE(FMC.VAL_INSS_RETIDO, 0) + COALESCE(FMC.VAL_ISS_RETIDO, 0) +
                                CASE WHEN FMC.NF_DESPESA_ABATEU_PCC = 'S' THEN
                                     COALESCE(FMC.VAL_CSLL, 0) + COALESCE(FMC.VAL_COFINS_SUBST_TRIBUTA, 0) + COALESCE(FMC.VAL_PIS_SUBST_TRIBUTARIA, 0)
                                ELSE 0 END
                           ELSE 0 END))                                as VlrRendTrib
                          ,COALESCE(FMC.TOT_NOTA_FISCAL, 0) - (COALESCE(FMC.VALDESCONTO, 0) + COALESCE(FMC.VALDESCONTO_MO, 0)) +
                           CASE WHEN FMC.NF_DESPESA_VAL_LIQUIDO = 'S' THEN
                                COALESCE(FMC.VAL_IMPOSTO_RENDA, 0) + COALESCE(FMC.VAL_INSS_RETIDO, 0) + COALESCE(FMC.VAL_ISS_RETIDO, 0) +
                                CASE WHEN FMC.NF_DESPESA_ABATEU_PCC = 'S' THEN
                                     COALESCE(FMC.VAL_CSLL, 0) + COALESCE(FMC.VAL_COFINS_SUBST_TRIBUTA, 0) + COALESCE(FMC.VAL_PIS_SUBST_TRIBUTARIA, 0)
                                ELSE 0 END
                           ELSE 0 END                                  as VlrRendBruto
                          ,''                                          as ServicoNFSe
                          ,EVRET.STATUS                                as STATUSEVTRET
                          ,EVEN.CDRETORNO                              as STATUSEVENTO
                          ,COALESCE(EVRET.PROTOCOLO_ENVIO, ' ')        as PROTOCOLOENVIO
                          ,' '                                         as NRRECIBO
                          ,EPG.ORIGEM_INFO                             as ORIGEM";
            // Only the IR branch reports the invoice's withheld tax; the SEM branch reports a
            // constant 0. The IR expression is also repeated in that branch's GROUP BY, while the
            // constant needs no grouping.
            if (tipoReg.Equals("IR"))
            {
                SQL += " ,cast(COALESCE(FMC.VAL_IMPOSTO_RENDA, 0) as " + FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados) + " (15, 2)) as VlrIR";
            }
            else
            {
                SQL += " ,0 as VlrIR";
            }
            return SQL;
        }
        private string AdicionarCamposDoFromNoSqlCentral(string tipoReg, string id, string dataPeriodo, DateTime? dataInicial, DateTime? dataFinal, string cnpjs)
        {
            // Limits to invoices whose transaction type has TIPO 'E' and UTILIZA_DESPESAS 'S',
            // that are finalized (CANCELAR 'E', STATUS 'F'), fall in the date range and belong to
            // a listed CNPJ. EN links the invoice to its latest EFD_NFS row by number, series and
            // CPF, with the inscription cast to numeric to compare with FPF.CPF. EPG brings stored
            // payment data for that event and note. It can match several rows, which the GROUP BY
            // then collapses when they are identical.
            string SQL = $@"     FROM FAT_MOVIMENTO_CAPA FMC
                             INNER JOIN FAT_TIPO_TRANSACAO FTT on (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO
                                                              AND FTT.TIPO = 'E'
                                                              AND FTT.UTILIZA_DESPESAS = 'S')
                             INNER JOIN FAT_PESSOA_FISICA FPF on (FPF.CLIENTE = FMC.CLIENTE)
                             INNER JOIN GER_REVENDA GR on (GR.EMPRESA = FMC.EMPRESA 
                                                      AND GR.REVENDA = FMC.REVENDA)
                              LEFT JOIN ( SELECT MAX(F.ID) ID, F.NUMDOCTO, F.SERIE, F.NRINSC
                                          FROM EFD_NFS F
                                          {FatEfdReinfUtils.RetonarLeftOuInnerJoin(id)} JOIN EFD_EVTRET_RETORNO R ON (F.ID  = R.ID_EVENTO AND R.PERAPUR = '{dataPeriodo?.Replace("'", "''")}')
                                         GROUP BY F.NUMDOCTO, F.SERIE, F.NRINSC) EN ON (EN.NUMDOCTO = CAST(FMC.NUMERO_NOTA_FISCAL AS VARCHAR(12))
                                                                                   AND EN.SERIE = FMC.SERIE_NOTA_FISCAL
                                                                                   AND cast(EN.NRINSC as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15)) = FPF.CPF)
                              LEFT JOIN (SELECT MAX(E.ID_EVTRET) ID_EVTRET, E.ID_EVENTO FROM EFD_EVTRETTPEVENTOS E GROUP BY E.ID_EVENTO) EVE ON (EVE.ID_EVENTO = EN.ID)
                              LEFT JOIN EFD_EVTRET EVRET ON (EVRET.ID_EVTRET = EVE.ID_EVTRET)
                              LEFT JOIN EFD_EVENTOS EVEN ON (EVEN.IDEVENTO = EN.ID)
                              LEFT JOIN (SELECT EI.NATREND, EI.ID_EVENTO, EI.OBSERV, EINF.NRONFSE, EINF.SERIENFSE, EINF.NRINSCESTAB, EINF.ORIGEM_INFO, EINF.ID_INFOPGTO, EINF.TRIBUTO
                                           FROM EFD_IDEPGTO EI 
                                          INNER JOIN EFD_INFOPGTO EINF ON (EI.ID_IDEPGTO = EINF.ID_IDEPGTO)) EPG ON (EPG.ID_EVENTO = EN.ID
                                                                      AND  EPG.NRONFSE = EN.NUMDOCTO
                                                                      AND  EPG.SERIENFSE = EN.SERIE)

                             WHERE FMC.CANCELAR = 'E'
                               AND FMC.STATUS = 'F'
                               AND FMC.TIPO_TRANSACAO = (SELECT TIPO_TRANSACAO
                                                           FROM FAT_TIPO_TRANSACAO
                                                          WHERE TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                            AND UTILIZA_DESPESAS = 'S')
                               AND FMC.DTA_ENTRADA_SAIDA between {CNPUtils.DataHoraPSql(dataInicial, BancoDeDados)}
                               AND {CNPUtils.DataHoraPSql(dataFinal, BancoDeDados)}
                               AND GR.CNPJ in ('{MontarListaSql(cnpjs)}')";
            // The two conditions are exclusive: IR takes invoices with withheld tax above zero,
            // and SEM takes those with zero tax but a nonzero REINF payment code. An invoice is
            // therefore counted in at most one branch, and invoices with neither tax nor code
            // appear in none.
            if (tipoReg.Equals("IR"))
            {
                SQL += " AND COALESCE(FMC.VAL_IMPOSTO_RENDA,0) > 0";
            }
            else
            {
                SQL += @" AND COALESCE(FMC.VAL_IMPOSTO_RENDA,0) = 0
                           AND COALESCE(FMC.CODIGOS_PAGTO_IR_REINF, 0) <> 0 ";
            }
            return SQL;
        }
        private string AdicionarCamposDoGroupByNoSqlCentral(string tipoReg)
        {
            // Lists every non-constant expression from AdicionarCamposDoSelectNoSqlCentral, in the
            // same form. Any change to a selected expression must be copied here or the query will
            // fail or group differently. The TRIBUTO, ServicoNFSe and NRRECIBO literals are
            // constants and are not listed.
            string SQL = $@"   GROUP BY FMC.DTA_ENTRADA_SAIDA
                                     ,FMC.DTA_DOCUMENTO
                                     ,coalesce(EPG.OBSERV, ' ')
                                     ,cast(FMC.NUMERO_NOTA_FISCAL AS VARCHAR(12))
                                     ,FMC.SERIE_NOTA_FISCAL
                                     ,COALESCE(COALESCE(EPG.NATREND, CAST(FMC.CODIGOS_PAGTO_IR_REINF AS VARCHAR(5))), '0')
                                     ,COALESCE(EPG.NRINSCESTAB, GR.CNPJ)
                                     ,GR.RAZAO_SOCIAL
                                     ,coalesce(EN.ID, ' ')
                                     ,{FatEfdReinfUtils.RetornarFormatoTextoCpf(BancoDeDados, "FPF.CPF")}
                                     ,FPF.CLIENTE
                                     ,COALESCE(FMC.BASE_DESCONTO_IRRF,(COALESCE(FMC.TOT_NOTA_FISCAL, 0) - (COALESCE(FMC.VALDESCONTO, 0) + COALESCE(FMC.VALDESCONTO_MO, 0)) +
                                      CASE WHEN FMC.NF_DESPESA_VAL_LIQUIDO = 'S' THEN
                                           COALESCE(FMC.VAL_IMPOSTO_RENDA,0) + COALESCE(FMC.VAL_INSS_RETIDO,0) + COALESCE(FMC.VAL_ISS_RETIDO,0) +
                                           CASE WHEN FMC.NF_DESPESA_ABATEU_PCC = 'S' THEN
                                                    COALESCE(FMC.VAL_CSLL,0) + COALESCE(FMC.VAL_COFINS_SUBST_TRIBUTA,0) + COALESCE(FMC.VAL_PIS_SUBST_TRIBUTARIA,0)
                                           ELSE 0 END
                                      ELSE 0 END))
                                     ,COALESCE(FMC.TOT_NOTA_FISCAL, 0) - (COALESCE(FMC.VALDESCONTO, 0) + COALESCE(FMC.VALDESCONTO_MO, 0)) +
                                      CASE WHEN FMC.NF_DESPESA_VAL_LIQUIDO = 'S' THEN
                                           COALESCE(FMC.VAL_IMPOSTO_RENDA,0) + COALESCE(FMC.VAL_INSS_RETIDO,0) + COALESCE(FMC.VAL_ISS_RETIDO,0) +
                                           CASE WHEN FMC.NF_DESPESA_ABATEU_PCC = 'S' THEN
                                                    COALESCE(FMC.VAL_CSLL,0) + COALESCE(FMC.VAL_COFINS_SUBST_TRIBUTA,0) + COALESCE(FMC.VAL_PIS_SUBST_TRIBUTARIA,0)
                                           ELSE 0 END
                                      ELSE 0 END
                                      ,EVRET.STATUS
                                      ,EVEN.CDRETORNO
                                      ,COALESCE(EVRET.PROTOCOLO_ENVIO, ' ')
                                      ,EPG.ORIGEM_INFO";
            // Groups by the IR amount only in the IR branch, to match the extra column added to
            // its SELECT.
            if (tipoReg.Equals("IR"))
            {
                SQL += "  ,cast(COALESCE(FMC.VAL_IMPOSTO_RENDA, 0) AS " + FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados) + " (15,2))";
            }
            return SQL;
        }
        /// <summary>
        /// Returns an extra WHERE condition for the invoice branches. A blank value or "0" adds no
        /// filter. A value that does not parse as a long adds AND 1 = 0, so the branch returns no
        /// rows. Otherwise the parsed number is written in, so only digits reach the SQL; for
        /// example, " 42 " becomes AND FMC.CLIENTE = 42.
        /// </summary>
        private string AdicionarCodClienteNaSelecaoSqlCentral(string codFornecedor)
        {
            if (string.IsNullOrWhiteSpace(codFornecedor) || codFornecedor.Equals("0"))
            {
                return "";
            }
            else if (!long.TryParse(codFornecedor.Trim(), out long codigoFornecedor))
            {
                return " AND 1 = 0";
            }
            else
            {
                return " AND FMC.CLIENTE = " + codigoFornecedor;
            }
        }
        /// <summary>
        /// Copies one queried row into the response object and attaches the child lists given by
        /// the caller. The lists are assigned by reference, so later changes to them show through
        /// the result. Dates are written as yyyy-MM-dd. Amounts go through ValorPadrao with "n2"
        /// and PercScp with "n1". NfPreparada and Tributo come from further calls made once per
        /// record.
        /// </summary>
        private InfoPgto MontarInfoPgto(SelectInfoPgto regInfoPgto, List<DetDed> listaRetornoDetDed, List<RendIsento> listaRetornoRendIsento, List<InfoProcRet> listaRetornoInfoProcRet, List<InfoRRA> listaRetornoInfoRRA, List<InfoProcJud> listaRetornoInfoProcJud, List<InfoPgtoExt> listaInfoPgtoExt)
        {
            InfoPgto regInfoPgtoFinal = new InfoPgto();
            regInfoPgtoFinal.TpInscEstab = regInfoPgto.TpInscEstab;
            regInfoPgtoFinal.NrInscEstab = regInfoPgto.NrInscEstab;
            regInfoPgtoFinal.NmRazaoEstab = regInfoPgto.NmRazaoEstab;
            regInfoPgtoFinal.NroNFSe = regInfoPgto.NroNFSe;
            regInfoPgtoFinal.SerieNFSe = regInfoPgto.SerieNFSe;
            // ServicoNFSe is cut by Truncate(20) before being stored.
            regInfoPgtoFinal.ServicoNFSe = regInfoPgto.ServicoNFSe.Truncate(20);
            regInfoPgtoFinal.DtNFSe = regInfoPgto.DtNFSe.ToString("yyyy-MM-dd");
            regInfoPgtoFinal.DtFg = regInfoPgto.DtFg.ToString("yyyy-MM-dd");
            regInfoPgtoFinal.CompFp = regInfoPgto.CompFp;
            regInfoPgtoFinal.IndDecTerc = regInfoPgto.IndDecTerc;
            // The three amounts are first converted to strings with default ToString() and only
            // then formatted by ValorPadrao.
            regInfoPgtoFinal.VlrRendBruto = FatEfdReinfUtils.ValorPadrao((regInfoPgto.VlrRendBruto).ToString(), "n2");
            regInfoPgtoFinal.VlrRendTrib = FatEfdReinfUtils.ValorPadrao((regInfoPgto.VlrRendTrib).ToString(), "n2");
            regInfoPgtoFinal.VlrIR = FatEfdReinfUtils.ValorPadrao((regInfoPgto.VlrIR).ToString(), "n2");
            regInfoPgtoFinal.IndRRA = regInfoPgto.IndRRA;
            regInfoPgtoFinal.IndFciScp = regInfoPgto.IndFciScp;
            regInfoPgtoFinal.NrInscFciScp = regInfoPgto.NrInscFciScp;
            regInfoPgtoFinal.PercScp = FatEfdReinfUtils.ValorPadrao(regInfoPgto.PercScp, "n1");
            regInfoPgtoFinal.IndJud = regInfoPgto.IndJud;
            regInfoPgtoFinal.PaisResidExt = regInfoPgto.PaisResidExt;
            // The check on whether the note was already prepared is delegated to ReinfGerais,
            // receiving the raw row and BancoDeDados.
            regInfoPgtoFinal.NfPreparada = this.ReinfGerais.ObterSeNotaJaFoiPreparada(regInfoPgto, BancoDeDados);
            regInfoPgtoFinal.DetDed = listaRetornoDetDed;
            regInfoPgtoFinal.RendIsento = listaRetornoRendIsento;
            regInfoPgtoFinal.InfoProcRet = listaRetornoInfoProcRet;
            regInfoPgtoFinal.InfoRRA = listaRetornoInfoRRA;
            regInfoPgtoFinal.InfoProcJud = listaRetornoInfoProcJud;
            regInfoPgtoFinal.InfoPgtoExt = listaInfoPgtoExt;
            regInfoPgtoFinal.OrigemInfo = regInfoPgto.OrigemInfo;
            regInfoPgtoFinal.Tributo = ObterTributoInfoPgto(regInfoPgto);
            return regInfoPgtoFinal;
        }
    }
}
