/*
 * Closes and checks parts selections stored as rows of PEC_PECA_SELECAO, keyed by Empresa,
 * Revenda, origin code and order number. It also offers guard checks that throw BeltaroException
 * when a counter service, quotation or contact can no longer be changed. EncerraSelecao is the
 * main path: it confirms the selection exists and the user may edit it, resolves missing
 * parameters, and deletes the rows through ApagaSelecao. It then uses the contact that call
 * returns to call RecalculaICMSRetido and the CacIntegraCrmGM integration. Several checks take a
 * flag that returns the status instead of throwing. The SelRegistro helpers build pick lists of
 * approvers and of selections in progress.
 */
using MelveLin.CRM.Modulo;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.Pecas.Modulos
{
    public partial class SelPecaPaiSelectionModulo : BaseModulo, ISelPecaPaiSelectionModulo
    {
        /// <summary>
        /// Ends the selection for one order. The permission check comes first so that it throws
        /// before any row is deleted. The method returns true whenever it finishes, so callers
        /// learn of failure only through exceptions from the checks or data calls.
        /// </summary>
        public bool EncerraSelecao(IdentificadorBaseAtendimentoModel dadosOrigem, int numeroDeOrdem, ParametrosSelecaoPecasModel parametrosSelecao = null, DbTransaction dbTransaction = null, bool itemNovoMovEst = false, bool origemOs = false)
        {
            // Throws a BeltaroException when no row of the order belongs to this user or is
            // unlocked, so a selection another user holds locked is never deleted here.
            VerificaQueSelecaoJaFoiCriadaEQueUsuarioPodeEditar(dadosOrigem, numeroDeOrdem, dbTransaction);

            if (parametrosSelecao is null)
            {
                // Looked up only when the caller passed no parameters; the resolved parameters are
                // handed to the ICMS recalculation below.
                parametrosSelecao = AchaParametrosSelecao(dadosOrigem, numeroDeOrdem, dbTransaction);
            }

            // Gets the smallest CONTATO found on the order's rows; ApagaSelecao reads it before
            // its delete runs.
            var contato = ApagaSelecao(dadosOrigem, numeroDeOrdem, dbTransaction, itemNovoMovEst, origemOs);

            // The recalculation runs only for a positive contact whose origin is not
            // AtendimentoAutoshop according to SelPecaPaiOrigemModulo, and only when no outer
            // transaction was passed. Inside a caller's transaction this step is left out.
            if(contato > 0 && !SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem).AtendimentoAutoshop() && dbTransaction == null)
            {
                // Builds a new AtendimentoBalcaoModulo for this contact and passes it the resolved
                // selection parameters and the origin data.
                var atendimentoBalcaoModulo = new AtendimentoBalcaoModulo(dadosOrigem.Empresa, dadosOrigem.Revenda, contato);
                atendimentoBalcaoModulo.RecalculaICMSRetido(dadosOrigem.Empresa, dadosOrigem.Revenda, contato, false, true, dadosOrigem, parametrosSelecao);
            }

            // Unlike the recalculation, this check runs whether or not a transaction was passed
            // and whatever the contact value is; the contact is widened to long for the call.
            if (CacIntegraCrmGM.VerificaIntegracao(dadosOrigem.Empresa, dadosOrigem.Revenda, (long)contato))
            {
                CacIntegraCrmGM.FazIntegracao(new CacFazIntegracaoGM()
                {
                    empresa = dadosOrigem.Empresa,
                    revenda = dadosOrigem.Revenda,
                    contato = contato,
                    metodo = 4,
                    motivoGM = -1,
                    opcao = true,
                    fecha = false,
                    veiculoNovo = false,                    
                });
            }

            return true;
        }

        /// <summary>
        /// Reads the contact first, because the rows that hold it are the ones this method may
        /// delete. One WHERE clause is built and shared by the SELECT and the DELETE, so both touch
        /// exactly the same rows.
        /// </summary>
        private int ApagaSelecao(IdentificadorBaseAtendimentoModel configuracaoOrigem, int numeroDeOrdem, DbTransaction dbTrasaction = null, bool itemNovoMovEst = false, bool origemOs = false)
        {
            var sqlWhere = $@"WHERE EMPRESA = {configuracaoOrigem.Empresa}
                               AND REVENDA = {configuracaoOrigem.Revenda}
                               AND ORIGEM = {configuracaoOrigem.CodigoOrigem}
                               AND ORDEM = {numeroDeOrdem} ";

            // MIN picks a single contact even if rows of the order carry different values. Both
            // the read and the delete run in the caller's transaction when one is given.
            var contato = DbContext.ObterScalar<int>("SELECT MIN(CONTATO) FROM PEC_PECA_SELECAO " + sqlWhere, transaction: dbTrasaction);

            var sqlDelete = "DELETE FROM PEC_PECA_SELECAO " + sqlWhere;
            
            // Rows are deleted unless itemNovoMovEst is set without origemOs. With
            // itemNovoMovEst=false they are deleted; with true and origemOs=true they are deleted;
            // with true and origemOs=false they stay and only the contact is returned.
            if ((itemNovoMovEst && origemOs) || itemNovoMovEst == false)
            {
                DbContext.Execute(sqlDelete, transaction: dbTrasaction);
            }
            
            return contato;
        }

        /// <summary>
        /// Returns a message rather than a count: any positive number of deleted rows gives the
        /// success text, and zero gives the "nothing deleted" text.
        /// </summary>
        public string EncerraSelecoes(IdentificadorBaseAtendimentoModel dadosOrigem)
        {
            if (ApagaSelecoesDoUsuario(dadosOrigem) > 0)
            {
                return "Registros antigos excluídos com sucesso";
            }
            return "Nenhum registro excluído para a configuração indicada";
        }

        private int ApagaSelecoesDoUsuario(IdentificadorBaseAtendimentoModel configuracaoOrigem)
        {
            // Removes every selection of the given user for this Empresa, Revenda and origin,
            // across all order numbers. The named parameters are bound from the model's
            // properties.
            const string sql = @"DELETE FROM PEC_PECA_SELECAO WHERE
                            EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND ORIGEM = :CodigoOrigem
                            AND USUARIO = :Usuario ";
            // The returned count of affected rows is what EncerraSelecoes tests against zero.
            return DbContext.Execute(sql, configuracaoOrigem);
        }

        /// <summary>
        /// Reads the APROVACAO value of one item of an order. The nullable result lets an item
        /// without an approval come back as null instead of a number.
        /// </summary>
        public long? ObterAprovacaoPendente(IdentificadorBaseAtendimentoModel configuracaoOrigem, int numeroDeOrdem, int indiceItem, DbTransaction dbTransaction = null)
        {
            const string sql = "SELECT APROVACAO FROM PEC_PECA_SELECAO WHERE\n                            EMPRESA = :Empresa\n                            AND REVENDA = :Revenda\n                            AND ORIGEM = :CodigoOrigem\n                            AND ORDEM = :numeroDeOrdem\n                            AND ITEM = :indiceItem ";
            return DbContext.ObterScalar<long?>(sql, new { configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, configuracaoOrigem.CodigoOrigem, configuracaoOrigem.Usuario, numeroDeOrdem, indiceItem }, dbTransaction);
        }

        /// <summary>
        /// Deletes one item of an order. An index of zero or less deletes nothing and returns -1,
        /// which keeps the header row at ITEM 0 out of reach of this method.
        /// </summary>
        private int ApagaItemDaSelecao(IdentificadorBaseAtendimentoModel configuracaoOrigem, int numeroDeOrdem, int indiceItem, DbTransaction dbTransaction = null)
        {
            if(indiceItem > 0)
            {
                var sql = $@"DELETE FROM PEC_PECA_SELECAO WHERE
                            EMPRESA = {configuracaoOrigem.Empresa}
                            AND REVENDA = {configuracaoOrigem.Revenda}
                            AND ORIGEM = {configuracaoOrigem.CodigoOrigem}
                            AND ORDEM = {numeroDeOrdem}
                            AND ITEM = {indiceItem} ";
                // Without a transaction the delete goes through the shared Conexao instance; with
                // one it runs on DbContext inside that transaction.
                if (dbTransaction == null)
                    return Conexao.GetInstance().ManipulasiData(sql);
                else
                    return DbContext.Execute(sql, transaction: dbTransaction);
            }
            return -1;
        }

        private int ApagaTodosOsItensDaSelecao(IdentificadorBaseAtendimentoModel configuracaoOrigem, int numeroDeOrdem, DbTransaction dbTransaction = null)
        {
            // Removes every item row of the order but keeps ITEM 0, the row
            // SelRegistroBuscaSimulacoesEmAndamento lists as a selection in progress.
            const string sql = @"DELETE FROM PEC_PECA_SELECAO WHERE
                            EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND ORIGEM = :CodigoOrigem
                            AND ORDEM = :numeroDeOrdem
                            AND ITEM != 0 ";
            return DbContext.Execute(sql, new { configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, configuracaoOrigem.CodigoOrigem, numeroDeOrdem }, dbTransaction);
        }

        /// <summary>
        /// Counts the order's rows that belong to the user or have BLOQUEADO = 'N'. A count of zero
        /// means either the selection was never created or another user holds it locked, and both
        /// cases throw the same warning. The method returns true otherwise, so callers mostly use
        /// it for its exception.
        /// </summary>
        public bool VerificaQueSelecaoJaFoiCriadaEQueUsuarioPodeEditar(IdentificadorBaseAtendimentoModel configuracaoOrigem, int numeroDeOrdem, DbTransaction dbTransaction = null)
        {
            const string sql = "SELECT COUNT(ITEM) FROM PEC_PECA_SELECAO WHERE\n                            EMPRESA = :Empresa\n                            AND REVENDA = :Revenda\n                            AND ORIGEM = :CodigoOrigem\n                            AND ORDEM = :numeroDeOrdem\n                            AND (USUARIO = :Usuario OR BLOQUEADO = 'N') ";
            if (DbContext.ObterScalar<int>(sql, new { configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, configuracaoOrigem.CodigoOrigem, configuracaoOrigem.Usuario, numeroDeOrdem }, dbTransaction) == 0)
                throw new BeltaroException($"Usuário {configuracaoOrigem.Usuario} na origem do chamado ({configuracaoOrigem.IdentificadorOrigem}/{numeroDeOrdem}) não está editando a seleção de peças", "", null, CodigoStatusWarning);
            return true;
        }

        /// <summary>
        /// Blocks changes when the Revenda has both USA_PAF_ECF and HOMOLOGACAO set and the
        /// quotation already has a NUMERO_COO above zero. The orcamento flag only picks which of
        /// the two warning texts is shown.
        /// </summary>
        public void VerificaDavImpressoPeloEcf(int empresa, int revenda, long contato, bool orcamento = false)
        {
            var usaPafEcf = GerRevendaModulo.VerificaConfiguracao(empresa, revenda, "USA_PAF_ECF");

            // Because && stops at the first false, HOMOLOGACAO is read only when USA_PAF_ECF is
            // on, and the database lookup runs only when both are on.
            if (usaPafEcf && GerRevendaModulo.VerificaConfiguracao(empresa, revenda, "HOMOLOGACAO") && VerificaNumeroCoo(empresa, revenda, contato) > 0)
            {
                throw new BeltaroException(orcamento? "DAV já impresso pelo ECF, não poderá ser impresso por impressora não fiscal." : "DAV já emitido pelo ECF, não poderá mais ser alterada, só encerrada!", "", null, CodigoStatusWarning);
            }
        }

        internal int VerificaNumeroCoo(int empresa, int revenda, long contato)
        {
            const string sql = "SELECT NUMERO_COO \n" +
                        "FROM OFI_ORCAMENTO \n" +
                        "WHERE\n" +
                        "    EMPRESA = :empresa\n" +
                        "    AND REVENDA = :revenda\n" +
                        "    AND CONTATO = :contato ";

            // A missing row or a null NUMERO_COO becomes 0, which VerificaDavImpressoPeloEcf
            // treats as not yet printed.
            return DbContext.ObterScalar<int?>(sql, new { empresa, revenda, contato }) ?? 0;
        }

        /// <summary>
        /// Returns false when the contact has no e-commerce order row or has an empty
        /// FULFILLMENT_STATUS, and true for any other status. It throws a confirmation-required
        /// exception carrying an OK dialog when the status is PENDING or CANCELED.
        /// </summary>
        public bool VerificaPedidoCommerce(int empresa, int revenda, long contato, bool retornaStatus = false)
        {
            const string sql = " SELECT FULFILLMENT_STATUS \n" +
                        "FROM PEC_PEDIDO_ECOMMERCE                        \n" +
                        "WHERE\n" +
                        "    EMPRESA = :empresa\n" +
                        "    AND REVENDA = :revenda\n" +
                        "    AND CONTATO = :contato ";

            var statusPagamento = DbContext.ObterScalar<string>(sql, new { empresa, revenda, contato });

            if (!string.IsNullOrEmpty(statusPagamento))
            {

                // The comparison is exact and case-sensitive, so a lower-case "pending" does not
                // block and the method returns true.
                if (statusPagamento == "PENDING" || statusPagamento == "CANCELED")
                {

                    var confirmationDialogModel = ConfiguracoesComunsDeDialogo.DialogoOk("Este pedido é da integração com sites eCommerce e não está pago, não é possível cancelar!");

                    throw new BeltaroException("Aviso de operação", "", null, statusCode:CodigoStatusConfirmationRequired, dialogo: confirmationDialogModel);
                }

                return true;
            }

            return false;

        }


        /// <summary>
        /// Reads SITUACAO of the counter service, with null mapped to 'N' by COALESCE; only 'F'
        /// counts as sent to the cashier.
        /// </summary>
        public bool VerificaAtendimentoJaEnviadoAoCaixa(int empresa, int revenda, long contato, bool retornaStatus = false)
        {
            const string sql = "SELECT COALESCE(SITUACAO, 'N') \n" +
                        "FROM PEC_PECA_BALCAO \n" +
                        "WHERE\n" +
                        "    EMPRESA = :empresa\n" +
                        "    AND REVENDA = :revenda\n" +
                        "    AND ATENDE_BALCAO = :contato ";

            var Situacao = DbContext.ObterScalar<string>(sql, new { empresa, revenda, contato });

            var jaEnviadoAoCaixa = false;

            // Example: 'F' with retornaStatus=false throws; 'F' with retornaStatus=true returns
            // true; 'N' or any other value returns false either way.
            if (!retornaStatus && Situacao == "F")
            {
                throw new BeltaroException("Atendimento já foi enviado ao Caixa, não poderá mais ser alterado!", "", null, CodigoStatusWarning);
            }
            else
            {
                jaEnviadoAoCaixa = Situacao == "F";
            }

            return jaEnviadoAoCaixa;
        }

        public bool VerificaSeJaFoiEnviadoParaFatFrenteCaixa(int empresa, int revenda, long contato, bool retornaStatus = false, string tipoServicoOs = null)
        {
            // Counts FAT_FRENTE_CAIXA rows for the contact, optionally narrowed to one TIPO_OS.
            // Any count above zero means the contact was already sent, which throws unless
            // retornaStatus is true.
            var sql = "SELECT COUNT(*) \n" +
                        "FROM FAT_FRENTE_CAIXA \n" +
                        "WHERE\n" +
                        "    EMPRESA = :empresa\n" +
                        "    AND REVENDA = :revenda\n" +
                        "    AND CONTATO = :contato ";

            // The TIPO_OS filter is appended only for a non-empty type. Otherwise the query covers
            // every service type of the contact.
            if (!string.IsNullOrEmpty(tipoServicoOs))
            {
                sql += " AND TIPO_OS = :tipoServicoOs ";
            }

            var existe = DbContext.ObterScalar<int>(sql,
                new
                {
                    empresa,
                    revenda,
                    contato,
                    tipoServicoOs
                }) > 0;

            if (existe && !retornaStatus)
            {
                throw new BeltaroException("Atendimento já foi enviado ao Caixa, não poderá mais ser alterado!", "", null, CodigoStatusWarning);
            }

            return existe;
        }

        /// <summary>
        /// Follows the same pattern against FAT_EXPEDICAO: a positive count throws a warning naming
        /// the contact unless retornaStatus asks only for the flag.
        /// </summary>
        public bool VerificaSeJaFoiEnviadoParaExpedicao(int empresa, int revenda, long contato, bool retornaStatus = false)
        {
            const string sql = "SELECT COUNT(*) \n" +
                        "FROM FAT_EXPEDICAO \n" +
                        "WHERE\n" +
                        "    EMPRESA = :empresa\n" +
                        "    AND REVENDA = :revenda\n" +
                        "    AND CONTATO = :contato ";

            var existe = DbContext.ObterScalar<int>(sql, new { empresa, revenda, contato }) > 0;

            if (existe && !retornaStatus)
            {
                throw new BeltaroException($"Contato {contato} já foi enviado para a expedição. Operação cancelada.", "", null, CodigoStatusWarning);
            }

            return existe;
        }

        /// <summary>
        /// Looks up the counter service's TIPO_TRANSACAO. Only when that type has NOTA_ORDEM = 'S'
        /// does it count CUM_NF_ORDEM_ITEM rows, and any row for the contact throws the "Erro 2635"
        /// warning. No flag turns the exception into a returned status.
        /// </summary>
        internal void VerificaSeJaFoiEnviadoParaOrdem(int empresa, int revenda, long contato)
        {
            var tipoTransacao = AchaTipoTransacao($@"SELECT TIPO_TRANSACAO
                        FROM PEC_PECA_BALCAO
                        WHERE EMPRESA = {empresa}
                            AND REVENDA = {revenda}
                            AND ATENDE_BALCAO = {contato}");


            const string sql = "SELECT NOTA_ORDEM \n" +
                        "FROM FAT_TIPO_TRANSACAO \n" +
                        "WHERE TIPO_TRANSACAO = :tipoTransacao";

            var notaOrdemY = DbContext.ObterScalar<string>(sql, new { tipoTransacao });

            // Any other value, including null when the transaction type has no row, skips the
            // order-item check entirely.
            if (notaOrdemY == "S")
            {
                const string sqlCumNfOrdemItem = "SELECT COUNT(*) \n" +
                        "FROM CUM_NF_ORDEM_ITEM \n" +
                        "WHERE\n" +
                        "    EMPRESA = :empresa\n" +
                        "    AND REVENDA = :revenda\n" +
                        "    AND CONTATO = :contato ";

                var cumNfOrdemItem = DbContext.ObterScalar<int>(sqlCumNfOrdemItem, new { empresa, revenda, contato });

                if (cumNfOrdemItem > 0)
                {
                    throw new BeltaroException("[Erro 2635] Não é possível alterar contato com ordem gerado.", "", null, CodigoStatusWarning);
                }
            }
        }

        /// <summary>
        /// Returns the SITUACAO code of the service. Values above 1 are treated as closed, with 8
        /// reported as CANCELADO and every other such value as ENCERRADO.
        /// </summary>
        public int VerificaSeAtendimentoFoiCancelado(int empresa, int revenda, long contato, bool retornaException = true)
        {
            const string sql = "SELECT SITUACAO \n" +
                        "FROM OFI_ATENDIMENTO \n" +
                        "WHERE\n" +
                        "    EMPRESA = :empresa\n" +
                        "    AND REVENDA = :revenda\n" +
                        "    AND CONTATO = :contato ";

            int situacao = DbContext.ObterScalar<int>(sql, new { empresa, revenda, contato });

            // Example: situacao 8 gives "CANCELADO" followed by the latest providence note; 3
            // gives "ENCERRADO"; 0 or 1 give no message. With retornaException false no exception
            // is raised and the caller gets only the code.
            if (situacao > 1)
            {
                string mensagem = $"Situação do Atendimento: {(situacao == 8 ? "CANCELADO" : "ENCERRADO")}. \n\n" + MensagemProvidencia(empresa, revenda, contato) ;

                if (retornaException)
                    throw new BeltaroException(mensagem, "", null, CodigoStatusWarning);
            }

            return situacao;
        }

        private string MensagemProvidencia(int empresa, int revenda, long contato)
        {
            // Joins CAC_PROVIDENCIA to GER_USUARIO for the user name and orders by PROVIDENCIA
            // descending, so the first row is the newest entry.
            var sql = $@"select 
                    USU.NOME, PRO.DTA_PROVIDENCIA, PRO.DES_PROVIDENCIA
                FROM 
	                CAC_PROVIDENCIA PRO,
	                GER_USUARIO USU
                WHERE 
	                PRO.USUARIO = USU.USUARIO
	                AND PRO.EMPRESA = {empresa}
	                AND PRO.REVENDA = {revenda}
                    AND PRO.CONTATO = {contato}
                ORDER BY PRO.PROVIDENCIA DESC";

            var dataSet = Conexao.GetInstance().GetData(sql);
            // Formats only the first row as user, date and description lines, and returns an empty
            // string when the contact has no entry.
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
            {
                // The date column is turned to text and parsed back with ToDate so that
                // ToShortDateString can print it in the current culture's short format.
                return $"Usuário: {dataSet.Tables[0].Rows[0][0]} \n" +
                    $"Data: {CNPComponentes.StringExtensionMethods.ToDate(dataSet.Tables[0].Rows[0][1].ToString()).ToShortDateString()} \n" +
                    $"Descrição: {dataSet.Tables[0].Rows[0][2]}";
            }
            return "";
        }

        /// <summary>
        /// Works out a pending-credit message for the contact, where an empty string means no
        /// message. It builds an origin model with origin code 32 to find the transaction type and
        /// reads whether that type computes profitability. A message is produced only when that
        /// flag is 'S' and the credit check returned a positive value.
        /// </summary>
        private string VerificaSolicitacaoCreditoComSolicitacaoAprovacao(int empresa, int revenda, long contato, int usuario, int? usuarioAprovador)
        {
            string MensagemCreditoPendente = "";
            var parametroVerificaCreditoEncerramento = PecParametroModulo.GetParametroVerificaCreditoEncerramento(empresa, revenda);
            var usaIntegracaoSap = GerRevendaModulo.GetUsaIntegracaoSap(empresa);
            var VerificaCreditoNaFinalizacao = PecParametroModulo.GetParametroVerificaDuplicatasVencidasFinal(empresa, revenda);
            var creditoCliente = 0;
            PecPrecoCustoModulo PecPrecoCustoModulo = new PecPrecoCustoModulo();
            int? codigoCliente = PecPrecoCustoModulo.AchaCodigoCliente(empresa, revenda, contato);
            IdentificadorBaseAtendimentoModel dadosOrigem = new IdentificadorBaseAtendimentoModel();
            dadosOrigem.CodigoOrigem = 32;
            dadosOrigem.Empresa = empresa;
            dadosOrigem.Revenda = revenda;
            dadosOrigem.Usuario = usuario;

            var tipoTransacao = PesquisaTipoTransacao(dadosOrigem, contato, codigoCliente, null);

            var calculaRentabilidade = ObtemCalculaRentabilidadeDaFatTipoTransacao(tipoTransacao);

            // When GetUsaIntegracaoSap is true, the method throws before any credit is checked.
            if (usaIntegracaoSap)
            {
                throw new BeltaroException("A opção de integração SAP com verificação de crédito na abertura do pedido não está disponível na versão MelveLin", "", null, CodigoStatusWarning);
            }
            else if (!parametroVerificaCreditoEncerramento || !VerificaCreditoNaFinalizacao)
            {
                // Runs when either parameter is false. When both are true, creditoCliente stays 0
                // and no message can be produced.
                creditoCliente = FuncoesGerais.VerificaCreditoClienteA(empresa, revenda, contato, 1, 0, codigoCliente.GetValueOrDefault(), 1, "", DateTime.Now);
            }
            
            if (calculaRentabilidade == 'S' && creditoCliente > 0)
            {
                // GetStatusBloqueioCreditoCliente falls back to '5' when the client has no row or
                // a null value, so an unknown client goes down the approval path.
                if (GetStatusBloqueioCreditoCliente(codigoCliente.GetValueOrDefault()) == '5')
                {
                    // The approval check receives the fixed function 292, the chosen approver and
                    // the text "Cliente com venda suspensa."; the text it returns becomes this
                    // method's result.
                    MensagemCreditoPendente = GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(
                        empresa,
                        revenda,
                        contato,
                        usuario,
                        292,
                        null,
                        true,
                        usuarioAprovador,
                        -1,
                        'P',
                        0,
                        0,
                        0,
                        0,
                        "Cliente com venda suspensa.");
                }
                else
                {
                    // Any block status other than '5' gives this fixed text instead of an approval
                    // request.
                    MensagemCreditoPendente = "Para venda a prazo, consulte o departamento financeiro";
                }
            }
            return MensagemCreditoPendente;
        }

        /// <summary>
        /// Saves the approval request and returns its index with a confirmation message quoting it.
        /// For example, index 15 gives "Solicitação de Aprovação No. 15 enviada para aprovação."
        /// </summary>
        public SelPecaPaiPedidoAutorizacaoModel GravaPedidoAprovacao(GerAprovacaoModel solicitaAprovacao)
        {
            var retorno = new SelPecaPaiPedidoAutorizacaoModel();

            retorno.Indice = GerAprovacaoModulo.GravaSolicitacaoAprovacao(solicitaAprovacao);

            retorno.MensagemConfirmacao =  $"Solicitação de Aprovação No. {retorno.Indice} enviada para aprovação.";

            return retorno;
        }

        /// <summary>
        /// Loads the users allowed to approve the request's function, optionally only those logged
        /// in, and preselects the requested approver. Both values are compared as strings and the
        /// loop stops at the first match; with no match, fSelecionados stays as the query left it.
        /// </summary>
        public SelRegistro SelRegistroBuscaUsuariosParaAprovacao(GerAprovacaoModel dadosAprovacao, bool somenteLogados)
        {
            var SelRegistro = UsuariosModulo.SelRegistroBuscaUsuariosParaAprovacao(dadosAprovacao.Funcao, somenteLogados);
            
            SelRegistro.execute();

            if (dadosAprovacao.UsuarioAprovador != null)
            {
                for (int i = 0; i < SelRegistro.FTClientDataSet.Rows.Count; i++)
                {
                    var row = SelRegistro.FTClientDataSet.Rows[i];
                    
                    if (row["usuario"].ToString() == dadosAprovacao.UsuarioAprovador.ToString())
                    {
                        // Joins user code and name with the registry's field separator to mark
                        // this row as the chosen one.
                        SelRegistro.fSelecionados = row["usuario"].ToString() + SelRegistro.fSeparadorCampo + row["nome"].ToString();
                        break;
                    }
                }
            }

            return SelRegistro;
        }


        public SelRegistro SelRegistroBuscaSimulacoesEmAndamento(IdentificadorBaseAtendimentoModel dadosOrigem)
        {
            // Lists the current user's selections in progress: one row per ITEM 0 header of this
            // origin, Empresa and Revenda. Each row carries its DTA_EDICAO and a count of rows
            // with ITEM > 0 and the same ORDEM.
            var sql = $"SELECT PPS1.ORDEM, PPS1.DTA_EDICAO, (SELECT COUNT(*) FROM PEC_PECA_SELECAO PPS2 WHERE PPS1.ORDEM = PPS2.ORDEM AND PPS2.ITEM > 0) AS ITENS \n" +
                        $"FROM PEC_PECA_SELECAO PPS1 WHERE PPS1.ORIGEM = {dadosOrigem.CodigoOrigem} AND PPS1.USUARIO = {dadosOrigem.Usuario} \n" +
                        $"    AND PPS1.EMPRESA = {dadosOrigem.Empresa} AND PPS1.REVENDA = {dadosOrigem.Revenda} AND PPS1.ITEM = 0";

            var selRegistroSimulacoesEmAndamento = new SelRegistro();
            // Sets up a single-choice pick list keyed on the numeric Ordem column, with '.'
            // between fields and ',' between records and nothing preselected. The three captions
            // match the three selected columns in order.
            selRegistroSimulacoesEmAndamento.fChaveTipoString = false;
            selRegistroSimulacoesEmAndamento.fCampoChave = "Ordem";
            selRegistroSimulacoesEmAndamento.fSeparadorCampo = ".";
            selRegistroSimulacoesEmAndamento.fSeparadorRegistro = ",";
            selRegistroSimulacoesEmAndamento.fCommandText = sql;
            selRegistroSimulacoesEmAndamento.Colunas = new string[] { "Ordem", "Data abertura", "Itens selecionados" };
            selRegistroSimulacoesEmAndamento.fIndice = 0;
            selRegistroSimulacoesEmAndamento.fMultiplaEscolha = false;
            selRegistroSimulacoesEmAndamento.fSelecionados = "";
            selRegistroSimulacoesEmAndamento.execute();
            return selRegistroSimulacoesEmAndamento;
        }

        /// <summary>
        /// Forwards unchanged to the private credit check, so other classes in the assembly can
        /// reach it.
        /// </summary>
        internal string VerificaCreditoDoCliente(int empresa, int revenda, long contato, int usuario, int? usuarioAprovador)
        {
            return VerificaSolicitacaoCreditoComSolicitacaoAprovacao(empresa, revenda, contato, usuario, usuarioAprovador);
        }

        private char GetStatusBloqueioCreditoCliente(int codigoCliente)
        {
            const string sql = "\n" +
                    "SELECT BLOQUEIO_CREDITO\n" +
                    "FROM FAT_CLIENTE\n" +
                    "WHERE CLIENTE = :codigoCliente ";

            // A missing client row or null BLOQUEIO_CREDITO becomes '5', the status that leads to
            // the approval request.
            return DbContext.ObterScalar<char?>(sql, new { codigoCliente }) ?? '5';
        }

        private char ObtemCalculaRentabilidadeDaFatTipoTransacao(string tipoTransacao)
        {
            string sql = "SELECT CALCULA_RENTABILIDADE  \n" +
                "FROM FAT_TIPO_TRANSACAO \n" +
                "WHERE \n" +
                "    TIPO_TRANSACAO = :tipoTransacao ";

            // A missing or null CALCULA_RENTABILIDADE counts as 'N', so no credit message is
            // produced for that transaction type.
            return DbContext.ObterScalar<char?>(sql, new { tipoTransacao }) ?? 'N';
        }

        /// <summary>
        /// With USA_PAF_ECF and HOMOLOGACAO both set, refuses to remove the last item of a
        /// pre-sale. Example: PRE_VENDA 12 with one PEC_PECA_BALCAO row throws; with two rows, or
        /// with PRE_VENDA 0, nothing happens.
        /// </summary>
        internal void VerificaUltimoItemDaPreVenda(int empresa, int revenda, long contato)
        {
            var usaPafEcf = GerRevendaModulo.VerificaConfiguracao(empresa, revenda, "USA_PAF_ECF");

            int numeroPreVenda;

            if (usaPafEcf && GerRevendaModulo.VerificaConfiguracao(empresa, revenda, "HOMOLOGACAO"))
            {
                numeroPreVenda = ObtemNumeroPreVenda(empresa, revenda, contato);

                if(numeroPreVenda > 0)
                {
                    int totalDeItensNoAtendimentoPreVenda = ObtemTotalDeItensNoAtendimento(empresa, revenda, contato);

                    if (totalDeItensNoAtendimentoPreVenda == 1)
                    {
                        throw new BeltaroException("Atenção! Este é o último item desta pré-venda e não poderá ser cancelado!\nO procedimento correto é: envie esta pré-venda para o Frente de Caixa, emita o cupom e cancele-o!\nEste procedimento está de acordo com os requisitos da legislação que rege o PAF-ECF!", "", null, CodigoStatusWarning);
                    }
                }

            }
        }

        private int ObtemTotalDeItensNoAtendimento(int empresa, int revenda, long contato)
        {
            const string sql = "SELECT COUNT(*) FROM PEC_PECA_BALCAO WHERE \n" +
                            "EMPRESA = :empresa AND REVENDA = :revenda AND ATENDE_BALCAO = :contato ";

            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, contato });
        }

        private int ObtemNumeroPreVenda(int empresa, int revenda, long contato)
        {
            const string sql = "SELECT PRE_VENDA FROM CAC_CONTATO WHERE \n" +
                            "EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato ";

            // A missing row or null PRE_VENDA gives 0, which the caller reads as no pre-sale.
            return DbContext.ObterScalar<int?>(sql, new { empresa, revenda, contato }) ?? 0;
        }

        /// <summary>
        /// True only when PEC_PARAMETRO holds 'S'; a missing row, a null or any other character
        /// gives false. Empresa and Revenda are bound from the model's properties.
        /// </summary>
        public bool RevendaUsaComprometimentoAutomatico(IdentificadorBaseAtendimentoModel dadosIdentificacao)
        {
            return DbContext.ObterScalar<char?>("SELECT COMPROMETIMENTO_AUTOMATICO FROM PEC_PARAMETRO\n" +
                        "WHERE EMPRESA = :Empresa AND REVENDA = :Revenda ", dadosIdentificacao) == 'S';
        }

        /// <summary>
        /// Returns false at once when the "ILP" key is not released for the company. Otherwise it
        /// is true only when a GER_PARAMETRO_BELTARO_PROMO row has both URL_MOTOR and COMPANY_ID
        /// filled.
        /// </summary>
        public static bool BeltaroPromoAtivo(int empresa)
        {
            if (!ChaveMelveLinModulo.ProdutoLiberado(empresa, "ILP"))
                return false;

            // COALESCE to a single space makes a null and a one-space value both count as empty
            // for URL_MOTOR and COMPANY_ID.
            var sql = $@"SELECT count(0)
					FROM GER_PARAMETRO_BELTARO_PROMO 
					WHERE EMPRESA = {empresa} 
                      and coalesce(URL_MOTOR, ' ') != ' '
                      and coalesce(COMPANY_ID, ' ') != ' '";
            if (Conexao.GetInstance().GetScalar<int>(sql) > 0)
                return true;
            return false;
        }

    }
}
