/*
 * Validates a vehicle sales proposal and records its delivery, check-list, delivery-confirmation,
 * plating and billing dates as CRM activities on a card (ficha), along with links to the
 * used-vehicle appraisals attached to it. The public entry points first run validation methods.
 * Each validation collects every problem in an ExceptionList and raises them together. The entry
 * points then open a transaction on DbContext and write through the helper modules built in the
 * constructor, committing at the end or rolling back and rethrowing a wrapped exception. The
 * private Grava and Atualiza helpers read the Empresa, Revenda, Contato and Ficha properties
 * instead of taking parameters, so each entry point assigns those properties before calling them.
 * ObterDadosPrevisaoEntrega only reads, while the confirmation and collaboration methods record a
 * realized activity with its providência and an optional pending follow-up.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Geral;
using MelveLin.Veiculo.Modulo;
using MelveLin.VeiculoCompartilhado.Modulo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    /// <summary>
    /// Holds one helper module of each kind, all bound to the same context, plus per-call keys in
    /// four private properties that every entry point overwrites, so two calls running at once on
    /// one instance would overwrite each other's keys.
    /// </summary>
    public class DadosPropostaModulo : BaseModulo
    {
        /// <summary>
        /// Each helper is replaced in the constructor; the null initializers are never observed by
        /// the methods below.
        /// </summary>
        private readonly VeiPropostaModulo veiPropostaModulo = null;
        private readonly CacAtividadeModulo cacAtividadeModulo = null;
        private readonly VeiAvaliacaoPropostaModulo veiAvaliacaoPropostaModulo = null;
        private readonly PrevisaoEmplacamentoModulo previsaoEmplacamentoModulo = null;
        private readonly EntregaModulo entregaModulo = null;
        private readonly LiberacaoModulo liberacaoModulo = null;
        private readonly VeiAgendaEntregaModulo veiAgendaEntregaModulo = null;
        private readonly AprovacaoPropostaModulo aprovacaoPropostaModulo = null;

        /// <summary>
        /// Per-call keys read by GravaCacAtividade, GravaNegocioFechado, AtualizaCacAtividade and
        /// AtualizaLiberacao. They are set by EnviaAprovacaoEGravaPrevisoesProposta,
        /// AtualizarEntregaCheckList and, without Contato, by ObterDadosPrevisaoEntrega.
        /// </summary>
        private int Empresa { get; set; }
        private int Revenda { get; set; }
        private long Contato { get; set; }
        private long Ficha { get; set; }

        public DadosPropostaModulo() : this(null) { }

        public DadosPropostaModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            // The helpers are built from the base's DbContext property rather than the raw
            // argument, so they get whatever context the base settled on, the same one whose
            // transaction the entry points begin, commit and roll back.
            cacAtividadeModulo = new CacAtividadeModulo(DbContext);
            veiAvaliacaoPropostaModulo = new VeiAvaliacaoPropostaModulo(DbContext);
            previsaoEmplacamentoModulo = new PrevisaoEmplacamentoModulo(DbContext);
            entregaModulo = new EntregaModulo(DbContext);
            liberacaoModulo = new LiberacaoModulo(DbContext);
            veiAgendaEntregaModulo = new VeiAgendaEntregaModulo(DbContext);
            veiPropostaModulo = new VeiPropostaModulo(DbContext);
            aprovacaoPropostaModulo = new AprovacaoPropostaModulo(DbContext);
        }

        /// <summary>
        /// Método responsável por validar os dados de uma proposta
        /// </summary>
        /// <param name="Empresa">Código da empresa</param>
        /// <param name="Revenda">Código da revenda</param>
        /// <param name="Proposta">Código da proposta</param>
        /// <exception cref="ServerException">Exception com as críticas</exception>
        public void ValidarDadosProposta(int Empresa, int Revenda, int Proposta)
        {
            // Every check adds a message instead of throwing, so the caller receives all problems
            // of the proposal in a single exception.
            var ListaErros = new ExceptionList();
            // Unlike the field helpers, this module is created with its parameterless constructor
            // and is not given this module's context.
            VeiPedidoModulo veiPedidoModulo = new VeiPedidoModulo();

            if (Empresa <= 0)
            {
                ListaErros.AddMessage("- Empresa não informada.");
            }

            if (Revenda <= 0)
            {
                ListaErros.AddMessage("- Revenda não informada.");
            }

            if (Proposta <= 0)
            {
                ListaErros.AddMessage("- Proposta não informada.");
            }

            // Lookups run only when all three keys are positive; otherwise only the missing-key
            // messages are reported.
            if (Empresa > 0 && Revenda > 0 && Proposta > 0)
            {
                bool ValidaGeracaoPedido = false;
                // The loaded proposal supplies FirmOrder, Veiculo, Pedido, Contato, Empresa and
                // Revenda for every remaining check.
                VeiPropostaModel proposta = veiPropostaModulo.GetVeiProposta(Empresa, Revenda, Proposta);
                                
                // Only a FirmOrder of 'S' turns on the waiting-queue (Pedido) checks further down.
                if (proposta.FirmOrder == 'S')
                {
                    ValidaGeracaoPedido = true;
                }

                if (string.IsNullOrEmpty(proposta.Veiculo))
                {
                    ListaErros.AddMessage("- Proposta sem Veículo vinculado.");
                }
                else
                {
                    // The vehicle is read under the proposal's own Empresa; when no vehicle model
                    // comes back, no message is added.
                    DadosVeiculoPropostaModel veiculo = ObterDadosVeiculoProposta(proposta.Empresa, proposta.Veiculo);

                    if (veiculo != null)
                    {
                        // Example: a proposal in revenda 3 whose vehicle has RevendaOrigem 5 gets
                        // a message asking to transfer the vehicle to revenda 3.
                        if (veiculo.RevendaOrigem != proposta.Revenda)
                        {
                            ListaErros.AddMessage($"Proposta na filial [{proposta.Revenda}] e veículo na filial [{veiculo.RevendaOrigem}], para continuar é necessário transferir o veículo para a filial [{proposta.Revenda}]");
                        }
                    }
                }

                if (ValidaGeracaoPedido)
                {
                    // A null Pedido counts as 0, which is reported as the proposal not being in
                    // the waiting queue.
                    int Pedido = proposta.Pedido == null ? 0 : (int)proposta.Pedido;

                    if (Pedido == 0)
                    {
                        ListaErros.AddMessage($"- Proposta: {Proposta} não vinculada na fila de espera.");
                    }
                    else
                    {
                        // Both the chassis and the confirmation checks below run on this row, so
                        // one order can add both messages.
                        DataRow pedido = veiPedidoModulo.GetVeiPedidoCompleto(Empresa, Pedido);

                        if (string.IsNullOrEmpty(pedido["CHASSI"].ToString()))
                        {
                            ListaErros.AddMessage($"- Proposta sem chassi vinculado na Fila de Espera (Pedido: {Pedido}).");
                        }

                        // DBNull.ToString() yields an empty string, so a NULL confirmation becomes
                        // 'N'; only a non-empty value other than 'N' passes.
                        string ChassiConfirmado = pedido["CHASSI_CONFIRMADO"].ToString();

                        if (string.IsNullOrEmpty(ChassiConfirmado))
                        {
                            ChassiConfirmado = "N";
                        }

                        if (ChassiConfirmado == "N")
                        {
                            ListaErros.AddMessage($"- Proposta sem confirmação na Fila de Espera (Pedido: {Pedido}).");
                        }
                    }
                }

                CacContatoModulo cacContatoModulo = new CacContatoModulo();
                // The client is found through the proposal's Contato, not through a parameter of
                // this method.
                DataRow cliente = cacContatoModulo.GetCacContatoDadosCliente(Empresa, Revenda, proposta.Contato);

                if (cliente == null)
                {
                    ListaErros.AddMessage($"- Cliente não cadastrado (FAT_CLIENTE).");
                }
                else
                {
                    // Each required column is tested for an empty string; DBNull also converts to
                    // an empty string, so NULL and blank values are reported alike, one message
                    // per column.
                    if (cliente["CGC_CPF"].ToString().Length <= 0)
                    {
                        ListaErros.AddMessage($"- Cliente sem CGC/CPF cadastrado.");
                    }

                    if (cliente["NOME"].ToString().Length <= 0)
                    {
                        ListaErros.AddMessage($"- Cliente sem Nome cadastrado.");
                    }

                    if (cliente["FISJUR"].ToString().Length <= 0)
                    {
                        ListaErros.AddMessage($"- Cliente sem Tipo (FIS./JUR.) cadastrado.");
                    }

                    if (cliente["CEP"].ToString().Length <= 0)
                    {
                        ListaErros.AddMessage($"- Cliente sem CEP cadastrado.");
                    }

                    if (cliente["ENDERECO"].ToString().Length <= 0)
                    {
                        ListaErros.AddMessage($"- Cliente sem Endereço cadastrado.");
                    }

                    if (cliente["BAIRRO"].ToString().Length <= 0)
                    {
                        ListaErros.AddMessage($"- Cliente sem Bairro cadastrado.");
                    }

                    if (cliente["MUNICIPIO"].ToString().Length <= 0)
                    {
                        ListaErros.AddMessage($"- Cliente sem Município cadastrado.");
                    }

                    if (cliente["UF"].ToString().Length <= 0)
                    {
                        ListaErros.AddMessage($"- Cliente sem UF cadastrada.");
                    }

                    if (cliente["DDD_TELEFONE"].ToString().Length <= 0)
                    {
                        ListaErros.AddMessage($"- Cliente sem DDD do Telefone cadastrado.");
                    }

                    if (cliente["TELEFONE"].ToString().Length <= 0)
                    {
                        ListaErros.AddMessage($"- Cliente sem Telefone cadastrado.");
                    }

                    if (cliente["DDD_CELULAR"].ToString().Length <= 0)
                    {
                        ListaErros.AddMessage($"- Cliente sem DDD do Celular cadastrado.");
                    }

                    if (cliente["CELULAR"].ToString().Length <= 0)
                    {
                        ListaErros.AddMessage($"- Cliente sem Celular cadastrado.");
                    }

                    if (cliente["E_MAIL_CASA"].ToString().Length <= 0)
                    {
                        ListaErros.AddMessage($"- Cliente sem E-mail cadastrado.");
                    }

                    if (cliente["ACEITA_CONTATADO"].ToString().Length <= 0)
                    {
                        ListaErros.AddMessage($"- Cliente sem Aceita Contato cadastrado.");
                    }

                    if (cliente["ACEITA_SMS"].ToString().Length <= 0)
                    {
                        ListaErros.AddMessage($"- Cliente sem Aceita SMS cadastrado.");
                    }
                }

                //Se possuir evendo CNP(Cancelamento de Pedido) não deverá ser possível avançar.
                if (veiPropostaModulo.PropostaComEventoCNP(Empresa, Revenda, Proposta))
                {
                    ListaErros.AddMessage("Proposta com evento [CNP-Cancelamento de Pedido]. Será necessário, abrir nova ficha.");
                }
            }

            // Nothing was thrown before this point, so every check above runs even after the first
            // problem is found.
            ListaErros.RaiseException();
        }

        /// <summary>
        /// Valida se as datas informadas são maiores que a data atual
        /// </summary>
        /// <param name="Filtro"></param>
        public void ValidaPrevisoesProposta(FiltroDadosPropostaModel Filtro)
        {
            var ListaErros = new ExceptionList();

            // Comparisons use DateTime.Now including the time of day, so a date equal to now or
            // earlier fails; a date of today at midnight already counts as past once the day has
            // started.
            if (Filtro.DataEntrega <= DateTime.Now)
            {
                ListaErros.AddMessage("- A data programada de Entrega deve ser maior ou igual à data corrente");
            }

            // Example: a billing forecast of 1 March allows delivery up to 30 April, sixty days
            // later; 1 May is rejected.
            if(Filtro.DataEntrega > Filtro.DataPrevisaoFaturamento.AddDays(60))
            {
                ListaErros.AddMessage("- A data programada de Entrega deve ser no máximo 60 dias da data de faturamento");

            }

            if (Filtro.DataCheckListEntrega <= DateTime.Now)
            {
                ListaErros.AddMessage("- A data programada de Check-List de Entrega deve ser maior ou igual à data corrente");
            }

            if (Filtro.DataConfirmacaoEntrega <= DateTime.Now)
            {
                ListaErros.AddMessage("- A data programada de Confirmação de Entrega deve ser maior ou igual à data corrente");
            }

            if (Filtro.DataPrevisaoEmplacamento <= DateTime.Now)
            {
                ListaErros.AddMessage("- A data programada de Previsão de Emplacamento deve ser maior ou igual à data corrente");
            }

            if (Filtro.DataPrevisaoFaturamento <= DateTime.Now)
            {
                ListaErros.AddMessage("- A data programada de Previsão de Faturamento deve ser maior ou igual à data corrente");
            }

            // Billing may not fall after plating: billing on 10 May with plating on 9 May is
            // rejected, while equal dates pass.
            if (Filtro.DataPrevisaoFaturamento > Filtro.DataPrevisaoEmplacamento)
            {
                ListaErros.AddMessage("- A data programada de Previsão de Faturamento não deve ser maior que a data de Previsão de Emplacamento");
            }

            // The situation code is read as text and is examined only when the BFT check below
            // finds nothing.
            string Situacao = veiPropostaModulo.VeiPropostaSituacao(Filtro.Empresa, Filtro.Revenda, Filtro.Proposta);

            // When the card has a BFT activity in status R that
            // ExisteAtividadeNaFichaSemCancelamento does not count as cancelled by CBF, the
            // billing forecast is locked and the situation checks are skipped.
            if (cacAtividadeModulo.ExisteAtividadeNaFichaSemCancelamento(Filtro.Empresa, Filtro.Revenda, Filtro.Ficha, "BFT", "R", "CBF"))
            {
                ListaErros.AddMessage("- Proposta faturada, não pode atualizar Previsão de Faturamento.");
            }
            else if (RegexExtensions.Match(Situacao, @"7|8|9", RegexOptions.IgnoreCase).Success)
            {
                // The pattern is unanchored, so any situation text containing 7, 8 or 9 enters
                // this branch; exactly "8" is refused, and any other match is refused only when a
                // FAT activity in status P exists.
                if (Situacao == "8")
                {
                    ListaErros.AddMessage("- Proposta Rejeitada, não pode gravar Previsão de Faturamento.");
                }
                else if (cacAtividadeModulo.ExisteAtividadeNaFicha(Filtro.Empresa, Filtro.Revenda, Filtro.Ficha, "FAT", "P"))
                {
                    ListaErros.AddMessage("- Proposta com Nota Fiscal, não pode atualizar Previsão de Faturamento.");
                }
            }


            // A box user is demanded only when the request has none and ObterBoxEntrega returns 0
            // or less for the proposal, meaning nobody is scheduled yet.
            if (Filtro.UsuarioBox == null || Filtro.UsuarioBox <= 0)
            {
                //Verifica se já existe algum usuario vinculado a proposta
                int UsuarioVinculado = veiAgendaEntregaModulo.ObterBoxEntrega(Filtro.Empresa, Filtro.Revenda, Filtro.Proposta);
                if (UsuarioVinculado <= 0)
                {
                    ListaErros.AddMessage("- Box de entrega não informado.");
                }
            }

            ListaErros.RaiseException();
        }
        /// <summary>
        /// validar data de previsão de entrega e check-list conforme permissão do usuario
        /// </summary>
        /// <param name="Filtro"></param>
        public void ValidarEntregaCheckList(FiltroDadosPrevisaoEntregaModel Filtro)
        {
            var ListaErros = new ExceptionList();

            // A null id becomes -1 for the lookup below. The resulting cacRecusa decides whether
            // the delivery ceiling further down counts from its DtaContatoRealizado or from now.
            int? AtividadeRecusa = cacAtividadeModulo.ObterIdAtividadeNaFichaSemCancelamento(Filtro.Empresa, Filtro.Revenda, Filtro.Ficha, "BFT", "R", "CBF");

            CacAtividadeModel cacRecusa = cacAtividadeModulo.GetCacAtividade(Filtro.Empresa, Filtro.Revenda, (long)(AtividadeRecusa ?? -1));
            // Activity codes are passed already wrapped in single quotes, as in every
            // GetCacAtividade call in this class.
            CacAtividadeModel cacAtividadeEntregaPrevista = cacAtividadeModulo.GetCacAtividade(Filtro.Empresa, Filtro.Revenda, Filtro.Ficha, "'ENT'", 'P');

            if (cacAtividadeEntregaPrevista != null)
            {
                // A pending delivery whose scheduled time has passed counts as overdue. Only users
                // with status G or A may reschedule it, and even they are limited to 30 days from
                // now.
                if (cacAtividadeEntregaPrevista.DtaContatoAgendado < DateTime.Now)
                {
                    //Verifica se o usuario  logado não tem privilegios de gerente
                    if (!new UsuariosModulo().VerificaStatusUsuario(Filtro.UsuarioLogado ?? -1, "G,A"))
                    {
                        ListaErros.AddMessage("- Ficha com a data de entrega atrasada, solicite ao gerente o reagendamento.");
                    }

                    if (Filtro.DataEntrega > DateTime.Now.AddDays(30))
                    {
                        ListaErros.AddMessage("- Para uma ficha com data de entrega atrasada, só é possivel reagendar para no máximo 30 dias.");
                    }
                }
            }

            if (Filtro.DataEntrega <= DateTime.Now)
            {
                ListaErros.AddMessage("- A data programada de Entrega deve ser maior ou igual à data corrente");
            }

            // A missing check-list date is replaced by yesterday, so a null value always fails;
            // the confirmation date below is handled the same way.
            if ((Filtro.DataCheckListEntrega ?? DateTime.Now.AddDays(-1)) <= DateTime.Now)
            {
                ListaErros.AddMessage("- A data programada de Check-List de Entrega deve ser maior ou igual à data corrente");
            }

            if ((Filtro.DataConfirmacaoEntrega ?? DateTime.Now.AddDays(-1)) <= DateTime.Now)
            {
                ListaErros.AddMessage("- A data programada de Confirmação de Entrega deve ser maior ou igual à data corrente");
            }

            // A null motive is treated as -1 and reported; any other value, including 0, passes.
            if ((Filtro.MotivoAlteracaoEntrega ?? -1) == -1)
            {
                ListaErros.AddMessage("- Motivo da alteração não informado");
            }

            // Users with status G or A get a 120-day ceiling and others get 60. The ceiling counts
            // from the BFT activity's DtaContatoRealizado when one exists, otherwise from now.
            // Example: BFT realized on 1 June lets a G user schedule delivery up to 29 September.
            if (new UsuariosModulo().VerificaStatusUsuario(Filtro.UsuarioLogado ?? -1, "G,A"))
            {
                if (cacRecusa != null)
                {
                    if (Filtro.DataEntrega > cacRecusa.DtaContatoRealizado.Value.AddDays(120))
                    {
                        ListaErros.AddMessage("Data de entrega do veiculo não pode ser maior do que 120 dias a partir da data de faturamento.");
                    }
                }

                if (cacRecusa == null && Filtro.DataEntrega > DateTime.Now.AddDays(120))
                {
                    ListaErros.AddMessage("- A data programada de Entrega não deve ser superior a 120 dias.");
                }
            }
            else
            {
                if (cacRecusa != null)
                {
                    if (Filtro.DataEntrega > cacRecusa.DtaContatoRealizado.Value.AddDays(60))
                    {
                        ListaErros.AddMessage("Data de entrega do veiculo não pode ser maior do que 60 dias a partir da data de faturamento.");
                    }
                }

                if (cacRecusa == null && Filtro.DataEntrega > DateTime.Now.AddDays(60))
                {
                    ListaErros.AddMessage("- A data programada de Entrega não deve ser superior a 60 dias.");
                }
            }   

            

            // Unlike the other validations in this class, the collected messages are raised with
            // HTTP 412 Precondition Failed.
            ListaErros.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Método para enviar proposta para aprovação e para gravar as previsões da proposta
        /// </summary>
        /// <param name="Filtro"></param>
        public void EnviaAprovacaoEGravaPrevisoesProposta(FiltroDadosPropostaModel Filtro)
        {
            // The keys are stored first so that the private write helpers called inside the
            // transaction use this request's values.
            this.Empresa = Filtro.Empresa;
            Revenda = Filtro.Revenda;
            Contato = Filtro.Contato;
            Ficha = Filtro.Ficha;

            // Both validations run before the transaction opens, so a rejected request writes
            // nothing.
            ValidarDadosProposta(Filtro.Empresa, Filtro.Revenda, Filtro.Proposta);
            ValidaPrevisoesProposta(Filtro);

            // Every write below receives this transaction, so a failure in any step also undoes
            // the approval request sent at the start.
            IDbTransaction dbTransaction = DbContext.BeginTrasaction();

            try
            {
                aprovacaoPropostaModulo.EnviarParaAprovacao(new AprovacaoPropostaModel.EnviarParaAprovacaoModel()
                {
                    Empresa = Filtro.Empresa,
                    Revenda = Filtro.Revenda,
                    Proposta = Filtro.Proposta,
                    Cliente = Filtro.Cliente,
                    Usuario = Filtro.Usuario
                }, dbTransaction);

                // PNF is recorded in status R with no scheduled or realized date, marking the deal
                // as closed on the card.
                GravaNegocioFechado(dbTransaction);

                // Contato and Ficha come from the request, so the LAP/UAP reconciliation works on
                // the same card as the other activities.
                GravaLinkAvaliacaoUsado(Empresa, Revenda, Filtro.Proposta, Contato, Ficha, dbTransaction);

                // CKL and COE are created pending with Integrado 'S' and the requested dates as
                // their scheduled dates.
                GravaCheckList(Filtro.DataCheckListEntrega, dbTransaction);

                GravaConfirmacaoEntrega(Filtro.DataConfirmacaoEntrega, dbTransaction);

                //Grava previsão de emplacamento
                previsaoEmplacamentoModulo.SetarVariaveis(Empresa, Revenda, Contato, Ficha);
                // The plating module receives its keys through SetarVariaveis before Atualiza;
                // liberacaoModulo below follows the same two-step pattern.
                previsaoEmplacamentoModulo.Atualiza(0, Filtro.DataPrevisaoEmplacamento, Filtro.FormaContato, Filtro.Usuario, dbTransaction);

                GravaPrevisaoFatura(Filtro.DataPrevisaoFaturamento, dbTransaction);

                // On first scheduling, motive and user are passed as -1; AtualizarEntregaCheckList
                // passes real values when rescheduling.
                entregaModulo.GravaPrevisaoEntrega(Empresa, Revenda, Contato, Ficha, Filtro.DataEntrega, -1, -1, dbTransaction);

                liberacaoModulo.SetarVariaveis(Empresa, Revenda, Contato, Ficha);
                // The release is included with the delivery-confirmation date and an empty
                // observation.
                liberacaoModulo.Inclui(Filtro.DataConfirmacaoEntrega, "", dbTransaction);

                // Without a box user the agenda is left as it is; ValidaPrevisoesProposta has
                // already required that one exists in that case.
                if (Filtro.UsuarioBox != null && Filtro.UsuarioBox > 0)//se o usuario box for maior que zero
                {
                    //incluir ou alterar agenda de entrega
                    veiAgendaEntregaModulo.InsereAtualizaAgenda(Empresa, Revenda, Filtro.DataEntrega, (int)Filtro.UsuarioBox, Filtro.Proposta, dbTransaction);
                }

                DbContext.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Rollback undoes every write above. The original exception, its text and a stack
                // trace captured here are passed to the new exception.
                DbContext.RollbackTransaction();
                throw new BeltaroException(ex, "Falha ao enviar Proposta para aprovação e ao gravar previsões da proposta: [" + ex.Message + "]", ex.ToString(), new System.Diagnostics.StackTrace(true));
            }
        }
        /// <summary>
        /// Grava as atividades de vínculo (LAP) e desvínculo (UAP) das avaliações de usado da proposta
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Proposta"></param>
        /// <param name="Contato"></param>
        /// <param name="Ficha"></param>
        /// <param name="transaction"></param>
        public void GravaLinkAvaliacaoUsado(int Empresa, int Revenda, int Proposta, long Contato, long Ficha, IDbTransaction transaction)
        {
            // Both lists are read inside the caller's transaction and reconciled in two passes:
            // appraisals now on the proposal against link activities already on the card.
            List<AtividadeAvaliacaoProposta> listaAtividadeAvaliacao = cacAtividadeModulo.ObterAtividadesAvaliacaoProposta(Empresa, Revenda, Ficha, transaction);
            List<AvaliacoesProposta> pavaliacaoProposta = veiAvaliacaoPropostaModulo.ObterAvaliacoesProposta(Empresa, Revenda, Proposta, transaction);
            foreach (AvaliacoesProposta avaliacaoProposta in pavaliacaoProposta)
            {
                // When the card has no activity for this appraisal, a new
                // AtividadeAvaliacaoProposta is used instead, so the LAP test below still runs
                // against its default code.
                AtividadeAvaliacaoProposta atividadeAvaliacao = listaAtividadeAvaliacao.Find(x => x.Avaliacao == avaliacaoProposta.Avaliacao);
                if (atividadeAvaliacao == null)
                {
                    atividadeAvaliacao = new AtividadeAvaliacaoProposta();
                }

                // A LAP is posted for every attached appraisal whose activity is not already LAP.
                // Example: appraisal 12 whose last activity was UAP gets a new LAP and is linked
                // again.
                if (atividadeAvaliacao.CodAtividade != "LAP")
                {
                    var cacAtividade = new CacAtividadeModel()
                    {
                        Empresa = Empresa,
                        Revenda = Revenda,
                        Ficha = Ficha,
                        Contato = Contato,
                        Atividade = "LAP",
                        DtaAtividade = DateTime.Now,
                        DtaContatoRealizado = DateTime.Now,
                        Avaliacao = avaliacaoProposta.Avaliacao,
                        Integrado = "N"
                    };

                    cacAtividadeModulo.PostCacAtividade(cacAtividade, false, false, transaction);
                }
            }

            foreach (AtividadeAvaliacaoProposta atividadeAvaliacao in listaAtividadeAvaliacao)
            {
                // Second pass: an appraisal whose activity is LAP but which is no longer on the
                // proposal gets a UAP, keeping linked and unlinked states in step with the
                // proposal.
                if (!pavaliacaoProposta.Exists(x => x.Avaliacao == atividadeAvaliacao.Avaliacao) && atividadeAvaliacao.CodAtividade == "LAP")
                {
                    var cacAtividade = new CacAtividadeModel()
                    {
                        Empresa = Empresa,
                        Revenda = Revenda,
                        Ficha = Ficha,
                        Contato = Contato,
                        Atividade = "UAP",
                        DtaAtividade = DateTime.Now,
                        DtaContatoRealizado = DateTime.Now,
                        Avaliacao = atividadeAvaliacao.Avaliacao,
                        Integrado = "N"
                    };

                    cacAtividadeModulo.PostCacAtividade(cacAtividade, false, false, transaction);
                }
            }
        }


        #region..............................GRAVAR DADOS PROPOSTA......................................////
        /// <summary>
        /// Grava a atividade Check-List - CKL
        /// </summary>
        /// <param name="DataOperacao"></param>
        /// <param name="transaction"></param>
        private void GravaCheckList(DateTime DataOperacao, IDbTransaction transaction)
        {
            GravaCacAtividade("CKL", DataOperacao, "APLICAR CHECK-LIST DE ENTREGA", "S", transaction);
        }
        /// <summary>
        /// Grava a ativdade de confirmação entrega - COE
        /// </summary>
        /// <param name="DataOperacao"></param>
        /// <param name="transaction"></param>
        private void GravaConfirmacaoEntrega(DateTime DataOperacao, IDbTransaction transaction)
        {
            GravaCacAtividade("COE", DataOperacao, "ENTRAR EM CONTATO COM CLIENTE PARA CONFIRMAR A ENTREGA DO VEICULO", "S", transaction);
        }
        /// <summary>
        /// Grava a ativdade de previsão faturamento - FAT
        /// </summary>
        /// <param name="DataOperacao"></param>
        /// <param name="transaction"></param>
        private void GravaPrevisaoFatura(DateTime DataOperacao, IDbTransaction transaction)
        {
            // Unlike CKL and COE, the billing-forecast activity is written with Integrado 'N'.
            GravaCacAtividade("FAT", DataOperacao, "FATURA VEICULO AO CLIENTE", "N", transaction);
        }
        /// <summary>
        /// Grava a ativdade de negócio fechado PNF
        /// </summary>
        /// <param name="transaction"></param>
        private void GravaNegocioFechado(IDbTransaction transaction)
        {
            // Contato must already be set on the instance; ObterDadosPrevisaoEntrega does not set
            // it.
            CacAtividadeModel cacAtividade = new CacAtividadeModel()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato,
                Ficha = Ficha,
                Atividade = "PNF",
                Status = "R",
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = null,
                DtaContatoRealizado = null,
                Observacao = "",
                Integrado = "N"
            };

            cacAtividadeModulo.PostCacAtividade(cacAtividade, false, false, transaction);
        }
        /// <summary>
        /// Método para gravar as atividades que serão utilizadas pelo CAC
        /// </summary>
        /// <param name="Atividade"></param>
        /// <param name="DataOperacao"></param>
        /// <param name="Observacao"></param>
        /// <param name="Integrado"></param>
        /// <param name="transaction"></param>
        private void GravaCacAtividade(string Atividade, DateTime DataOperacao, string Observacao, string Integrado = "N", IDbTransaction transaction = null)
        {
            // Every activity written here is pending (status P), with the given date as
            // DtaContatoAgendado and the creation time as now; the keys come from the instance
            // properties, so they must be assigned first.
            var cacAtividade = new CacAtividadeModel()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato,
                Ficha = Ficha,
                Atividade = Atividade,
                Status = "P",
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = DataOperacao,
                DtaContatoRealizado = null,
                Observacao = Observacao,
                Integrado = Integrado
            };

            cacAtividadeModulo.PostCacAtividade(cacAtividade, false, false, transaction);
        }



        /// <summary>
        /// Método para obter os dados da proposta encontrados na ficha
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Ficha"></param>
        /// <returns></returns>
        public DadosPropostaEntrega ObterDadosPrevisaoEntrega(int Empresa, int Revenda, long Ficha)
        {
            // Contato is not stored here; only Empresa, Revenda and Ficha are.
            this.Empresa = Empresa;
            this.Revenda = Revenda;
            this.Ficha = Ficha;

            DadosPropostaEntrega dados = new DadosPropostaEntrega();
            CacAtividadeModel cacAtividade;

            //busca a data que está agendada de entrega
            cacAtividade = cacAtividadeModulo.GetCacAtividade(Empresa, Revenda, Ficha, "'ENT'", 'P');

            if (cacAtividade != null)
            {
                dados.DataEntrega = cacAtividade.DtaContatoAgendado;
            }

            cacAtividade = cacAtividadeModulo.GetCacAtividade(Empresa, Revenda, Ficha, "'ENT'", 'R');

            if (cacAtividade != null)
            {
                // The realized ENT date is taken from DtaAtividade, while realized COE and EMP
                // dates come from DtaContatoRealizado.
                dados.DataEntregaRealizada = cacAtividade.DtaAtividade;
            }

            //busca a data que está agendada para check list de entrega
            cacAtividade = cacAtividadeModulo.GetCacAtividade(Empresa, Revenda, Ficha, "'CKL'");

            // CKL and FAT are read without a status argument, unlike ENT, COE and EMP.
            if (cacAtividade != null)
            {
                dados.DataCheckListEntrega = cacAtividade.DtaContatoAgendado;
            }

            //busca a data que está agendada para a confirmação de entrega
            cacAtividade = cacAtividadeModulo.GetCacAtividade(Empresa, Revenda, Ficha, "'COE'", 'P');

            if (cacAtividade != null)
            {
                dados.DataConfirmacaoEntrega = cacAtividade.DtaContatoAgendado;
            }

            cacAtividade = cacAtividadeModulo.GetCacAtividade(Empresa, Revenda, Ficha, "'COE'", 'R');

            if (cacAtividade != null)
            {
                dados.DataConfirmacaoEntregaRealizada = cacAtividade.DtaContatoRealizado;
            }

            //busca a data que está agendada de emplacamento
            cacAtividade = cacAtividadeModulo.GetCacAtividade(Empresa, Revenda, Ficha, "'EMP'", 'P');

            if (cacAtividade != null)
            {
                dados.DataPrevisaoEmplacamento = cacAtividade.DtaContatoAgendado;
            }

            cacAtividade = cacAtividadeModulo.GetCacAtividade(Empresa, Revenda, Ficha, "'EMP'", 'R');
            if (cacAtividade != null)
            {
                dados.DataEmplacamentoRealizado = cacAtividade.DtaContatoRealizado;
            }


            //busca a data que está agendada de faturamento
            cacAtividade = cacAtividadeModulo.GetCacAtividade(Empresa, Revenda, Ficha, "'FAT'");

            if (cacAtividade != null)
            {
                dados.DataPrevisaoFaturamento = cacAtividade.DtaContatoAgendado;
            }

            //obter o código da proposta
            dados.Proposta = veiPropostaModulo.ObterPropostaFicha(Empresa, Revenda, new CacFichaModulo().ObterContatoPrincipal(Empresa, Revenda, Ficha));

            //obter o box da entrega
            DataRow box = veiAgendaEntregaModulo.ObterUsuarioAgendado(Empresa, Revenda, (int)dados.Proposta);

            // The proposal is found through the card's main contact. When a box row exists, its
            // USUARIO column is parsed as an int and its NOME copied; otherwise both fields keep
            // their defaults.
            if (box != null)
            {
                dados.BoxUsuario = int.Parse(box["USUARIO"].ToString());
                dados.BoxUsuarioNome = box["NOME"].ToString();
            }

            return dados;
        }

        /// <summary>
        /// Atualiar as atividades
        /// </summary>
        /// <param name="Filtro"></param>
        public void AtualizarEntregaCheckList(FiltroDadosPrevisaoEntregaModel Filtro)
        {
            // These keys feed the Atualiza helpers; Contato is resolved inside the transaction
            // below.
            Empresa = Filtro.Empresa;
            Revenda = Filtro.Revenda;
            Ficha = Filtro.Ficha;

            // A return invoice on the card stops the update before any transaction is opened.
            if (veiPropostaModulo.PropostaComNfDevolucaoPelaFicha(Empresa, Revenda, Ficha))
            {
                throw new BeltaroParametrosRequestInvalidos("Ficha possui nota fiscal de devolução.");
            }

            IDbTransaction dbTransaction = DbContext.BeginTrasaction();

            try
            {
                // A Contato of 0 or less means none was sent, so the card's main contact is used
                // instead.
                if (Filtro.Contato <= 0)
                {
                    Contato = cacAtividadeModulo.ObterContatoPrincipal(Empresa, Revenda, Ficha);
                }
                else
                {
                    Contato = Filtro.Contato;
                }

                // GetValueOrDefault turns a null date into DateTime.MinValue before it is written
                // as the scheduled date.
                AtualizaCheckList(Filtro.DataCheckListEntrega.GetValueOrDefault(), dbTransaction);
                AtualizaConfirmacaoEntrega(Filtro.DataConfirmacaoEntrega.GetValueOrDefault(), dbTransaction);
                // Rescheduling passes the change motive and the logged user, each falling back to
                // -1 when absent.
                entregaModulo.GravaPrevisaoEntrega(Empresa, Revenda, Contato, Ficha, Filtro.DataEntrega, Filtro.MotivoAlteracaoEntrega ?? -1, Filtro.UsuarioLogado ?? -1, dbTransaction);
                // Runs after the delivery date is saved; when enabled, it moves the pending
                // release to one day before the new delivery date.
                AtualizaLiberacao(Filtro.DataEntrega, dbTransaction);

                if (Filtro.UsuarioBox != null && Filtro.UsuarioBox > 0)//se o usuario for diferente de vazio
                {
                    // The proposal is found through the resolved Contato; when none is found (0 or
                    // less), the agenda is not touched.
                    int proposta = veiPropostaModulo.ObterPropostaFicha(Empresa, Revenda, Contato);

                    if (proposta > 0)
                    {
                        veiAgendaEntregaModulo.InsereAtualizaAgenda(Empresa, Revenda, Filtro.DataEntrega, (int)Filtro.UsuarioBox, proposta, dbTransaction);
                    }
                }

                DbContext.CommitTransaction();
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction();
                throw new BeltaroException(ex, "Falha ao atualizar as datas de Entrega, Check-List e Confirmação de Check-List.", ex.ToString(), new System.Diagnostics.StackTrace(true));
            }
        }

        /// <summary>
        /// Atualiza check list
        /// </summary>
        /// <param name="DataOperacao"></param>
        /// <param name="transaction"></param>
        private void AtualizaCheckList(DateTime DataOperacao, IDbTransaction transaction)
        {
            AtualizaCacAtividade("CKL", DataOperacao, transaction);
        }
        /// <summary>
        /// Atualiza Confirmação de entrega
        /// </summary>
        /// <param name="DataOperacao"></param>
        /// <param name="transaction"></param>
        private void AtualizaConfirmacaoEntrega(DateTime DataOperacao, IDbTransaction transaction)
        {
            AtualizaCacAtividade("COE", DataOperacao, transaction);
        }
        /// <summary>
        /// Atualiza data liberar acesso ao sistema.
        /// </summary>
        /// <param name="DataEntrega"></param>
        /// <param name="transaction"></param>
        private void AtualizaLiberacao(DateTime DataEntrega, IDbTransaction transaction)
        {
            CacAtividadeModel atividade = new CacAtividadeModel();
            VeiParametroModulo veiParametroModulo = new VeiParametroModulo();

            atividade = cacAtividadeModulo.GetCacAtividade(Empresa, Revenda, Ficha, "'LIB'", 'P');

            // The release moves only when parameter FINANCEIRO_ENTREGA is 'S' and the pending LIB
            // activity exists without a realized date. Example: a delivery on 10 May at 14:00
            // reschedules LIB to 9 May at 14:00.
            if (veiParametroModulo.ObterParametro<char>(Empresa, Revenda, "FINANCEIRO_ENTREGA") == 'S')
            {
                if (atividade != null && !atividade.DtaContatoRealizado.HasValue)
                {// caso não tenha sido realizado o contato, atualiza dia liberar acesso.

                    atividade.DtaContatoAgendado = DataEntrega.AddDays(-1);//atualiza para a data da entrega - 1 dia.

                    cacAtividadeModulo.PutCacAtividade(atividade, false, false, transaction);
                }
            }
        }
        /// <summary>
        /// Método para atualizar as atividades que serão utilizadas pelo CAC
        /// </summary>
        /// <param name="Atividade"></param>
        /// <param name="DataOperacao"></param>
        /// <param name="transaction"></param>
        private void AtualizaCacAtividade(string Atividade, DateTime DataOperacao, IDbTransaction transaction)
        {
            CacAtividadeModel cacAtividade = new CacAtividadeModel();

            // Only a pending activity of this code is updated, and only its scheduled date
            // changes. When none exists, CKL and COE are created with the same texts
            // GravaCheckList and GravaConfirmacaoEntrega use; any other code then writes nothing.
            cacAtividade = cacAtividadeModulo.GetCacAtividade(Empresa, Revenda, Ficha, $"'{Atividade}'", 'P');

            //atividade exist
            if (cacAtividade != null)
            {
                cacAtividade.DtaContatoAgendado = DataOperacao;
                cacAtividadeModulo.PutCacAtividade(cacAtividade, false, false, transaction);
            }
            else
            {
                if (Atividade == "CKL")
                {
                    GravaCacAtividade("CKL", DataOperacao, "APLICAR CHECK-LIST DE ENTREGA", "S", transaction);
                }

                if (Atividade == "COE")
                {
                    GravaCacAtividade("COE", DataOperacao, "ENTRAR EM CONTATO COM CLIENTE PARA CONFIRMAR A ENTREGA DO VEICULO", "S", transaction);
                }
            }
        }

        #endregion

        /// <summary>
        /// Grava a atividade fim
        /// </summary>
        /// <param name="pFiltro"></param>
        public void RealizarConfirmacaoEntrega(RealizarConfirmacaoEntregaModel pFiltro)
        {
            // A FormaContato of -1 is refused before any lookup or write.
            if (pFiltro.FormaContato == -1)
            {
                throw new BeltaroException("Selecione uma forma de contato!");
            }

            if (veiPropostaModulo.PropostaComNfDevolucaoPelaFicha(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha))
            {
                throw new BeltaroParametrosRequestInvalidos("Ficha possui nota fiscal de devolução.");
            }

            // Runs before any write, so a clash with a pending ACO leaves nothing recorded.
            VerificaAcompanhamentoPendente(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha, pFiltro.DtaContatoAgendado);

            //grava a providência
            CacProvidenciaModulo cacProvidenciaModulo = new CacProvidenciaModulo();
            // The providência is created first because its returned id is stored on the COE
            // activity below; the same FormaContato is sent as both the triggered and the desired
            // form.
            int Providencia = cacProvidenciaModulo.IncluirProvidencia(pFiltro.Empresa,
                                                                      pFiltro.Revenda,
                                                                      pFiltro.Contato,
                                                                      pFiltro.CodigoUsuario,
                                                                      -1,            // MOTIVO
                                                                      pFiltro.FormaContato, //FORMA DE CONTATO ACIONADA
                                                                      pFiltro.FormaContato, //FORMA DE CONTATO DESEJADA
                                                                      pFiltro.Comentario,
                                                                      null,  // DATA DO PROXIMO CONTATO
                                                                      -1,          // PROXIMO USUARIO 
                                                                      false,       // EFETUA COMMIT
                                                                      "COE",             // CÓDIGO DA ATIVIDADE
                                                                      "S",             // APLICA REATRIBUIÇÃO
                                                                      "N",            // GRAVA A DATA DE AGENDAMENTO
                                                                      "M"             // TIPO DE CONSIDERAÇÃO DO PRÓXIMO USUÁRIO,
                );

            //inserir atividade COE-CONFIRMAR ENTREGA
            CacAtividadeModel cacAtividade = new CacAtividadeModel()
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Contato = pFiltro.Contato,
                Ficha = pFiltro.Ficha,
                Atividade = "COE",
                Status = "R",
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = null,
                DtaContatoRealizado = DateTime.Now,
                Observacao = pFiltro.Comentario,
                Integrado = "S",
                Providencia = Providencia
            };

            // The realized COE carries the providência id and the comment, with
            // DtaContatoRealizado set to now.
            cacAtividadeModulo.PostCacAtividade(cacAtividade, false);

            // The follow-up ACO is created, pending, only for a date strictly in the future; null
            // or past dates are ignored without a message.
            if (pFiltro.DtaContatoAgendado != null && pFiltro.DtaContatoAgendado > DateTime.Now)
            {
                //inserir atividade ACO-AGENDAR ACOMPANHAMENTO
                cacAtividade = new CacAtividadeModel()
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Contato = pFiltro.Contato,
                    Ficha = pFiltro.Ficha,
                    Atividade = "ACO",
                    Status = "P",
                    DtaAtividade = DateTime.Now,
                    DtaContatoAgendado = pFiltro.DtaContatoAgendado,
                    DtaContatoRealizado = null,
                    Observacao = pFiltro.ComentarioAgendamento,
                    Integrado = "S"
                };

                cacAtividadeModulo.PostCacAtividade(cacAtividade, false);
            }
        }

        /// <summary>
        /// Grava a atividade de colaboração entre vendas e pós-vendas - CVP
        /// </summary>
        /// <param name="pFiltro"></param>
        public void RealizarColaboracaoVendasPosVendas(RealizarColaboracaoVendasModel pFiltro)
        {
            // Same flow as RealizarConfirmacaoEntrega with code CVP, except that no return-invoice
            // check is made.
            if (pFiltro.FormaContato == -1)
            {
                throw new BeltaroException("Selecione uma forma de contato!");
            }

            VerificaAcompanhamentoPendente(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha, pFiltro.DtaContatoAgendado);

            //grava a providência
            CacProvidenciaModulo cacProvidenciaModulo = new CacProvidenciaModulo();
            // The returned id links the providência to the realized CVP activity posted below.
            int Providencia = cacProvidenciaModulo.IncluirProvidencia(pFiltro.Empresa,
                                                                      pFiltro.Revenda,
                                                                      pFiltro.Contato,
                                                                      pFiltro.CodigoUsuario,
                                                                      -1,            // MOTIVO
                                                                      pFiltro.FormaContato, //FORMA DE CONTATO ACIONADA
                                                                      pFiltro.FormaContato, //FORMA DE CONTATO DESEJADA
                                                                      pFiltro.Comentario,
                                                                      null,  // DATA DO PROXIMO CONTATO
                                                                      -1,          // PROXIMO USUARIO 
                                                                      false,       // EFETUA COMMIT
                                                                      "CVP",             // CÓDIGO DA ATIVIDADE
                                                                      "S",             // APLICA REATRIBUIÇÃO
                                                                      "N",            // GRAVA A DATA DE AGENDAMENTO
                                                                      "M"             // TIPO DE CONSIDERAÇÃO DO PRÓXIMO USUÁRIO,
                );

            //inserir atividade CVP-COLABORAÇÃO VENDAS E PÓS-VENDAS
            CacAtividadeModel cacAtividade = new CacAtividadeModel()
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Contato = pFiltro.Contato,
                Ficha = pFiltro.Ficha,
                Atividade = "CVP",
                Status = "R",
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = null,
                DtaContatoRealizado = DateTime.Now,
                Observacao = pFiltro.Comentario,
                Integrado = "S",
                Providencia = Providencia
            };

            cacAtividadeModulo.PostCacAtividade(cacAtividade, false);

            // As in the delivery confirmation, a follow-up ACO is created only for a future date.
            if (pFiltro.DtaContatoAgendado != null && pFiltro.DtaContatoAgendado > DateTime.Now)
            {
                //inserir atividade ACO-AGENDAR ACOMPANHAMENTO
                cacAtividade = new CacAtividadeModel()
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Contato = pFiltro.Contato,
                    Ficha = pFiltro.Ficha,
                    Atividade = "ACO",
                    Status = "P",
                    DtaAtividade = DateTime.Now,
                    DtaContatoAgendado = pFiltro.DtaContatoAgendado,
                    DtaContatoRealizado = null,
                    Observacao = pFiltro.ComentarioAgendamento,
                    Integrado = "S"
                };

                cacAtividadeModulo.PostCacAtividade(cacAtividade, false);
            }
        }

        /// <summary>
        /// A follow-up scheduled in the future is refused, before anything is written, while the
        /// card's latest ACO activity is still pending.
        /// </summary>
        private void VerificaAcompanhamentoPendente(int empresa, int revenda, long ficha, DateTime? dtaContatoAgendado)
        {
            // Null or past dates skip the check, matching the callers, which create an ACO only
            // for future dates; the ACO is fetched without a status filter and then tested for
            // status P.
            if (dtaContatoAgendado != null && dtaContatoAgendado > DateTime.Now)
            {
                CacAtividadeModel cacAcompanhamento = cacAtividadeModulo.GetCacAtividade(empresa, revenda, ficha, "'ACO'");

                if (cacAcompanhamento != null && cacAcompanhamento.Status == "P")
                {
                    throw new BeltaroException("Existe agendamento de acompanhamento pendente para a ficha.");
                }
            }
        }

        /// <summary>
        /// Método para obter dados do Veículo da proposta
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Veiculo"></param>
        /// <returns></returns>
        private DadosVeiculoPropostaModel ObterDadosVeiculoProposta(int Empresa, string Veiculo)
        {
            // Single quotes in the vehicle code are doubled before it is placed inside the quoted
            // SQL literal; Empresa is an int and is inlined as is.
            string VeiculoSeguro = Veiculo?.Replace("'", "''");

            // The aliases RevendaOrigem and DtaFimReserva match the property names of
            // DadosVeiculoPropostaModel. The LEFT JOIN keeps the vehicle row even when no
            // reserving seller matches, and in that case NOME and USUARIO are NULL.
            string SQL = $@" SELECT V.VEICULO,
                                    V.EMPRESA,
                                    V.REVENDA_ORIGEM RevendaOrigem,
                                    V.RESERVADO,
                                    V.DTA_FIM_RESERVA DtaFimReserva,
                                    V.CHASSI,
                                    V.DEPARTAMENTO,
                                    R.NOME,
                                    R.USUARIO
                               FROM VEI_VEICULO V
                               LEFT OUTER JOIN FAT_VENDEDOR R ON (R.EMPRESA = V.EMPRESA_VENDEDOR_RESERVA AND R.REVENDA = V.REVENDA_VENDEDOR_RESERVA AND R.VENDEDOR = V.VENDEDOR_RESERVA)
                              WHERE V.EMPRESA = {Empresa}
                                AND V.VEICULO = '{VeiculoSeguro}'";

            // ValidarDadosProposta skips the branch comparison when this returns null.
            return DbContext.Obter<DadosVeiculoPropostaModel>(SQL);
        }

        /// <summary>
        /// Classe que representa os dados do veículo da proposta presentes no banco de dados
        /// </summary>
        private class DadosVeiculoPropostaModel
        {
            public string Veiculo { get; set; }
            public int Empresa { get; set; }
            /// <summary>
            /// Of these properties, only RevendaOrigem is read in this class, by the branch check
            /// in ValidarDadosProposta.
            /// </summary>
            public int RevendaOrigem { get; set; }
            public char Reservado { get; set; }
            public DateTime DtaFimReserva { get; set; }
            public string Chassi { get; set; }
            public int Departamento { get; set; }
            public string Nome { get; set; }
            public int Usuario { get; set; }
        }
    }
}
