/*
 * Opens (LiberarLcto) and closes (FechaLcto) a service order for new entries, returning a
 * RespostaLCTO with the screen's button list and messages for the customer. Both methods follow
 * the same path: for revendas that are homologated and use PAF-ECF they may first stop at
 * VerificaSePodeAlterarOS, then they gate on order status and user permission, then they ask
 * yes/no questions raised as 208 exceptions and answered through the model's Pergunta fields.
 * FechaLcto adds closing rules: an open CDT blocks the close, an optional consistency check runs,
 * warranty times are discounted and a conclusion date is set by brand, and after the update it may
 * send an SMS, close warranty services and send an external schedule. The constructor binds the
 * helper modules to the shared database context.
 */
using System;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Classe de pacote de funcionalidades para O.S.
    /// </summary>
    public partial class OfiOrdemServicoModulo : Infra.Modulos.BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Passes a null context to the other constructor, so every helper built there gets a null
        /// DbContext. DataSet is assigned only in this constructor, so an instance created with a
        /// context keeps DataSet null.
        /// </summary>
        public OfiOrdemServicoModulo() : this(null)
        {
            DataSet = new Relatorios.DataSets.RelOrdemServico();
        }
        /// <summary>
        /// Nome do relatório da ordem de serviço.
        /// </summary>
        private const string NOME_RELATORIO = "RelOrdemServico";
        /// <summary>
        /// Classe conjunto de dados do relatório da ordem de serviço.
        /// </summary>
        private readonly Relatorios.DataSets.RelOrdemServico DataSet;

        #region Módulos

        /// <summary>
        /// Módulo de Funções Gerais da Oficina.
        /// </summary>
        private readonly FuncoesGeraisOficinaModulo moduloFuncoesGeraisOficina;

        /// <summary>
        /// Denifição de módulo de parâmetro de oficina
        /// </summary>
        private readonly OfiParametroModulo moduloOfiParametro = new OfiParametroModulo();

        /// <summary>
        /// Denifição de módulo de parâmetro Mercedes-Benz
        /// </summary>
        private readonly Fabrica.RENNOTIA.Modulo.RENNOTIAParametroModulo moduloRENNOTIAParametro = new Fabrica.RENNOTIA.Modulo.RENNOTIAParametroModulo();

        /// <summary>
        /// Denifição de módulo de parâmetro Volkswagem
        /// </summary>
        private readonly Fabrica.VW.Modulos.VwbParametroModulo moduloVwbParametro = new Fabrica.VW.Modulos.VwbParametroModulo();

        /// <summary>
        /// Denifição de módulo de CDT de oficina
        /// </summary>
        private readonly OfiCdtModulo moduloOfiCDT = new OfiCdtModulo();

        /// <summary>
        /// Definição de funções gerais.
        /// </summary>
        private readonly Geral.FuncoesGerais funcoesGerais;

        /// <summary>
        /// Definição de peças da ordem de serviço de oficina.
        /// </summary>
        private readonly OfiPecaOSModulo ofiPecaOSModulo;

        /// <summary>
        /// Definição de Serviços da ordem de serviço de oficina.
        /// </summary>
        private readonly OfiServicoOSModulo ofiServicoOSModulo;

        /// <summary>
        /// Definição do modulo para Revenda.
        /// </summary>
        private readonly Geral.Modulos.GerRevendaModulo gerRevendaModulo;

        /// <summary>
        /// Definição do modulo de atendimento da oficina.
        /// </summary>
        private readonly OfiAtendimentoModulo ofiAtendimentoModulo;

        /// <summary>
        /// Definição do modulo de contato posvenda.
        /// </summary>
        private readonly Geral.Modulos.GravaContatoPosVenda gravaContatoPosVenda;

        /// <summary>
        /// Definição de módulo de cliente
        /// </summary>
        private readonly Faturamento.Modulo.FatClienteModulo fatClienteModulo;

        /// <summary>
        /// Definição de módulo de Geração de Nota de Entrada e Saída de Veículo da Oficina
        /// </summary>
        private readonly GeraNFEntradaSaidaVeiculoModulo geraNFEntradaSaidaVeiculoModulo;

        /// <summary>
        /// Definição de módulo de Familia de Veículos.
        /// </summary>
        private readonly Veiculo.Modulo.VeiFamiliaModulo veiFamiliaModulo;

        /// <summary>
        /// Definição de módulo de interface de serviços de industrialização da Oficina.
        /// </summary>
        private readonly Oficina.Modulos.OfiIndustrializacaoModulo ofiIndustrializacaoModulo;

        /// <summary>
        /// Definição de módulo de interface de usuário revenda.
        /// </summary>
        private readonly Geral.Modulos.GerUsuarioModulo gerUsuarioModulo;

        /// <summary>
        /// Definição da interface do módulo do processo da Mercedes-Benz para Xentry.
        /// </summary>
        private readonly Fabrica.RENNOTIA.Modulo.RennotiaProcessoXentryModulo rennotiaProcessoXentryModulo;

        /// <summary>
        /// Definição da interface do módulo da Ralretor parâmetros.
        /// </summary>
        private readonly Fabrica.Ralretor.Modulo.FiaParametroModulo fiaParametroModulo;

        /// <summary>
        /// Definição da interface do módulo da Chrysler - Jeep parâmetros
        /// </summary>
        private readonly Fabrica.Chrysler.Modulo.ChrParametroModulo chrParametroModulo;

        /// <summary>
        /// Definição de módulo de solicitação de venda se aplica/não se aplica os serviçoss da O.S.
        /// </summary>
        private OfiSolicitacaoModulo ofiSolicitacaoModulo;

        #endregion

        #region Atributos de Banco de dados

        /// <summary>
        /// Atributo que representa qual o tipo do banco de dados.
        /// </summary>
        private readonly string BancoDeDados;

        #endregion

        #region Mensagens de validação

        /// <summary>
        /// Mensagem para empresa não informada.
        /// </summary>
        private const string strEmpresa = "Nenhuma empresa informada!";

        /// <summary>
        /// Mensagem para revenda não informada.
        /// </summary>
        private const string strRevenda = "Nenhuma revenda informada!";

        /// <summary>
        /// Mensagem para número de ordem de serviço não informado.
        /// </summary>
        private const string strNroOs = "Nenhum número de ordem de serviço informado!";

        #endregion

        #region Constructor

        /// <summary>
        /// Inicia as classes utilizadas nos módulos de Oficina.
        /// </summary>
        public OfiOrdemServicoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Every helper that takes a context receives the same DbContext, so their queries and
            // updates use one connection scope. The helpers built without arguments do not get it.
            moduloFuncoesGeraisOficina = new FuncoesGeraisOficinaModulo(DbContext);
            funcoesGerais = new Geral.FuncoesGerais(DbContext);
            ofiPecaOSModulo = new OfiPecaOSModulo(DbContext);
            ofiServicoOSModulo = new OfiServicoOSModulo(DbContext);
            // Replaces the instance made by the field initializer with one bound to DbContext.
            // FechaLcto reads the closing parameters through this instance.
            moduloOfiParametro = new OfiParametroModulo(DbContext);
            gerRevendaModulo = new Geral.Modulos.GerRevendaModulo();
            ofiAtendimentoModulo = new OfiAtendimentoModulo();
            gravaContatoPosVenda = new Geral.Modulos.GravaContatoPosVenda(DbContext);
            fatClienteModulo = new Faturamento.Modulo.FatClienteModulo();
            geraNFEntradaSaidaVeiculoModulo = new GeraNFEntradaSaidaVeiculoModulo(DbContext);
            veiFamiliaModulo = new Veiculo.Modulo.VeiFamiliaModulo();
            ofiIndustrializacaoModulo = new Oficina.Modulos.OfiIndustrializacaoModulo();
            gerUsuarioModulo = new Geral.Modulos.GerUsuarioModulo();
            rennotiaProcessoXentryModulo = new Fabrica.RENNOTIA.Modulo.RennotiaProcessoXentryModulo(DbContext);
            fiaParametroModulo = new Fabrica.Ralretor.Modulo.FiaParametroModulo();
            chrParametroModulo = new Fabrica.Chrysler.Modulo.ChrParametroModulo();

            //Atribui o valor da variável BancoDeDados, se o banco de dados for SQLServer, senão ou Oracle
            BancoDeDados = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
        }
        #endregion

        #region Função liberar lançamentos (Desbloquear OS)

        /// <summary>
        /// Reopens a closed order for new entries. The order of checks is: PAF-ECF check, status
        /// above 6, permission, the order must currently be 'F', then confirmation. The response
        /// can be null: when the status gate returns early, or when no PAF-ECF response was built
        /// and the confirmation answer is anything other than "S".
        /// </summary>
        public DTO.Models.Oficina.RespostaLCTO LiberarLcto(DTO.Models.Oficina.AbreFechaLCTOModel model)
        {
            #region Cria módulos

            // Only Homologacao and UsaPAFECF are called on this instance, and both take empresa
            // and revenda as arguments. FechaLcto instead builds the module with them because it
            // also reads Marca and TipoMarca.
            Geral.Modulos.GerRevendaModulo revendaModulo = new Geral.Modulos.GerRevendaModulo();

            #endregion

            // Stays null unless the PAF-ECF branch or the confirmed update creates it. A caller
            // must handle a null return.
            DTO.Models.Oficina.RespostaLCTO resposta = null;

            #region Verifica se a Revenda é homologada e Usa PAF-ECF
            if (revendaModulo.Homologacao(model.Empresa, model.Revenda) && revendaModulo.UsaPAFECF(model.Empresa, model.Revenda))
            {
                resposta = new DTO.Models.Oficina.RespostaLCTO();
                // The button list and message are copied into locals because C# cannot pass
                // properties by ref. They are written back after VerificaSePodeAlterarOS, on both
                // the blocked and the allowed path.
                resposta.ListaBotoes = InicializaListaBotõesTelaManutencaoOrdemServico(resposta.ListaBotoes);
                string strMensagemCliente = "";
                DTO.Models.Oficina.ListaBotõesTelaManutencaoOrdemServico listaBotoes = new DTO.Models.Oficina.ListaBotõesTelaManutencaoOrdemServico();
                strMensagemCliente = resposta.MensagemCliente;
                listaBotoes = resposta.ListaBotoes;

                // When the order may not be changed, the response carries only the message and
                // buttons that the check filled in. No status, permission or confirmation check
                // runs, and the database is not touched.
                if (!VerificaSePodeAlterarOS(ref listaBotoes, ref strMensagemCliente, model.Empresa, model.Revenda, model.NroOS, model.Contato))
                {
                    resposta.MensagemCliente = strMensagemCliente;
                    resposta.ListaBotoes = listaBotoes;
                    return resposta;
                }
                resposta.MensagemCliente = strMensagemCliente;
                resposta.ListaBotoes = listaBotoes;
            }
            #endregion

            // Read once and used for both the status gate and the entry-situation check. The keys
            // are column names of OFI_ORDEM_SERVICO.
            var dictOS = DictionaryOfIOrdemServico(model.Empresa, model.Revenda, model.NroOS);
            // An order whose SITUACAO_OS is above 6 yields null with no change. Because the
            // PAF-ECF branch runs first, a blocked response from it can still come back for such
            // orders.
            if (dictOS != null && dictOS["SITUACAO_OS"].ToString().ToInt() > 6)
                return null;

            if (!funcoesGerais.PermissaoFuncao(model.Usuario, (int)EFuncoes.LiberarFecharLancamentosOS))
                throw new BeltaroException("Usuário não possui permissão para executar a função.", statusCode: 412);
            // With a null dictOS the null-conditional chain gives null, which differs from "F", so
            // a missing order also raises this 412. Only an order already closed for entries ('F')
            // gets past this check.
            if (dictOS?["SITUACAO_LANCAMENTO"].ToString() != "F")
                throw new BeltaroException("Ordem de Serviço já está aberta para lançamentos.", statusCode: 412);
            // A missing answer raises a 208 exception carrying the yes/no question. Only "S"
            // performs the update; any other non-empty answer returns the current response without
            // changes.
            if (string.IsNullOrEmpty(model.PerguntaConfirmaLiberacaoLancamentos))
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "",
                    ConfiguracoesComunsDeDialogo.PerguntaSimNao("Confirma liberação da O.S. para novos lançamentos?"));
            if (model.PerguntaConfirmaLiberacaoLancamentos == "S")
            {
                if (resposta == null)
                {
                    resposta = new DTO.Models.Oficina.RespostaLCTO();
                }
                // Sets SITUACAO_LANCAMENTO to 'A' for the one order identified by empresa, revenda
                // and number. Nothing else on the order changes.
                DbContext.Execute(@"update OFI_ORDEM_SERVICO set SITUACAO_LANCAMENTO = 'A' where EMPRESA = :Empresa and REVENDA = :Revenda and NRO_OS = :NroOS"
                    , new { model.Empresa, model.Revenda, model.NroOS });

                DTO.Models.Oficina.ListaBotõesTelaManutencaoOrdemServico listaBotoes = new DTO.Models.Oficina.ListaBotõesTelaManutencaoOrdemServico();
                // The button list is reinitialised after the update, so any state left by the
                // PAF-ECF check is replaced before HabilitaOpcao enables the options.
                resposta.ListaBotoes = InicializaListaBotõesTelaManutencaoOrdemServico(resposta.ListaBotoes);
                listaBotoes = resposta.ListaBotoes;
                HabilitaOpcao(ref listaBotoes, true, model.Empresa, model.Revenda, model.Usuario, model.NroOS);
                resposta.ListaBotoes = listaBotoes;
            }
            return resposta;
        }

        #endregion

        #region Abrir/Fechar LCTO

        /// <summary>
        /// Closes an order for new entries. Confirmations are asked one at a time in this order:
        /// inconsistencies (only when critique is on), closing, then the warranty time discount.
        /// Each missing answer throws a 208, so every call re-runs the earlier checks until all
        /// needed answers are present.
        /// </summary>
        public DTO.Models.Oficina.RespostaLCTO FechaLcto(DTO.Models.Oficina.AbreFechaLCTOModel model)
        {
            // Taken as true only when the URL parameter is non-empty. A null URL is treated as
            // empty, so TemElsapro is false and the warranty time discount later on is skipped.
            bool TemElsapro = (moduloVwbParametro.UrlElsapro(model.Empresa, model.Revenda) ?? "") != "";
            DTO.Models.Oficina.RespostaLCTO resposta = null;
            var dictOS = DictionaryOfIOrdemServico(model.Empresa, model.Revenda, model.NroOS);
            if (dictOS != null && dictOS["SITUACAO_OS"]?.ToString().ToInt() > 6) //6: Finalizada.
                return null;

            if (!funcoesGerais.PermissaoFuncao(model.Usuario, (int)EFuncoes.LiberarFecharLancamentosOS))
                throw new BeltaroException("Usuário não possui permissão para executar a função.", statusCode: 412);
            // Unlike LiberarLcto, a null dictOS passes here because the chain yields null, which
            // differs from "F". The later reads of dictOS guard against null as well.
            if (dictOS?["SITUACAO_LANCAMENTO"]?.ToString() == "F")
                throw new BeltaroException("Ordem de Serviço já está fechada para lançamentos.", statusCode: 412);

            // encontra variaveis necessárias para esta regra..
            Geral.Modulos.GerRevendaModulo revendaModulo = new Geral.Modulos.GerRevendaModulo(model.Empresa, model.Revenda);

            #region Verifica se a Revenda é homologada e Usa PAF-ECRF
            // Same check as in LiberarLcto, but it runs after the status and permission gates. A
            // blocked result therefore returns before any closing rule or update.
            if (revendaModulo.Homologacao(model.Empresa, model.Revenda) && revendaModulo.UsaPAFECF(model.Empresa, model.Revenda))
            {
                resposta = new DTO.Models.Oficina.RespostaLCTO();
                resposta.ListaBotoes = InicializaListaBotõesTelaManutencaoOrdemServico(resposta.ListaBotoes);


                string strMensagemCliente = "";
                DTO.Models.Oficina.ListaBotõesTelaManutencaoOrdemServico listaBotoes = new DTO.Models.Oficina.ListaBotõesTelaManutencaoOrdemServico();
                strMensagemCliente = resposta.MensagemCliente;
                listaBotoes = resposta.ListaBotoes;

                if (!VerificaSePodeAlterarOS(ref listaBotoes, ref strMensagemCliente, model.Empresa, model.Revenda, model.NroOS, model.Contato))
                {
                    resposta.MensagemCliente = strMensagemCliente;
                    resposta.ListaBotoes = listaBotoes;
                    return resposta;
                }
                resposta.MensagemCliente = strMensagemCliente;
                resposta.ListaBotoes = listaBotoes;
            }
            #endregion

            #region Criticas para Fabricas
            // Cdt aberto
            string Mec = @"Select MEC.NOME from OFI_CDT CDT, OFI_MECANICO MEC
                    where CDT.EMPRESA  = :Empresa
                      and CDT.REVENDA  = :Revenda
                      and CDT.NRO_OS   = :NroOS
                      and CDT.SITUACAO = 'A'
                      and MEC.EMPRESA  = CDT.EMPRESA
                      and MEC.REVENDA  = CDT.REVENDA
                      and MEC.MECANICO = CDT.MECANICO";
            // ExecuteScalar takes the mechanic name from the first open CDT row of this order. Any
            // open appointment blocks the close with a 412 naming that mechanic.
            string nomeMecanico = DbContext.ExecuteScalar<string>(Mec, new { model.Empresa, model.Revenda, model.NroOS });
            if (!string.IsNullOrEmpty(nomeMecanico))
            {
                throw new BeltaroException($"Não é possível fechar a Ordem de Serviço. O mecânico [{nomeMecanico}] possui um serviço em andamento no CDT.", statusCode: 412);
            }
            // critica parametro fechamento
            var dictOfiParametro = moduloOfiParametro.OfiParametroDictionary(model.Empresa, model.Revenda);
            // The critique runs only when CRITICA_FECHAMENTO_OS is "S". A missing parameter row or
            // value skips it.
            if (dictOfiParametro?["CRITICA_FECHAMENTO_OS"]?.ToString() == "S")
            {
                string MensagemCriticaFechamento = "";
                // VerificaFechamento fills MensagemCriticaFechamento and returns false when
                // inconsistencies exist. The answer to the unexecuted-services question is passed
                // through to it.
                if (!VerificaFechamento(model.Empresa, model.Revenda, model.Contato, model.NroOS, ref MensagemCriticaFechamento, model.PerguntaConServicoNaoExecutado))
                {
                    // Empty answer: ask the question. Any answer other than "S": return a response
                    // with only the critique message and close nothing. "S": continue with the
                    // close.
                    if (string.IsNullOrEmpty(model.PerguntaPossuiInconsistencias))
                    {
                        throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "",
                            ConfiguracoesComunsDeDialogo.PerguntaSimNao("A O.S. Possui Inconsistências, Prosseguir o Fechamento dos Lctos?"));
                    }
                    else if (model.PerguntaPossuiInconsistencias != "S")
                    {
                        if (resposta == null)
                        {
                            resposta = new DTO.Models.Oficina.RespostaLCTO();
                        }
                        resposta.MensagemCliente += MensagemCriticaFechamento;
                        return resposta;
                    }
                }
                // The critique message is kept only when a response already exists, which here
                // means the PAF-ECF branch ran. Otherwise it is not carried into the final
                // response.
                if (resposta != null)
                {
                    resposta.MensagemCliente += MensagemCriticaFechamento;
                }
            }

            // confirma finalização
            if (string.IsNullOrEmpty(model.PerguntaProsseguirFechamento))
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "",
                    ConfiguracoesComunsDeDialogo.PerguntaSimNao("Confirma fechamento da O.S. para novos lançamentos?"));
            // Any answer other than "S" skips every update below and returns the response as it
            // stands, which may be null.
            if (model.PerguntaProsseguirFechamento == "S")
            {
                #region Marcas Seleçao e Winner, criticas de descontar horas caso a unidade do serviço seja igual ao tpr naquele serviço.
                // Critica para descontar lançamentos de reparo -- também deverá descontar o serviço do próprio tpr, mas apenas se a unidade for exatamente igual ao tpr daquele reparo
                if (dictOS != null && (dictOS["SERVICO_GARANTIA"]?.ToString().ToInt() >= 1) && TemElsapro)
                {
                    // && binds tighter than ||, so this reads as (Marca "VW" and TipoMarca "A") or
                    // Marca "VALVIVIA". For VALVIVIA, TipoMarca is not checked.
                    if (revendaModulo.Marca == "VW" && revendaModulo.TipoMarca == "A" || revendaModulo.Marca == "VALVIVIA")
                    {
                        // When the OFI_PARAMETRO_CDT row is missing, the flag stays empty and the
                        // value stays 0, so no discount is applied.
                        var vwParametroCDTDict = base.DbContext.ToDictionary(@"select DIMINUIR_TPR_GAR, VAL_TPR_GAR from OFI_PARAMETRO_CDT where EMPRESA = :Empresa and REVENDA = :Revenda", new { model.Empresa, model.Revenda });
                        string diminuirTprGar = "";
                        decimal valorTprGar = 0;
                        if (vwParametroCDTDict != null)
                        {
                            diminuirTprGar = vwParametroCDTDict?["DIMINUIR_TPR_GAR"]?.ToString();
                            valorTprGar = vwParametroCDTDict["VAL_TPR_GAR"].ToString().ToDecimal();
                        }
                        else
                        {
                            diminuirTprGar = "";
                            valorTprGar = 0;
                        }
                        if (diminuirTprGar == "S")
                        {
                            // Selects the entries of warranty service types (TIPO_SERVICO_OS 'G')
                            // whose QUANTIDADE equals the service's UNIDADE_TEMPO. Only these
                            // entries are discounted.
                            var listaTipoServicoQueEquivaleAoTempoDoTPR = DbContext.ToListDictionary(@"select OSO.NRO_LANCAMENTO
                                                           from OFI_SERVICO_OS OSO 
                                                                inner join OFI_SERVICO OSE on 
                                                                      (OSE.EMPRESA = OSO.EMPRESA 
                                                                   and OSE.SERVICO = OSO.SERVICO) 
                                                                inner join OFI_TIPO_SERVICO OTS on 
                                                                      (OTS.EMPRESA = OSO.EMPRESA 
                                                                   and OTS.REVENDA = OSO.REVENDA 
                                                                   and OTS.TIPO_SERVICO = OSO.TIPO_SERVICO) 
                                                           where OSO.EMPRESA = :Empresa
                                                           and OSO.REVENDA = :Revenda
                                                           and OSO.NRO_OS = :NroOS
                                                           and OTS.TIPO_SERVICO_OS = 'G'
                                                           and OSO.QUANTIDADE = OSE.UNIDADE_TEMPO",
                                                        new { model.Empresa, model.Revenda, model.NroOS }, applyConverters: true);

                            // The question is asked only when the query returned a list. Any
                            // answer other than "S" leaves the quantities unchanged and the close
                            // goes on.
                            if (listaTipoServicoQueEquivaleAoTempoDoTPR != null)
                            {
                                if (string.IsNullOrEmpty(model.PerguntaDescontarTempoServicos))
                                {
                                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "",
                                        ConfiguracoesComunsDeDialogo.PerguntaSimNao("Existem serviços de garantia com o mesmo tempo do seu TPR. Deseja descontar o tempo de 0,07 destes serviços?"));
                                }
                                else if (model.PerguntaDescontarTempoServicos == "S")
                                {
                                    foreach (var NroLancamento in listaTipoServicoQueEquivaleAoTempoDoTPR)
                                    {
                                        // Subtracts VAL_TPR_GAR from each selected entry. The
                                        // decimal is turned into text with any comma replaced by a
                                        // dot, so under a comma culture 0,07 is sent as "0.07".
                                        DbContext.Execute(@"update OFI_SERVICO_OS 
                                                         set QUANTIDADE = QUANTIDADE - :quantidade
                                                         where EMPRESA = :Empresa
                                                         and REVENDA = :Revenda
                                                         and NRO_OS = :NroOS
                                                         and NRO_LANCAMENTO = :nroLancamento"
                                        , new { quantidade = valorTprGar.ToString().Replace(",", "."), model.Empresa, model.Revenda, model.NroOS, nroLancamento = NroLancamento?["NRO_LANCAMENTO"]?.ToString() });
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                // Written to DTA_CONCLUSAO by the final update. It stays null unless the brand
                // rule or the stored order date supplies a value.
                DateTime? dtaConclusao = null;

                #region Critica para verificar se é necessário informar a data de conclusão.
                // Critica para verificar se é necessário informar a data de conclusão.
                if (revendaModulo.Marca == "GM" || revendaModulo.Marca == "HAD" || revendaModulo.Marca == "HAR" || revendaModulo.Marca == "ZENTEMEX" || revendaModulo.Marca == "PEUG" || revendaModulo.Marca == "RALRETOR" || revendaModulo.Marca == "CHRY" || revendaModulo.Marca == "JEEP" || revendaModulo.Marca == "RENA")
                {
                    if (string.IsNullOrEmpty(dictOS?["DTA_CONCLUSAO"]?.ToString()))
                    {
                        var dataFecCDT = moduloOfiCDT.UltCDTFecPorOS(model.Empresa, model.Revenda, model.NroOS);
                        if (!string.IsNullOrEmpty(dataFecCDT))
                        {
                            dtaConclusao = dataFecCDT.ToDateTime();
                        }
                        else
                        {
                            #region Marca Lorneren(HAD) e (HAR)
                            if (revendaModulo.Marca == "HAD" || revendaModulo.Marca == "HAR")
                            {
                                // The check applies only to warranty orders. When NRO_DIAS_SELECAO
                                // is set and no closed CDT exists, the count query runs and the
                                // close is refused with a 412 before any update.
                                if (dictOS != null && dictOS["SERVICO_GARANTIA"]?.ToString().ToInt() > 0)
                                {
                                    // A null NRO_DIAS_SELECAO becomes -1, which skips the Lorneren
                                    // CDT requirement.
                                    var hadParametroPerInterna = DbContext.ExecuteScalar<int>(@"select coalesce(NRO_DIAS_SELECAO, -1) 
                                           from HAD_PARAMETRO 
                                           where EMPRESA = :Empresa
                                             and REVENDA = :Revenda", new { model.Empresa, model.Revenda });
                                    if (hadParametroPerInterna > -1)
                                    {
                                        var qtdOsServPerInterna = DbContext.ExecuteScalar<int>(@"select coalesce(count(*),-1) QTD 
                                           from OFI_SERVICO_OS 
                                           where EMPRESA = :Empresa
                                             and REVENDA = :Revenda
                                             and NRO_OS  = :NroOS
                                            and TIPO_REQUISICAO <> 2", new { model.Empresa, model.Revenda, model.NroOS });

                                        if (qtdOsServPerInterna > -1)
                                        {
                                            throw new BeltaroException(@"Não existe apontamento de C.D.T. encerrado para esta O.S. \n
                                                  Esta informação é obrigatória para o processo de garantia. \n
                                                  Fechamento não permitido.", statusCode: 412);
                                        }
                                    }
                                }
                            }
                            #endregion

                            // Date only, with the time part at midnight. It is used when no closed
                            // CDT date exists and the brand check above did not throw.
                            dtaConclusao = DateTime.Now.Date;
                        }

                        // Runs only when a conclusion date was just derived, so for orders that
                        // already have one the alteration date is not touched here.
                        moduloFuncoesGeraisOficina.AtualizaDataAlteracaoOS($"{model.Empresa}", $"{model.Revenda}", $"{model.NroOS}");
                    }

                }

                #endregion

                // Keeps the stored date for the other brands and for orders that already had one.
                // Otherwise the update below would write null. Example: a brand not in the list
                // with a stored date is rewritten with that same date.
                if (dtaConclusao == null && dictOS != null && dictOS["DTA_CONCLUSAO"] != null && dictOS["DTA_CONCLUSAO"].ToString() != "")
                {
                    dtaConclusao = dictOS["DTA_CONCLUSAO"].ToString().ToDateTime();
                }

                // Closes entries ('F') and writes the conclusion date in one statement. The later
                // SMS, warranty and external steps run after this update.
                DbContext.Execute(@"update OFI_ORDEM_SERVICO set SITUACAO_LANCAMENTO = 'F' , DTA_CONCLUSAO = :dtaConclusao where EMPRESA = :Empresa and REVENDA = :Revenda and NRO_OS = :NroOS "
                    , new { Empresa = model.Empresa, Revenda = model.Revenda, NroOS = model.NroOS, dtaConclusao });

                // The SMS step sets its own message through a ref parameter. That message is
                // appended after a line break, so an earlier critique or PAF-ECF message is kept.
                if (funcoesGerais.UsaSMS(model.Empresa, model.Revenda)) //envia SMS matriz e SMS do contato
                {
                    if (resposta == null)
                    {
                        resposta = new DTO.Models.Oficina.RespostaLCTO();
                    }
                    var tipoOS = moduloFuncoesGeraisOficina.TipoServicoPorOS(model.Empresa, model.Revenda, model.NroOS);
                    string MensagemCliente = "";
                    moduloFuncoesGeraisOficina.SolicitaEnvioSMS(new DTO.Models.Geral.SolicitaEnvioSmsModel()
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Cliente = model.Cliente,
                        UsuarioLogado = model.Usuario,
                        NroOs = model.NroOS,
                        TipoOs = tipoOS
                    }, ref MensagemCliente);

                    resposta.MensagemCliente += "\n" + MensagemCliente;
                }

                #region Libera Serviços de Garantia quando a OS passa de Aberta para Fechada de PS
                // Like the earlier read, this tolerates a missing dictOfiParametro. All
                // warranty-type services of the order are set to 'F'.
                if (dictOfiParametro?["FECHAR_SERVICO_GARANTIA"]?.ToString() == "S")
                {
                    //Libera Serviços de Garantia quando a OS passa de Aberta para Fechada de PS...
                    DbContext.Execute(@"update OFI_SERVICO_OS Set SITUACAO  = 'F'
                                           where TIPO_SERVICO in (
                                           select SER.TIPO_SERVICO from OFI_SERVICO_OS OFI , OFI_TIPO_SERVICO SER
                                           where OFI.EMPRESA = :Empresa
                                           and OFI.REVENDA = :Revenda
                                           and OFI.NRO_OS = :NroOS
                                           and OFI.EMPRESA = SER.EMPRESA 
                                           and OFI.REVENDA = SER.REVENDA 
                                           and OFI.TIPO_SERVICO = SER.TIPO_SERVICO 
                                           and SER.TIPO_SERVICO_OS = 'G' ) 
                                           and EMPRESA = :Empresa
                                           and REVENDA = :Revenda
                                           and NRO_OS = :NroOS ", new { model.Empresa, model.Revenda, model.NroOS });
                }
                #endregion

                #region Marca Seleção e Winner
                // Unlike the discount rule, this applies only to Marca "VW" with TipoMarca "A".
                // VALVIVIA is not included here.
                if (revendaModulo.Marca == "VW" && revendaModulo.TipoMarca == "A")
                {
                    //Só envia para o Elsa Pro se todos os serviços forem finalizados
                    var possuiServicosEmAbertoNessaOs = DbContext.ExecuteScalar<string>(@"select SITUACAO 
                          from OFI_SERVICO_OS 
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and NRO_OS = :NroOS and SITUACAO <> 'N'", new { model.Empresa, model.Revenda, model.NroOS });

                    // The query returns a SITUACAO of any service that is not 'N'. An empty result
                    // means no such service exists, and only then is the schedule sent.
                    if (string.IsNullOrEmpty(possuiServicosEmAbertoNessaOs))
                    {

                        // The send also needs UTILIZA_SOB "S" in VWB_PARAMETRO. A missing row
                        // yields null, which skips it.
                        var enviaWsElsaPro = DbContext.ExecuteScalar<string>(@"select UTILIZA_SOB
                                    from VWB_PARAMETRO
                                    where EMPRESA = :Empresa
                                        and REVENDA = :Revenda", new { model.Empresa, model.Revenda });

                        if (enviaWsElsaPro == "S")
                        {
                            try
                            {
                                // A non-empty return is treated as a message to record. An empty
                                // or null return leaves OFI_ATENDIMENTO unchanged.
                                var enviadoELSAPRO = moduloFuncoesGeraisOficina.EnviaAgendamentoSOB(model.Empresa, model.Revenda, model.Contato, model.Usuario, 5, "A");
                                if (!string.IsNullOrEmpty(enviadoELSAPRO))
                                {
                                    // Flags the agenda as not sent and stores "SOB - " followed by
                                    // at most the first 392 characters of the returned text, on
                                    // the attendance whose CONTATO comes from the order row.
                                    DbContext.Execute(@"update OFI_ATENDIMENTO 
                                    set AGENDA_FORD_ENVIADA = 'N' ,
                                    OBS_OUTROS = :obsOutros
                                where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and CONTATO = :contato"
                                    , new { obsOutros = "SOB - " + (enviadoELSAPRO.Length >= 392 ? enviadoELSAPRO.Substring(0, 392) : enviadoELSAPRO.Substring(0, enviadoELSAPRO.Length)), model.Empresa, model.Revenda, contato = dictOS["CONTATO"].ToString() });
                                }
                            }
                            catch (Exception EInterno)
                            {
                                // Errors from the send are caught and recorded the same way, with
                                // the exception message cut to 392 characters. The order stays
                                // closed and the method goes on to return normally.
                                DbContext.Execute(@"update OFI_ATENDIMENTO 
                                    set AGENDA_FORD_ENVIADA = 'N' ,
                                    OBS_OUTROS = :obsOutros
                                where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and CONTATO = :contato"
                                    , new { obsOutros = "SOB - " + (EInterno.Message.Length >= 393 ? EInterno.Message.Substring(0, 392) : EInterno.Message.Substring(0, EInterno.Message.Length)), model.Empresa, model.Revenda, contato = dictOS["CONTATO"].ToString() });
                            }
                        }
                    }
                }
                #endregion

                #region Libera Lançamentos add
                // On the confirmed path the response is always created, so a successful close
                // never returns null.
                if (resposta == null)
                {
                    resposta = new DTO.Models.Oficina.RespostaLCTO();
                }

                DTO.Models.Oficina.ListaBotõesTelaManutencaoOrdemServico listaBotoes = new DTO.Models.Oficina.ListaBotõesTelaManutencaoOrdemServico();
                resposta.ListaBotoes = InicializaListaBotõesTelaManutencaoOrdemServico(resposta.ListaBotoes);
                listaBotoes = resposta.ListaBotoes;
                // Rebuilds the button list and enables the options for the now-closed order. Any
                // buttons set by the PAF-ECF check are replaced.
                HabilitaOpcao(ref listaBotoes, true, model.Empresa, model.Revenda, model.Usuario, model.NroOS);
                resposta.ListaBotoes = listaBotoes;
                #endregion
            }
            #endregion
            // Null only when no PAF-ECF response was built and the closing answer was not "S".
            return resposta;
        }
        #endregion
    }
}
