/*
 * Keeps customer records in the local FAT_CLIENTE table and a remote REST service in step, in both
 * directions. Outbound, RetornaListaCliente selects the flagged customers and maps each row to a
 * request. EnviaClientesNovosAlterados then posts each one in its own transaction and stamps the
 * row with the remote code and the send date. Inbound, AtualizaClientesPendentes fetches the
 * remote pending list, finds or creates the matching local customer, confirms it to the service
 * and stamps the row. Log entries build up in a per-call list that is written after each
 * successful customer, and any exception is logged and rethrown, which stops the remaining
 * customers.
 */
using MelveLin.DTO;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.Recapagem;
using MelveLin.DTO.Requests.Recapagem;
using MelveLin.DTO.Results;
using MelveLin.DTO.Results.Recapagem;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado.Modulos.Cadastro;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;

namespace MelveLin.Recapagem.Modulos
{
    /// <summary>
    /// The DbContext used for every query, update and transaction here comes from the base class,
    /// which is built from the context given to the constructor.
    /// </summary>
    public class JunIntegracaoClienteModulo : BaseModulo
    {
        private readonly int Empresa;
        private readonly int Revenda;
        private readonly string BancoDados;
        /// <summary>
        /// Integration settings for this company and branch, read once in the constructor and
        /// passed to every REST call; the UrlServico shown in the log messages comes from here.
        /// </summary>
        private readonly JunParametroModel Parametros = null;
        private readonly JunIntegracaoRestModulo junIntegracaoRest;
        private readonly JunFuncoesGeraisModulo junFuncoesGerais;
        private readonly JunMensagemNotificacaoModulo junMensagemNotificacaoModulo;
        private readonly JunLogModulo junLogModulo;

        /// <summary>
        /// Holds the transaction of the customer being sent in EnviaClientesNovosAlterados and is
        /// replaced at each iteration. RetornaListaCliente has a parameter of the same name that
        /// hides this property inside that method.
        /// </summary>
        private DbTransaction Transaction { get; set; }
        /// <summary>
        /// Chains to the full constructor with a null context, so the base class decides which
        /// connection a null context means.
        /// </summary>
        public JunIntegracaoClienteModulo(int empresa, int revenda) : this(empresa, revenda, null)
        {
        }

        public JunIntegracaoClienteModulo(int empresa, int revenda, Infra.Interfaces.IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            Empresa = empresa;
            Revenda = revenda;
            // Database name from the static connection settings; it is used only to format the
            // date literals that CNPUtils.DataHoraPSql writes into the status updates.
            BancoDados = ConexaoDat.BancoDados;

            var JunParametroModulo = new JunParametroModulo();

            // The parameters are loaded once per instance, so changes to them only affect
            // instances created afterwards.
            Parametros = JunParametroModulo.ObterRegistroJunParametro(new JunParametroBaseModel
            {
                Empresa = Empresa,
                Revenda = Revenda,
            }, null);

            junIntegracaoRest = new JunIntegracaoRestModulo();
            // The helpers that touch the database get the same DbContext, so they work on the same
            // connection as this module; the REST and log helpers are created without it.
            junFuncoesGerais = new JunFuncoesGeraisModulo(DbContext);
            junMensagemNotificacaoModulo = new JunMensagemNotificacaoModulo(Empresa, Revenda, DbContext);
            junLogModulo = new JunLogModulo(Empresa, Revenda);
        }

        /// <summary>
        /// Pushes new or changed local customers to the remote service and returns true when the
        /// loop ends. The first exception is rethrown, and customers committed before it stay
        /// committed.
        /// </summary>
        public bool EnviaClientesNovosAlterados()
        {
            var registrosLog = new List<JunRegistroLog>();

            // Passing false selects the new-or-changed filter instead of the credit-limit one. No
            // transaction is passed, so the list is read before and apart from the per-customer
            // transactions.
            var listaClientes = RetornaListaCliente(false);
            foreach (var cliente in listaClientes)
            {
                // Each customer gets its own transaction, so a failure rolls back only that
                // customer's stamp and notification.
                Transaction = DbContext.BeginTrasaction();
                try
                {
                    // Obtendo objeto cliente
                    var clienteReq = JunClienteRequest.CriarJunClienteRequest(cliente);

                    // Customers with an empty CPF/CNPJ, an empty CEP or an IBGE code of zero or
                    // less are skipped. Foreign customers pass this check because
                    // RetornaListaCliente gives them a placeholder CEP and IBGE code. GravaLog is
                    // not called on this path, so the error entry stays in registrosLog and is
                    // written together with the next customer that succeeds.
                    if (clienteReq.nrCpfCnpj == "" || clienteReq.enderecoPessoa.cep == "" || clienteReq.enderecoPessoa.cdIbge <= 0)
                    {
                        junLogModulo.AdicionaListaLog("S", $"Cliente {clienteReq.nmRazaoSocial} com problema no cadastro de CPF/CNPJ, CEP ou Código IBGE.",
                             MensagemDirecao.ParaFinanceiro,
                             MensagemStatus.Erro,
                             MensagemTipo.Temporaria,
                             "",
                             "",
                             "",
                             clienteReq,
                             ref registrosLog,
                             false);
                        // The transaction opened for this customer is rolled back before continue,
                        // so it is not left open when the next iteration begins a new one.
                        DbContext.RollbackTransaction(Transaction);
                        continue;
                    }

                    //Envia Cliente Novo/Alterado para o Alvodor
                    junLogModulo.AdicionaListaLog("S", $"Envio do Cadastro de Cliente na AlvoDor - Cliente {clienteReq.nmRazaoSocial}",
                        MensagemDirecao.ParaFinanceiro,
                        MensagemStatus.Erro,
                        MensagemTipo.Temporaria,
                        "",
                        "",
                        "",
                    clienteReq,
                    ref registrosLog,
                    false);

                    // POSTs the request to /pessoa. The returned cdPessoa is the remote code that
                    // is stored in CODIGO_CLIENTE_ALVODOR below.
                    var clienteRes = junIntegracaoRest.IntegracaoPost<JunClienteResult>(Parametros, "/pessoa", clienteReq);

                    junLogModulo.AdicionaListaLog("S", $"Retorno do envio do Cadastro de Cliente na AlvoDor - Cliente {clienteRes.nmRazaoSocial}",
                        MensagemDirecao.ParaSistema,
                        MensagemStatus.Processado,
                        MensagemTipo.Permanente,
                        "",
                        "",
                        "",
                    clienteRes,
                    ref registrosLog,
                    false);

                    //Atualiza a tabela do cliente Apollo para não ser exportado novamente
                    var sqlUpdate =
                    $@"update FAT_CLIENTE set STATUS_ENVIO_ALVODOR = 'C',
                                                       DTA_ULTIMO_ENVIO_ALVODOR = {CNPUtils.DataHoraPSql(DateTime.Now, BancoDados)},
                                                       CODIGO_CLIENTE_ALVODOR = {clienteRes.cdPessoa}
                                     where FAT_CLIENTE.CLIENTE = {clienteReq.cdPessoaApollo}";

                    // Setting the send date to now takes the row out of RetornaListaCliente's
                    // default selection, which keeps only rows with no send date or a send date
                    // older than DTA_ULTIMA_ALTERACAO, until the customer is edited again.
                    DbContext.Execute(sqlUpdate, null, Transaction);
                    // A Alvodor code of zero means the customer was not yet known to the partner,
                    // so the message says "created"; otherwise it says "updated".
                    if (clienteReq.cdPessoa == 0)
                    {
                        junMensagemNotificacaoModulo.GravaMensagemNotificacaoUsuario(TipoNotificacao.Sucesso, "ALVODOR - Cadastro de Cliente no Alvodor", $"Cliente: {clienteReq.nmRazaoSocial} - CPF/CNPJ: {clienteReq.nrCpfCnpj}. Cadastrado com sucesso no Alvodor.", Transaction);
                    }
                    else
                    {
                        junMensagemNotificacaoModulo.GravaMensagemNotificacaoUsuario(TipoNotificacao.Atualizacao, "ALVODOR - Cadastro de Cliente no Alvodor", $"Cliente: {clienteReq.nmRazaoSocial} - CPF/CNPJ: {clienteReq.nrCpfCnpj}. Atualizado com sucesso no Alvodor.", Transaction);
                    }

                    // The commit comes after the notification, so the status stamp and the user
                    // notification are saved or lost together.
                    DbContext.CommitTransaction(Transaction);

                    // GravaLog takes the list by ref and is called after the commit, outside the
                    // transaction.
                    junLogModulo.GravaLog(ref registrosLog);
                }
                catch (Exception ex)
                {
                    // Rolls back this customer's work and logs the failure with the last flag set
                    // to true. It then rethrows as a BeltaroException with code 500, which ends
                    // the loop, so the remaining customers wait for the next run.
                    DbContext.RollbackTransaction(Transaction);
                    junLogModulo.AdicionaListaLog("N",
                        "Falha ao enviar clientes novos",
                        MensagemDirecao.ParaSistema,
                        MensagemStatus.Erro,
                        MensagemTipo.Notificacao,
                        BeltaroException.StackTraceList(new StackTrace(true)),
                        ex.ToString(),
                        ex.Message,
                        null,
                        ref registrosLog, true);

                    throw new BeltaroException(
                        ex,
                        "Falha ao enviar clientes novos",
                        ex.ToString(),
                        new StackTrace(true),
                        500);
                }
            }
            return true;
        }

        /// <summary>
        /// Pulls customers pending on the remote service into FAT_CLIENTE and returns true when all
        /// are done. No transaction is used here, so each update and notification takes effect on
        /// its own.
        /// </summary>
        public bool AtualizaClientesPendentes()
        {
            var registrosLog = new List<JunRegistroLog>();

            List<JunClienteResult> lista;
            try
            {
                junLogModulo.AdicionaListaLog("S", $"Busca de Clientes na AlvoDor - URL {Parametros.UrlServico}",
                    MensagemDirecao.ParaInterno,
                    MensagemStatus.Erro,
                    MensagemTipo.Temporaria,
                    "",
                    "",
                    "",
                null,
                ref registrosLog,
                false);

                // GETs the pending list from /pessoa. If this fails, the catch below logs and
                // throws before any customer is touched.
                lista = junIntegracaoRest.IntegracaoGetLista<JunClienteResult>(Parametros, "/pessoa");

                junLogModulo.AdicionaListaLog("S", $"Retorno da busca de Clientes na AlvoDor - URL {Parametros.UrlServico}",
                    MensagemDirecao.ParaSistema,
                    MensagemStatus.Erro,
                    MensagemTipo.Temporaria,
                    "",
                    "",
                    "",
                lista,
                ref registrosLog,
                false);
            }
            catch (Exception ex)
            {
                junLogModulo.AdicionaListaLog("N",
                    "Falha ao buscar clientes pendentes",
                    MensagemDirecao.ParaSistema,
                    MensagemStatus.Erro,
                    MensagemTipo.Notificacao,
                    BeltaroException.StackTraceList(new StackTrace(true)),
                    ex.ToString(),
                    ex.Message,
                    null,
                    ref registrosLog, true);

                throw new BeltaroException(
                    ex,
                    "Falha ao buscar clientes pendentes",
                    ex.ToString(),
                    new StackTrace(true),
                    500);
            }

            // Each remote customer is matched or created locally, confirmed remotely and then
            // stamped. An exception aborts the loop, and customers processed before it are already
            // written and confirmed.
            foreach (var cliente in lista)
            {
                var ClienteEstrangeiro = false;

                int? dddTelefone = null;
                int? telefone = null;
                int? dddCelular = null;
                int? celular = null;
                try
                {
                    // Non-digit characters are removed first, then SeparaTelefone fills the area
                    // code and number through ref. An empty phone leaves both null, and they are
                    // later written as 0 through the ?? default.
                    if (!String.IsNullOrEmpty(cliente.enderecoPessoa.telefone))
                    {
                        CNPUtils.SeparaTelefone(junFuncoesGerais.RemoveCaracterTelefone(cliente.enderecoPessoa.telefone), ref dddTelefone, ref telefone);
                    }
                    if (!String.IsNullOrEmpty(cliente.enderecoPessoa.celular))
                    {
                        CNPUtils.SeparaTelefone(junFuncoesGerais.RemoveCaracterTelefone(cliente.enderecoPessoa.celular), ref dddCelular, ref celular);
                    }

                    string sqlUpdate;
                    // The local code is looked up in three steps, and each step runs only if the
                    // previous one gave 0: cdPessoaApollo sent by the service, then a local row
                    // whose stored remote code is cdPessoa, then the CPF/CNPJ digits. int.Parse
                    // throws on text that is not a number, which aborts the loop.
                    var codApollo = 0;
                    //Verifica se o cliente já possui o código do Apollo preenchido
                    if (!String.IsNullOrEmpty(cliente.cdPessoaApollo))
                    {
                        codApollo = int.Parse(cliente.cdPessoaApollo);
                    }
                    //Verifica se o cliente existe na base de clientes do Apollo pelo código do Alvodor
                    if (codApollo == 0)
                    {
                        codApollo = junFuncoesGerais.RetornaClienteCodigoAlvoDor(cliente.cdPessoa);
                    }
                    //Verifica se o cliente existe na base de clientes do Apollo pelo CPF/CNPJ
                    if (codApollo == 0)
                    {
                        // Dots, dashes and slashes are removed before long.Parse, so
                        // "12.345.678/0001-90" becomes 12345678000190. A null or otherwise
                        // non-numeric value throws.
                        codApollo = new FatClienteModulo().ObterCliente(long.Parse(cliente.nrCpfCnpj.Replace(".", "").Replace("-", "").Replace("/", "")));
                    }

                    // An existing customer is updated through named parameters. Name and fantasy
                    // name are uppercased, apostrophes are removed from the name and the street,
                    // and the street number is appended after a space, so street "RUA A" with
                    // number 10 becomes "RUA A 10".
                    if (codApollo > 0) //Cliente Atualizado no Apollo
                    {
                        //Atualiza o cliente do Apollo com base nos dados da tabela do Alvodor
                        sqlUpdate =
                        $@"update FAT_CLIENTE set NOME = :Nome,
                                                    FANTASIA = :Fantasia,
                                                    LOGRADOURO_ENTREGA = :LogradouroEntrega,
                                                    BAIRRO_ENTREGA = :Bairro,
                                                    COMPLEMENTO_ENTREGA = :ComplementoEntrega,
                                                    DDD_TELEFONE = :DddTelefone,
                                                    TELEFONE = :Telefone,
                                                    DDD_CELULAR = :DddCelular,
                                                    CELULAR = :Celular,
                                                    E_MAIL_CASA = :EMailCasa,
                                                    OBSERVACAO = :Observacao
                              where FAT_CLIENTE.CLIENTE = {codApollo}";

                        // This update runs without a transaction, so it stays in place even if the
                        // confirmation later fails.
                        DbContext.Execute(
                        sqlUpdate,
                        new
                        {
                            Nome = cliente.nmRazaoSocial.ToUpper().Replace("'", ""),
                            Fantasia = cliente.nmFantasia == null ? "" : cliente.nmFantasia.ToUpper(),
                            LogradouroEntrega = $"{(cliente.enderecoPessoa.dsEndereco ?? "").Replace("'", "")} {cliente.enderecoPessoa.nrEndereco}",
                            Bairro = cliente.enderecoPessoa.bairro ?? "",
                            ComplementoEntrega = cliente.enderecoPessoa.complemento ?? "",
                            DddTelefone = dddTelefone ?? default,
                            Telefone = telefone ?? default,
                            DddCelular = dddCelular ?? default,
                            Celular = celular ?? default,
                            EMailCasa = cliente.email ?? "",
                            Observacao = cliente.observacao ?? ""
                        });
                    }
                    else //Cliente Novo no Apollo
                    {
                        FatCEPModel cepModel = null;
                        // This flag marks a customer that was created here rather than updated. It
                        // adds CLIENTE_RECAPAGEM_ALVODOR = 'S' to the final update, so the new
                        // customer is included in later exports, and it selects the "Cadastrado"
                        // notification.
                        ClienteEstrangeiro = true;
                        var tipoPessoa = 0;
                        // More than 11 digits is treated as a CNPJ, so the customer is a legal
                        // entity with TipoPessoa 1. Anything of 11 digits or fewer is an
                        // individual with TipoPessoa 0.
                        if (cliente.nrCpfCnpj.Replace(".", "").Replace("-", "").Replace("/", "").Length > 11)
                        {
                            tipoPessoa = 1;
                        }

                        //Cadastra o cliente no Apollo com os dados da tabela do Alvodor
                        var cadastrarCliente = new ParametrosCadastrarCliente
                        {
                            Empresa = Empresa,
                            Revenda = Revenda,
                            Nome = cliente.nmRazaoSocial.Replace("'", ""),
                            CPFCNPJ = cliente.nrCpfCnpj,
                            UF = cepModel == null ? "" : cepModel.UF,
                            Cidade = cepModel == null ? "" : cepModel.Cidade,
                            EmailCasa = cliente.email,
                        };

                        // Street, district and complement are uppercased, and apostrophes are
                        // removed only from the street.
                        cadastrarCliente.Endereco = (cliente.enderecoPessoa.dsEndereco ?? "").Replace("'", "").ToUpper();
                        cadastrarCliente.Bairro = (cliente.enderecoPessoa.bairro ?? "").ToUpper();
                        cadastrarCliente.Complemento = (cliente.enderecoPessoa.complemento ?? "").ToUpper();
                        cadastrarCliente.DDD = dddTelefone ?? default;
                        cadastrarCliente.Telefone = telefone ?? default;
                        cadastrarCliente.DDDCelular = dddCelular ?? default;
                        cadastrarCliente.Celular = celular ?? default;
                        cadastrarCliente.TipoPessoa = tipoPessoa;
                        cadastrarCliente.ObrigaCPFCNPJ = false;
                        cadastrarCliente.BPVCategoria = false;
                        cadastrarCliente.VerificaTelefone = false;
                        cadastrarCliente.Tipo = 'N';
                        cadastrarCliente.Fantasia = (cliente.nmFantasia ?? "").ToUpper();

                        // The result's Cliente becomes codApollo, which the final stamp uses to
                        // find the new row.
                        codApollo = new ClienteSimplificadoModulo().CadastrarClienteSimplificado(cadastrarCliente).Cliente;
                    }

                    junLogModulo.AdicionaListaLog("S", $"Envia confirmação de Cliente na AlvoDor - Cliente {cliente.nmRazaoSocial}",
                        MensagemDirecao.ParaFinanceiro,
                        MensagemStatus.Erro,
                        MensagemTipo.Temporaria,
                        "",
                        "",
                        "",
                        cliente,
                        ref registrosLog,
                        false);

                    //Envia a confirmação da integração para a Alvodor
                    var clienteRes = junIntegracaoRest.IntegracaoConfirmacaoPut<JunClienteResult>(Parametros, $"/pessoa/confirma/{cliente.cdPessoa}");
                    // The confirmation PUT to /pessoa/confirma/{cdPessoa} is sent before the local
                    // stamp below, so the remote side is told first and the row is marked
                    // afterwards.
                    junLogModulo.AdicionaListaLog("S", $"Retorno do envio da confirmação de Cliente na AlvoDor - Cliente {clienteRes.nmRazaoSocial}",
                        MensagemDirecao.ParaSistema,
                        MensagemStatus.Processado,
                        MensagemTipo.Permanente,
                        "",
                        "",
                        "",
                        clienteRes,
                        ref registrosLog,
                        false);

                    //Atualiza a tabela do cliente Apollo para não ser exportado novamente, e atualiza o numero do cliente Alvodor
                    sqlUpdate =
                    $@"update FAT_CLIENTE set STATUS_ENVIO_ALVODOR = 'C',
                                                DTA_ULTIMO_ENVIO_ALVODOR = {CNPUtils.DataHoraPSql(DateTime.Now, BancoDados)},
                                                CODIGO_CLIENTE_ALVODOR = {cliente.cdPessoa}
                                                {(ClienteEstrangeiro ? ", CLIENTE_RECAPAGEM_ALVODOR = 'S'" : "")}
                          where FAT_CLIENTE.CLIENTE = {codApollo}";

                    // Records status 'C', the send date and the remote code on the matched or
                    // created row. For a new customer the extra flag puts the row in the set
                    // RetornaListaCliente reads from.
                    DbContext.Execute(sqlUpdate);

                    if (ClienteEstrangeiro)
                    {
                        junMensagemNotificacaoModulo.GravaMensagemNotificacaoUsuario(TipoNotificacao.Sucesso, "ALVODOR - Cadastro de Cliente no MelveLin", $"Cliente: {cliente.nmRazaoSocial} - CPF/CNPJ: {cliente.nrCpfCnpj}. Cadastrado com sucesso no MelveLin.");
                    }
                    else
                    {
                        junMensagemNotificacaoModulo.GravaMensagemNotificacaoUsuario(TipoNotificacao.Atualizacao, "ALVODOR - Cadastro de Cliente no MelveLin", $"Cliente: {cliente.nmRazaoSocial} - CPF/CNPJ: {cliente.nrCpfCnpj}. Atualizado com sucesso no MelveLin.");
                    }

                    // The entries for this customer are written only after the stamp and the
                    // notification have succeeded.
                    junLogModulo.GravaLog(ref registrosLog);
                }
                catch (Exception ex)
                {
                    // Logs the failure with the last flag set to true and rethrows as a code-500
                    // BeltaroException, which stops the remaining pending customers.
                    junLogModulo.AdicionaListaLog("N",
                        "Falha ao processar clientes pendentes na Alvodor",
                        MensagemDirecao.ParaSistema,
                        MensagemStatus.Erro,
                        MensagemTipo.Notificacao,
                        BeltaroException.StackTraceList(new StackTrace(true)),
                        ex.ToString(),
                        ex.Message,
                        null,
                        ref registrosLog,
                        true);

                    throw new BeltaroException(
                        ex,
                        "Falha ao processar clientes pendentes na Alvodor",
                        ex.ToString(),
                        new StackTrace(true),
                        500);
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the request list for either the new-or-changed export (false) or the credit-limit
        /// export (true). The Transaction argument lets the read join a caller's open transaction.
        /// </summary>
        public List<JunClienteLimiteCredito> RetornaListaCliente(bool envioLimiteCredito = false, DbTransaction Transaction = null)
        {
            var result = new List<JunClienteLimiteCredito>();

            // For each customer, takes the latest date of an 'A' log entry on the LIMITE_CREDITO
            // field. CONTEUDO_CHAVE is cast to numeric so it can be matched with FC.CLIENTE. This
            // join is added only in credit mode, because only that filter uses LOG_CREDITO.
            var joinLimiteCredito = @"left join (select max(GLC.DTA_ALTERACAO) DTA_ULTIMA_ALTERACAO_LIMITE_CREDITO,
                                                          cast(GLCI.CONTEUDO_CHAVE as numeric) CLIENTE_LOG
                                                     from GER_LOG_CADASTROS GLC
                                                    inner JOIN GER_LOG_CADASTROS_ITENS GLCI on (GLC.LOG_CADASTROS = GLCI.LOG_CADASTROS)
                                                    where GLC.TIPO_ALTERACAO = 'A'
                                                      and GLCI.CAMPO = 'LIMITE_CREDITO'
                                                    group by GLCI.CONTEUDO_CHAVE) LOG_CREDITO on (LOG_CREDITO.CLIENTE_LOG = FC.CLIENTE)";

            // The aliases must match the DadosCliente property names for mapping. The document
            // number comes from the CGC column when FISJUR is 'J', otherwise from CPF. Each
            // address field falls back to the billing column on its own, so one row can mix
            // delivery and billing parts, and the IBGE code falls back from the delivery CEP to
            // the billing CEP to 0.
            var SQL = $@"select FC.CLIENTE as Cliente,
                                   FC.NOME as RazaoSocial,
                                   FC.FANTASIA as NomeFantasia,
                                   FC.FISJUR as FisJur,
                                   CASE
                                       WHEN FC.FISJUR = 'J' THEN CAST(FPJ.CGC AS VARCHAR(14))
                                       ELSE CAST(FPF.CPF AS VARCHAR(11))
                                   END as CpfCnpj,
                                   COALESCE(FC.CEP_ENTREGA, FC.CEP_COBRANCA) as Cep,
                                   COALESCE(FC.TIPOVIA_ENTREGA, FC.TIPOVIA_COBRANCA) as TipoVia,
                                   COALESCE(FC.LOGRADOURO_ENTREGA, FC.LOGRADOURO_COBRANCA) as Endereco,
                                   COALESCE(FC.BAIRRO_ENTREGA, FC.BAIRRO_COBRANCA) as Bairro,
                                   COALESCE(FC.COMPLEMENTO_ENTREGA, FC.COMPLEMENTO_COBRANCA) as Complemento,
                                   COALESCE(fc1.COD_MUNICIPIO, COALESCE(fc2.COD_MUNICIPIO,0)) as CodigoIbge,
                                   FC.DDD_TELEFONE as DddTelefone,
                                   FC.TELEFONE as Telefone,
                                   FC.DDD_CELULAR as DddCelular,
                                   FC.CELULAR as Celular,
                                   FC.E_MAIL_CASA as Email,
                                   FC.OBSERVACAO as Observacao,
                                   COALESCE(FC.CODIGO_CLIENTE_ALVODOR,0) as CodigoClienteAlvodor,
                                   COALESCE(FC.CLIENTE_ESTRANGEIRO,'N') as ClienteEstrangeiro,
                                   FC.LIMITE_CREDITO as LimiteCredito
                              FROM FAT_CLIENTE FC
                              left join FAT_PESSOA_FISICA FPF on (FPF.CLIENTE = FC.CLIENTE)
                              left join FAT_PESSOA_JURIDICA FPJ on (FPJ.CLIENTE = FC.CLIENTE)
                              left join FAT_CEP FC1 on (FC1.CEP = FC.CEP_ENTREGA)
                              left join FAT_CEP FC2 on (FC2.CEP = FC.CEP_COBRANCA)
                              {(envioLimiteCredito ? joinLimiteCredito : "")}
                             WHERE FC.CLIENTE_RECAPAGEM_ALVODOR = 'S'
                               and FC.CLIFOR_INATIVO <> 'S'";

            // Default mode keeps rows that were never sent, or were changed after the last send,
            // and whose status is null, 'N' or 'C'. Rows with any other status are left out.
            if (!envioLimiteCredito)
            {
                SQL = SQL +
                 @"  and (FC.DTA_ULTIMO_ENVIO_ALVODOR is null
                             or FC.DTA_ULTIMO_ENVIO_ALVODOR < FC.DTA_ULTIMA_ALTERACAO)
                            and (FC.STATUS_ENVIO_ALVODOR is null
                             or FC.STATUS_ENVIO_ALVODOR in ('N', 'C'))";
            }
            else
            {
                // The credit-limit export only covers customers that already have a Alvodor code.
                // Of those, it takes the ones never sent, or the ones whose last logged
                // LIMITE_CREDITO change is newer than the last credit-limit send.
                SQL = SQL +
                           @"  and FC.CODIGO_CLIENTE_ALVODOR > 0
                            and ((FC.DTA_ULTIMO_ENVIO_LC_ALVODOR is null) or
                                 (LOG_CREDITO.DTA_ULTIMA_ALTERACAO_LIMITE_CREDITO is not null and
                                  LOG_CREDITO.DTA_ULTIMA_ALTERACAO_LIMITE_CREDITO > FC.DTA_ULTIMO_ENVIO_LC_ALVODOR))";

            }
            // ObterLista maps each result row to a DadosCliente by column alias.
            var lista = DbContext.ObterLista<DadosCliente>(SQL, null, Transaction);
            foreach (var cliente in lista)
            {
                // The street type and street are joined and cut to 60 characters, and nrEndereco
                // is always 0, so any number travels inside the text. Foreign customers get the
                // fixed CEP and IBGE placeholders. Phones are area code followed by number, so 11
                // and 987654321 give "11987654321", and null parts add nothing.
                var enderecoPessoa = new JunClienteEnderecoRequest
                {
                    dsEndereco = (cliente.TipoVia + " " + cliente.Endereco).Truncate(60),
                    nrEndereco = 0,
                    cep = cliente.ClienteEstrangeiro == "S" ? "00000-000" : cliente.Cep,
                    cdIbge = cliente.ClienteEstrangeiro == "S" ? 9999999 : cliente.CodigoIbge,
                    complemento = cliente.Complemento.Truncate(60),
                    telefone = $"{cliente.DddTelefone}{cliente.Telefone}",
                    celular = $"{cliente.DddCelular}{cliente.Celular}",
                    bairro = cliente.Bairro.Truncate(60)
                };

                // cdPessoa is 0 when the customer has no remote code yet, and the sender uses that
                // to choose the created or updated notification. Documents longer than 11
                // characters are zero-padded to 14 digits and the rest to 11, so "1234567890"
                // becomes "01234567890". An empty document stays empty.
                var clienteReq = new JunClienteLimiteCredito
                {
                    cdPessoa = cliente.CodigoClienteAlvodor,
                    nmRazaoSocial = cliente.RazaoSocial.Truncate(60),
                    nmFantasia = cliente.NomeFantasia.Truncate(60) ?? "",
                    nrCpfCnpj = string.IsNullOrEmpty(cliente.CpfCnpj)
                        ? ""
                        : cliente.CpfCnpj.Length > 11 ? long.Parse(cliente.CpfCnpj).ToString("D14") : long.Parse(cliente.CpfCnpj).ToString("D11"),
                    email = cliente.Email.Truncate(60),
                    observacao = cliente.Observacao.Truncate(240) ?? "",
                    enderecoPessoa = enderecoPessoa,
                    cdPessoaApollo = cliente.Cliente.ToString(),
                    LimiteCredito = cliente.LimiteCredito
                };

                result.Add(clienteReq);
            }
            return result;
        }

        /// <summary>
        /// Row shape for the customer query. Each property name must match a column alias in the
        /// SELECT.
        /// </summary>
        private class DadosCliente
        {
            public int Cliente { get; set; }
            public string RazaoSocial { get; set; }
            public string NomeFantasia { get; set; }
            public string FisJur { get; set; }
            public string CpfCnpj { get; set; }
            public string Cep { get; set; }
            public string TipoVia { get; set; }
            public string Endereco { get; set; }
            public string Bairro { get; set; }
            public string Complemento { get; set; }
            /// <summary>
            /// Not nullable because the query turns a missing municipality into 0.
            /// </summary>
            public int CodigoIbge { get; set; }
            public int? DddTelefone { get; set; }
            public long? Telefone { get; set; }
            public int? DddCelular { get; set; }
            public long? Celular { get; set; }
            public string Email { get; set; }
            public string Observacao { get; set; }
            /// <summary>
            /// The query turns a null remote code into 0, so 0 means the customer was never sent.
            /// </summary>
            public int CodigoClienteAlvodor { get; set; }
            public string ClienteEstrangeiro { get; set; }
            public decimal LimiteCredito { get; set; }
        }
    }
}
