/*
 * Synchronizes stock movements in both directions between local invoice data and the Alvodor REST
 * service. EnviaMovimentoEstoque reads finished invoice items from a stored cut-off date onward
 * and records each in JUN_MOVIMENTO_ESTOQUE. It then posts the item, marks it 'C' with the remote
 * id, and finally moves the cut-off date forward. BuscaMovimentoEstoquePendentes fetches remote
 * movements and applies each one locally, either by moving stock between buckets or by writing an
 * entry invoice. It then records the movement, confirms it remotely and commits. Both methods use
 * the Transaction property, one transaction per record, and the parameter snapshot loaded by the
 * constructor.
 */
using System;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using MelveLin.DTO.Models.Recapagem;
using MelveLin.DTO.Requests.Recapagem;
using MelveLin.DTO.Results.Recapagem;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using System.Data;
using System.Data.Common;

namespace MelveLin.Recapagem.Modulos;

/// <summary>
/// Moves stock movements both ways between this shop and the Alvodor service. Each invoice item or
/// fetched movement gets its own transaction, and the first exception ends the run.
/// </summary>
public class JunIntegracaoMovimentoEstoqueModulo : BaseModulo
{
    /// <summary>
    /// Company, branch and user are fixed at construction, and every query, sequence number and
    /// remote key below is scoped to them.
    /// </summary>
    private readonly int Empresa;
    private readonly int Revenda;
    private readonly int Usuario;
    /// <summary>
    /// Database type, used only to format the cut-off date as a SQL literal in the matching
    /// dialect.
    /// </summary>
    private readonly string BancoDados;
    /// <summary>
    /// Holds the transaction of the record being processed. Each loop iteration in either method
    /// replaces it with a new one, so both methods must not run at once on the same instance.
    /// </summary>
    private DbTransaction Transaction { get; set; }

    /// <summary>
    /// Parameter snapshot read once in the constructor. It supplies the cut-off date, the remote
    /// company code, the brand id and the EntEst settings for entry invoices. It is not reloaded
    /// after AtualizaDataUltimaNFJunParametro, so a second EnviaMovimentoEstoque call on the same
    /// instance still uses the old cut-off date.
    /// </summary>
    private readonly JunParametroModel Parametros;
    private readonly JunParametroModulo junParametroModulo;
    private readonly JunIntegracaoRestModulo junIntegracaoRest;
    private readonly JunMovimentoEstoqueModulo junMovimentoEstoqueModulo;
    private readonly Geral.FuncoesGerais funcoesGerais;
    private readonly JunNotaFiscalModulo junNotaFiscalModulo;
    private readonly Pecas.Modulos.PecItemRevendaModulo pecItemRevendaModulo;
    private readonly Geral.Modulos.GerRevendaModulo gerRevendaModulo;
    private readonly JunLogModulo junLogModulo;
    private readonly Geral.Modulos.MovimentaItemModulo movimentaItemModulo;
    private readonly JunFuncoesGeraisModulo junFuncoesGeraisModulo;

    public JunIntegracaoMovimentoEstoqueModulo(int empresa, int revenda, int usuario) : base()
    {
        Empresa = empresa;
        Revenda = revenda;
        Usuario = usuario;
        BancoDados = ConexaoDat.BancoDados;

        junParametroModulo = new JunParametroModulo();
        junIntegracaoRest = new JunIntegracaoRestModulo();
        // The modules built with DbContext share this class's database context. The parameter,
        // REST, branch and log modules are built without it, and the calls here give them no
        // transaction.
        junMovimentoEstoqueModulo = new JunMovimentoEstoqueModulo(DbContext);
        funcoesGerais = new Geral.FuncoesGerais(DbContext);
        junNotaFiscalModulo = new JunNotaFiscalModulo(Empresa, Revenda, Usuario, DbContext);
        pecItemRevendaModulo = new Pecas.Modulos.PecItemRevendaModulo(DbContext);
        gerRevendaModulo = new Geral.Modulos.GerRevendaModulo();
        junLogModulo = new JunLogModulo(empresa, revenda, Canonico.PRO);
        movimentaItemModulo = new Geral.Modulos.MovimentaItemModulo(DbContext);
        junFuncoesGeraisModulo = new JunFuncoesGeraisModulo(DbContext);

        // Parameters are keyed by the same company and branch given to the constructor.
        Parametros = junParametroModulo.ObterRegistroJunParametro(new() { Empresa = Empresa, Revenda = Revenda });
    }

    public bool EnviaMovimentoEstoque()
    {
        // Log entries for the current item are collected here and written by GravaLog only after
        // the commit. The catch blocks only add an entry before throwing.
        var listaLogs = new List<JunRegistroLog>();

        // Selects finished invoices ('F') from the saved last date onward, for the transaction
        // types listed in JUN_TIPO_TRANSACAO. Items must have a Alvodor item code, and their group
        // must have a Alvodor group code with status 'C'. An item whose group is not registered
        // that way is never sent. Ordering by date is relied on by dtaUltimaNf.
        string condicao = $@"select FMC.NUMERO_NOTA_FISCAL as NumeroNotaFiscal,
                                   FMC.SERIE_NOTA_FISCAL as SerieNotaFiscal,
                                   FMC.TIPO_TRANSACAO as TipoTransacao,
                                   FMC.CONTADOR as Contador,
                                   FMC.DTA_ENTRADA_SAIDA as DtaEntradaSaida,
                                   FMI.ORDEM as Ordem,
                                   FMI.QUANTIDADE as Quantidade,
                                   FMI.VAL_TOTAL_NOTA_ITEM as ValTotalItem,
                                   PIE.ITEM_ESTOQUE as ItemEstoque,
                                   PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub,
                                   PIE.DES_ITEM_ESTOQUE as DesItemEstoque,
                                   PIE.UNIDADE_MEDIDA as UnidadeMedida,
                                   JGP.CODIGO_GRUPO_ALVODOR as CodigoGrupoAlvodor,
                                   JGP.DES_GRUPO_ALVODOR as DesGrupoAlvodor,
                                   JGP.MARCA as Marca,
                                   JGP.GRUPO as Grupo,
                                   PIR.CODIGO_ITEM_ALVODOR as CodigoItemAlvodor,
                                   COALESCE(JME.ID_MOVIMENTO_ALVODOR,0) as IdMovimentoAlvodor,
                                   COALESCE(JME.STATUS_ENVIO_ALVODOR,'N') as StatusEnvioAlvodor,
                                   COALESCE(JME.SEQUENCIA,0) as Sequencia,
                                   FTT.TIPO as TipoEntradaSaida
                              from FAT_MOVIMENTO_CAPA FMC
                             inner join FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA = FMI.EMPRESA
                                                               and FMC.REVENDA = FMI.REVENDA
                                                               and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                                               and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                                               and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                                               and FMC.CONTADOR = FMI.CONTADOR)
                             inner join FAT_TIPO_TRANSACAO FTT on (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
                             inner join (select JTT.EMPRESA,
                                                JTT.REVENDA,
                                                JTT.TIPO_TRANSACAO
                                           from JUN_TIPO_TRANSACAO JTT) JTT on (FMC.EMPRESA = JTT.EMPRESA
                                                                            and FMC.REVENDA = JTT.REVENDA
                                                                            and FMC.TIPO_TRANSACAO = JTT.TIPO_TRANSACAO) 
                             inner join PEC_ITEM_ESTOQUE PIE on (FMI.EMPRESA = PIE.EMPRESA 
                                                             and FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE) 
                             inner join PEC_ITEM_REVENDA PIR on (FMI.EMPRESA = PIR.EMPRESA
                                                             and FMI.REVENDA = PIR.REVENDA
                                                             and FMI.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                             inner join (select JGP.EMPRESA,
                                                JGP.REVENDA,
                                                JGP.MARCA,
                                                JGP.GRUPO,
                                                JGP.CODIGO_GRUPO_ALVODOR,
                                                JGP.DES_GRUPO_ALVODOR
                                           from JUN_GRUPO_PECAS JGP
                                          where JGP.CODIGO_GRUPO_ALVODOR > 0
                                            and JGP.STATUS_ENVIO_ALVODOR = 'C') JGP on (FMC.EMPRESA = JGP.EMPRESA
                                                                                    and FMC.REVENDA = JGP.REVENDA
                                                                                    and PIE.MARCA = JGP.MARCA
                                                                                    and PIE.GRUPO = JGP.GRUPO)
                              left join (select JME.ID_MOVIMENTO_ALVODOR,
                                                JME.STATUS_ENVIO_ALVODOR,
                                                JME.EMPRESA,
                                                JME.REVENDA,
                                                JME.NUMERO_NOTA_FISCAL,
                                                JME.SERIE_NOTA_FISCAL,
                                                JME.TIPO_TRANSACAO,
                                                JME.CONTADOR,
                                                JME.ORDEM,
                                                JME.SEQUENCIA
                                           from JUN_MOVIMENTO_ESTOQUE JME) JME on (JME.EMPRESA = FMI.EMPRESA
                                                                               and JME.REVENDA = FMI.REVENDA
                                                                               and JME.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                                                               and JME.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                                                               and JME.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                                                               and JME.CONTADOR = FMI.CONTADOR
                                                                               and JME.ORDEM = FMI.ORDEM)
                             where FMC.EMPRESA = {Empresa}
                               and FMC.REVENDA = {Revenda}
                               and FMC.DTA_ENTRADA_SAIDA >= {CNPUtils.DataHoraPSql(Parametros.DtaUltimaNfEnviada, BancoDados)}
                               and FMC.STATUS = 'F'
                               and FTT.SUBTIPO_TRANSACAO in ('N', 'I', 'A', 'T')
                               and PIR.CODIGO_ITEM_ALVODOR > 0
                             order by FMC.DTA_ENTRADA_SAIDA";

        // Each row is one invoice item, mapped by column alias onto DadosNota properties, in
        // ascending entry or exit date order.
        var lstRegistrosNotas = DbContext.ObterLista<DadosNota>(condicao);

        // Ends up as the date of the last item actually committed. Because rows are date-ordered,
        // that is the latest date sent in this run. It stays null when nothing was sent.
        DateTime? dtaUltimaNf = null;

        foreach (var registroNota in lstRegistrosNotas)
        {
            // A tracking row in status 'C' was already sent. Because the query uses >=, items on
            // the cut-off date itself are read again each run, and this check keeps them from
            // being posted twice.
            if (registroNota.StatusEnvioAlvodor == "C")
                continue;

            // One transaction per invoice item, so items committed before a failure stay
            // committed.
            Transaction = DbContext.BeginTrasaction();
            try
            {
                // Sequencia is 0 only when the left join found no tracking row (COALESCE default).
                // A new row is then created with status 'N' inside this transaction. Otherwise the
                // existing sequence is reused and no row is inserted.
                if (registroNota.Sequencia == 0)
                {
                    // The next sequence is taken inside the current transaction, so a rollback
                    // also drops the row that used it.
                    registroNota.Sequencia = funcoesGerais.BuscaProximoNumeroTran(Empresa, Revenda, "JUN_MOVIMENTO_ESTOQUE", "SEQUENCIA", 1, "", 0, Transaction);
                    // TipoMovimento is 'E' only for transaction type "E". Any other value,
                    // including null, gives 'S'. TipoOperacao keeps the raw type as a char.
                    var operacao = new JunMovimentoEstoqueModel()
                    {
                        Empresa = Empresa,
                        Revenda = Revenda,
                        Sequencia = registroNota.Sequencia,
                        IdMovimentoAlvodor = 0,
                        CodigoItemAlvodor = registroNota.CodigoItemAlvodor,
                        ItemEstoque = registroNota.ItemEstoque,
                        DtaMovimento = registroNota.DtaEntradaSaida,
                        TipoOperacao = registroNota.TipoEntradaSaida.ToChar(),
                        Quantidade = (double)registroNota.Quantidade,
                        ValTotalItem = registroNota.ValTotalItem,
                        Documento = null,
                        Observacao = "",
                        NroOsConsumo = null,
                        NumeroNotaFiscal = registroNota.NumeroNotaFiscal,
                        SerieNotaFiscal = registroNota.SerieNotaFiscal,
                        TipoTransacao = registroNota.TipoTransacao,
                        Contador = registroNota.Contador,
                        Ordem = registroNota.Ordem,
                        DtaEnvioAlvodor = null,
                        StatusEnvioAlvodor = 'N',
                        TipoMovimento = registroNota.TipoEntradaSaida == "E" ? 'E' : 'S'
                    };
                    junMovimentoEstoqueModulo.CriaRegistroJunMovimentoEstoque(operacao, Transaction);
                }

                // The group key sent is brand and group joined by a dot. For example, Marca "AB"
                // with Grupo 12 gives "AB.12".
                var grupo = new JunGrupoRequest()
                {
                    cdGrupoApollo = $"{registroNota.Marca}.{registroNota.Grupo}",
                    cdGrupoErp = registroNota.CodigoGrupoAlvodor,
                    descricao = registroNota.DesGrupoAlvodor
                };

                // The remote item id comes from PEC_ITEM_REVENDA, and the local item code is sent
                // as text alongside it.
                var item = new JunItemRequest()
                {
                    id = registroNota.CodigoItemAlvodor,
                    descricao = registroNota.DesItemEstoque,
                    grupo = grupo,
                    idMarca = Parametros.IdMarcaItensAlvodor,
                    unMedida = registroNota.UnidadeMedida,
                    cdItemApollo = registroNota.ItemEstoque.ToString()
                };

                // The date is sent with milliseconds plus the offset with its colon removed, so a
                // local offset of -03:00 becomes "-0300". int.Parse throws if CodigoEmpresaAlvodor
                // is not numeric, which rolls this item back. cdMovtoEstoqueApollo joins company,
                // branch and sequence, for example "1.2.35".
                var mvtoEtq = new JunMovimentoEstoqueRequest()
                {
                    id = 0,
                    cdEmpresa = int.Parse(Parametros.CodigoEmpresaAlvodor),
                    item = item,
                    data = registroNota.DtaEntradaSaida.ToString("yyyy-MM-ddTHH:mm:ss.fff") + registroNota.DtaEntradaSaida.ToString("zzz").Replace(":", ""),
                    tpOperacao = registroNota.TipoEntradaSaida == "E" ? "TIPOOPERACAO_ENTRADA" : "TIPOOPERACAO_SAIDA",
                    qtd = registroNota.Quantidade,
                    valor = registroNota.ValTotalItem,
                    documento = registroNota.NumeroNotaFiscal,
                    observacao = "",
                    cdMovtoEstoqueApollo = $"{Empresa}.{Revenda}.{registroNota.Sequencia}",
                    stCancelamento = "N"
                };

                // The request payload is attached to the log entry before the POST, so it is
                // recorded even if the call fails.
                junLogModulo.AdicionaListaLog("S", "Envio do Movimento do estoque na AlvoDor - Item " + mvtoEtq.item.descricao
                  , MensagemDirecao.ENVIO, MensagemStatus.INICIO, MensagemTipo.INFORMATIVO, "", "", "", mvtoEtq, ref listaLogs, false);
                // The id returned by the POST is the remote movement id stored on the tracking
                // row.
                var retorno = junIntegracaoRest.IntegracaoPost<JunMovimentoEstoqueResult>(Parametros, $"/movtoestoque", mvtoEtq);
                junLogModulo.AdicionaListaLog("S", "Retorno do envio do Movimento do estoque na AlvoDor - Item " + retorno.item.descricao
                  , MensagemDirecao.RESPOSTA, MensagemStatus.FIM, MensagemTipo.DSICO, "", "", "", retorno, ref listaLogs, false);

                // Status 'C' with the remote id is what makes later runs skip this item.
                junMovimentoEstoqueModulo.AtualizaStatusJunMovimentoEstoque(Empresa, Revenda, registroNota.Sequencia, retorno.id, "C", DateTime.Now, Transaction);

                // The commit comes before GravaLog, so the log write is not part of the item's
                // transaction.
                DbContext.CommitTransaction(Transaction);

                junLogModulo.GravaLog(ref listaLogs);
            }
            catch (Exception err)
            {
                // The rollback undoes the tracking row insert and the status update for this item
                // only. Items committed earlier in the loop are unaffected.
                DbContext.RollbackTransaction(Transaction);

                junLogModulo.AdicionaListaLog("N", "Falha ao enviar Movimento de estoque", MensagemDirecao.PROCESSAMENTO, MensagemStatus.ERRO, MensagemTipo.ERRO
                , BeltaroException.StackTraceList(new System.Diagnostics.StackTrace(true), 0), err.ToString(), err.Message, null, ref listaLogs);

                throw new BeltaroException(err, "Falha ao enviar Movimento de estoque", err.ToString());
            }

            // Reached only after a successful commit, so a thrown item never moves the cut-off
            // date.
            dtaUltimaNf = registroNota.DtaEntradaSaida;
        }

        // With nothing sent, the stored cut-off date is left unchanged.
        if (dtaUltimaNf != null)
        {
            try
            {
                // This runs after all items are committed and outside any transaction. If it
                // fails, the next run reads again from the older date, and the rows already marked
                // 'C' are skipped.
                junParametroModulo.AtualizaDataUltimaNFJunParametro((DateTime)dtaUltimaNf, new() { Empresa = Empresa, Revenda = Revenda });
            }
            catch (Exception err)
            {
                junLogModulo.AdicionaListaLog("N", "Falha ao atualizar Dta Ultima NF Enviada - Movimento de estoque", MensagemDirecao.PROCESSAMENTO, MensagemStatus.ERRO, MensagemTipo.ERRO
                , BeltaroException.StackTraceList(new System.Diagnostics.StackTrace(true), 0), err.ToString(), err.Message, null, ref listaLogs);

                throw new BeltaroException(err, "Falha ao atualizar Dta Ultima NF Enviada - Movimento de estoque", err.ToString());
            }
        }

        return true;
    }

    /// <summary>
    /// Each remote movement is processed in its own transaction. Movements that cannot be applied
    /// are logged and skipped without remote confirmation, and any exception stops the loop.
    /// </summary>
    public bool BuscaMovimentoEstoquePendentes()
    {
        var listaLogs = new List<JunRegistroLog>();
        // Customer linked to this branch, used as the customer of entry invoices. The (int) casts
        // later throw if it is null, which rolls back that movement.
        int? clienteRevenda = gerRevendaModulo.ObterRevendaCliente(Empresa, Revenda);
        List<JunMovimentoEstoqueResult> lstMvtoEtq = new();

        try
        {
            junLogModulo.AdicionaListaLog("S", "Busca de Movimento de Estoque na AlvoDor - URL " + Parametros.UrlServico
            , MensagemDirecao.REQUISICAO, MensagemStatus.INICIO, MensagemTipo.INFORMATIVO, "", "", "", null, ref listaLogs);
            // A null response leaves the list empty, so the loop does nothing. Only movements
            // whose cdEmpresa equals the configured remote company code are kept.
            var retorno = junIntegracaoRest.IntegracaoGetLista<JunMovimentoEstoqueResult>(Parametros, "/movtoestoque");
            
            if (retorno != null)
                lstMvtoEtq = retorno.Where(x => x.cdEmpresa == int.Parse(Parametros.CodigoEmpresaAlvodor)).ToList();

            junLogModulo.AdicionaListaLog("S", "Retorno da busca de Movimento de Estoque na AlvoDor - URL " + Parametros.UrlServico
            , MensagemDirecao.RESPOSTA, MensagemStatus.FIM, MensagemTipo.DSICO, "", "", "", lstMvtoEtq, ref listaLogs);
        }
        catch (Exception err)
        {
            // A fetch failure is thrown before any local change is made.
            junLogModulo.AdicionaListaLog("N", "Falha ao buscar movimento de estoque pendentes", MensagemDirecao.PROCESSAMENTO, MensagemStatus.ERRO, MensagemTipo.ERRO
                , BeltaroException.StackTraceList(new System.Diagnostics.StackTrace(true), 0), err.ToString(), err.Message, null, ref listaLogs);

            throw new BeltaroException(err, "Falha ao buscar movimento de estoque pendentes", err.ToString());
        }

        foreach (var mvto in lstMvtoEtq)
        {
            var movto = new DTO.Models.Geral.FatMovimentoCapaDadosModel();
            var movtoItem = new DTO.Models.Faturamento.FatMovimentoItemModel();
            string operacao = "";
            string status = "";

            // Maps the remote item id to a local stock item. A result of 0 means no match, so the
            // movement is logged and skipped before any transaction is opened.
            var itemEstoque = junFuncoesGeraisModulo.RetornaItemEstoqueCodAlvoDor(Empresa, Revenda, mvto.item.id);

            if (itemEstoque == 0)
            {
                junLogModulo.AdicionaListaLog("N", $"Movimento de estoque não processado. Não encontrou cadastro do Item no MelveLin. Item {mvto.item.id} - {mvto.item.descricao}", MensagemDirecao.PROCESSAMENTO, MensagemStatus.ERRO, MensagemTipo.ERRO
                , "", "", "", mvto, ref listaLogs, false);
                continue;
            }

            Transaction = DbContext.BeginTrasaction();
            try
            {
                // The average cost is the value of the entry invoice, its payment and the tracking
                // row. It is read without the current transaction.
                var precoMedio = (decimal)PecItemRevendaModulo.ObtemInfoCustoItem(Empresa, Revenda, itemEstoque, Usuario).CustoMedio;

                // Only "TIPOOPERACAO_SAIDA" counts as an output. Any other operation value goes
                // down the entry path.
                if (mvto.tpOperacao == "TIPOOPERACAO_SAIDA")
                {
                    operacao = "S";
                    status = "C";

                    if (mvto.stCancelamento == "N")
                    {
                        // The call with quantity 0 and no date yields the value compared with the
                        // requested quantity.
                        var quantidade = movimentaItemModulo.MovimentaItem(Empresa, Revenda, itemEstoque, "DISPONIVEL", "OFICINA", 0, null, Transaction);
                        // A tolerance of 0.001 absorbs rounding. For example, a request of 5
                        // passes when 4.999 or more is available. The output moves the quantity to
                        // "LITIGIO" from "OFICINA".
                        if (quantidade >= (double)(mvto.qtd - 0.001m))
                            movimentaItemModulo.MovimentaItem(Empresa, Revenda, itemEstoque, "LITIGIO", "OFICINA", (double)mvto.qtd, DateTime.Now, Transaction);
                        else
                        {
                            // The rollback happens before continue, so nothing is written and the
                            // movement is not confirmed remotely.
                            DbContext.RollbackTransaction(Transaction);
                            junLogModulo.AdicionaListaLog("N", $"Movimento de estoque não processado. Item {mvto.item.id} - {mvto.item.descricao} com quantidade solicitada [{mvto.qtd}] maior do que a quantidade disponível [{quantidade}]", MensagemDirecao.PROCESSAMENTO, MensagemStatus.ERRO, MensagemTipo.ERRO
                            , "", "", "", mvto, ref listaLogs, false);
                            continue;
                        }
                    }
                    else
                    {
                        // A cancelled output reverses an earlier one. It is allowed only when the
                        // quantity in litigation covers the cancelled quantity, within the same
                        // 0.001 tolerance.
                        var quantidadeLitigio = pecItemRevendaModulo.ObtemQuantidadesItemRevenda(Empresa, Revenda, itemEstoque, Transaction).QuantidadeLitigio;
                        if (quantidadeLitigio >= (double)(mvto.qtd - 0.001m))
                            movimentaItemModulo.MovimentaItem(Empresa, Revenda, itemEstoque, "LITIGIO", "OFICINA", (double)-mvto.qtd, DateTime.Now, Transaction);
                        else
                        {
                            DbContext.RollbackTransaction(Transaction);
                            junLogModulo.AdicionaListaLog("N", $"Movimento de estoque não processado. Item {mvto.item.id} - {mvto.item.descricao} com quantidade cancelada [{mvto.qtd}] maior do que a quantidade litigio [{quantidadeLitigio}]", MensagemDirecao.PROCESSAMENTO, MensagemStatus.ERRO, MensagemTipo.ERRO
                            , "", "", "", mvto, ref listaLogs, false);
                            continue;
                        }
                    }
                }
                else
                {
                    // An entry needs both the transaction type and the invoice series parameters.
                    // Without them no invoice can be written, so the movement is rolled back and
                    // skipped.
                    if ( string.IsNullOrEmpty(Parametros.EntEstTipoTransacao) || string.IsNullOrEmpty(Parametros.EntEstSerieNf))
                    {
                        DbContext.RollbackTransaction(Transaction);
                        junLogModulo.AdicionaListaLog("N", $"Movimento de estoque não processado. Item {mvto.item.id} - {mvto.item.descricao} com movimentação de Entrada, mas não foram encontrados parametros para geração da NF de Entrada (Producao reformadora)", MensagemDirecao.PROCESSAMENTO, MensagemStatus.ERRO, MensagemTipo.ERRO
                            , "", "", "", mvto, ref listaLogs, false);
                        continue;
                    }

                    // These codes end up in TipoOperacao and TipoMovimento. An entry gives 'E' and
                    // 'P', and an output gives 'S' and 'C'.
                    operacao = "E";
                    status = "P";

                    // The invoice total is the item's average cost, not the cost times the
                    // quantity. The (int) casts of the EntEst parameters throw if they are null.
                    var notaRequest = new JunNotaFiscalRequest()
                    {
                        Cliente = (int)clienteRevenda,
                        Situacao = "F",
                        DesContato = "PRODUCAO ITENS ESTOQUE REFORM",
                        ModalidadeNf = 'I',
                        StatusNf = 'F',
                        ValorTotal = precoMedio,
                        TipoTransacao = Parametros.EntEstTipoTransacao,
                        SerieNf = Parametros.EntEstSerieNf,
                        ViaTransporte = (int)Parametros.EntEstViaTransporte,
                        CodModeloNf = Parametros.EntEstCodModeloNf,
                        Observacao = mvto.observacao
                    };

                    // The saved header returns the Contato key, which links the item, the payment
                    // and the tracking row to this invoice.
                    movto = junNotaFiscalModulo.GravaNFCapa(notaRequest, Transaction);

                    var notaItemRequest = new JunNotaFiscalItemRequest()
                    {
                        Cliente = (int)clienteRevenda,
                        CodigoTributacao = (int)Parametros.EntEstCodigoTributacao,
                        TipoTransacao = Parametros.EntEstTipoTransacao,
                        Contato = (long)movto.Contato,
                        SerieNf = Parametros.EntEstSerieNf,
                        ItemEstoque = itemEstoque,
                        Quantidade = (double)mvto.qtd,
                        ValorItem = precoMedio,
                        Calculado = 'F'
                    };

                    movtoItem = junNotaFiscalModulo.GravaNFItem(notaItemRequest, Transaction);

                    // Payment is recorded under the configured condition for the same average-cost
                    // amount.
                    junNotaFiscalModulo.GravaNFOfiFormaPagamento((long)movto.Contato, (int)Parametros.EntEstCondicaoPagamento, precoMedio, (int)movto.Fatoperacao, Transaction);

                    // The accounting quantity of the item is increased by the received quantity at
                    // the average cost.
                    pecItemRevendaModulo.AtualizaQtdeContabil(Empresa, Revenda, itemEstoque, mvto.qtd, precoMedio, Transaction);
                }
                
                // Invoice columns are filled only for entries, and outputs leave them null.
                // Observacao is prefixed with the cancellation flag and cut to 200 characters. For
                // example, flag "S" and note "x" give "CAN=S x".
                var operacaoEtq = new JunMovimentoEstoqueModel()
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Sequencia = funcoesGerais.BuscaProximoNumero(Empresa, Revenda, "JUN_MOVIMENTO_ESTOQUE", "SEQUENCIA", 1),
                    CodigoItemAlvodor = mvto.item.id,
                    ItemEstoque = itemEstoque,
                    DtaMovimento = DateTime.Parse(mvto.data),
                    TipoOperacao = operacao.ToChar(),
                    Quantidade = (double)mvto.qtd,
                    ValTotalItem = precoMedio,
                    Documento = mvto.documento,
                    Observacao = ("CAN=" + mvto.stCancelamento + " " + mvto.observacao).Truncate(200),
                    NroOsConsumo = null,
                    NumeroNotaFiscal = (operacao == "E" ? movto.NumeroNotaFiscal : (long?)null),
                    SerieNotaFiscal = (operacao == "E" ? movto.SerieNotaFiscal : null),
                    TipoTransacao = (operacao == "E" ? movto.TipoTransacao : null),
                    Contador = (operacao == "E" ? movto.Contador : (int?)null),
                    Ordem = (operacao == "E" ? movtoItem.Ordem : null),
                    DtaEnvioAlvodor = null,
                    StatusEnvioAlvodor = 'N',
                    TipoMovimento = status.ToChar()
                };
                junMovimentoEstoqueModulo.CriaRegistroJunMovimentoEstoque(operacaoEtq, Transaction);

                junLogModulo.AdicionaListaLog("S", $"Envia confirmação do Movimento de estoque na AlvoDor - Item {mvto.item.id} - {mvto.item.descricao}", MensagemDirecao.ENVIO, MensagemStatus.INICIO, MensagemTipo.INFORMATIVO
                    , "", "", "", mvto, ref listaLogs, false);
                // The remote confirmation is sent before the commit, so a failing PUT rolls back
                // every local change for this movement. The path uses the remote company code and
                // id, not local keys.
                var confirma = junIntegracaoRest.IntegracaoConfirmacaoPut<JunMovimentoEstoqueResult>(Parametros, $"/movtoestoque/confirma/{mvto.cdEmpresa}/{mvto.id}");
                junLogModulo.AdicionaListaLog("S", $"Retorno do envio de confirmação do Movimento de estoque na AlvoDor - Item {confirma.item.id} - {confirma.item.descricao}", MensagemDirecao.RESPOSTA, MensagemStatus.FIM, MensagemTipo.DSICO
                    , "", "", "", confirma, ref listaLogs, false);

                // The remote movement id is stored on the tracking row just created, together with
                // status 'C'.
                junMovimentoEstoqueModulo.AtualizaStatusJunMovimentoEstoque(Empresa, Revenda, operacaoEtq.Sequencia, mvto.id, "C", DateTime.Now, Transaction);

                DbContext.CommitTransaction(Transaction);

                junLogModulo.GravaLog(ref listaLogs);
            }
            catch (Exception err)
            {
                DbContext.RollbackTransaction(Transaction);

                junLogModulo.AdicionaListaLog("N", "Falha ao processar movimento de estoque pendentes", MensagemDirecao.PROCESSAMENTO, MensagemStatus.ERRO, MensagemTipo.ERRO
                , BeltaroException.StackTraceList(new System.Diagnostics.StackTrace(true), 0), err.ToString(), err.Message, null, ref listaLogs);

                throw new BeltaroException(err, "Falha ao processar movimento de estoque pendentes", err.ToString());
            }
        }

        // A final write picks up entries added after the last commit, such as those of skipped
        // movements, which no commit follows.
        if (listaLogs.Count > 0)
            junLogModulo.GravaLog(ref listaLogs);

        return true;
    }

    /// <summary>
    /// Row shape of the query in EnviaMovimentoEstoque. Property names must match the SQL column
    /// aliases for the mapping.
    /// </summary>
    private class DadosNota
    {
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
        public DateTime DtaEntradaSaida { get; set; }
        public int Ordem { get; set; }
        /// <summary>
        /// The quantity is decimal here and is cast to double for the tracking model.
        /// </summary>
        public decimal Quantidade { get; set; }
        public decimal ValTotalItem { get; set; }
        public int ItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public string UnidadeMedida { get; set; }
        public int CodigoGrupoAlvodor { get; set; }
        public string DesGrupoAlvodor { get; set; }
        public string Marca { get; set; }
        public int Grupo { get; set; }
        public long CodigoItemAlvodor { get; set; }
        public int IdMovimentoAlvodor { get; set; }
        /// <summary>
        /// 'N' when no tracking row exists, because of the COALESCE. Only 'C' causes the item to be
        /// skipped.
        /// </summary>
        public string StatusEnvioAlvodor { get; set; }
        /// <summary>
        /// 0 when no tracking row exists, which triggers creation of a new one.
        /// </summary>
        public int Sequencia { get; set; }
        /// <summary>
        /// Taken from FAT_TIPO_TRANSACAO.TIPO. Only "E" is treated as an entry, and every other
        /// value is sent as an output.
        /// </summary>
        public string TipoEntradaSaida { get; set; }
    }
}
