/*
 * Turns stored EFD-Reinf payment data into InfoPgto objects for the 4020 event and builds the SQL
 * for the central payment listing. The InfoPgto readers first query the main rows through
 * DbContext.ObterLista. For each row they then run further queries, keyed by the payment id and
 * requestId, to fill the child lists: foreign payment data, judicial processes and retention
 * processes. Those three child readers return an empty list without querying when the id is blank
 * or "0". MontarSqlCentral builds one large query: an inner UNION of a branch read from
 * EFD_INFOPGTO and four branches made by AdicionarCamposNoSqlCentral, wrapped by an outer query
 * that joins event status and return data and groups the result. In that query, id, cnpjs and
 * dataPeriodo are quote-escaped before being pasted in, and the customer code enters only as a
 * parsed number.
 */
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.Infra.Modulos;
using System.Data;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4040;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4040;
using InfoPgto = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4020.InfoPgto;
using InfoPgtoExt = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4020.InfoPgtoExt;
using EndExt = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4020.EndExt;
using InfoProcJud = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4020.InfoProcJud;
using DespProcJud = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4020.DespProcJud;
using IdeAdv = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4020.IdeAdv;
using InfoProcRet = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4020.InfoProcRet;
using SelectInfoPgto = MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020.SelectInfoPgto;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4020
{
    public partial class FatEfdReinfEvtPgtoCredPJModulo : BaseModulo, IFatEFDReinfModulo
    {
        #region METODOS PARA CENTRAL

        /// <summary>
        /// Obter InfoPgto, caso tenha duplicatas, pegar apenas a primeira para poupar espaço
        /// </summary>
        /// <returns></returns>
        private List<SelectInfoPgto> CorrigirDuplicidadeInfoPgto(List<SelectInfoPgto> listaInfoPgto)
        {
            // DistinctBy keeps the first row met for each key of payment id, tax, note number,
            // series, taxable-event date and installment, so rows that differ only in other
            // columns collapse into one. Example: two rows with Id_InfoPgto 7, Tributo IR, note
            // 10, series 1, the same DtFG and NroParcela 1 but different amounts give one row, the
            // one that came first in query order.
            return listaInfoPgto
                .Select(x => new { x })
                .DistinctBy(x => new { x.x.Id_InfoPgto, x.x.Tributo, x.x.NroNfse, x.x.SerieNfse, x.x.DtFG, x.x.NroParcela })
                .Select(x => x.x).ToList();
        }

        /// <summary>
        /// Reads the payment rows for one beneficiary and establishment in the period, removes
        /// duplicates and expands each remaining row into a full InfoPgto with its IR/PCC values
        /// and child lists. The filter lists in param go both to MontarSqlEFDInfoPgto and into the
        /// bound parameters, so both must come from the same param object. The result keeps the
        /// query order of the deduplicated rows.
        /// </summary>
        private List<InfoPgto> ObterListaInfoPgto(string cnpjBenef, string nrInscEstab, FatEfdReinfParamInfoPgto param, string requestId, string perApur)
        {
            var listaInfoPgto = new List<InfoPgto>();
            // The anonymous object carries the bound values; nrInscEstab is given the property
            // name nrinscestab, while the other values keep their own names.
            var selectInfoPgto = base.DbContext.ObterLista<SelectInfoPgto>(
                MontarSqlEFDInfoPgto(param.IdsPgtos, param.NaturezasRends, param.Notas, param.Series),
                new
                {
                    cnpjBenef,
                    nrinscestab = nrInscEstab,
                    param.NaturezasRends,
                    param.IdsPgtos,
                    param.Notas,
                    param.Series,
                    requestId,
                    perApur,
                });

            // Duplicates are removed before the loop, so ObterValoresIrPcc and the child queries
            // inside MontarListasFilhasDeInfoPgto run once per distinct key and not once per raw
            // row.
            var listaInfoPgtoSemDuplicidade = CorrigirDuplicidadeInfoPgto(selectInfoPgto);
            foreach (var listaidpgto in listaInfoPgtoSemDuplicidade)
            {
                // Obter valores de IR e PCC:
                var valoresIrPcc = ObterValoresIrPcc(listaidpgto);
                // The IR/PCC values computed for this row are handed over together with the
                // nature-of-income list, the beneficiary and requestId, and the finished InfoPgto
                // comes back ready to add.
                var infoPgto = MontarListasFilhasDeInfoPgto(listaidpgto, param.NaturezasRends, cnpjBenef, requestId, valoresIrPcc);
                listaInfoPgto.Add(infoPgto);
            }
            return listaInfoPgto;
        }

        /// <summary>
        /// Send-path counterpart of ObterListaInfoPgto. Rows are selected by id_idepgto,
        /// beneficiary and requestId, with no deduplication and no IR/PCC lookup. Each row is
        /// expanded by MontarListasFilhasDeInfoPgtoEnvio using the single natRend given by the
        /// caller.
        /// </summary>
        private List<InfoPgto> ObterListaInfoPgtoEnvio(string id_idepgto, string cnpjBenef, string natRend, string requestId)
        {
            var listaInfoPgto = new List<InfoPgto>();
            var selectInfoPgtoEnvio = base.DbContext.ObterLista<SelectInfoPgto>(MontarSqlEFDInfoPgtoEnvio(),
                                                                                new { id_idepgto, cnpjBenef, requestId }).ToList();

            foreach (var listaidpgto in selectInfoPgtoEnvio)
            {
                var infoPgto = MontarListasFilhasDeInfoPgtoEnvio(listaidpgto, natRend, cnpjBenef, requestId);
                listaInfoPgto.Add(infoPgto);
            }
            return listaInfoPgto;
        }

        /// <summary>
        /// Returns the foreign-payment blocks for one payment id. A blank id or the text "0" means
        /// there is no stored payment, and an empty list is returned without touching the database.
        /// </summary>
        private List<InfoPgtoExt> ObterListaInfoPgtoExt(string iD_InfoPgto, string requestId)
        {
            if (!string.IsNullOrWhiteSpace(iD_InfoPgto) && !iD_InfoPgto.Equals("0"))
            {
                var listaInfoPgtoExt = new List<InfoPgtoExt>();
                var selectInfoPgtoExt = base.DbContext.ObterLista<InfoPgtoExt>(MontarSqlEFDInfoPgtoExt(iD_InfoPgto),
                                                                              new { iD_InfoPgto, requestId })
                                                                              .ToList();
                foreach (var x in selectInfoPgtoExt)
                {
                    // Each row is copied into a new InfoPgtoExt. The address list comes from a
                    // second query keyed only by iD_InfoPgto and requestId. That query therefore
                    // runs once per row, and every block in the list gets addresses chosen by the
                    // same criteria.
                    var infopgtoext = new InfoPgtoExt
                    {
                        IndNIF = x.IndNIF,
                        NifBenef = x.NifBenef,
                        RelFontPg = x.RelFontPg,
                        FrmTribut = x.FrmTribut,
                        EndExt = base.DbContext.ObterLista<EndExt>(MontarSqlEFDEndExt(iD_InfoPgto),
                                                                                                                                                                new { iD_InfoPgto, requestId })
                    };

                    listaInfoPgtoExt.Add(infopgtoext);
                }
                return listaInfoPgtoExt;
            }
            return new List<InfoPgtoExt>();
        }

        /// <summary>
        /// Builds the judicial-process entries for a payment id. It uses the same blank/"0" guard
        /// as the other child readers, returning an empty list in that case. For each process row,
        /// a DespProcJud list with exactly one element is built. It holds the cost and lawyer
        /// amounts and the lawyers read by that process's Id_InfoProcJud.
        /// </summary>
        private List<InfoProcJud> ObterInfoProcJud(string id_InfoPgto, string requestId)
        {
            if (!string.IsNullOrWhiteSpace(id_InfoPgto) && !id_InfoPgto.Equals("0"))
            {
                var infoProcJud = new List<InfoProcJud>();
                var selectInfoProcJud = base.DbContext.ObterLista<SelectInfoProcJud>(MontarSqlEFDInfoProcJud(id_InfoPgto),
                                                                                   new { id_InfoPgto, requestId });

                foreach (var x in selectInfoProcJud)
                {
                    var infoProcJudFinal = new List<DespProcJud>();
                    // Amounts pass through FatEfdReinfUtils.ValorPadrao with the "n2" format, the
                    // same format this file uses for every money value it maps. MontarSqlEFDIdeAdv
                    // takes no argument, so the process id reaches that query only as a bound
                    // parameter.
                    infoProcJudFinal.Add(new DespProcJud
                    {
                        VlrDespCustas = FatEfdReinfUtils.ValorPadrao(x.VlrDespCustas, "n2"),
                        VlrDespAdvogados = FatEfdReinfUtils.ValorPadrao(x.VlrDespAdvogados, "n2"),
                        IdeAdv = base.DbContext.ObterLista<IdeAdv>(MontarSqlEFDIdeAdv(),
                                                                                                                                                                                                                                                                                                                                               new { x.Id_InfoProcJud })
                    });

                    // The process fields are copied as read; only the expense sub-list is
                    // assembled here.
                    infoProcJud.Add(new InfoProcJud
                    {
                        NrProc = x.NrProc,
                        IndOrigRec = x.IndOrigRec,
                        CnpjOrigRecurso = x.CnpjOrigRecurso,
                        Descr = x.Descr,
                        DespProcJud = infoProcJudFinal,
                    });
                }
                return infoProcJud;
            }
            return new List<InfoProcJud>();
        }

        /// <summary>
        /// Reads the retention-suspension processes of one payment. A blank or "0" id gives an
        /// empty list with no query.
        /// </summary>
        private List<InfoProcRet> ObterListaInfoProcRet(string cnpjBenef, string natRend, string id_InfoPgto, string requestId)
        {
            if (!string.IsNullOrWhiteSpace(id_InfoPgto) && !id_InfoPgto.Equals("0"))
            {
                var listaInfoProcRet = new List<InfoProcRet>();
                // cnpjBenef and id_InfoPgto go to the SQL builder. cnpjBenef is not among the
                // bound parameters below, while natRend, id_InfoPgto and requestId are.
                var sql = MontarSqlEFDInfoProcRet(id_InfoPgto, cnpjBenef);
                var selectInfoProcRet = base.DbContext.ObterLista<SelectInfoProcRet>(sql,
                                                                                  new { natRend, id_InfoPgto, requestId });
                foreach (var x in selectInfoProcRet)
                {
                    // The twelve amounts (base, N and Dep values for IR, CSLL, Cofins and PP) are
                    // formatted by ValorPadrao with "n2". TpProcRet, NrProcRet and CodSusp are
                    // copied as read.
                    listaInfoProcRet.Add(new InfoProcRet
                    {
                        TpProcRet = x.TpProcRet,
                        NrProcRet = x.NrProcRet,
                        CodSusp = x.CodSusp,
                        VlrBaseSuspIR = FatEfdReinfUtils.ValorPadrao(x.VlrBaseSuspIR, "n2"),
                        VlrNIR = FatEfdReinfUtils.ValorPadrao(x.VlrNIR, "n2"),
                        VlrDepIR = FatEfdReinfUtils.ValorPadrao(x.VlrDepIR, "n2"),
                        VlrBaseSuspCSLL = FatEfdReinfUtils.ValorPadrao(x.VlrBaseSuspCSLL, "n2"),
                        VlrNCSLL = FatEfdReinfUtils.ValorPadrao(x.VlrNCSLL, "n2"),
                        VlrDepCSLL = FatEfdReinfUtils.ValorPadrao(x.VlrDepCSLL, "n2"),
                        VlrBaseSuspCofins = FatEfdReinfUtils.ValorPadrao(x.VlrBaseSuspCofins, "n2"),
                        VlrNCofins = FatEfdReinfUtils.ValorPadrao(x.VlrNCofins, "n2"),
                        VlrDepCofins = FatEfdReinfUtils.ValorPadrao(x.VlrDepCofins, "n2"),
                        VlrBaseSuspPP = FatEfdReinfUtils.ValorPadrao(x.VlrBaseSuspPP, "n2"),
                        VlrNPP = FatEfdReinfUtils.ValorPadrao(x.VlrNPP, "n2"),
                        VlrDepPP = FatEfdReinfUtils.ValorPadrao(x.VlrDepPP, "n2")
                    });
                }
                return listaInfoProcRet;
            }
            return new List<InfoProcRet>();
        }

        /// <summary>
        /// Quote-escapes a value meant to sit inside IN ('...') that may already hold several items
        /// joined by ','. It splits on that separator first so the delimiters survive, doubles
        /// every single quote inside each item, then rejoins. Example: "A','O'B" splits into "A"
        /// and "O'B", which become "A" and "O''B", giving "A','O''B". Null and empty come back
        /// unchanged.
        /// </summary>
        private static string EscaparListaSql(string valor)
        {
            if (string.IsNullOrEmpty(valor))
            {
                return valor;
            }
            return string.Join("','", valor.Split("','").Select(v => v.Replace("'", "''")));
        }

        /// <summary>
        /// Builds the central listing SQL for the given establishment CNPJs and taxable-event date
        /// range. cnpjs must be a ','-joined list, since it is pasted inside IN ('...'). When id is
        /// given, it limits the result to those event ids and also goes to RetonarLeftOuInnerJoin,
        /// which picks the join type used against the return table. dataPeriodo is matched against
        /// PERAPUR. codFornecedor reaches only the four generated branches, as a customer filter.
        /// </summary>
        private string MontarSqlCentral(string id, DateTime? dataInicial = null, DateTime? dataFinal = null, string cnpjs = null, string dataPeriodo = "", string codFornecedor = "")
        {
            // Escaping happens once here, before the values reach both this text and the branch
            // builders. The builders therefore get escaped values, and escaping them again would
            // turn O''B into O''''B.
            id = EscaparListaSql(id);
            cnpjs = EscaparListaSql(cnpjs);
            dataPeriodo = EscaparListaSql(dataPeriodo);

            // The first UNION branch reads stored EFD_INFOPGTO rows. It joins each one to the
            // newest EFD_NFS id per document, series, inscription and note text, and keeps only
            // inscriptions longer than 11 characters. It keeps the highest ID_INFOPGTO per note,
            // series, service, note date, taxable-event date and establishment. It drops notes
            // matched in FAT_MOVIMENTO_CAPA with CANCELAR 'E' and STATUS 'F' for the same
            // establishment. UNION removes identical rows across branches, and each branch must
            // give the same columns in the same order as this one.
            var sql = $@" SELECT  X.TRIBUTO                                   as TRIBUTO
                                 ,X.EMPRESA                                   as EMPRESA
                                 ,X.REVENDA                                   as REVENDA
                                 ,X.CNPJ_REVENDA                              as CNPJ_REVENDA
                                 ,X.RAZAO_SOCIAL_REVENDA                      as RAZAO_SOCIAL_REVENDA
                                 ,X.NUMERO_NOTA_FISCAL                        as NUMERO_NOTA_FISCAL
                                 ,X.SERIE_NOTA_FISCAL                         as SERIE_NOTA_FISCAL
                                 ,X.TIPO_TRANSACAO                            as TIPO_TRANSACAO
                                 ,X.CONTADOR                                  as CONTADOR
                                 ,X.FORNECEDOR                                as FORNECEDOR
                                 ,X.CODIGOS_PAGTO_IR_REINF                    as NatRend
                                 ,coalesce(X.OBSERVACAO, ' ')                 as Observ
                                 ,coalesce(X.SERVICONFSE, ' ')                as SERVICONFSE
                                 ,X.DTNFSE                                    as DTNFSE
                                 ,X.DTFG                                      as DTFG
                                 ,X.CGC_FORN                                  as CGC_FORN
                                 ,coalesce(X.AGREGAR_PCC,'A')                 as AGREGAR_PCC
                                 ,coalesce(X.ID, ' ')                         as ID
                                 ,X.NRO_PAGAMENTO                             as NRO_PAGAMENTO
                                 ,coalesce(X.DUPLICATA, '0')                  as DUPLICATA
                                 ,coalesce(EER.NRRECIBO, ' ')                 as NRRECIBO
                                 ,EVRET.STATUS                                as STATUSEVTRET
                                 ,EVEN.CDRETORNO                              as STATUSEVENTO
                                 ,coalesce(EVRET.PROTOCOLO_ENVIO,' ')         as PROTOCOLOENVIO
                                 ,coalesce(X.VAL_IMPOSTO_RENDA,0)             as VAL_IMPOSTO_RENDA
                                 ,X.VAL_TOTAL_PCC                             as VAL_TOTAL_PCC
                                 ,coalesce(X.VAL_BASE_IR,0)                   as VAL_BASE_IR
                                 ,coalesce(X.VAL_BASE_CSLL,0)                 as VAL_BASE_CSLL
                                 ,coalesce(X.VAL_CSLL,0)                      as VAL_CSLL
                                 ,coalesce(X.VAL_BASE_COFINS,0)               as VAL_BASE_COFINS
                                 ,coalesce(X.VAL_COFINS,0)                    as VAL_COFINS
                                 ,coalesce(X.VAL_BASE_PIS,0)                  as VAL_BASE_PIS
                                 ,coalesce(X.VAL_PIS,0)                       as VAL_PIS
                                 ,coalesce(X.NF_DESPESA_VAL_LIQUIDO,' ')      as NF_DESPESA_VAL_LIQUIDO
                                 ,coalesce(X.NF_DESPESA_ABATEU_PCC,' ')       as NF_DESPESA_ABATEU_PCC
                                 ,coalesce(X.ORIGEM,'')                       as ORIGEM
                                 ,X.NF_PREPARADA                              as NF_PREPARADA
                                 ,CAST(MAX(X.TOTAL_NOTA_FISCAL) as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15, 2)) as TOTAL_NOTA_FISCAL
                                 ,CAST(MAX(X.VALOR_PAGO) as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15, 2)) as VALOR_PAGO
                                 ,CAST(MAX(X.VALOR_PARCELA) as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15, 2)) as VALOR_PARCELA
                                 ,CAST(MAX(X.TOTAL_PARCELAS) as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15, 2)) as TOTAL_PARCELAS
                                 ,coalesce(X.DEDUZIR_IR_PRIMEIRA_PARCELA,'N') as DEDUZIRIRPRIMEIRAPARCELA
                          FROM (SELECT EIP.TRIBUTO                               as TRIBUTO
                                       ,GRE.EMPRESA                              as EMPRESA
		                               ,GRE.REVENDA                              as REVENDA
                                       ,GRE.CNPJ                                 as CNPJ_REVENDA
						               ,GRE.RAZAO_SOCIAL                         as RAZAO_SOCIAL_REVENDA
		                               ,EIP.NRONFSE                              as NUMERO_NOTA_FISCAL
		                               ,EIP.SERIENFSE                            as SERIE_NOTA_FISCAL
		                               ,''                                       as TIPO_TRANSACAO
		                               ,0                                        as CONTADOR
		                               ,FPJ.CLIENTE                              as FORNECEDOR
                                       ,coalesce(EDP.NATREND, '0')               as CODIGOS_PAGTO_IR_REINF
                                       ,EN.OBS                                   as OBSERVACAO
                                       ,{FatEfdReinfUtils.RetonarTipoDeDadoData(BancoDeDados, "EIP.DTNFSE")} as DTNFSE 
                                       ,{FatEfdReinfUtils.RetonarTipoDeDadoData(BancoDeDados, "EIP.DTFG")} as DTFG
                                       ,COALESCE(EIP.VlrRendBruto, 0)            as TOTAL_NOTA_FISCAL
                                       ,0                                        as VALOR_PAGO
                                       ,0                                        as VALOR_PARCELA
                                       ,0                                        as TOTAL_PARCELAS
                                       ,EN.NRINSC                                as CGC_FORN
						               ,FPJ.FAT_AGREGAR_PCC_REINF                as AGREGAR_PCC
		                               ,coalesce(EN.ID, ' ')                     as ID
                                       ,EIP.SERVICONFSE                          as SERVICONFSE
                                       ,0                                        as NRO_PAGAMENTO
                                       ,'0'                                      as DUPLICATA
                                       ,EIP.VLRIR                                as VAL_IMPOSTO_RENDA
                                       ,0                                        as VAL_TOTAL_PCC
                                       ,EIP.VLRBASEIR                            as VAL_BASE_IR
                                       ,EIP.VLRBASECSLL                          as VAL_BASE_CSLL 
                                       ,EIP.VLRCSLL                              as VAL_CSLL
                                       ,EIP.VLRBASECOFINS                        as VAL_BASE_COFINS
                                       ,EIP.VLRCOFINS                            as VAL_COFINS
                                       ,EIP.VLRBASEPP                            as VAL_BASE_PIS
                                       ,EIP.VLRPP                                as VAL_PIS
                                       ,''                                       as NF_DESPESA_VAL_LIQUIDO
                                       ,''                                       as NF_DESPESA_ABATEU_PCC
                                       ,EIP.ORIGEM_INFO                          as ORIGEM
                                       ,EIP.NF_PREPARADA                         as NF_PREPARADA
                                       ,'N'                                      as DEDUZIR_IR_PRIMEIRA_PARCELA
                                FROM EFD_INFOPGTO EIP
		                            JOIN EFD_IDEPGTO EDP ON (EDP.ID_IDEPGTO = EIP.ID_IDEPGTO)
                                    JOIN(SELECT MAX(F.ID) ID, F.NUMDOCTO, F.SERIE, F.NRINSC, F.OBS
                                         FROM EFD_NFS F
                                         {FatEfdReinfUtils.RetonarLeftOuInnerJoin(id)} JOIN EFD_EVTRET_RETORNO R ON(F.ID = R.ID_EVENTO AND R.PERAPUR = '{dataPeriodo}')
                                         GROUP BY F.NUMDOCTO, F.SERIE, F.NRINSC, F.OBS) EN ON (EN.NUMDOCTO = EIP.NRONFSE AND  EN.SERIE = EIP.SERIENFSE)
                                    JOIN EFD_EVTRET_RETORNO EER ON (EER.ID_EVENTO = EN.ID AND EER.CNPJCPFBENEF = EN.NRINSC)
                                    INNER JOIN (SELECT F.EMPRESA, F.REVENDA, F.CNPJ, F.RAZAO_SOCIAL FROM GER_REVENDA F) GRE ON (GRE.CNPJ = EIP.NRINSCESTAB)
                                    LEFT JOIN (SELECT F.CLIENTE, F.CGC, F.FAT_AGREGAR_PCC_REINF FROM FAT_PESSOA_JURIDICA F) FPJ ON (FPJ.CGC = EN.NRINSC) 
                                WHERE {FatEfdReinfUtils.RetonarTipoDeLengthCorreto(BancoDeDados, "EN.NRINSC")} > 11 
                                  AND GRE.CNPJ in ('{cnpjs}')
                                  AND {FatEfdReinfUtils.RetonarTipoDeDadoData(BancoDeDados, "EIP.DTFG")} between {CNPUtils.DataHoraPSql(dataInicial, BancoDeDados)}
                                                      AND {CNPUtils.DataHoraPSql(dataFinal, BancoDeDados)}
                                  AND EIP.ID_INFOPGTO IN (SELECT MAX(I.ID_INFOPGTO)
                                                          FROM EFD_INFOPGTO I
                                                          GROUP BY I.NRONFSE, I.SERIENFSE, I.SERVICONFSE, I.DTNFSE, I.DTFG, I.NRINSCESTAB)
                                  AND NOT EXISTS (SELECT 1 FROM FAT_MOVIMENTO_CAPA FMC, FAT_PESSOA_JURIDICA FPJ, GER_REVENDA GER
							                               WHERE FMC.CLIENTE = FPJ.CLIENTE
                                                             AND CAST(FMC.NUMERO_NOTA_FISCAL AS VARCHAR(12)) = EN.NUMDOCTO
                                                             AND FMC.SERIE_NOTA_FISCAL = EN.SERIE
							                                 AND FPJ.CGC = EN.NRINSC
                                                             AND GER.EMPRESA = FMC.EMPRESA
                                                             AND GER.REVENDA = FMC.REVENDA
                                                             AND FMC.CANCELAR = 'E'
                                                             AND FMC.STATUS = 'F'
							                                 AND GER.CNPJ = EIP.NRINSCESTAB)
                                GROUP BY EIP.TRIBUTO
                                         ,GRE.EMPRESA
			                             ,GRE.REVENDA
			                             ,GRE.CNPJ
			                             ,GRE.RAZAO_SOCIAL
			                             ,EIP.NRONFSE
			                             ,EIP.SERIENFSE
			                             ,FPJ.CLIENTE
			                             ,EDP.NATREND
			                             ,EN.OBS
                                         ,{FatEfdReinfUtils.RetonarTipoDeDadoData(BancoDeDados, "EIP.DTNFSE")}
                                         ,{FatEfdReinfUtils.RetonarTipoDeDadoData(BancoDeDados, "EIP.DTFG")}
                                         ,COALESCE(EIP.VlrRendBruto, 0)
			                             ,EN.NRINSC
			                             ,FPJ.FAT_AGREGAR_PCC_REINF
			                             ,coalesce(EN.ID, ' ')
			                             ,EIP.SERVICONFSE
                                         ,EIP.ORIGEM_INFO
                                         ,EIP.NF_PREPARADA
			                             ,EIP.VLRIR    
			                             ,EIP.VLRBASEIR    
			                             ,EIP.VLRBASECSLL  
			                             ,EIP.VLRCSLL      
			                             ,EIP.VLRBASECOFINS
			                             ,EIP.VLRCOFINS    
			                             ,EIP.VLRBASEPP      
			                             ,EIP.VLRPP        
                                UNION  
                                        {AdicionarCamposNoSqlCentral("IR", id, dataPeriodo, dataInicial, dataFinal, cnpjs, codFornecedor)}
                                UNION
                                        {AdicionarCamposNoSqlCentral("PCC", id, dataPeriodo, dataInicial, dataFinal, cnpjs, codFornecedor)}
                                UNION
                                        {AdicionarCamposNoSqlCentral("PCC_AD", id, dataPeriodo, dataInicial, dataFinal, cnpjs, codFornecedor)}
                                UNION
                                        {AdicionarCamposNoSqlCentral("SEM", id, dataPeriodo, dataInicial, dataFinal, cnpjs, codFornecedor)}
                ) X
                        LEFT JOIN FAT_TIPO_TRANSACAO FTT ON(X.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO
                                                    AND FTT.TIPO = 'E'
                                                    AND FTT.UTILIZA_DESPESAS = 'S')
                        LEFT JOIN (SELECT MAX(E.ID_EVTRET) ID_EVTRET, E.ID_EVENTO FROM EFD_EVTRETTPEVENTOS E GROUP BY E.ID_EVENTO) EVE ON (EVE.ID_EVENTO = X.ID)
                        LEFT JOIN EFD_EVTRET EVRET ON (EVRET.ID_EVTRET = EVE.ID_EVTRET)
                        LEFT JOIN EFD_EVTRET_RETORNO EER ON (EER.ID_EVENTO = X.ID)
                        LEFT JOIN EFD_EVENTOS EVEN ON (EVEN.IDEVENTO = X.ID) 
                        WHERE 1 = 1              
                          AND X.CNPJ_REVENDA in ('{cnpjs}')
                          AND X.DTFG between {CNPUtils.DataHoraPSql(dataInicial, BancoDeDados)}
                                     AND {CNPUtils.DataHoraPSql(dataFinal, BancoDeDados)}";

            // The outer WHERE already limits every branch to the requested CNPJs and DTFG range;
            // when id is given, this clause also keeps only rows whose event id is in that
            // ','-joined list. STATUSEVTRET and PROTOCOLOENVIO come from the EFD_EVTRET with the
            // highest ID_EVTRET per event.
            if (!string.IsNullOrWhiteSpace(id))
            {
                sql += @" 
 AND X.ID in ('" + id + @"') ";
            }

            // Each selected column outside MAX appears here, as SQL grouping requires, so rows
            // that differ only in the four amount columns merge, keeping the largest of each.
            // Example: two union rows for the same note with TOTAL_NOTA_FISCAL 100.00 and 0 give
            // one row with 100.00, cast to a (15,2) numeric type whose name depends on
            // BancoDeDados.
            sql += @" GROUP BY X.EMPRESA
                                ,X.REVENDA
                                ,X.CNPJ_REVENDA
                                ,X.RAZAO_SOCIAL_REVENDA
                                ,X.NUMERO_NOTA_FISCAL
                                ,X.SERIE_NOTA_FISCAL
                                ,X.TIPO_TRANSACAO
                                ,X.CONTADOR
                                ,X.CGC_FORN
 		                        ,X.AGREGAR_PCC
                                ,X.FORNECEDOR
                                ,X.CODIGOS_PAGTO_IR_REINF
                                ,X.OBSERVACAO
                                ,X.DTNFSE
                                ,X.ID
                                ,X.DTFG
                                ,EVRET.STATUS
                                ,EVRET.PROTOCOLO_ENVIO
                                ,X.SERVICONFSE
                                ,EER.NRRECIBO
                                ,EVEN.CDRETORNO
                                ,X.TRIBUTO
                                ,X.NRO_PAGAMENTO
                                ,X.DUPLICATA
                                ,X.VAL_IMPOSTO_RENDA
                                ,X.VAL_TOTAL_PCC
                                ,X.VAL_BASE_IR
                                ,X.VAL_BASE_CSLL
                                ,X.VAL_CSLL
                                ,X.VAL_BASE_COFINS
                                ,X.VAL_COFINS
                                ,X.VAL_BASE_PIS
                                ,X.VAL_PIS
                                ,X.NF_DESPESA_VAL_LIQUIDO
                                ,X.NF_DESPESA_ABATEU_PCC
                                ,X.ORIGEM
                                ,X.NF_PREPARADA
                                ,X.DEDUZIR_IR_PRIMEIRA_PARCELA";

            // Only the log label differs between these cases; the returned SQL text is the same
            // either way.
            if (string.IsNullOrWhiteSpace(codFornecedor))
            {
                GravarLog.GravarLogSQLeJSON(sql, "01-4020-MontarSqlCentral - Sem o cliente na seleção ");
            }
            else
            {
                GravarLog.GravarLogSQLeJSON(sql, "01-4020-MontarSqlCentral - Com o cliente na seleção ");
            }

            return sql;
        }

        /// <summary>
        /// Returns the customer filter for a generated branch. It returns an empty string when
        /// codFornecedor is blank, exactly "0", or not a whole number after trimming. The parsed
        /// long is appended, not the raw text. Example: " 123 " gives " AND FMC.CLIENTE = 123", and
        /// "12a" gives "". Only the exact text "0" counts as no filter, so "00" gives " AND
        /// FMC.CLIENTE = 0". The fragment starts with AND and names FMC, so it fits only after a
        /// WHERE clause in which FMC is in scope.
        /// </summary>
        private string AdicionarCodClienteNaSelecaoSqlCentral(string codFornecedor)
        {
            return (string.IsNullOrWhiteSpace(codFornecedor) || codFornecedor.Equals("0") || !long.TryParse(codFornecedor.Trim(), out var codigoCliente)) ? "" : " AND FMC.CLIENTE = " + codigoCliente;
        }

        /// <summary>
        /// Assembles one UNION branch in the fixed order of SELECT, field list, FROM part, optional
        /// customer filter and GROUP BY, each chosen by tipoReg. TRIBUTO is the literal tipoReg,
        /// and the outer query groups by TRIBUTO, so rows from different generated branches never
        /// merge with each other. The customer filter must stay between the FROM part and the GROUP
        /// BY, or its AND would fall outside the WHERE.
        /// </summary>
        private string AdicionarCamposNoSqlCentral(string tipoReg, string id, string dataPeriodo, DateTime? dataInicial, DateTime? dataFinal, string cnpjs, string codFornecedor)
        {
            var sql = @$"SELECT '{tipoReg}'                  as TRIBUTO
                      {AdicionarCamposDoSelectNoSqlCentral(tipoReg)}
                      {AdicionarCamposDoFromNoSqlCentral(tipoReg, id, dataPeriodo, dataInicial, dataFinal, cnpjs)}
                      {AdicionarCodClienteNaSelecaoSqlCentral(codFornecedor)}
                      {AdicionarCamposDoGroupByNoSqlCentral(tipoReg)}";
            return sql;
        }
        #endregion
    }
}
