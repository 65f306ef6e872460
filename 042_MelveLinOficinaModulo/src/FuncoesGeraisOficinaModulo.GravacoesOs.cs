/*
 * Writes service-order workshop data and status changes straight to the database through the
 * shared DbContext, taking an optional IDbTransaction in most methods so several writes can share
 * one unit of work. GravaServico reads the contact and the service's requisition type, then
 * inserts a solicited-service row, an order-service row linked to it, and a mechanic row, and
 * refreshes the order's alteration date only if every insert worked. GravaPecaPendente turns a
 * solicited part into a pending-part row, or updates an existing one. PostCacAtividade updates or
 * inserts a CAC activity and may set the ficha's TEMPERATURA. CancelarOS reopens or cancels an
 * order depending on its current SITUACAO_OS.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;
using System.Transactions;

namespace MelveLin.Oficina.Modulo
{
    public partial class FuncoesGeraisOficinaModulo : BaseModulo
    {
        #region Serviço
        /// <summary>
        /// Returns true only when all three inserts succeed. NroLancamento is an output: on return
        /// it holds the launch number given to the new OFI_SERVICO_OS row. UtilizarTransacao
        /// chooses the transactional numbering call, and dbTransaction is passed to every query
        /// either way.
        /// </summary>
        public bool GravaServico(int Empresa, int Revenda, int NroOS, int Mecanico, int Servico, int ExecutadoSecao,
                                 int NroSolicitacao, string TipoServico, string Descricao, string ObsMecanico,
                                 Decimal Quantidade, Decimal ValUnitario, ref int NroLancamento, bool UtilizarTransacao, IDbTransaction dbTransaction = null)
        {
            string TipoRequisicao = "";
            int iNroLancamentoSol;
            int Contato = 0;
            bool sucesso = true;

            // The contact of the order is needed because the solicitation tables are keyed by
            // contact, not by order number. If the order is not found or CONTATO is empty, Contato
            // stays 0.
            string sql = @"Select CONTATO from OFI_ORDEM_SERVICO
                    where EMPRESA = :Empresa
                      and REVENDA = :Revenda
                      and NRO_OS  = :NroOS";
            var valorReturnado = DbContext.ExecuteScalar<string>(sql, new { Empresa, Revenda, NroOS }, dbTransaction);

            if (!string.IsNullOrEmpty(valorReturnado))
                Contato = valorReturnado.ToInt();

            // A caller may pass 0 to let the method choose the solicitation. It takes the lowest
            // NRO_SOLICITACAO of that contact with the same service type. If none exists,
            // NroSolicitacao stays 0 and the rows below are written with 0.
            if (NroSolicitacao == 0)
            {
                sql = @"Select min(NRO_SOLICITACAO) NRO_SOLICITACAO from OFI_SOLICITACAO
                      where EMPRESA = :Empresa
                        and REVENDA = :Revenda
                        and CONTATO = :Contato
                        and TIPO_SERVICO = :TipoServico";
                valorReturnado = DbContext.ExecuteScalar<string>(sql, new { Empresa, Revenda, Contato, TipoServico }, dbTransaction);

                if (!string.IsNullOrEmpty(valorReturnado))
                    NroSolicitacao = valorReturnado.ToInt();
            }

            // The scalar read here is kept as the requisition type copied into OFI_SERVICO_OS. If
            // the service or its labour row does not exist, TipoRequisicao stays an empty string
            // rather than null.
            sql = @"Select SE.TIPO_REQUISICAO, MO.DES_RESUMIDA
                     from OFI_SERVICO SE, OFI_MAODEOBRA MO
                    where SE.EMPRESA = :Empresa
                      and SE.SERVICO = :Servico
                      and MO.EMPRESA   = SE.EMPRESA
                      and MO.MAODEOBRA = SE.MAODEOBRA";

            valorReturnado = DbContext.ExecuteScalar<string>(sql, new { Empresa, Servico }, dbTransaction);

            if (!string.IsNullOrEmpty(valorReturnado))
                TipoRequisicao = valorReturnado;


            // The launch counter is kept per contact and solicitation. The key joins both with a
            // pipe, so contact 15 with solicitation 3 draws the next number under key "15|3". The
            // transactional variant also receives dbTransaction so the number comes from the same
            // unit of work as the inserts.
            if (UtilizarTransacao)
                iNroLancamentoSol = funcoesGerais.BuscaProximoNumeroTran(Empresa, Revenda, "OFI_SERVICO_SOLICITADO", Contato + "|" + NroSolicitacao, 1, "", 0, dbTransaction);
            else
                iNroLancamentoSol = funcoesGerais.BuscaProximoNumero(Empresa, Revenda, "OFI_SERVICO_SOLICITADO", Contato + "|" + NroSolicitacao, 1, "", 0);


            sql = @"Insert into OFI_SERVICO_SOLICITADO(
                                    EMPRESA, 
                                    REVENDA, 
                                    CONTATO,
                                    NRO_SOLICITACAO, 
                                    NRO_LANCAMENTO,
                                    SITUACAO, 
                                    MECANICO, 
                                    SERVICO,                            
                                    QUANTIDADE, 
                                    VAL_UNITARIO, 
                                    VAL_DESCONTO, 
                                    PER_DESCONTO, 
                                    VAL_AJUSTADO,                          
                                    TIPO_DESCONTO, 
                                    AGENDADO, 
                                    DESCRICAO) values (
                                     :Empresa,
                                     :Revenda,
                                     :Contato,
                                     :NroSolicitacao,
                                     :NroLancamentoSol,
                                     :Situacao,
                                     :Mecanico,
                                     :Servico,
                                     :Quantidade,
                                     :ValUnitario,
                                     :ValDesconto,
                                     :PerDesconto,
                                     :ValAjustado,
                                     :TipoDesconto,
                                     :Agendado,
                                     :Descricao)";

            try
            {
                // Decimals are sent as strings with any comma swapped for a dot, so a value that a
                // comma-separator culture prints as "12,50" is sent as "12.50". Discount, adjusted
                // value and scheduling flags are fixed to zero or 'N', and the row starts with
                // SITUACAO '2'.
                DbContext.Execute(sql, new
                {
                    Empresa,
                    Revenda,
                    Contato,
                    NroSolicitacao,
                    NroLancamentoSol = iNroLancamentoSol,
                    Situacao = '2',
                    Mecanico,
                    Servico,
                    Quantidade = Quantidade.ToString().Replace(',', '.'),
                    ValUnitario = ValUnitario.ToString().Replace(',', '.'),
                    ValDesconto = '0',
                    PerDesconto = '0',
                    ValAjustado = '0',
                    TipoDesconto = 'N',
                    Agendado = 'N',
                    Descricao
                }, dbTransaction, true);
            }
            catch
            {
                // A failed insert only clears sucesso. Execution continues, so the order-service
                // and mechanic inserts below are still attempted.
                sucesso = false;
            }

            // This second counter is per order: the key is just the order number as text. Its
            // value is written back through the ref parameter and also keys the mechanic row
            // below.
            if (UtilizarTransacao)
                NroLancamento = funcoesGerais.BuscaProximoNumeroTran(Empresa, Revenda, "OFI_SERVICO_OS", NroOS.ToString(), 1, "", 0, dbTransaction);
            else
                NroLancamento = funcoesGerais.BuscaProximoNumero(Empresa, Revenda, "OFI_SERVICO_OS", NroOS.ToString(), 1, "", 0);

            // NRO_LANCAMENTO_SOL ties this row to the solicited-service line inserted above. Both
            // rows carry the same contact and solicitation pair.
            sql = @"Insert into OFI_SERVICO_OS(EMPRESA, 
                                                    REVENDA,
                                                    NRO_OS, 
                                                    NRO_LANCAMENTO,
                                                    CONTATO, 
                                                    NRO_SOLICITACAO, 
                                                    NRO_LANCAMENTO_SOL, 
                                                    MECANICO, 
                                                    SERVICO,
                                                    TIPO_SERVICO, 
                                                    OBS_MECANICO, 
                                                    QUANTIDADE, 
                                                    VAL_DESCONTO, 
                                                    PER_DESCONTO, 
                                                    VAL_SERVICO,
                                                    TIPO_DESCONTO, 
                                                    TIPO_REQUISICAO, 
                                                    SITUACAO, 
                                                    DESCRICAO) 
                       values (
                                                :Empresa,
                                                :Revenda,
                                                :NroOS,
                                                :NroLancamento,
                                                :Contato,
                                                :NroSolicitacao,
                                                :NroLancamentoSol,
                                                :Mecanico,
                                                :Servico,
                                                :TipoServico,
                                                :ObsMecanico,
                                                :Quantidade,
                                                :ValDesconto,
                                                :PerDesconto,
                                                :ValServico,
                                                :TipoDesconto,
                                                :TipoRequisicao,
                                                :Situacao,
                                                :Descricao)";

            try
            {
                // VAL_SERVICO takes the unit price, again with a dot as decimal separator.
                // Discounts are plain zero here, while the solicited-service insert sends them as
                // characters. SITUACAO is 'O' for this table.
                DbContext.Execute(sql, new
                {
                    Empresa,
                    Revenda,
                    NroOS,
                    NroLancamento,
                    Contato,
                    NroSolicitacao,
                    NroLancamentoSol = iNroLancamentoSol,
                    Mecanico,
                    Servico,
                    TipoServico,
                    ObsMecanico,
                    Quantidade = Quantidade.ToString().Replace(',', '.'),
                    ValDesconto = 0,
                    PerDesconto = 0,
                    ValServico = ValUnitario.ToString().Replace(',', '.'),
                    TipoDesconto = 'N',
                    TipoRequisicao,
                    Situacao = 'O',
                    Descricao
                }, dbTransaction, true);
            }
            catch
            {
                sucesso = false;
            }

            // The insert has no column list. The six values must therefore match the table's
            // column order exactly, and adding a column to OFI_MECANICO_SERVICO_OS would make this
            // statement fail.
            sql = @"Insert into OFI_MECANICO_SERVICO_OS values(
                              :Empresa,
                              :Revenda,
                              :NroOS,
                              :NroLancamento,
                              :Mecanico,
                              :ExecutadoSecao)";

            try
            {
                DbContext.Execute(sql, new { Empresa, Revenda, NroOS, NroLancamento, Mecanico, ExecutadoSecao }, dbTransaction, true);
            }
            catch
            {
                sucesso = false;
            }

            // The alteration date of the order is refreshed only after a fully successful run. On
            // any caught insert failure the order is left untouched and false is returned.
            if (sucesso)
                AtualizaDataAlteracaoOS(Empresa.ToString(), Revenda.ToString(), NroOS.ToString(), dbTransaction);

            return sucesso;
        }

        #endregion

        #region Pecas
        /// <summary>
        /// Returns false when the solicited part cannot be found or the final write fails, and true
        /// otherwise. nroOS 0 means no order: NRO_OS is then written as null. conexao is passed to
        /// the reads and writes so they can join the caller's transaction.
        /// </summary>
        public bool GravaPecaPendente(int empresa,
                                      int revenda,
                                      long contato,
                                      int nroSolicitacao,
                                      int nroLancamento,
                                      int nroOS,
                                      double qtde,
                                      string observacao,
                                      string fonte,
                                      int usuarioLogado,
                                      IDbTransaction conexao = null,
                                      bool isAutoshop = false)
        {

            int? _NroOs;
            _NroOs = null;
            var ret = false;
            var strSql = "";

            if (nroOS != 0)
            {
                _NroOs = nroOS;
            }

            // The solicited part supplies the company, branch, contact and stock item used by
            // every later query. If no row matches, nothing is written and false is returned.
            OfiPecaSolicitadaModel ofiPecaItem = new OfiPecaSolicitadaModulo(DbContext).ObterOfiPecaSolicitada(empresa, revenda, contato, nroSolicitacao, nroLancamento, conexao);
            if (ofiPecaItem != null)
            {
                // The item's public code is looked up so that an unavailability record, which is
                // keyed by that code and the contact, can be matched.
                string? itemSolicitadoPublico = DbContext.ExecuteScalar<string>("SELECT ITEM_ESTOQUE_PUB FROM PEC_ITEM_ESTOQUE where EMPRESA = :empresa and ITEM_ESTOQUE = :ItemEstoque ", new
                {
                    empresa,
                    ofiPecaItem.ItemEstoque
                }, conexao);
                var codigoItemFabrica = itemSolicitadoPublico;
                string? indisponibilidadeObs = DbContext.ExecuteScalar<string>("SELECT OBSERVACAO FROM PEC_INDISPONIBILIDADE  where EMPRESA = :Empresa and REVENDA = :Revenda and ITEM_FABRICA = :CodItemPub and CONTATO = :Contato", new
                {
                    ofiPecaItem.Empresa,
                    ofiPecaItem.Revenda,
                    CodItemPub = codigoItemFabrica,
                    ofiPecaItem.Contato
                }, conexao);

                // A non-blank unavailability note replaces the caller's observacao, trimmed. A
                // blank or missing note leaves the caller's text in place.
                if (!string.IsNullOrEmpty(indisponibilidadeObs) && indisponibilidadeObs.Trim().Length > 0)
                {
                    observacao = indisponibilidadeObs.Trim();
                }

                // ret is set true before any write. From here on it only turns false when the
                // update or insert below throws.
                ret = true;

                if (isAutoshop && isAutoshop)
                {
                    // On this path an existing pending row for the same contact, solicitation and
                    // launch is reused instead of creating a duplicate. Its CONTADOR identifies
                    // it, and a result of 0 falls through to the insert.
                    strSql = @"Select CONTADOR from OFI_PECA_PENDENTE where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato and NRO_SOLICITACAO = :nroSolicitacao and NRO_LANCAMENTO = :nroLancamento";
                    var codigo = DbContext.ObterScalar<int>(strSql, new
                    {
                        empresa,
                        revenda,
                        contato,
                        nroSolicitacao,
                        nroLancamento
                    }, conexao);

                    // The update always sets QUANTIDADE. NRO_OS is added to the SET list only when
                    // an order number was given, so an existing NRO_OS is never overwritten with
                    // null. The method returns right after, so no insert happens on this path.
                    if (codigo > 0)
                    {
                        //Atualizar registro
                        try
                        {
                            // Atualiza
                            strSql = @"UPDATE OFI_PECA_PENDENTE 
                                           SET QUANTIDADE = :qtde " +
                                     (_NroOs != null && _NroOs > 0 ? ", NRO_OS = :numeroOs" : "") +
                                        @"
                                         WHERE EMPRESA = :Empresa
                                           and REVENDA = :Revenda
                                           and CONTATO = :Contato
                                           and ITEM_ESTOQUE = :ItemEstoque
                                           and CONTADOR = :contador";
                            //Atualiza pecas pendentes no Autoshop
                            DbContext.Execute(strSql,
                                             new
                                             {
                                                 ofiPecaItem.Empresa,
                                                 ofiPecaItem.Revenda,
                                                 ofiPecaItem.Contato,
                                                 ofiPecaItem.ItemEstoque,
                                                 contador = codigo,
                                                 qtde,
                                                 numeroOs = _NroOs
                                             }, conexao, true);
                        }
                        catch (Exception e)
                        {
                            ret = false;
                        }
                        return ret;
                    }
                }
                /* GRAVAR PENDENCIAS DE ITENS TABĒM NO MODO WORKSHOP */
                strSql = @"Insert into OFI_PECA_PENDENTE (
                                          EMPRESA, 
                                          REVENDA, 
                                          CONTATO, 
                                          ITEM_ESTOQUE, 
                                          CONTADOR, 
                                          QUANTIDADE, 
                                          PROVIDENCIA, 
                                          TIPO_PROVIDENCIA, 
                                          DTA_INCLUSAO, 
                                          DTA_ULT_ALT,
                                          STATUS_PROVIDENCIA, 
                                          NRO_SOLICITACAO, 
                                          NRO_LANCAMENTO, 
                                          NRO_OS, 
                                          FONTE, 
                                          OBSERVACAO, 
                                          Revenda_Pedido, 
                                          USUARIO_SOLICITANTE) 
                            values (:Empresa, 
                                    :Revenda,
                                    :Contato,
                                    :ItemEstoque,
                                    :Contador,
                                    :Quantidade,
                                    :Providencia,
                                    :TipoProvidencia,
                                    :DtaInclusao,
                                    :DtaUltAlt,
                                    :StatusProvidencia,
                                    :NroSolicitacao,
                                    :NroLancamento,
                                    :NroOS,
                                    :Fonte,
                                    :Observacao,
                                    :RevendaPedido,
                                    :UsuarioSolicitante)";

                try
                {
                    // CONTADOR is drawn from a counter keyed by contact and stock item, e.g.
                    // contact 15 with item 900 uses "15|900"; a null item gives "15|0". Both dates
                    // store today's date without time. The observation is cut to 40 characters
                    // before saving.
                    DbContext.Execute(strSql,
                                   new
                                   {
                                       ofiPecaItem.Empresa,
                                       ofiPecaItem.Revenda,
                                       ofiPecaItem.Contato,
                                       ofiPecaItem.ItemEstoque,
                                       Contador = funcoesGerais.BuscaProximoNumero(empresa, revenda, "OFI_PECA_PENDENTE", ofiPecaItem.Contato.ToString() + "|" + ofiPecaItem.ItemEstoque.GetValueOrDefault(), 1, "", 0),
                                       Quantidade = qtde,
                                       Providencia = "E",
                                       TipoProvidencia = "5",
                                       DtaInclusao = DateTime.Now.Date,
                                       DtaUltAlt = DateTime.Now.Date,
                                       StatusProvidencia = "0",
                                       nroSolicitacao,
                                       nroLancamento,
                                       NroOS = _NroOs,
                                       Fonte = fonte,
                                       Observacao = observacao.Truncate(40),
                                       RevendaPedido = ofiPecaItem.Revenda,
                                       UsuarioSolicitante = usuarioLogado
                                   }, conexao, true);
                }
                catch (Exception e)
                {
                    // The error is swallowed and reported only through the false return value.
                    ret = false;
                }
            }
            return ret;
        }
        #endregion
        #region Atendimento
        /// <summary>
        /// Returns false if any step throws; the catch below covers the whole body. Ficha 0
        /// triggers a lookup of the contact's ficha, while null is kept as null. Avalizacao is
        /// stored in the AVALIACAO column.
        /// </summary>
        public bool PostCacAtividade(int Empresa,
                                            int Revenda,
                                            long Contato,
                                            string Atividade,
                                            long? Ficha = null,
                                            string Status = null,
                                            string ContatoAgendado = null,
                                            DateTime? DtaContatoAgendado = null,
                                            DateTime? DtaContatoRealizado = null,
                                            string Observacao = null,
                                            bool EmTransacao = false,
                                            string Chassi = null,
                                            int? Avalizacao = null)
        {
            string strSql = "";
            string AtividadeAux = "";
            string Temperatura = "";
            string aux;
            int cod;
            bool sucesso = true;
            try
            {
                // This lookup runs only for an explicit 0, because a null Ficha is not equal to 0.
                // If no activity row is found, the value after ToInt is used as the ficha.
                if (Ficha == 0)
                {
                    Ficha = DbContext.ExecuteScalar<string>(@"select FICHA from CAC_ATIVIDADE where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato"
                                                    , new { Empresa, Revenda, Contato }).ToInt();
                }
                // Without an explicit Status the status is derived from the activity code: "RTD"
                // gets "N" and every other code gets "R". An explicit Status is used as given.
                if (string.IsNullOrEmpty(Status))
                {
                    if (Atividade == "RTD")
                        AtividadeAux = "N";
                    else
                        AtividadeAux = "R";
                }
                else
                    AtividadeAux = Status;

                // Finds the newest still-pending ('P') activity of the same code for this contact
                // and ficha. The descending order makes the scalar return the highest
                // ID_ATIVIDADE.
                strSql = @"select ID_ATIVIDADE 
                    from CAC_ATIVIDADE 
                   where EMPRESA = :Empresa
                     and REVENDA = :Revenda
                     and CONTATO = :Contato
                     and FICHA = :Ficha
                     and COD_ATIVIDADE = :Atividade
                     and STATUS = 'P'
                order by ID_ATIVIDADE desc";

                aux = DbContext.ExecuteScalar<string>(strSql, new { Empresa, Revenda, Contato, Ficha, Atividade });

                // An existing pending activity is updated in place unless the new status is itself
                // 'P'. A 'P' status, or no pending row, always leads to an insert instead, so
                // repeated 'P' calls add new rows.
                if (!string.IsNullOrEmpty(aux) && AtividadeAux != "P")
                {
                    strSql = @"update CAC_ATIVIDADE set STATUS = :statusAux,  
                                             DTA_CONTATO_AGENDADO = :DtaAgendado,
                                             DTA_CONTATO_REALIZADO = :DtaRealizado,
                                             OBSERVACAO = :Observacao, 
                                             INTEGRADO = 'N'
                     where EMPRESA = :Empresa
                       and REVENDA = :Revenda
                       and CONTATO = :Contato
                       and FICHA = :Ficha
                       and COD_ATIVIDADE = :Atividade
                       and ID_ATIVIDADE = :aux";

                    // The dates depend on the explicit Status, not on the derived one. With Status
                    // "P" only the scheduled date is kept; with "R" only the performed date; with
                    // null Status both are cleared even when dates were passed. INTEGRADO is reset
                    // to 'N'.
                    DbContext.Execute(strSql, new
                    {
                        Empresa,
                        Revenda,
                        Contato,
                        Ficha,
                        Atividade,
                        aux,
                        statusAux = AtividadeAux,
                        DtaAgendado = Status == "P" ? DtaContatoAgendado : null,
                        DtaRealizado = Status == "R" ? DtaContatoRealizado : null,
                        Observacao
                    }, null, true);
                }
                else
                {
                    // With EmTransacao a transaction is started on the context before the id is
                    // drawn, and the id comes from the transactional counter. Otherwise the plain
                    // counter is used. The writes below pass a null transaction either way.
                    if (EmTransacao)
                    {
                        DbContext.IniciaTransacao();
                        cod = funcoesGerais.BuscaProximoNumeroTran(Empresa, Revenda, "CAC_ATIVIDADE", "ID_ATIVIDADE", 1, "", 0);
                    }
                    else
                    {
                        cod = funcoesGerais.BuscaProximoNumero(Empresa, Revenda, "CAC_ATIVIDADE", "ID_ATIVIDADE", 1, "", 0);
                    }
                    strSql = @"insert into CAC_ATIVIDADE 
                               (ID_ATIVIDADE, 
                                EMPRESA, 
                                REVENDA, 
                                CONTATO, 
                                FICHA, 
                                COD_ATIVIDADE, 
                                STATUS, 
                                DTA_ATIVIDADE, 
                                DTA_CONTATO_AGENDADO, 
                                DTA_CONTATO_REALIZADO,
                                OBSERVACAO,
                                INTEGRADO, 
                                CHASSI, 
                                AVALIACAO) 
                                values ( 
                                :IdAtividade,
                                :Empresa,
                                :Revenda,
                                :Contato,
                                :Ficha,
                                :CodAtividade,
                                :statusAux,
                                :DtaAtividade,
                                :DtaContatoAgendado,
                                :DtaContatoRealizado,
                                :Observacao,
                                :Integrado,
                                :Chassi,
                                :Avaliacao)";
                    // Unlike the update, the insert stores both dates exactly as passed, whatever
                    // the status. DTA_ATIVIDADE gets the current date and time.
                    DbContext.Execute(strSql, new
                    {
                        IdAtividade = cod,
                        Empresa,
                        Revenda,
                        Contato,
                        Ficha,
                        CodAtividade = Atividade,
                        statusAux = AtividadeAux,
                        DtaAtividade = DateTime.Now,
                        DtaContatoAgendado,
                        DtaContatoRealizado,
                        Observacao,
                        Integrado = "N",
                        Chassi,
                        Avaliacao = Avalizacao
                    }, null, true);
                }

                // Only an explicit Status of "R" updates the ficha. A status derived to "R" above
                // does not, because Status is still null here.
                if (Status == "R")
                {
                    Temperatura = "";
                    // Each listed activity code maps to one TEMPERATURA letter, and "FSP" and
                    // "PNF" both map to "P". Any other code leaves Temperatura empty, and the
                    // update below is skipped.
                    if (Atividade == "NEG")
                        Temperatura = "A";
                    else
                    if (Atividade == "D")
                        Temperatura = "D";
                    else
                    if (Atividade == "ENT")
                        Temperatura = "E";
                    else
                    if (Atividade == "BFT")
                        Temperatura = "F";
                    else
                    if (Atividade == "I")
                        Temperatura = "I";
                    else
                    if (Atividade == "DES")
                        Temperatura = "K";
                    else
                    if (Atividade == "FSP")
                        Temperatura = "P";
                    else
                    if (Atividade == "PNF")
                        Temperatura = "P";
                    else
                    if (Atividade == "PFO")
                        Temperatura = "U";
                    else
                    if (Atividade == "BRE")
                        Temperatura = "X";

                    if (!string.IsNullOrEmpty(Temperatura))
                    {
                        strSql = @"update CAC_FICHA set TEMPERATURA = :temperatura
                       where EMPRESA = :Empresa
                         and REVENDA = :Revenda
                         and FICHA = :Ficha";

                        DbContext.Execute(strSql, new { Empresa, Revenda, Ficha, temperatura = Temperatura }, null, true);
                    }
                }
            }
            catch
            {
                sucesso = false;
            }

            return sucesso;

        }

        /// <summary>
        /// Works in one of two ways, based on the order's current SITUACAO_OS. Errors are not
        /// caught, so a failing statement throws to the caller, who owns the transaction if one was
        /// passed. dataFechamentoContato, dataEncerramento and dataCancelamento are used only by
        /// the cancel branch.
        /// </summary>
        public void CancelarOS(int empresa, int revenda, long contato, int nroOs, string sLcMotivo, DateTime dataFechamentoContato, DateTime dataEncerramento, DateTime dataCancelamento, int usuario, IDbTransaction transaction = null)
        {
            #region Instanciação
            // The brand is read first because the integration block at the end runs only for one
            // brand value.
            GerRevendaModulo modgerRevenda = new GerRevendaModulo(DbContext);
            var marca = modgerRevenda.ObterMarca(empresa, revenda, transaction);
            bool osReAberta = false;
            #endregion

            #region Verifica se é reservar o ORCAMENTO
            string sql = "SELECT SITUACAO_OS FROM OFI_ORDEM_SERVICO " +
                         " WHERE EMPRESA = :empresa " +
                         "   AND REVENDA = :revenda " +
                         "   AND NRO_OS  = :nroOs ";
            // A missing order or a null situation reads as null. That is not equal to 7, so the
            // cancel branch runs in that case.
            var situacaoOS = DbContext.ObterScalar<int?>(sql, new { empresa, revenda, nroOs }, transaction);

            if (situacaoOS == 7)
            {
                osReAberta = true;
            }
            #endregion

            #region Update OFI_ATENDIMENTO, CAC_CONTATO, OFI_ORDEM_SERVICO
            string strUpdate = string.Empty;
            object param;
            // With SITUACAO_OS 7 the order is reopened rather than cancelled again. Service,
            // contact and order go back to open states, and the reopen user and time are recorded.
            if (osReAberta)
            {
                param = new { empresa, revenda, contato };

                #region Update OFI_ATENDIMENTO
                strUpdate = "UPDATE OFI_ATENDIMENTO " +
                              "   SET SITUACAO = 0, " +
                              "       SITUACAO_AGENDAMENTO = null " +
                              " WHERE EMPRESA = :empresa " +
                              "   and REVENDA = :revenda " +
                              "   and CONTATO = :contato ";
                DbContext.Execute(strUpdate, param, transaction, true);
                #endregion

                #region Update CAC_CONTATO
                strUpdate = "UPDATE CAC_CONTATO " +
                              "   SET SITUACAO = 'A', " +
                              "       DTA_FECHAMENTO  = null, " +
                              "       ENVIADO_OFI_H3S = null" +
                              " WHERE EMPRESA = :empresa " +
                              "   and REVENDA = :revenda " +
                              "   and CONTATO = :contato ";
                DbContext.Execute(strUpdate, param, transaction, true);
                #endregion

                #region Update OFI_ORDEM_SERVICO
                // Clearing both closing dates undoes what the cancel branch writes into
                // DTA_ENCERRAMENTO and DTA_HORA_ENCERRAMENTO.
                strUpdate = "UPDATE OFI_ORDEM_SERVICO" +
                            "   SET SITUACAO_OS = 1, " +
                            "       SITUACAO_LANCAMENTO = 'A', " +
                            "       USU_REABERTURA_OS = :usuario, " +
                            "       DTA_REABERTURA_OS = :dtaReaberturaOs, " +
                            "       DTA_ENCERRAMENTO = null, " +
                            "       DTA_HORA_ENCERRAMENTO = null" +
                            " WHERE EMPRESA = :empresa " +
                            "   AND REVENDA = :revenda " +
                            "   AND NRO_OS  = :nroOs";

                DbContext.Execute(strUpdate, new { empresa, revenda, nroOs, usuario, dtaReaberturaOs = DateTime.Now }, transaction, true);
                #endregion
                // Returning here means the brand integration at the end never runs for a
                // reopening.
                return;
            }
            else
            {
                // One anonymous object supplies the parameters for every statement in this branch,
                // including the integration select below. dtaHoraEncerramento is taken once, so
                // each statement that binds it uses the same timestamp.
                param = new { empresa, revenda, contato, nroOs, usuario, dataFechamentoContato, dataEncerramento, dataCancelamento, sLcMotivo, dtaHoraEncerramento = DateTime.Now };

                #region Delete OFI_PECA_PENDENTE
                // Pending parts are removed for the whole contact, not only for this order.
                strUpdate = "DELETE FROM OFI_PECA_PENDENTE" +
                             " WHERE EMPRESA = :empresa " +
                             "   and REVENDA = :revenda " +
                             "   and CONTATO = :contato ";
                DbContext.Execute(strUpdate, param, transaction, true);
                #endregion

                #region Delete OFI_PROGRAMACAO_OFICINA (para contatos da OS)
                // Workshop scheduling is cleared twice, first by contact and then by order number.
                // This also covers rows that match only one of the two keys.
                strUpdate = "DELETE FROM OFI_PROGRAMACAO_OFICINA" +
                             " WHERE EMPRESA = :empresa " +
                             "   and REVENDA = :revenda " +
                             "   and CONTATO = :contato ";
                DbContext.Execute(strUpdate, param, transaction, true);
                #endregion

                #region Delete OFI_PROGRAMACAO_OFICINA (para OS)
                strUpdate = "DELETE FROM OFI_PROGRAMACAO_OFICINA" +
                            " WHERE EMPRESA = :empresa "+
                            "   AND REVENDA = :revenda "+
                            "   AND NRO_OS = :nroOs";
                DbContext.Execute(strUpdate, param, transaction, true);
                #endregion

                #region Update OFI_ORCAMENTO
                strUpdate = "UPDATE OFI_ORCAMENTO" +
                             "   SET SITUACAO = 8" +
                             " WHERE EMPRESA = :empresa " +
                             "   AND REVENDA = :revenda " +
                             "   AND CONTATO = :contato ";
                DbContext.Execute(strUpdate, param, transaction, true);
                #endregion

                #region Update OFI_ATENDIMENTO
                strUpdate = "UPDATE OFI_ATENDIMENTO" +
                             "   SET SITUACAO        = 8," +
                             "       SITUACAO_AGENDAMENTO = 'E'" +
                             " WHERE EMPRESA = :empresa " +
                             "   AND REVENDA = :revenda " +
                             "   AND CONTATO = :contato ";
                DbContext.Execute(strUpdate, param, transaction, true);
                #endregion

                #region Serviço - Administração de O.S.Continuacao
                VerificarOSContinuacao(empresa, revenda, contato, transaction);
                #endregion


                #region Update CAC_CONTATO
                // The contact is closed with the caller's dataFechamentoContato and
                // ENVIADO_OFI_H3S set to 'N'. The reopen branch resets the same three columns.
                strUpdate = "UPDATE CAC_CONTATO" +
                             "   SET SITUACAO       = 'S' , " +
                             "       DTA_FECHAMENTO = :dataFechamentoContato   ,"+
                             "       ENVIADO_OFI_H3S       = 'N'" +
                              " WHERE EMPRESA = :empresa " +
                             "   AND REVENDA = :revenda " +
                             "   AND CONTATO = :contato ";
                DbContext.Execute(strUpdate, param, transaction, true);
                #endregion

                #region Update OFI_ORDEM_SERVICO
                // Each fragment ends with a comma, so the optional motive clause and the
                // closing-date clauses can be appended in either case and still form a valid SET
                // list.
                strUpdate = "UPDATE OFI_ORDEM_SERVICO"+
                            "   SET SITUACAO_OS = 7," +
                            "       SITUACAO_LANCAMENTO = 'F'," +
                            "       USU_CANCELAMENTO_OS = :usuario,"+
                            "       DTA_CANCELAMENTO_OS = :dataCancelamento,";              

                // An empty or null motive leaves any stored MOTIVO_CANCELAMENTO as it was instead
                // of clearing it.
                if (!string.IsNullOrEmpty(sLcMotivo))
                {
                    strUpdate += "      MOTIVO_CANCELAMENTO = :sLcMotivo,";
                }

                strUpdate += "      DTA_ENCERRAMENTO = :dataEncerramento," +
                            "       DTA_HORA_ENCERRAMENTO = :dtaHoraEncerramento " +
                            "where EMPRESA = :empresa" +
                            "   and REVENDA = :revenda" +
                            "   and NRO_OS = :nroOs";

                DbContext.Execute(strUpdate, param, transaction, true);
                #endregion
            }
            #endregion

            #region Integrações de encerrar a OS
            // Reached only after a cancellation, because the reopen branch returns early. For the
            // matching brand, an event row is queued in TOY_LISTA_EVENTOS.
            if (marca == "TOYO")
            {
                #region BBO bbo_service_personalized
                // The joins look for a proposal on the order's vehicle, where the vehicle's
                // NOVO_USADO is 'N' and the proposal's SITUACAO is not '8', together with a
                // solicitation of one of the three listed service types. FICHA is read from the
                // matching CAC_FICHA row.
                string select = @"SELECT DISTINCT OOS.EMPRESA,
                                OOS.REVENDA,
                                OOS.NRO_OS,
                                OOS.USU_CANCELAMENTO_OS,
                                OOS.DTA_CANCELAMENTO_OS,
                                PRO.PROPOSTA, 
                                CCF.FICHA FROM OFI_ORDEM_SERVICO OOS 
                               INNER Join OFI_ATENDIMENTO OFA
                                    ON (OFA.EMPRESA = OOS.EMPRESA and OFA.REVENDA = OOS.REVENDA and
                                       OFA.CONTATO = OOS.CONTATO)
                               INNER Join VEI_VEICULO VEI
                                    ON (VEI.EMPRESA = OFA.EMPRESA and VEI.CHASSI = OFA.CHASSI and
                                       VEI.NOVO_USADO = 'N')
                               INNER Join VEI_PROPOSTA PRO
                                    ON (PRO.EMPRESA = VEI.EMPRESA and PRO.VEICULO = VEI.VEICULO and
                                       PRO.SITUACAO <> '8')
                               INNER Join CAC_FICHA CCF
                                    ON (CCF.EMPRESA = PRO.EMPRESA and CCF.REVENDA = PRO.REVENDA and
                                       CCF.CONTATO_PRINCIPAL = PRO.CONTATO)
                               INNER Join OFI_SOLICITACAO OSO
                                    ON (OSO.EMPRESA = OFA.EMPRESA and OSO.REVENDA = OFA.REVENDA and
                                       OSO.CONTATO = OFA.CONTATO) WHERE OOS.EMPRESA = :empresa
                                                                    AND OOS.REVENDA =  :revenda
                                                                    AND OOS.NRO_OS = :nroOs
                                                                    AND OSO.TIPO_SERVICO in ('CAI', 'IAN', 'IAC') ";

                var dados = DbContext.ToDictionary(select, param, transaction);
                long? ficha = null;

                // When a row is found, its FICHA goes into the event. Otherwise the event is
                // written with a null ficha.
                if (dados != null)
                    ficha = (long)dados["FICHA"];

                long? sContato = null;
                // A contact of 0 or less is stored as null in the event row.
                if (contato > 0)
                    sContato = contato;

                // The event id is the current maximum plus one. With a largest ID of 41 the new
                // row gets 42, and an empty table gives COALESCE 0, so the first id is 1.
                int codigoLoginLogaMais = DbContext.ObterScalar<int>(@"SELECT COALESCE(MAX(ID), 0) AS ID FROM TOY_LISTA_EVENTOS", new { }, transaction);

                codigoLoginLogaMais++;

                sql = "INSERT INTO TOY_LISTA_EVENTOS " +
                        "(ID," +
                        "EMPRESA," +
                        "REVENDA," +
                        "EVENTO," +
                        "STATUS," +
                        "DTA_EVENTO," +
                        "CONTATO," +
                        "FICHA) " +
                        " VALUES " +
                        "(:id, " +
                        "  :empresa, " +
                        "  :revenda, " +
                        "  :evento, " +
                        "  :status, " +
                        "  :dta_evento, " +
                        "  :contato, " +
                        "  :ficha)";

                // The event is written with the fixed code "COS", status "P" and the current time.
                // It uses the caller's transaction, so it is committed or rolled back with the
                // cancellation updates above.
                DbContext.Execute(sql,
                    new
                    {
                        id = codigoLoginLogaMais,
                        empresa,
                        revenda,
                        evento = "COS",
                        status = "P",
                        dta_evento = DateTime.Now,
                        contato = sContato,
                        ficha = ficha
                    }, transaction, true);
                #endregion
            }
            #endregion


        }
        #endregion
    }
}
