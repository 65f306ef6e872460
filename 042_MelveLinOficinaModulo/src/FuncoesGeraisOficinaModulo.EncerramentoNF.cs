/*
 * Closes a service order after its invoice, inside one database transaction that is opened at the
 * start and committed once at the end. It first resolves the selected contacts and orders. It then
 * reads the invoice header and workshop parameters to decide whether the warranty services count
 * as generated. Next it marks the services and parts of the type being closed, advances
 * brand-specific warranty requests and writes movement records. When no other request or
 * deductible is open, it closes estimates, attendances, contacts and the order, records a CRM
 * action and posts vehicle data. Failing statements clear the returned flag, while an escaping
 * exception rolls everything back.
 */
using System;
using System.Data.Common;
using System.Text.RegularExpressions;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculo.CicloVida;
using MelveLin.Fabrica.Ralretor.Modulo;

// ReSharper disable once CheckNamespace
namespace MelveLin.Oficina.Modulo
{
    #region FuncoesGeraisOficina

    public partial class FuncoesGeraisOficinaModulo : BaseModulo
    {
        /// <summary>
        /// Rotina de encerrar Nota FIscal
        /// </summary>
        public bool EncerraNotaFiscal(int empresa, int revenda, int nroOs, long nroNf, int contador, long contato, string tipoServicoOS, string chassi, string serieNf, string tipoTransacao, string banco, string dtaEncerramento, string marca, string tipoPeca = "null")
        {
            // This object is built once, before the transaction starts. It is used only in the
            // RALRETOR, CHRY and JEEP branch, where AtualizaCRMFCA is called once per selected
            // row. That call receives only the model and no transaction argument, unlike every
            // DbContext call in this method.
            var lanreriaParametroModulo = new LanreriaParametroModulo();
            DbTransaction tran = null;
            // The transaction is opened before the try block starts, so an exception thrown by
            // BeginTrasaction leaves the method directly and never reaches the rollback catch.
            // From here on every query and command receives tran. The method then ends in one of
            // three ways: a single commit, the rollback in the outer catch, or the rollback before
            // the early GM return.
            tran = DbContext.BeginTrasaction();
            // This receives the same DbContext and tran as every other step. It is used only near
            // the end, where CalculaPeriodicos runs once per selected row to recompute the
            // maintenance schedules of each chassis.
            var plano = new CalculaPeriodicoTransacionada(DbContext, tran);
            // This is set when any selected order has a deductible greater than zero in situation
            // 1 or 8. Together with possuiSolicitacaoAberta it decides between the full close and
            // the SCA partial close.
            var possuiFranquia = false;
            // This is set when any selected contact still has a request of another type in
            // situation 6. A single such request blocks the full close of estimates, attendances,
            // contacts and the order.
            var possuiSolicitacaoAberta = false;
            var recallAtualiza = false;
            // This holds whether UTILIZA_GAR_RECALL is 'S'. It feeds only the condition that turns
            // type X into G.
            var utilizaRecall = false;
            // This starts from INTEGRA_OS_INTERNA and is then cleared by several checks: a missing
            // expense code, the vehicle module's own category, an industrialization record, or no
            // category at all. An internal cost is posted to the vehicle only if the flag survives
            // all of them.
            var encerraRecall = false;
            // This holds whether BUSCA_DESPESA_EMPRESAS is 'S'. When it is false, both vehicle
            // lookups add a filter on the current company. When it is true, they search every
            // company.
            var usaParamValFranquia = false;
            int? nroPedido;
            // This receives CATEGORIA_OS from VEI_PARAMETRO. Orders whose category equals it post
            // no vehicle cost. The comparison goes through GetValueOrDefault(0), so a missing
            // value compares as 0.
            nroPedido = null;
            int? nroPedidoPendente;
            // This receives CATEGORIA_OS_PDI from OFI_PARAMETRO, converted to an int. It stays
            // null when the parameter is null or empty. A null never equals the order category, so
            // recallAtualiza then stays false.
            nroPedidoPendente = null;
            int? nroCodigoNotaSaida;
            // This receives the DESPESA code from VEI_PARAMETRO and becomes the expense code of
            // the vehicle cost row. It is reset to 0 just before the parameter is read.
            nroCodigoNotaSaida = null;
            int? usuario;
            // This is filled only inside the full-close branch, from USUARIO_ABRIU of the contact,
            // or with 0 when the contact row is missing. Outside that branch it keeps null, and
            // that null is what the delivery-revision update binds as the user.
            usuario = null;
            // This is the reason code sent with each CRM update. It stays 0 unless the contact's
            // sale reason maps to a stored code.
            var codigoMotivo = 0;
            // This is the 1-based position used to walk the comma-separated contact list in the
            // CITR/PEUG branch.
            var indice = 0;
            // This holds the column pair set to 9 with the closing date, chosen by type I, E, G, R
            // or F.
            var camposServico = "";
            // This holds the observation text written to an existing movement record. It is
            // rebuilt for each row of the selection.
            var integraCrm = "";
            // This is the CRM product identifier. It is taken from the labor record, or else from
            // the API product table by the first seven characters of the product code.
            var produtoComprado = "";
            // This is reused to hold, as a string, the next ID_INTERNO for a queued Xentry job.
            var integraSOB = "";
            // This is the text returned by EnviaAgendamentoSOB. When it is not empty, it is
            // written to the attendance with the prefix "SOB - ".
            var retornoSob = "";
            // This receives the comma-separated contacts returned by RetornaContatosOSSelec
            // through ref. When the lookup leaves it empty, it falls back to the contact passed
            // in.
            var contatosOsSelec = "";
            // This is the closing timestamp written to DTA_HORA_ENCERRAMENTO. Every path of the
            // date choice assigns it before that update reads it.
            DateTime km;
            // This is true when a request of the closed type uses a revision service. It is
            // recomputed for each selected row just before the VW revision cleanup.
            var ehServicoRevisao = false;
            // This is set when the invoice header joins a free-description row. In that case the
            // service type is taken from the invoice instead of the argument.
            var geracaoOs = false;
            // This records that type X was switched to G, so that the parts update keeps only
            // third-party return parts.
            var trocaTipoServ = false;
            // This holds GERA_NFPECAS_CLI_BAIXAEST as text. Only "S" leads to the finer check of
            // whether the warranty services are generated.
            var exportacaoEW = "";
            // This holds TIPO_OS of the finished invoice header. It stays empty when no finished
            // header matches the invoice key.
            var tipoOsNota = "";
            // This holds the comma-separated order numbers of the selection, filled through ref.
            // When the lookup leaves it empty, it falls back to nroOs.
            var nroOsSelecionadas = "";
            // This is the central gate, and almost every write below runs only when it is true. It
            // is false only on the warranty path when the parameter is "S", the invoice was not
            // generated from a free description, and the order still has parts of a warranty-type
            // service.
            var servicoGarantiaGerado = false;
            // This holds extra filter text for SCA type C. It stays empty for every other brand
            // and type, so appending it changes nothing in their statements.
            var nroOsSelecionadasQuery = "";
            // This decides the SCA partial close, which sets SITUACAO_OS to 8 when the full close
            // is blocked.
            var alteraSituacaoScania = false;
            // This is the overall result flag. It starts true, and each inner catch, or the check
            // that finds no open service on the selected orders, sets it to false.
            var transacao = true;
            // This filter applies only to brand SCA with service type C. It adds a comparison of
            // 'C' concatenated with NRO_SOLICITACAO against :tipoServicoOS, so only the request
            // whose number matches is closed.
            if (marca == "SCA" && tipoServicoOS == "C")
            {
                // {ALIAS_SUBSTITUIR} is a placeholder. Each query replaces it with a table alias,
                // or with an empty string when the statement has a single table. It must stay
                // unreplaced here because every caller chooses its own alias.
                nroOsSelecionadasQuery =
                    " and CAST(CONCAT('C', {ALIAS_SUBSTITUIR} NRO_SOLICITACAO) as VARCHAR(6)) = :tipoServicoOS ";
            }
            // Everything from here to the commit shares one try block. An exception that no inner
            // try/catch handles jumps to the outer catch. That catch rolls back all work,
            // including updates that had already succeeded.
            try
            {
                /* verifica o tipo da marca da revenda que esta usando o sistema */
                var marcaSistema = DbContext.Obter<string>("SELECT TIPO_MARCA from GER_REVENDA where EMPRESA = :empresa and REVENDA = :revenda", new { empresa,  revenda }, tran, commandType: null, buffered: false);

                /* obtendo os contatos e numeros das OS do banco de dados */
                RetornaContatosOSSelec(empresa,
                                       revenda,
                                       contato, marca, ref contatosOsSelec, ref nroOsSelecionadas);
                // When the lookup returns no contacts, the method falls back to the single contact
                // passed in. The IN :contatosSelec filters below then still target at least that
                // contact.
                if (string.IsNullOrEmpty(contatosOsSelec))
                {
                    // Example: contato 5531 with no lookup result makes contatosOsSelec "5531", so
                    // listaContatosSelec below has exactly one element.
                    contatosOsSelec = contato.ToString();
                }

                // When the lookup returns no order numbers, the method falls back to the order
                // passed in. Every NRO_OS IN :osSelec statement below then still has a value to
                // bind.
                if (string.IsNullOrEmpty(nroOsSelecionadas))
                {
                    // Example: nroOs 1200 gives "1200". The two fallbacks are independent, so the
                    // contacts may come from the lookup while the orders come from the argument,
                    // or the other way round.
                    nroOsSelecionadas = nroOs.ToString();
                }
                // Both lists are bound item by item, so each contact and order is matched.
                var listaContatosSelec = Array.ConvertAll(contatosOsSelec.Split(','), c => c.Trim());
                // Example: "101, 102" splits into "101" and " 102", and Trim turns these into
                // "101" and "102". The elements stay strings, so each one is bound as a string
                // value in the IN lists.
                var listaOsSelec = Array.ConvertAll(nroOsSelecionadas.Split(','), o => o.Trim());
                // The DISTINCT subquery collapses the free-description lines to one row per
                // invoice key. The left join therefore adds at most one row per header, and
                // Empresa serves only as a presence marker.
                const string sqlObterMovimentoCapa =
                    "select FMC.TIPO_OS TipoOs,\n" +
                    "       FMD.EMPRESA Empresa\n" +
                    "  from FAT_MOVIMENTO_CAPA FMC\n" +
                    "       left join (select DISTINCT EMPRESA, REVENDA, NUMERO_NOTA_FISCAL,\n" +
                    "                                  SERIE_NOTA_FISCAL, TIPO_TRANSACAO,\n" +
                    "                                  CONTADOR\n" +
                    "                    from FAT_MOVIMENTO_DESC_LIVRE) FMD\n" +
                    "                      on (FMD.EMPRESA = FMC.EMPRESA\n" +
                    "                     and FMD.REVENDA = FMC.REVENDA\n" +
                    "                     and FMD.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL\n" +
                    "                     and FMD.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL\n" +
                    "                     and FMD.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO\n" +
                    "                     and FMD.CONTADOR = FMC.CONTADOR)\n" +
                    " where FMC.EMPRESA = :empresa\n" +
                    "   and FMC.REVENDA = :revenda\n" +
                    "   and FMC.NUMERO_NOTA_FISCAL = :nroNf\n" +
                    "   and FMC.SERIE_NOTA_FISCAL = :serieNf\n" +
                    "   and FMC.TIPO_TRANSACAO = :tipoTransacao\n" +
                    "   and FMC.CONTADOR = :contador\n" +
                    "   and FMC.STATUS = 'F'";
                // This reads the invoice header only when its STATUS is 'F'. If no row matches,
                // tipoOsNota stays empty and geracaoOs stays false.
                var movimentoCapa = DbContext.Obter<DTO.Models.Oficina.OfiMovimentoCapaAux>(sqlObterMovimentoCapa, new { empresa, revenda, nroNf, serieNf, tipoTransacao, contador }, tran, commandType: null, buffered: false);
                // Without a finished header, both values keep their defaults. The warranty check
                // below then depends only on the brand and the type passed in.
                if (movimentoCapa != null)
                {
                    // Only the header type "G", or SCA with type C, sends the method into the
                    // warranty generation check below.
                    tipoOsNota = movimentoCapa.TipoOs;
                    // The left join fills Empresa only when FAT_MOVIMENTO_DESC_LIVRE has a
                    // matching row. A positive value therefore means the invoice came from a
                    // free-description warranty note, and in that case the order's services are
                    // already generated.
                    if (movimentoCapa.Empresa > 0)
                    {
                        // geracaoOs matters only when GERA_NFPECAS_CLI_BAIXAEST is "S". In that
                        // case it skips the parts query and takes the type from the invoice.
                        geracaoOs = true;
                    }
                }
                /* obtendo parametros utiliza garantia recall, emite NF garantia, gera NF pecas cli */
                const string obterParametros =
                    " SELECT UTILIZA_GAR_RECALL UtilizaGarRecall,\n" +
                    "        EMITIR_NFDESCLIVR_GARANTIA EmitirNFDescLivrGarantia,\n" +
                    "        TIPO_TRANSACAO_NFDESCLGAR TipoTransacaoNfDescLgar,\n" +
                    "        GERA_NFPECAS_CLI_BAIXAEST GeraNfPecasCliBaixaEst\n" +
                    "   from OFI_PARAMETRO\n" +
                    "  where EMPRESA = :empresa\n" +
                    "    and REVENDA = :revenda";

                // OFI_PARAMETRO must have a row for this company and branch. A null result fails
                // on the next line, and the catch then rolls back the whole closing.
                var parametrosOfi = DbContext.Obter<DTO.Models.Oficina.OfiParametroAux>(obterParametros, new { empresa, revenda }, tran, commandType: null, buffered: false);

                // The value is converted to text so it can be compared with the string "S" below.
                // Any other value counts as not enabled.
                exportacaoEW = parametrosOfi.GeraNfPecasCliBaixaEst.ToString();
                // Without the parentheses this reads as tipoOsNota == "G" OR (marca == "SCA" AND
                // tipoServicoOS == "C"), because && binds tighter than ||.
                if (tipoOsNota == "G" || marca == "SCA" && tipoServicoOS == "C")
                {
                    // When the parameter that generates customer parts notes on stock write-off is
                    // not "S", the warranty services are treated as already generated.
                    if (exportacaoEW == "S")
                    {
                        // Example: header type "G", parameter "S" and a free-description row set
                        // servicoGarantiaGerado to true and replace tipoServicoOS with "G".
                        if (geracaoOs)
                        {
                            servicoGarantiaGerado = true;
                            // For a note generated from a free description, the service type comes
                            // from the invoice header instead of the argument. Every later filter
                            // then closes the type that was actually invoiced.
                            tipoServicoOS = tipoOsNota;
                        }
                        else
                        {
                            // This looks only at the order passed in (nroOs), not at the whole
                            // selection. It checks for parts whose service maps to workshop type
                            // 'G'.
                            const string sqlExisteServGarantia =
                                "select 1\n" +
                                "  from OFI_PECA_OS OPO\n" +
                                " where OPO.EMPRESA = :empresa\n" +
                                "   and OPO.REVENDA = :revenda\n" +
                                "   and OPO.NRO_OS = :nroOs\n" +
                                "   and OPO.TIPO_SERVICO in (select OTS.TIPO_SERVICO from OFI_TIPO_SERVICO OTS\n" +
                                "                             where OTS.EMPRESA = OPO.EMPRESA\n" +
                                "                               and OTS.REVENDA = OPO.REVENDA\n" +
                                "                               and OTS.TIPO_SERVICO_OS = 'G')";
                            // Any returned row gives a non-empty value, and no row leaves it null
                            // or empty. That is the only distinction used.
                            var existeServGarantia = DbContext.Obter<string>(sqlExisteServGarantia, new { empresa, revenda, nroOs }, tran, commandType: null, buffered: false);

                            // If any part of this order belongs to a warranty-type service, the
                            // warranty services are considered not generated yet. In that case all
                            // closing steps guarded by servicoGarantiaGerado are skipped.
                            var verificaServico = !string.IsNullOrEmpty(existeServGarantia);
                            // Example: one warranty part found gives verificaServico true and
                            // servicoGarantiaGerado false. Nothing guarded by the flag then runs,
                            // and the result stays true unless another step fails.
                            servicoGarantiaGerado = !verificaServico;
                        }
                    }
                    else
                    {
                        // When the parameter is not "S", the warranty services count as generated
                        // and the normal close runs.
                        servicoGarantiaGerado = true;
                    }
                }
                else
                {
                    // Every header type other than "G", outside the SCA type C case, goes straight
                    // to the normal close.
                    servicoGarantiaGerado = true;
                }

                // Only the character 'S' enables these flags. Any other value, including a
                // default, leaves them disabled.
                utilizaRecall = parametrosOfi.UtilizaGarRecall == 'S';
                // emiteNfGarantia is read only by the recall condition just below.
                var emiteNfGarantia = parametrosOfi.EmitirNFDescLivrGarantia == 'S';
                // The statement text is fixed here, but tipoServicoOS is bound only at execution.
                // The value used is therefore the one current at that moment, after any X-to-G
                // switch. For SCA type C the placeholder is removed, which leaves an unqualified
                // NRO_SOLICITACAO in the filter.
                var query = "UPDATE OFI_SERVICO_OS set SITUACAO = 'N'\n" +
                            " where EMPRESA = :empresa\n" +
                            "   and REVENDA = :revenda\n" +
                            "   and NRO_OS in :osSelec\n" +
                            "   and TIPO_SERVICO in (SELECT TIPO_SERVICO \n" +
                            "                          FROM OFI_TIPO_SERVICO\n" +
                            "                         where EMPRESA = :empresa\n" +
                            "                           and REVENDA = :revenda\n" +
                            "                           and TIPO_SERVICO_OS = :tipoServicoOS)\n" +
                            "   " + nroOsSelecionadasQuery.Replace("{ALIAS_SUBSTITUIR}", "");
                // This applies to Ralretor-group or VW brands when recall warranty is in use and no
                // free-description warranty note is issued. Type X is then treated as G, services
                // are not closed here, and the parts update further down is restricted to
                // third-party return parts.
                if (utilizaRecall && !emiteNfGarantia
                    && RegexExtensions.IsMatch(marca, "(RALRETOR|CHRY|JEEP|VW)", RegexOptions.None, null)
                    && tipoServicoOS == "X")
                {
                    // This reassignment changes every later query that binds tipoServicoOS, not
                    // only this branch.
                    tipoServicoOS = "G";
                    // This flag is read only by the parts update, where it adds the third-party
                    // return filter.
                    trocaTipoServ = true;
                }
                else if (servicoGarantiaGerado)
                {
                    // A failure here only clears the flag. The parts update and the
                    // warranty-request steps still run in the same transaction.
                    try
                    {
                        DbContext.Execute(query,
                                          new
                                          {
                                              empresa,
                                              revenda,
                                              osSelec = listaOsSelec,
                                              tipoServicoOS
                                          }, tran, true);
                    }
                    catch
                    {
                        transacao = false;
                    }
                }

                // A null, empty or literal "null" parts type, or "ST", closes the parts and brand
                // warranty requests. Any other parts type skips that whole block.
                if (string.IsNullOrEmpty(tipoPeca) || tipoPeca == "null" || tipoPeca == "ST")
                {
                    // This inner check repeats the service gate. The RENNOTIA, RALRETOR, HAR/HAD
                    // and RENA blocks each test the gate again on their own.
                    if (servicoGarantiaGerado)
                    {
                        // This mirrors the services update but targets parts. It uses the same
                        // placeholder removal and the same bound type, so both updates close the
                        // same service type.
                        var textoSQL = "UPDATE OFI_PECA_OS set SITUACAO = 'N'\n" +
                                       " where EMPRESA = :empresa\n" +
                                       "   and REVENDA = :revenda\n" +
                                       "   and NRO_OS in :osSelec\n" +
                                       "   and TIPO_SERVICO in (SELECT TIPO_SERVICO \n" +
                                       "                          FROM OFI_TIPO_SERVICO\n" +
                                       "                         where EMPRESA = :empresa\n" +
                                       "                           and REVENDA = :revenda\n" +
                                       "                           and TIPO_SERVICO_OS = :tipoServicoOS)\n" +
                                       "   " + nroOsSelecionadasQuery.Replace("{ALIAS_SUBSTITUIR}", "");
                        // This restricts the parts update to third-party return parts. It applies
                        // only when type X was switched to G above.
                        if (trocaTipoServ)
                        {
                            // The condition is appended at the end of the WHERE clause, so it
                            // joins the conditions already there with and.
                            textoSQL = textoSQL + " and CONTATO_NF_DEVOLUCAO_TERCEIRO IS NOT NULL ";
                        }

                        try
                        {
                            DbContext.Execute(textoSQL,
                                              new
                                              {
                                                  empresa,
                                                  revenda,
                                                  osSelec = listaOsSelec,
                                                  tipoServicoOS
                                              }, tran, true);
                        }
                        catch
                        {
                            transacao = false;
                        }
                    }

                    // This outer try also covers the parameter read and the order read. A failure
                    // in either of them clears the flag instead of rolling back the closing.
                    try
                    {
                        // The single & evaluates both sides. That does not matter here, because
                        // both operands are plain booleans without side effects.
                        if (marca == "RENNOTIA"
                            & servicoGarantiaGerado)
                        {
                            // parametros da XENTRY
                            const string sqlObterParametrosRENNOTIA =
                                "SELECT UTILIZA_XENTRY FROM RENNOTIA_PARAMETRO\n" +
                                " where EMPRESA = :empresa\n" +
                                "   and REVENDA = :revenda";
                            // Any value other than "S", including a missing row, skips the job
                            // queue entirely.
                            var utilizaXentry = DbContext.Obter<string>(sqlObterParametrosRENNOTIA, new { empresa, revenda }, tran);
                            if (utilizaXentry == "S")
                            {
                                const string sqlObterOsXentr =
                                    "SELECT CONTATO Contato,\n" +
                                    "       NRO_OS NroOs,\n" +
                                    "       SITUACAO_XENTRY SituacaoXentry\n" +
                                    "  from OFI_ORDEM_SERVICO\n" +
                                    " where EMPRESA = :empresa\n" +
                                    "   and REVENDA = :revenda\n" +
                                    "   and NRO_OS in :osSelec";
                                // This reads the Xentry situation of every selected order, not
                                // only the order passed in.
                                var dtOsXentry = DbContext.ObterLista<DTO.Models.Oficina.OfiOrdemServicoXEntryAux>(sqlObterOsXentr, new { empresa, revenda, osSelec = listaOsSelec }, tran);
                                /* passa por todas as OS, caso houver alguma pendente, cria os processos */
                                foreach (var fRow in dtOsXentry)
                                {
                                    // Only orders whose Xentry situation is 'D' get a job queued.
                                    // Other situations are left untouched.
                                    if (fRow.SituacaoXentry == 'D')
                                    {
                                        // Obter index do processo xentry
                                        const string sqlProcXentry =
                                            "SELECT COALESCE(MAX(ID_INTERNO),0) + 1 from RENNOTIA_PROCESSO_XENTRY";
                                        // The next id is MAX+1 read inside this transaction. Two
                                        // closings running at the same time can read the same
                                        // value, and then the second insert fails and clears the
                                        // flag.
                                        var idIndice = DbContext.ObterScalar<int>(sqlProcXentry, new { }, tran);
                                        // The id is stored as text and bound as idXEntry. Example:
                                        // a current maximum of 41 gives 42, and an empty table
                                        // gives 1 because of COALESCE.
                                        integraSOB = idIndice.ToString();
                                        /* cria um JOB na RENNOTIA_PROCESSO_XENTRY, enviando a OS e o CONTATO */
                                        try
                                        {
                                            // The job records the order and contact of the
                                            // current row. One job is inserted for each 'D'
                                            // row.
                                            DbContext.Execute("INSERT INTO RENNOTIA_PROCESSO_XENTRY\n" +
                                                              "       (EMPRESA, REVENDA, ID_INTERNO, TIPO_JOB, OPERACAO, SITUACAO, NRO_OS, CONTATO, DATA_ULT_ATUALIZACAO)\n" +
                                                              "values (:empresa, :revenda, :idXEntry, 'S', '5', 'I', :nroOs, :contato, :dataHora)",
                                                              new
                                                              {
                                                                  empresa,
                                                                  revenda,
                                                                  idXEntry = integraSOB,
                                                                  nroOs = fRow.NroOs,
                                                                  contato = fRow.Contato,
                                                                  dataHora = DateTime.Now
                                                              }, tran, true);
                                        }
                                        catch
                                        {
                                            transacao = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        transacao = false;
                    }

                    // Status 1 requests whose items reference no part of the closed type stay at
                    // 1, even when they belong to the same order.
                    if (marca == "RALRETOR"
                        & servicoGarantiaGerado)
                    {
                        try
                        {
                            // This moves Ralretor warranty requests from status 1 to 2. Only requests
                            // that have an item whose part belongs to the service type being
                            // closed are moved.
                            DbContext.Execute("UPDATE FIA_SG_SOLICITACAO set STATUS = 2  \n" +
                                              "                                                                         where EMPRESA = :empresa\n" +
                                              "                                                                           and REVENDA = :revenda\n" +
                                              "                                                                           and NRO_OS in :osSelec\n" +
                                              "                                                                           and LANCAMENTO in (select DISTINCT FSI.LANCAMENTO\n" +
                                              "                                                                                                from FIA_SG_ITEM FSI,\n" +
                                              "                                                                                                     OFI_PECA_OS OPO,\n" +
                                              "                                                                                                     OFI_TIPO_SERVICO OTS\n" +
                                              "                                                                                               where FSI.EMPRESA = FIA_SG_SOLICITACAO.EMPRESA\n" +
                                              "                                                                                                 and FSI.REVENDA = FIA_SG_SOLICITACAO.REVENDA\n" +
                                              "                                                                                                 and FSI.NRO_OS = FIA_SG_SOLICITACAO.NRO_OS\n" +
                                              "                                                                                                 and OPO.EMPRESA = FSI.EMPRESA\n" +
                                              "                                                                                                 and OPO.REVENDA = FSI.REVENDA\n" +
                                              "                                                                                                 and OPO.NRO_OS = FSI.NRO_OS\n" +
                                              "                                                                                                 and OPO.ITEM_ESTOQUE = FSI.ITEM_ESTOQUE\n" +
                                              "                                                                                                 and OPO.TIPO_SERVICO = OTS.TIPO_SERVICO\n" +
                                              "                                                                                                 and OTS.TIPO_SERVICO_OS = :tipoServicoOS)\n" +
                                              "                                                                           and STATUS = 1",
                                              new
                                              {
                                                  empresa,
                                                  revenda,
                                                  osSelec = listaOsSelec,
                                                  tipoServicoOS
                                              }, tran, true);
                        }
                        catch
                        {
                            transacao = false;
                        }
                    }

                    // The parentheses matter here. Because & binds tighter than ||, without them
                    // HAR would pass even when servicoGarantiaGerado is false.
                    if ((marca == "HAR" ||
                         marca == "HAD")
                        & servicoGarantiaGerado)
                    {
                        try
                        {
                            // This moves HAR/HAD warranty requests from status 7 to 8 for the
                            // selected orders, with no filter on service type.
                            DbContext.Execute("UPDATE HAD_SG_SOLICITACAO SET STATUS = 8\n" +
                                              "                                                                     where EMPRESA = :empresa\n" +
                                              "                                                                       and REVENDA = :revenda\n" +
                                              "                                                                       and NRO_OS in :osSelec\n" +
                                              "                                                                       and STATUS = 7",
                                              new { empresa, revenda, osSelec = listaOsSelec }, tran, true);
                        }
                        catch
                        {
                            transacao = false;
                        }
                    }

                    // Unlike the other brand blocks, this one uses &&. The result is the same
                    // here, because both operands are plain booleans.
                    if (marca == "RENA" && servicoGarantiaGerado)
                    {
                        try
                        {
                            // This moves Renault warranty requests from status 3 to 4. Only
                            // OS-type documents with counter 0 are affected, and only those with
                            // an item on a part of the service type being closed.
                            DbContext.Execute("UPDATE REN_SG_SOLICITACAO SET STATUS = 4\n" +
                                              "                                                                     WHERE EMPRESA = :empresa\n" +
                                              "                                                                       and REVENDA = :revenda\n" +
                                              "                                                                       and NUMERO_DOCUMENTO in :osSelec\n" +
                                              "                                                                       and TIPO_DOCUMENTO = 'OS'\n" +
                                              "                                                                       and CONT_DOCUMENTO = 0\n" +
                                              "                                                                       and LANCAMENTO in (SELECT DISTINCT RSI.LANCAMENTO\n" +
                                              "                                                                                            from REN_SG_ITEM RSI,\n" +
                                              "                                                                                                 OFI_PECA_OS OPO,\n" +
                                              "                                                                                                 OFI_TIPO_SERVICO OTS\n" +
                                              "                                                                                           where RSI.EMPRESA = REN_SG_SOLICITACAO.EMPRESA\n" +
                                              "                                                                                             and RSI.REVENDA = REN_SG_SOLICITACAO.REVENDA\n" +
                                              "                                                                                             and RSI.NUMERO_DOCUMENTO = REN_SG_SOLICITACAO.NUMERO_DOCUMENTO\n" +
                                              "                                                                                             and RSI.TIPO_DOCUMENTO = REN_SG_SOLICITACAO.TIPO_DOCUMENTO\n" +
                                              "                                                                                             and RSI.CONT_DOCUMENTO = REN_SG_SOLICITACAO.CONT_DOCUMENTO\n" +
                                              "                                                                                             and OPO.EMPRESA = RSI.EMPRESA\n" +
                                              "                                                                                             and OPO.REVENDA = RSI.REVENDA\n" +
                                              "                                                                                             and OPO.NRO_OS = RSI.NUMERO_DOCUMENTO\n" +
                                              "                                                                                             and OPO.ITEM_ESTOQUE = RSI.ITEM_ESTOQUE\n" +
                                              "                                                                                             and OPO.TIPO_SERVICO = OTS.TIPO_SERVICO\n" +
                                              "                                                                                             and OTS.TIPO_SERVICO_OS = :tipoServicoOS)\n" +
                                              "                                                                       and STATUS = 3",
                                              new
                                              {
                                                  empresa,
                                                  revenda,
                                                  osSelec = listaOsSelec,
                                                  tipoServicoOS
                                              }, tran, true);
                        }
                        catch
                        {
                            transacao = false;
                        }
                    }
                }

                /* verificando se a OS selecionada tem solicitacao para outras OS */
                const string sqlSolicitacaoParaDemaisOs =
                    "SELECT DISTINCT ATE.CHASSI Chassi,\n" +
                    "       OOS.NRO_OS NroOs,\n" +
                    "       CC.CLIENTE Cliente,\n" +
                    "       CC.CONTATO Contato\n" +
                    "  from OFI_ATENDIMENTO ATE,\n" +
                    "       OFI_ORDEM_SERVICO OOS,\n" +
                    "       CAC_CONTATO CC\n" +
                    " where ATE.EMPRESA = :empresa\n" +
                    "   and ATE.REVENDA = :revenda\n" +
                    "   and ATE.CONTATO in :contatosSelec\n" +
                    "   and OOS.EMPRESA = ATE.EMPRESA\n" +
                    "   and OOS.REVENDA = ATE.REVENDA\n" +
                    "   and OOS.CONTATO = ATE.CONTATO\n" +
                    "   and CC.EMPRESA = ATE.EMPRESA\n" +
                    "   and CC.REVENDA = ATE.REVENDA\n" +
                    "   and CC.CONTATO = ATE.CONTATO\n" +
                    " ORDER BY ATE.CHASSI, OOS.NRO_OS";
                // This loads one row per chassis, order, client and contact for the selected
                // contacts, ordered by chassis and order. The same list drives the movement
                // records, the CRM calls, the revision cleanup and the per-client recalculation.
                var infoClienteOsSelec = DbContext.ObterLista<DTO.Models.Oficina.OfiOrdemServicoOsSelecionadaAux>(sqlSolicitacaoParaDemaisOs, new { empresa, revenda, contatosSelec = listaContatosSelec }, tran);
                if (servicoGarantiaGerado)
                {
                    // This is the same parts-type rule as in the parts update above, and tipoPeca
                    // == null is already covered by IsNullOrEmpty. A specific parts type therefore
                    // skips the movements, the request checks and the full close, but not the
                    // client recalculation.
                    if ((tipoPeca == null || string.IsNullOrEmpty(tipoPeca)) || tipoPeca == "null"
                        || tipoPeca == "ST")
                    {
                        // Movement records are written only for a real invoice number, which must
                        // be greater than zero.
                        if (nroNf > 0 && infoClienteOsSelec != null)
                        {
                            integraCrm = "";
                            // Each row checks the key built from the invoice fields and that row's
                            // chassis. A chassis that appears in several rows is therefore checked
                            // once per row.
                            foreach (var dr in infoClienteOsSelec)
                            {
                                // If the invoice, series, transaction, counter and chassis
                                // combination does not exist yet, a movement record is inserted.
                                // If it already exists, its observation is updated instead, so a
                                // second record is never inserted for the same key.
                                var existeFichaMovimento = ExisteFichaMovimento(empresa, revenda, nroNf, contador, serieNf, dr.Chassi, tipoTransacao);
                                if (existeFichaMovimento == false)
                                {
                                    try
                                    {
                                        // NRO_OS takes the row's order, so the record links the
                                        // invoice to that specific order of the chassis.
                                        DbContext.Execute("insert into OFI_FICHA_MOVIMENTO \n" +
                                                          "                                                         (CHASSI, EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO, CONTADOR, NRO_OS)\n" +
                                                          "                                                         values\n" +
                                                          "                                                         (:chassi, :empresa, :revenda, :nroNf, :serieNf, :tipoTransacao, :contador, :nroOs)",
                                                          new
                                                          {
                                                              chassi = dr.Chassi,
                                                              empresa,
                                                              revenda,
                                                              nroNf,
                                                              serieNf,
                                                              tipoTransacao,
                                                              contador,
                                                              dr.NroOs
                                                          }, tran, true);
                                    }
                                    catch
                                    {
                                        transacao = false;
                                    }
                                }
                                else
                                {
                                    // The observation holds only the current row's order number,
                                    // after FiltroVirgula is applied to the leading ", ". It does
                                    // not hold the full selection.
                                    integraCrm = $", {dr.NroOs}";
                                    integraCrm = CNPUtils.FiltroVirgula(integraCrm);
                                    try
                                    {
                                        // The parameter named nroOsSelecionadas carries
                                        // integraCrm. It does not carry the comma-separated
                                        // selection variable of the same name.
                                        DbContext.Execute(" UPDATE OFI_FICHA_MOVIMENTO set OBSERVACAO = :nroOsSelecionadas\n" +
                                                          "                                                           where CHASSI = :chassi\n" +
                                                          "                                                             and EMPRESA = :empresa\n" +
                                                          "                                                             and REVENDA = :revenda\n" +
                                                          "                                                             and NUMERO_NOTA_FISCAL = :nroNf\n" +
                                                          "                                                             and SERIE_NOTA_FISCAL = :serieNf\n" +
                                                          "                                                             and TIPO_TRANSACAO = :tipoTransacao\n" +
                                                          "                                                             and CONTADOR = :contador", new
                                                          {
                                                              nroOsSelecionadas = integraCrm,
                                                              chassi = dr.Chassi,
                                                              empresa,
                                                              revenda,
                                                              nroNf,
                                                              serieNf,
                                                              tipoTransacao,
                                                              contador
                                                          }, tran, true);
                                    }
                                    catch
                                    {
                                        transacao = false;
                                    }
                                }
                            }
                        }

                        // Both flags are reset here, because the request check below decides them
                        // afresh.
                        possuiSolicitacaoAberta = false;
                        // This starts as true for SCA and is cleared below when an open request of
                        // a type other than C is found.
                        alteraSituacaoScania = marca == "SCA";
                        // This looks for requests of any type other than the one being closed, on
                        // all selected contacts. The type is bound as tipoServicoOSU, which leaves
                        // the name tipoServicoOS free to carry the number for the SCA filter.
                        var sqlSolicitacoes = "SELECT SITUACAO Situacao,\n" +
                                              "       TIPO_SERVICO_OS TipoServicoOs,\n" +
                                              "       NRO_SOLICITACAO NroSolicitacao\n" +
                                              "  from OFI_SOLICITACAO  \n" +
                                              " where EMPRESA = :empresa\n" +
                                              "   and REVENDA = :revenda\n" +
                                              "   and CONTATO in :contatosSelec\n" +
                                              "   and TIPO_SERVICO_OS <> :tipoServicoOSU";
                        // For SCA type C, an extra condition also excludes the request whose
                        // number equals the bound number.
                        if (marca == "SCA" && tipoServicoOS == "C")
                        {
                            sqlSolicitacoes += " and NRO_SOLICITACAO <> :tipoServicoOS";
                        }

                        // This passes the type string, and the number after its first character
                        // (0 when there is none), as parameters.
                        var solicitacoes = DbContext.ObterLista<DTO.Models.Oficina.OfiOrdemServicoSolAbertoAux>(sqlSolicitacoes,
                                                                                                                 new
                                                                                                                 {
                                                                                                                     empresa,
                                                                                                                     revenda,
                                                                                                                     contatosSelec = listaContatosSelec,
                                                                                                                     tipoServicoOSU = tipoServicoOS,
                                                                                                                     tipoServicoOS = tipoServicoOS.Substring(1).ToInt()
                                                                                                                 }, tran);
                        // Example: requests in situation 6 with type G and in situation 9 with
                        // type E, on an SCA order, make possuiSolicitacaoAberta true. They also
                        // make alteraSituacaoScania false, because the open request is not type C.
                        foreach (var solicitacao in solicitacoes)
                        {
                            // Situation 6 marks a request as still open. Any such request keeps
                            // the service estimates, attendances and contacts of these orders
                            // open.
                            if (solicitacao.Situacao == 6)
                            {
                                possuiSolicitacaoAberta = true;
                                if (marca == "SCA" && solicitacao.TipoServicoOs != 'C')
                                {
                                    alteraSituacaoScania = false;
                                }
                            }
                        }

                        ehServicoRevisao = false;
                        // Here the placeholder becomes "OSO.", so the SCA type C filter refers to
                        // the request table of this join.
                        var sqlServicoRevisao = "SELECT OTS.EH_SERVICO_REVISAO\n" +
                                                "  from OFI_SOLICITACAO OSO\n" +
                                                " inner join OFI_TIPO_SERVICO OTS on\n" +
                                                "       (OSO.EMPRESA = OTS.EMPRESA\n" +
                                                "        and OSO.REVENDA = OTS.REVENDA\n" +
                                                "        and OSO.TIPO_SERVICO = OTS.TIPO_SERVICO)\n" +
                                                " where OSO.EMPRESA = :empresa\n" +
                                                "   and OSO.REVENDA = :revenda\n" +
                                                "   and OSO.CONTATO in :contatosSelec\n" +
                                                "   and OSO.TIPO_SERVICO_OS = :tipoServicoOS\n" +
                                                "   and OTS.EH_SERVICO_REVISAO = 'S'\n" +
                                                "   " + nroOsSelecionadasQuery.Replace("{ALIAS_SUBSTITUIR}", "OSO.");
                        // A non-null result means at least one request of this type uses a
                        // revision service.
                        var servicoRevisao = DbContext.Obter<string>(sqlServicoRevisao, new { empresa, revenda, contatosSelec = listaContatosSelec, tipoServicoOS }, tran);
                        if (servicoRevisao != null)
                        {
                            ehServicoRevisao = true;
                        }

                        // This is reset before the check, so only the orders of this closing
                        // decide it.
                        possuiFranquia = false;
                        // A deductible check is only made when the type being closed is not F
                        // itself. An amount greater than zero in situation 1 or 8 counts as an
                        // outstanding deductible.
                        if (tipoServicoOS != "F" & servicoGarantiaGerado)
                        {
                            const string sqlFranquia = "SELECT VAL_FRANQUIA from OFI_ORDEM_SERVICO\n" +
                                                       " where EMPRESA = :empresa\n" +
                                                       "   and REVENDA = :revenda\n" +
                                                       "   and NRO_OS in :osSelec\n" +
                                                       "   and VAL_FRANQUIA > 0\n" +
                                                       "   and SITUACAO_FRANQUIA in (1,8)";
                            // A row exists only when the amount is positive and the situation is 1
                            // or 8. Any one such order blocks the full close.
                            if (DbContext.Obter<string>(sqlFranquia, new { empresa, revenda, osSelec = listaOsSelec }, tran) != null)
                            {
                                possuiFranquia = true;
                            }
                        }

                        if (servicoGarantiaGerado)
                        {
                            camposServico = "";
                            // This SCA type C case replaces the per-type columns. The else branch
                            // handles every other brand and type.
                            if (marca == "SCA" && tipoServicoOS == "C")
                            {
                                // For SCA type C, the PMS flag is set to 9 only while a pending
                                // PMS request exists. The regular per-type columns are not touched
                                // in this case.
                                if (ExisteSolicitacaoOsPmsPendenteFC(empresa, revenda, contato, marca))
                                {
                                    try
                                    {
                                        // Only the PMS flag and its end date change here. The
                                        // orders' other service columns keep their values.
                                        DbContext.Execute("UPDATE OFI_ORDEM_SERVICO SET SERVICO_PMS_SCANIA = 9, \n" +
                                                          "                             DTA_FIM_PMS_SCANIA = :dtaEncerramento\n" +
                                                          " where EMPRESA = :empresa\n" +
                                                          "   and REVENDA = :revenda\n" +
                                                          "   and NRO_OS in :osSelec",
                                                          new { dtaEncerramento, empresa, revenda, osSelec = listaOsSelec }, tran, true);
                                    }
                                    catch
                                    {
                                        transacao = false;
                                    }
                                }
                            }
                            else
                            {
                                // Each type maps to its own status and end-date column pair.
                                // Example: "G" sets SERVICO_GARANTIA = 9 and DTA_FIM_GARANTIA.
                                if (tipoServicoOS == "I")
                                {
                                    camposServico = "SERVICO_INTERNO = 9, DTA_FIM_INTERNO = :dtaEncerramento";
                                }
                                else if (tipoServicoOS == "E")
                                {
                                    camposServico = "SERVICO_EXTERNO = 9, DTA_FIM_EXTERNO = :dtaEncerramento";
                                }
                                else if (tipoServicoOS == "G")
                                {
                                    camposServico = "SERVICO_GARANTIA = 9, DTA_FIM_GARANTIA = :dtaEncerramento";
                                }
                                else if (tipoServicoOS == "R")
                                {
                                    camposServico = "SERVICO_REVISAO = 9, DTA_FIM_REVISAO = :dtaEncerramento";
                                }
                                else if (tipoServicoOS == "F")
                                {
                                    camposServico = "SERVICO_FRANQUIA = 9, DTA_FIM_FRANQUIA = :dtaEncerramento";
                                }

                                // If the type is none of I, E, G, R or F, camposServico stays
                                // empty. The statement becomes "SET" followed by no columns and
                                // fails, which only clears the flag.
                                try
                                {
                                    // The column list is concatenated into the statement text,
                                    // while the date stays a bound parameter. camposServico only
                                    // ever holds the fixed literals assigned in the branches
                                    // above.
                                    DbContext.Execute("UPDATE OFI_ORDEM_SERVICO SET " + camposServico + "\n" +
                                                      " where EMPRESA = :empresa\n" +
                                                      "   and REVENDA = :revenda\n" +
                                                      "   and NRO_OS in :osSelec",
                                                      new { dtaEncerramento, empresa, revenda, osSelec = listaOsSelec }, tran, true);
                                }
                                catch
                                {
                                    transacao = false;
                                }
                            }

                            // The order and contact are fully closed only when no other request is
                            // open and no deductible is pending. Otherwise control drops to the
                            // SCA partial-close branch.
                            if (!possuiSolicitacaoAberta && !possuiFranquia)
                            {
                                try
                                {
                                    // Rows in situation 8 are left as they are, and every other
                                    // situation becomes 9.
                                    DbContext.Execute("UPDATE OFI_ORCAMENTO set SITUACAO = 9\n" +
                                                      " where EMPRESA = :empresa\n" +
                                                      "   and REVENDA = :revenda\n" +
                                                      "   and CONTATO in :contatosSelec\n" +
                                                      "   and SITUACAO <> 8",
                                                      new { empresa, revenda, contatosSelec = listaContatosSelec }, tran, true);
                                }
                                catch
                                {
                                    transacao = false;
                                }

                                try
                                {
                                    // Attendances follow the same rule as estimates: situation 8
                                    // stays, and everything else becomes 9, for all selected
                                    // contacts.
                                    DbContext.Execute("UPDATE OFI_ATENDIMENTO set SITUACAO = 9\n" +
                                                      " where EMPRESA = :empresa\n" +
                                                      "   and REVENDA = :revenda\n" +
                                                      "   and CONTATO in :contatosSelec\n" +
                                                      "   and SITUACAO <> 8",
                                                      new { empresa, revenda, contatosSelec = listaContatosSelec }, tran, true);
                                }
                                catch
                                {
                                    transacao = false;
                                }

                                // The next action number for this contact is MAX+1, or 1 when the
                                // contact has no actions. Example: existing actions 1 to 4 give 5.
                                var nroProvidencia = 1;
                                // The maximum is read for the contact passed in, because only that
                                // contact receives the new action below.
                                const string sqlMaxProvidencia = "SELECT MAX(PROVIDENCIA) from CAC_PROVIDENCIA\n" +
                                                                 " where EMPRESA = :empresa\n" +
                                                                 "   and REVENDA = :revenda   \n" +
                                                                 "   and CONTATO = :contato";
                                // Reading into int? lets a contact without actions return null
                                // instead of a number. HasValue then keeps the default of 1.
                                var maxProvidencia = DbContext.ObterScalar<int?>(sqlMaxProvidencia, new { empresa, revenda, contato }, tran);
                                if (maxProvidencia.HasValue)
                                {
                                    nroProvidencia = maxProvidencia.Value + 1;
                                }

                                const string sqlCacContato = "SELECT USUARIO_ABRIU UsuarioAbriu,\n" +
                                                             "       FORMA_CONTATO FormaContato\n" +
                                                             "  from CAC_CONTATO\n" +
                                                             " where EMPRESA = :empresa\n" +
                                                             "   and REVENDA = :revenda\n" +
                                                             "   and CONTATO = :contato";
                                // This reads the opening user and the contact form. Both are bound
                                // into the action insert below, and the user also goes into the
                                // CRM model.
                                var cacContato = DbContext.Obter<DTO.Models.Oficina.OfiOrdemCacContatoAux>(sqlCacContato, new { empresa, revenda, contato }, tran);
                                int formaContato;
                                // Without a CAC_CONTATO row, user and contact form fall back to 0.
                                // usuario.Value below is therefore never read from a null.
                                if (cacContato != null)
                                {
                                    usuario = cacContato.UsuarioAbriu;
                                    formaContato = cacContato.FormaContato;
                                }
                                else
                                {
                                    usuario = 0;
                                    formaContato = 0;
                                }

                                // For the LANRERIA brands the CRM product is taken from the labor
                                // record first. If none is found, the product is looked up by
                                // matching the first seven characters of the API product code to
                                // the labor code.
                                if (marca == "RALRETOR" || marca == "CHRY" || marca == "JEEP")
                                {
                                    // Resetting both values here makes each lookup below start
                                    // from empty and zero.
                                    produtoComprado = "";
                                    codigoMotivo = 0;
                                    const string sqlProdutoLanreria = "SELECT OM.ID_PRODUTO_LANRERIA\n" +
                                                                 "  from OFI_SERVICO_OS OSO,\n" +
                                                                 "       OFI_SERVICO OS,\n" +
                                                                 "       OFI_MAODEOBRA OM\n" +
                                                                 " where OS.EMPRESA = OSO.EMPRESA\n" +
                                                                 "   and OS.SERVICO = OSO.SERVICO\n" +
                                                                 "   and OM.EMPRESA = OS.EMPRESA\n" +
                                                                 "   and OM.MAODEOBRA = OS.MAODEOBRA\n" +
                                                                 "   and OSO.EMPRESA = :empresa\n" +
                                                                 "   and OSO.REVENDA = :revenda\n" +
                                                                 "   and OSO.NRO_OS in :osSelec\n" +
                                                                 "   and OSO.TIPO_SERVICO in (select OTS.TIPO_SERVICO\n" +
                                                                 "                              from OFI_TIPO_SERVICO OTS\n" +
                                                                 "                             where OTS.EMPRESA = OSO.EMPRESA\n" +
                                                                 "                               and OTS.REVENDA = OSO.REVENDA\n" +
                                                                 "                               and OTS.TIPO_SERVICO_OS = :tipoServicoOS)";
                                    // Only one returned value is used, even when several labor
                                    // records match the closed type.
                                    var idProdutoLanreria = DbContext.Obter<string>(sqlProdutoLanreria, new { empresa, revenda, osSelec = listaOsSelec, tipoServicoOS }, tran);
                                    if (idProdutoLanreria != null)
                                    {
                                        produtoComprado = idProdutoLanreria;
                                    }

                                    if (string.IsNullOrEmpty(produtoComprado))
                                    {
                                        // This matches the first seven characters of PRODUCT_CODE
                                        // (substr positions 1 to 7) against the labor codes of the
                                        // closed type. Example: a code "ABC1234-X" matches the
                                        // labor "ABC1234".
                                        const string sqlProductCode = "select FTA.PRODUCT_CODE\n" +
                                                                      "  from LANRERIA_TABELAS_API FTA    \n" +
                                                                      " where (FTA.TABELA = 'Product2' or FTA.TABELA = 'Products')\n" +
                                                                      "   and substr(FTA.PRODUCT_CODE,1,7) in (\n" +
                                                                      "           select OM.MAODEOBRA\n" +
                                                                      "             from OFI_SERVICO_OS OSO,\n" +
                                                                      "                  OFI_SERVICO OS,\n" +
                                                                      "                  OFI_MAODEOBRA OM\n" +
                                                                      "            where OS.EMPRESA = OSO.EMPRESA\n" +
                                                                      "              and OS.SERVICO = OSO.SERVICO\n" +
                                                                      "              and OM.EMPRESA = OS.EMPRESA\n" +
                                                                      "              and OM.MAODEOBRA = OS.MAODEOBRA\n" +
                                                                      "              and OSO.EMPRESA = :empresa\n" +
                                                                      "              and OSO.REVENDA = :revenda\n" +
                                                                      "              and OSO.NRO_OS in :osSelec\n" +
                                                                      "              and OSO.TIPO_SERVICO in (select OTS.TIPO_SERVICO\n" +
                                                                      "                                         from OFI_TIPO_SERVICO OTS\n" +
                                                                      "                                        where OTS.EMPRESA = OSO.EMPRESA\n" +
                                                                      "                                          and OTS.REVENDA = OSO.REVENDA\n" +
                                                                      "                                          and OTS.TIPO_SERVICO_OS = :tipoServicoOS))";
                                        var productCode = DbContext.Obter<string>(sqlProductCode, new { empresa, revenda, osSelec = listaOsSelec, tipoServicoOS }, tran);
                                        if (productCode != null)
                                        {
                                            produtoComprado = productCode;
                                        }
                                    }

                                    const string sqlCodigoMotivo = "SELECT GM.CODIGO_MYHONDA\n" +
                                                                   "  from GER_MOTIVO GM,\n" +
                                                                   "       CAC_CONTATO CC\n" +
                                                                   " where CC.EMPRESA = GM.EMPRESA\n" +
                                                                   "   and CC.REVENDA = GM.REVENDA\n" +
                                                                   "   and CC.MOTIVO_VENDA = GM.MOTIVO\n" +
                                                                   "   and CC.EMPRESA = :empresa\n" +
                                                                   "   and CC.REVENDA = :revenda\n" +
                                                                   "   and CC.CONTATO = :contato";
                                    // The reason is taken from the contact's MOTIVO_VENDA through
                                    // GER_MOTIVO. When there is no match, codigoMotivo keeps 0.
                                    var motivo = DbContext.Obter<string>(sqlCodigoMotivo, new { empresa, revenda, contato }, tran);
                                    if (motivo != null)
                                    {
                                        // ToInt converts the stored code. Without a matching
                                        // reason the code stays 0.
                                        codigoMotivo = motivo.ToInt();
                                    }

                                    // Example: three selected rows send three CRM updates. They
                                    // carry identical data except for Cliente, because everything
                                    // else comes from the arguments or from values read once
                                    // above.
                                    foreach (var row in infoClienteOsSelec)
                                    {
                                        // One CRM update is sent per row of the selection. Each
                                        // update carries the contact, chassis and order number
                                        // passed in, with only the client taken from the row.
                                        var atualizaCrm = new DTO.Models.Fabrica.Ralretor.VeiAtualizaCRMFCAModel
                                        {
                                            Empresa = empresa,
                                            Revenda = revenda,
                                            Contato = contato,
                                            CodigoStatus = 6,
                                            Usuario = usuario.Value,
                                            Cliente = row.Cliente,
                                            Descricao = $"ORDEM DE SERVIÇO ['{nroOs}'] FATURADA.",
                                            CodigoMotivo = codigoMotivo,
                                            Providencia = 0,
                                            FormaContato = 0,
                                            ProdutoComprado = produtoComprado,
                                            Chassi = chassi,
                                            Agendador = $"{nroNf}|{serieNf}",
                                            DtaAgendamento = dtaEncerramento.ToDateTime()
                                        };
                                        // Example: nroOs 1234 gives the description "ORDEM DE
                                        // SERVIÇO ['1234'] FATURADA.", and nroNf 5678 with series
                                        // "1" gives Agendador "5678|1". The call receives no
                                        // transaction argument.
                                        lanreriaParametroModulo.AtualizaCRMFCA(atualizaCrm);
                                    }
                                }

                                // The GM integration runs only when VerificaIntegraCRMGM confirms
                                // it for the contact passed in. The reason looked up for code
                                // "RFNS" defaults to 0 when none is found.
                                if (marca == "GM" && VerificaIntegraCRMGM(empresa, revenda, contato))
                                {
                                    var motivoCrmGm = VerificaMotivoCRMGM(empresa, revenda, null, "RFNS").GetValueOrDefault(0);
                                    // If the GM CRM integration reports failure, the transaction
                                    // is rolled back and the method returns false.
                                    if (!IntegraCRMGM(empresa, revenda, contato, 1, motivoCrmGm, null, false, true, "", "", false))
                                    {
                                        DbContext.RollbackTransaction(tran);
                                        // This is the only path that returns before the commit.
                                        // The rollback undoes every earlier write, and because the
                                        // return happens inside the try, the outer catch does not
                                        // run.
                                        return false;
                                    }
                                }

                                // This runs only for brand VW, and only when the branch's brand
                                // type read at the start is "A".
                                if (marca == "VW" && marcaSistema == "A")
                                {
                                    const string sqlUtilizaSob = "SELECT UTILIZA_SOB\n" +
                                                                 "  from VWB_PARAMETRO\n" +
                                                                 " where EMPRESA = :empresa\n" +
                                                                 "   and REVENDA = :revenda";
                                    const string sqlRetornoSob = "update OFI_ATENDIMENTO set AGENDA_FORD_ENVIADA = 'N',\n" +
                                                                 "                           OBS_OUTROS = :retorno\n" +
                                                                 " where EMPRESA = :empresa\n" +
                                                                 "   and REVENDA = :revenda\n" +
                                                                 "   and CONTATO = :contato";
                                    // When sending to SOB fails, the exception text is written to
                                    // the attendance instead. The closing goes on and the flag
                                    // stays as it was.
                                    if (DbContext.Obter<string>(sqlUtilizaSob, new { empresa, revenda }, tran) == "S")
                                    {
                                        // A failed SOB send never clears the flag. However, if
                                        // writing the error text itself throws, that exception
                                        // reaches the outer catch and rolls back the closing.
                                        try
                                        {
                                            retornoSob = EnviaAgendamentoSOB(empresa, revenda, contato, usuario.Value, 5, "A", null);
                                            if (!string.IsNullOrEmpty(retornoSob))
                                            {
                                                DbContext.Execute(sqlRetornoSob,
                                                                  new { retorno = "SOB - " + retornoSob, empresa, revenda, contato }, tran, true);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // The full exception text is stored, with the prefix
                                            // "SOB - ", in OBS_OUTROS of the attendance.
                                            DbContext.Execute(sqlRetornoSob,
                                                              new { retorno = $"SOB - {ex}", empresa, revenda, contato }, tran, true);
                                        }
                                    }
                                }

                                // Citroën and Tordavik close each contact separately with the order
                                // number found for that contact. This path requires a list that
                                // does not start with a comma.
                                if ((marca == "CITR" || marca == "PEUG")
                                    && !string.IsNullOrEmpty(contatosOsSelec) && contatosOsSelec[0] != ',')
                                {
                                    // SeparaCampos is read with a 1-based index. The loop ends at
                                    // the first empty field, so an empty entry in the middle of
                                    // the list stops processing there.
                                    indice = 1;
                                    // Example: "501,502" gives "501" at index 1 and "502" at index
                                    // 2. Index 3 is an empty field, which ends the loop.
                                    var contatoAux = CNPUtils.SeparaCampos(contatosOsSelec, indice, ',');
                                    while (!string.IsNullOrEmpty(contatoAux))
                                    {
                                        const string sqlNroOsContato = "SELECT NRO_OS NroOs,\n" +
                                                                       "       CONTATO Contato\n" +
                                                                       "  from OFI_ORDEM_SERVICO\n" +
                                                                       " where EMPRESA = :empresa\n" +
                                                                       "   and REVENDA = :revenda\n" +
                                                                       "   and CONTATO = :contato";
                                        // If a contact has no order, ordemContato is null and
                                        // reading NroOs throws outside the inner try. That
                                        // exception rolls back the whole closing.
                                        var ordemContato = DbContext.Obter<DTO.Models.Oficina.OfiOrdemServicoNroOsAux>(sqlNroOsContato, new { empresa, revenda, contato = contatoAux }, tran);
                                        // When a contact has several orders, the single row
                                        // returned decides which number is stamped. The query has
                                        // no ORDER BY.
                                        try
                                        {
                                            DbContext.Execute("UPDATE CAC_CONTATO\n" +
                                                              "   set SITUACAO = 'F',\n" +
                                                              "       NRO_OS = :nroOs,\n" +
                                                              "       DTA_FECHAMENTO = :dtaEncerramento\n" +
                                                              " where EMPRESA = :empresa\n" +
                                                              "   and REVENDA = :revenda\n" +
                                                              "   and CONTATO = :aux",
                                                              new { nroOs = ordemContato.NroOs, dtaEncerramento, empresa, revenda, aux = contatoAux }, tran, true);
                                        }
                                        catch
                                        {
                                            transacao = false;
                                        }

                                        // Advancing the index before the next read is what moves
                                        // the loop forward. The loop has no other exit than an
                                        // empty field or an exception.
                                        indice++;
                                        contatoAux = CNPUtils.SeparaCampos(contatosOsSelec, indice, ',');
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        // Every other brand stamps the order number passed in on
                                        // all selected contacts.
                                        DbContext.Execute("UPDATE CAC_CONTATO\n" +
                                                          "   set SITUACAO = 'F',\n" +
                                                          "       NRO_OS = :nroOs,\n" +
                                                          "       DTA_FECHAMENTO = :dtaEncerramento\n" +
                                                          " where EMPRESA = :empresa\n" +
                                                          "   and REVENDA = :revenda\n" +
                                                          "   and CONTATO in :contatosSelec",
                                                          new { nroOs, dtaEncerramento, empresa, revenda, contatosSelec = listaContatosSelec }, tran, true);
                                    }
                                    catch
                                    {
                                        transacao = false;
                                    }
                                }

                                try
                                {
                                    // The action is inserted for the contact passed in, with
                                    // number nroProvidencia. The fixed values 'F', 'R', 'VENDA
                                    // OFICINA' and 'P' fill its type, subtype, description and
                                    // direction columns, and the same user fills both USUARIO and
                                    // USUARIO_ENCAMINHADO.
                                    DbContext.Execute("INSERT INTO CAC_PROVIDENCIA\n" +
                                                      "       (EMPRESA, REVENDA, CONTATO, PROVIDENCIA, USUARIO, FORMA_CONTATO, \n" +
                                                      "        TIPO_PROVIDENCIA, SUB_TIPO_PROVIDENCIA, DTA_PROVIDENCIA, DES_PROVIDENCIA,\n" +
                                                      "        ATIVO_PASSIVO, USUARIO_ENCAMINHADO)\n" +
                                                      "values\n" +
                                                      "       (:empresa, :revenda, :contato, :nroProvidencia, :usuario, :formaContato, 'F', 'R',\n" +
                                                      "        :dtaEncerramento, 'VENDA OFICINA', 'P', :usuario)",
                                                      new { empresa, revenda, contato, nroProvidencia, usuario, formaContato, dtaEncerramento }, tran, true);
                                }
                                catch
                                {
                                    transacao = false;
                                }

                                // This looks up a finished invoice header for the contact passed
                                // in. The query has no ORDER BY, so when there are several
                                // finished headers, any one of them may be returned.
                                const string sqlDtaProcessamento = "select f.DTA_PROCESSAMENTO from FAT_MOVIMENTO_CAPA f\n" +
                                                                   " where f.EMPRESA = :empresa\n" +
                                                                   "   and f.REVENDA = :revenda\n" +
                                                                   "   and f.CONTATO = :contato\n" +
                                                                   "   and f.STATUS = 'F'";
                                var dtaProcessamento = DbContext.Obter<string>(sqlDtaProcessamento, new { empresa, revenda, contato }, tran);
                                if (dtaProcessamento != null)
                                {
                                    // A processing date after 01/01/1990 is used as the closing
                                    // timestamp. An earlier or missing date falls back to the
                                    // closing date passed in.
                                    if (dtaProcessamento.ToDateTime() > "01/01/1990".ToDateTime())
                                    {
                                        km = dtaProcessamento.ToDateTime();
                                    }
                                    else
                                    {
                                        km = dtaEncerramento.ToDateTime();
                                    }
                                }
                                else
                                {
                                    km = dtaEncerramento.ToDateTime();
                                }

                                try
                                {
                                    // DTA_ENCERRAMENTO receives the date string passed in.
                                    // DTA_HORA_ENCERRAMENTO receives km, which may be the invoice
                                    // processing date instead.
                                    DbContext.Execute("UPDATE OFI_ORDEM_SERVICO set SITUACAO_OS = 9,\n" +
                                                      "                                                                              DTA_ENCERRAMENTO = :dtaEncerramento,\n" +
                                                      "                                                                              DTA_HORA_ENCERRAMENTO = :dataTemp\n" +
                                                      "                                                                        where EMPRESA = :empresa   \n" +
                                                      "                                                                          and REVENDA = :revenda\n" +
                                                      "                                                                          and NRO_OS in :osSelec",
                                                      new
                                                      {
                                                          dtaEncerramento = dtaEncerramento, dataTemp = km, empresa, revenda,
                                                          osSelec = listaOsSelec
                                                      }, tran, true);
                                }
                                catch
                                {
                                    transacao = false;
                                }

                                try
                                {
                                    // Deductibles still in situation 1 or 8 are reset to 0 when
                                    // the order closes.
                                    DbContext.Execute("UPDATE OFI_ORDEM_SERVICO set SITUACAO_FRANQUIA = 0\n" +
                                                      "                                                                        where EMPRESA = :empresa   \n" +
                                                      "                                                                          and REVENDA = :revenda\n" +
                                                      "                                                                          and NRO_OS in :osSelec\n" +
                                                      "                                                                          and SITUACAO_FRANQUIA in (1,8)",
                                                      new { empresa, revenda, osSelec = listaOsSelec }, tran, true);
                                }
                                catch
                                {
                                    transacao = false;
                                }

                                // This joins the contact's attendance, through its payment forms,
                                // to titles that carry a revision contract. Because these are
                                // inner joins, a contact with no such title yields no row, and the
                                // contract step is skipped.
                                const string sqlOaObterInformacoes =
                                    "SELECT OA.CLIENTE_FATURAMENTO ClienteFaturamento,\n" +
                                    "       OA.CLIENTE_EMISSAO_NF ClienteEmissaoNF,\n" +
                                    "       OA.CHASSI Chassi,\n" +
                                    "       FT.CONTRATO_REVISAO ContratoRevisao\n" +
                                    "  from OFI_ATENDIMENTO OA\n" +
                                    " inner join OFI_FORMA_PAGAMENTO OFP\n" +
                                    "    on OFP.EMPRESA = OA.EMPRESA\n" +
                                    "   and OFP.REVENDA = OA.REVENDA\n" +
                                    "   and OFP.CONTATO = OA.CONTATO\n" +
                                    " inner join FIN_TITULO FT\n" +
                                    "    on FT.EMPRESA = OFP.EMPRESA\n" +
                                    "   and FT.REVENDA = OFP.REVENDA\n" +
                                    "   and FT.TITULO = OFP.TITULO\n" +
                                    "   and FT.DUPLICATA = OFP.DUPLICATA\n" +
                                    "   and FT.CONTRATO_REVISAO is not null \n" +
                                    " where OA.EMPRESA = :empresa\n" +
                                    "   and OA.REVENDA = :revenda\n" +
                                    "   and OA.CONTATO = :contato";
                                var oaObterValores = DbContext.Obter<DTO.Models.Oficina.OfiOrdemServicoContratoAux>(sqlOaObterInformacoes, new { empresa, revenda, contato }, tran);
                                if (oaObterValores != null)
                                {
                                    try
                                    {
                                        // The matching contract is finished with status 'FI' and
                                        // linked to the contact. Example: billing client 10,
                                        // invoice client 20 and contract 7 match a contract row
                                        // for client 10 or 20, on the same chassis, with contract
                                        // 7.
                                        DbContext.Execute("UPDATE OFI_CONTRATO_REVISAO set STATUS = 'FI',\n" +
                                                          "                                CONTATO = :contato\n" +
                                                          " where EMPRESA = :empresa\n" +
                                                          "   and REVENDA = :revenda\n" +
                                                          "   and (CLIENTE = :clienteFaturamento\n" +
                                                          "    or CLIENTE = :clienteEmissaoNF)\n" +
                                                          "   and CHASSI = :chassi\n" +
                                                          "   and CONTRATO = :contratoRevisao",
                                                          new
                                                          {
                                                              contato,
                                                              empresa,
                                                              revenda,
                                                              clienteFaturamento = oaObterValores.ClienteFaturamento,
                                                              clienteEmissaoNF = oaObterValores.ClienteEmissaoNF,
                                                              chassi = oaObterValores.Chassi,
                                                              contratoRevisao = oaObterValores.ContratoRevisao
                                                          }, tran, true);
                                    }
                                    catch
                                    {
                                        transacao = false;
                                    }
                                }

                                // This finds any selected order that still has a service in
                                // situation 1 or 8, or, for SCA only, a PMS service in situation
                                // 1, 7 or 8. The closing parenthesis is appended after the SCA
                                // condition so that the OR group stays together.
                                var qrNroOsSubQuery = "select distinct EMPRESA from OFI_ORDEM_SERVICO\n" +
                                                      "                                                                  where EMPRESA = :empresa\n" +
                                                      "                                                                    and REVENDA = :revenda\n" +
                                                      "                                                                    and NRO_OS in :osSelec\n" +
                                                      "                                                                    and (SERVICO_INTERNO in (1,8)\n" +
                                                      "                                                                     or SERVICO_EXTERNO in (1,8)\n" +
                                                      "                                                                     or SERVICO_REVISAO in (1,8)\n" +
                                                      "                                                                     or SERVICO_GARANTIA in (1,8)";
                                // Only SCA adds the PMS column to this check, and there situation
                                // 7 also counts.
                                if (marca == "SCA")
                                {
                                    qrNroOsSubQuery = qrNroOsSubQuery +
                                                      " or SERVICO_PMS_SCANIA in (1,7,8)";
                                }

                                qrNroOsSubQuery += ")";
                                // Example: after this closing set SERVICO_INTERNO to 9, an order
                                // that still shows SERVICO_GARANTIA 1 returns a row and the flag
                                // is kept. If every listed column is outside these situations on
                                // all selected orders, nothing is returned.
                                var observacaoNroOs = DbContext.Obter<string>(qrNroOsSubQuery, new { empresa, revenda, osSelec = listaOsSelec }, tran);
                                // If no selected order matches these services, the flag is
                                // cleared, but the steps that follow still run.
                                if (observacaoNroOs == null)
                                {
                                    transacao = false;
                                }

                                /* FEITO O TRATAMENTO DE ERRO ACIMA ENTAO QUANDO É EXECUTADO ABAIXO
                                 * O FLUXO SEGUE NORMALMENTE
                                ************************************************************************************/
                                try
                                {
                                    // Pending-part actions still at '0' become '9' for all
                                    // selected orders. The status is compared and written as text.
                                    DbContext.Execute("UPDATE OFI_PECA_PENDENTE set STATUS_PROVIDENCIA = '9'\n" +
                                                      "                                                                        where EMPRESA = :empresa\n" +
                                                      "                                                                          and REVENDA = :revenda\n" +
                                                      "                                                                          and NRO_OS in :osSelec\n" +
                                                      "                                                                          and STATUS_PROVIDENCIA = '0'", new
                                                      {
                                                          empresa,
                                                          revenda,
                                                          osSelec = listaOsSelec
                                                      }, tran, true);
                                }
                                catch
                                {
                                    transacao = false;
                                }

                                // The single | evaluates both sides, and && binds tighter. This
                                // reads as "type R" OR (is a revision AND the list is not null).
                                if (tipoServicoOS == "R"
                                    | ehServicoRevisao && infoClienteOsSelec != null)
                                {
                                    // Example: type "E" with a revision request and a non-null
                                    // list enters this loop. Type "R" enters even without a
                                    // revision request.
                                    foreach (var row in infoClienteOsSelec)
                                    {
                                        const string sqlSelectVwOs =
                                            "SELECT OS.KILOMETRAGEM Km,\n" +
                                            "       GR.RAZAO_SOCIAL RazaoSocial,\n" +
                                            "       PJ.DN Dn\n" +
                                            "  from OFI_ORDEM_SERVICO OS\n" +
                                            " inner join OFI_PARAMETRO PR\n" +
                                            "    on (PR.EMPRESA = OS.EMPRESA and PR.REVENDA = OS.REVENDA)\n" +
                                            " inner join GER_REVENDA GR\n" +
                                            "    on (GR.EMPRESA = OS.EMPRESA and GR.REVENDA = OS.REVENDA)\n" +
                                            "  left outer join FAT_PESSOA_JURIDICA PJ\n" +
                                            "    on (PJ.CLIENTE = GR.CLIENTE)\n" +
                                            " where PR.CONTROLE_REVISOES = 'S'\n" +
                                            "   and OS.EMPRESA = :empresa\n" +
                                            "   and OS.REVENDA = :revenda\n" +
                                            "   and OS.NRO_OS = :nroOs";
                                        // This query is run without the transaction. It therefore
                                        // sees only committed data, and it may wait on rows locked
                                        // by this transaction.
                                        var vwOs = DbContext.Obter<DTO.Models.Oficina.OfiOrdemServicoFechaNfAux>(sqlSelectVwOs, new { empresa, revenda, nroOs = row.NroOs });
                                        // vwOs exists only when the branch's OFI_PARAMETRO has
                                        // CONTROLE_REVISOES set to 'S' and the row's order is
                                        // found. ehServicoRevisao therefore now reflects this row
                                        // rather than the earlier request check.
                                        if (vwOs != null)
                                        {
                                            ehServicoRevisao = true;
                                        }
                                        else
                                        {
                                            ehServicoRevisao = false;
                                        }

                                        if (ehServicoRevisao)
                                        {
                                            // The delete matches only by chassis and by an
                                            // emission date equal to the closing date. Rows of
                                            // that chassis with any other date stay.
                                            try
                                            {
                                                // A failure to delete the VW revision row is ignored
                                                // completely and does not change the result flag.
                                                DbContext.Execute("delete from OFI_VW_OS\n" +
                                                                  "                                                                  where CHASSI = :chassi\n" +
                                                                  "                                                                    and DTA_EMISSAO = :dtaEncerramento",
                                                                  new { chassi = row.Chassi, dtaEncerramento }, tran, true);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }

                                if (tipoServicoOS == "I")
                                {
                                    const string sqlTipoServicoInterna =
                                        "SELECT TIPO_SERVICO_OS\n" +
                                        "  from OFI_SOLICITACAO\n" +
                                        " where EMPRESA = :empresa\n" +
                                        "   and REVENDA = :revenda\n" +
                                        "   and CONTATO = :contato\n" +
                                        "   and TIPO_SERVICO_OS <> :tipoServicoOS\n" +
                                        " order by TIPO_SERVICO_OS";
                                    // For internal type I, the type switches to the first other
                                    // request type on the contact in alphabetical order. This
                                    // makes the internal-order cost block below unreachable
                                    // whenever such a type exists.
                                    var tipoOsInterna = DbContext.Obter<string>(sqlTipoServicoInterna, new { empresa, revenda, contato, tipoServicoOS }, tran);
                                    if (tipoOsInterna != null)
                                    {
                                        // Example: requests of types I, E and G on the contact
                                        // give "E" as the first other type, and tipoServicoOS
                                        // becomes "E".
                                        tipoServicoOS = tipoOsInterna;
                                    }
                                }
                            }
                            else if (marca == "SCA" & alteraSituacaoScania)
                            {
                                // This is reached when a request or deductible is still open. Only
                                // SCA with alteraSituacaoScania set marks the orders as situation
                                // 8, instead of closing them.
                                try
                                {
                                    DbContext.Execute("UPDATE OFI_ORDEM_SERVICO set SITUACAO_OS = 8\n" +
                                                      "                                                      where EMPRESA = :empresa\n" +
                                                      "                                                        and REVENDA = :revenda\n" +
                                                      "                                                        and NRO_OS in :osSelec",
                                                      new { empresa, revenda, osSelec = listaOsSelec }, tran, true);
                                }
                                catch
                                {
                                    transacao = false;
                                }
                            }
                        }
                    }
                }

                if (servicoGarantiaGerado
                    & infoClienteOsSelec != null)
                {
                    // Example: two rows for the same client run ClassificaCliente twice, and
                    // CalculaPeriodicos runs once for each row's chassis.
                    foreach (var row in infoClienteOsSelec)
                    {
                        // Client classification and maintenance schedules are recomputed for every
                        // selected row whenever services are considered generated. This happens
                        // even if the full close was skipped because a request or deductible was
                        // still open.
                        ClassificaCliente(empresa, revenda, row.Cliente, dtaEncerramento, 0);
                        // The call goes through plano, which was built with this context and
                        // transaction.
                        plano.CalculaPeriodicos(empresa, revenda, row.Chassi, 0, "", "", "", null, false);
                    }
                }

                if (servicoGarantiaGerado)
                {
                    if (tipoServicoOS == "I")
                    {
                        const string sqlObterParametros = " select CATEGORIA_OS_PDI\n" +
                                                          "   from OFI_PARAMETRO\n" +
                                                          "  where EMPRESA = :empresa\n" +
                                                          "    and REVENDA = :revenda";
                        // The category is read as text and converted with ToInt, so it can be
                        // compared with the orders' category.
                        var parametrosCategoria = DbContext.Obter<string>(sqlObterParametros, new { empresa, revenda }, tran);
                        // A null PDI category leaves recallAtualiza false. An empty value also
                        // leaves the pending category null, and only a value that converts sets
                        // it.
                        if (parametrosCategoria == null)
                        {
                            // A missing parameter row leaves nroPedidoPendente null as well, so
                            // the delivery revision cannot be chosen.
                            recallAtualiza = false;
                        }
                        else if (string.IsNullOrEmpty(parametrosCategoria))
                        {
                            nroPedidoPendente = null;
                        }
                        else
                        {
                            nroPedidoPendente = parametrosCategoria.ToInt();
                        }

                        const string sqlObterParametroVei =
                            "SELECT INTEGRA_OS_INTERNA IntegraOsInterna,\n" +
                            "       DESPESA Despesa,\n" +
                            "       CATEGORIA_OS CategoriaOs,\n" +
                            "       BUSCA_DESPESA_EMPRESAS BuscaDespesaEmpresa\n" +
                            "  from VEI_PARAMETRO\n" +
                            " where EMPRESA = :empresa\n" +
                            "   and REVENDA = :revenda";
                        // Without a VEI_PARAMETRO row, nroPedido stays null, usaParamValFranquia
                        // stays false and no cost is posted.
                        var paramVei = DbContext.Obter<DTO.Models.Oficina.VeiParametroAux>(sqlObterParametroVei, new { empresa, revenda }, tran);
                        // The expense code defaults to 0 until a VEI_PARAMETRO row provides one.
                        nroCodigoNotaSaida = 0;
                        if (paramVei == null)
                        {
                            encerraRecall = false;
                        }
                        else
                        {
                            // A null category leaves nroPedido null, which GetValueOrDefault later
                            // turns into 0 for the comparison.
                            if (paramVei.CategoriaOs == null)
                            {
                                nroPedido = null;
                            }
                            else
                            {
                                nroPedido = paramVei.CategoriaOs;
                            }

                            var intOsInterna = paramVei.IntegraOsInterna;
                            if (intOsInterna == null)
                            {
                                encerraRecall = false;
                            }
                            else
                            {
                                intOsInterna = paramVei.IntegraOsInterna;
                                // Only 'S' enables the internal cost. Any other character disables
                                // it.
                                encerraRecall = intOsInterna == 'S';
                            }

                            var intDespesa = paramVei.BuscaDespesaEmpresa;
                            if (intDespesa == null)
                            {
                                usaParamValFranquia = false;
                            }
                            else
                            {
                                intDespesa = paramVei.BuscaDespesaEmpresa;
                                // Only 'S' widens the vehicle search to every company.
                                usaParamValFranquia = intDespesa == 'S';
                            }

                            // Without an expense code, no cost is posted even when internal-order
                            // integration is on.
                            if (paramVei.Despesa == null)
                            {
                                encerraRecall = false;
                            }
                            else
                            {
                                // The expense code becomes the DESPESA value written in the cost
                                // row.
                                nroCodigoNotaSaida = paramVei.Despesa;
                            }
                        }

                        const string sqlObterCategorias =
                            "SELECT DISTINCT CATEGORIA_OS\n" +
                            "  from ofi_ordem_servico\n" +
                            " where empresa = :empresa\n" +
                            "   and revenda = :revenda\n" +
                            "   and nro_os in :osSelec";
                        // When the selected orders span several categories, only one returned
                        // value is compared.
                        var ofiParametroCategoria = DbContext.Obter<string>(sqlObterCategorias, new { empresa, revenda, osSelec = listaOsSelec }, tran);
                        if (ofiParametroCategoria == null)
                        {
                            // Without a category, neither the cost nor the delivery revision can
                            // be matched, so both are turned off.
                            encerraRecall = false;
                            recallAtualiza = false;
                        }
                        else
                        {
                            // Orders in the vehicle module's own category post no cost. Orders in
                            // the PDI category instead stamp the delivery revision on the vehicle.
                            if (ofiParametroCategoria.ToInt() == nroPedido.GetValueOrDefault(0))
                            {
                                // Example: VEI_PARAMETRO category 3 and order category 3 disable
                                // the cost. A missing VEI category compares as 0.
                                encerraRecall = false;
                            }

                            if (ofiParametroCategoria.ToInt() == nroPedidoPendente)
                            {
                                // This is a nullable int comparison, so a null nroPedidoPendente
                                // never matches. The revision stamp therefore needs the PDI
                                // parameter to be set.
                                recallAtualiza = true;
                            }
                        }

                        const string selectIndustrializacao =
                            "select nro_os\n" +
                            "  from ofi_industrializacao\n" +
                            " where empresa = :empresa\n" +
                            "   and revenda = :revenda\n" +
                            "   and nro_os in :osSelec";
                        // Orders that have an industrialization record never post a vehicle cost.
                        if (DbContext.Obter<string>(selectIndustrializacao, new { empresa, revenda, osSelec = listaOsSelec }, tran) != null)
                        {
                            encerraRecall = false;
                        }

                        // The delivery revision uses the chassi argument, not the chassis of the
                        // selected rows.
                        if (recallAtualiza)
                        {
                            var vSQLVeiculo = "select  VEI.VEICULO Veiculo,\n" +
                                              "        SIT.LOCALIZACAO Localizacao,\n" +
                                              "        VEI.EMPRESA Empresa\n" +
                                              "   from VEI_VEICULO VEI,\n" +
                                              "        VEI_SITUACAO SIT\n" +
                                              "  where VEI.EMPRESA = SIT.EMPRESA\n" +
                                              "    and VEI.SITUACAO = SIT.SITUACAO";

                            /* caso o parametro este marcado como S, NAO busca despesa apenas
                               da empresa corrente */
                            if (!usaParamValFranquia)
                            {
                                // When BUSCA_DESPESA_EMPRESAS is 'S', the vehicle is searched in
                                // every company, and the update then uses that vehicle's own
                                // company.
                                vSQLVeiculo = vSQLVeiculo + " and VEI.EMPRESA = :empresa ";
                            }

                            // A vehicle qualifies if its situation's location is 'E', or if the
                            // closing date falls between entry and sale. When there is no sale
                            // date, the current time is used as the end of that range.
                            vSQLVeiculo = vSQLVeiculo +
                                          " and VEI.CHASSI = :chassi\n" +
                                          "                                              and (SIT.LOCALIZACAO = 'E' or :dtaEncerramento\n" +
                                          "                                              between VEI.DTA_ENTRADA and coalesce(VEI.DTA_VENDA, :dataProcessamento))";
                            // dataProcessamento is the current time, and it closes the
                            // entry-to-sale range for vehicles not yet sold. empresa is bound even
                            // when the company filter was not appended.
                            var veiObterVeiculo = DbContext.Obter<DTO.Models.Oficina.VeiVeiculoAux>(vSQLVeiculo, new { empresa, chassi, dtaEncerramento, dataProcessamento = DateTime.Now }, tran);
                            if (veiObterVeiculo != null)
                            {
                                try
                                {
                                    // The update keys on the vehicle's own company from the
                                    // lookup. That company differs from empresa when the search
                                    // covered every company. usuario is bound as it is, and it is
                                    // still null when the full close did not run.
                                    DbContext.Execute("UPDATE VEI_VEICULO set DTA_REVISAO_ENTREGA = :dtaEncerramento,\n" +
                                                      "                                                                            USU_REVISAO_ENTREGA = :usuario\n" +
                                                      "                                                                      where EMPRESA = :empresa\n" +
                                                      "                                                                        and VEICULO = :veiculo",
                                                      new
                                                      {
                                                          dtaEncerramento,
                                                          usuario,
                                                          empresa = veiObterVeiculo.Empresa,
                                                          veiculo = veiObterVeiculo.Veiculo
                                                      }, tran, true);
                                }
                                catch
                                {
                                    transacao = false;
                                }
                            }
                        }

                        if (encerraRecall)
                        {
                            // This is the same vehicle search as for the delivery revision. Here
                            // the rows are ordered by SIT.LOCALIZACAO, and the first match in that
                            // order is used.
                            var vSQLVeiculo = "SELECT VEI.VEICULO Veiculo,\n" +
                                              "       SIT.LOCALIZACAO Localizacao,\n" +
                                              "       VEI.EMPRESA Empresa\n" +
                                              "  from VEI_VEICULO VEI,\n" +
                                              "       VEI_SITUACAO SIT\n" +
                                              " where VEI.EMPRESA = SIT.EMPRESA\n" +
                                              "   and VEI.SITUACAO = SIT.SITUACAO ";

                            /* caso o parametro este marcado como S, NAO busca despesa apenas
                               da empresa corrente */
                            if (!usaParamValFranquia)
                            {
                                vSQLVeiculo = vSQLVeiculo + " and VEI.EMPRESA = :empresa";
                            }

                            vSQLVeiculo = vSQLVeiculo +
                                          " and VEI.CHASSI = :chassi\n" +
                                          "                                          and (SIT.LOCALIZACAO = 'E' or :dtaEncerramento\n" +
                                          "                                          between VEI.DTA_ENTRADA and COALESCE(VEI.DTA_VENDA, :dataProcessamento ))\n" +
                                          "                                          order by SIT.LOCALIZACAO";
                            var vei = DbContext.Obter<DTO.Models.Oficina.VeiVeiculoAux>(vSQLVeiculo, new { empresa, chassi, dtaEncerramento, dataProcessamento = DateTime.Now }, tran);
                            if (vei != null)
                            {
                                // This sums the parts of internal-type services on the order
                                // passed in, as quantity times unit price minus discount on each
                                // line.
                                const string sqlOsValorTotal =
                                    "SELECT SUM((QUANTIDADE * VAL_UNITARIO) - VAL_DESCONTO) Valor\n" +
                                    "  from OFI_PECA_OS PO,\n" +
                                    "       OFI_TIPO_SERVICO TS\n" +
                                    " where PO.EMPRESA = TS.EMPRESA\n" +
                                    "   and PO.REVENDA = TS.REVENDA\n" +
                                    "   and PO.TIPO_SERVICO = TS.TIPO_SERVICO\n" +
                                    "   and PO.EMPRESA = :empresa\n" +
                                    "   and PO.REVENDA = :revenda\n" +
                                    "   and PO.NRO_OS = :nroOs\n" +
                                    "   and TS.TIPO_SERVICO_OS = 'I'";
                                var valorTotalDespesa = DbContext.Obter<string>(sqlOsValorTotal, new { empresa, revenda, nroOs }, tran).ToDouble();
                                const string sqlValOS =
                                    "SELECT SUM((QUANTIDADE * VAL_SERVICO) - VAL_DESCONTO) Valor\n" +
                                    "  from OFI_SERVICO_OS PO,\n" +
                                    "       OFI_TIPO_SERVICO TS\n" +
                                    " where PO.EMPRESA = TS.EMPRESA\n" +
                                    "   and PO.REVENDA = TS.REVENDA\n" +
                                    "   and PO.TIPO_SERVICO = TS.TIPO_SERVICO\n" +
                                    "   and PO.EMPRESA = :empresa\n" +
                                    "   and PO.REVENDA = :revenda\n" +
                                    "   and PO.NRO_OS = :nroOs\n" +
                                    "   and TS.TIPO_SERVICO_OS = 'I'";
                                // Example: parts 2 x 50 - 10 = 90 and services 1 x 200 - 0 = 200
                                // give valorTotalDespesa 290.
                                valorTotalDespesa += DbContext.Obter<string>(sqlValOS, new { empresa, revenda, nroOs }, tran).ToDouble();
                                try
                                {
                                    // Any earlier cost row for this vehicle, document and counter
                                    // 0 is deleted before the insert. Closing the same order again
                                    // therefore replaces the cost instead of adding it twice.
                                    DbContext.Execute("DELETE from VEI_DESPESA_VEICULO\n" +
                                                      "                                                      where EMPRESA = :empresa\n" +
                                                      "                                                        and VEICULO = :veiculo\n" +
                                                      "                                                        and DOCUMENTO = :nroOs\n" +
                                                      "                                                        and CONTADOR = 0",
                                                      new
                                                      {
                                                          empresa = vei.Empresa,
                                                          veiculo = vei.Veiculo,
                                                          nroOs
                                                      }, tran, true);
                                }
                                catch
                                {
                                    transacao = false;
                                }

                                try
                                {
                                    // CONTADOR is the literal '0', matching the delete above. TIPO
                                    // 'OS' and COMPOE_CUSTO_CONTABIL 'S' are fixed values, and the
                                    // document is the order passed in.
                                    DbContext.Execute("insert into VEI_DESPESA_VEICULO\n" +
                                                      "                                                            (EMPRESA, VEICULO, DOCUMENTO, CONTADOR, DESPESA, TIPO, DTA_DESPESA_VEICULO,\n" +
                                                      "                                                             VAL_DESPESA_VEICULO, COMPOE_CUSTO_CONTABIL)\n" +
                                                      "                                                            values\n" +
                                                      "                                                            (:empresa, :veiculo, :documento, '0', :despesa, 'OS', :dtaEncerramento, :valorTotal, 'S')",
                                                      new
                                                      {
                                                          empresa = vei.Empresa,
                                                          veiculo = vei.Veiculo,
                                                          documento = nroOs,
                                                          despesa = nroCodigoNotaSaida,
                                                          dtaEncerramento,
                                                          valorTotal = valorTotalDespesa
                                                      }, tran, true);
                                }
                                catch
                                {
                                    transacao = false;
                                }
                            }
                        }
                    }

                    /* atualizar a dta de alteracao da OS */
                    AtualizaDataAlteracaoOS(empresa.ToString(), revenda.ToString(), nroOs.ToString(), tran);
                }

                // The commit runs whenever no exception escapes this try block. Each update or
                // insert that failed inside its own try/catch has only cleared the returned flag,
                // so the work that did succeed in the transaction is still committed.
                DbContext.CommitTransaction(tran);
            }
            catch
            {
                // Any exception that escapes an inner step rolls back every change made since
                // BeginTrasaction, and the method then returns the flag's current value. That
                // value is true unless an inner catch cleared it first.
                DbContext.RollbackTransaction(tran);
            }
            // True means no inner statement reported a failure. It does not prove that any row was
            // changed, because every update filters on status, type or selection and may match
            // nothing.
            return transacao;
        }
    }

    #endregion
}
