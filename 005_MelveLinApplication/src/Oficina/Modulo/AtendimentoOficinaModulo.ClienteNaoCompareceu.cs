/*
 * Builds a workshop appointment summary with parts and service totals, marks a booked customer as
 * a no-show or restores the booking, and books a vehicle delivery as a new CRM contact.
 * ClienteNaoCompareceu runs in two calls. The first validates the booking and throws a status-208
 * confirmation dialog. The second call, with perguntaSimNao true, writes the changes. The writing
 * flows open one transaction from base.DbContext, pass it to each helper module and commit only
 * after the last step. Brand codes and parameter flags read inside that transaction turn on extra
 * steps such as cancelling a budget, recording a post-sale contact or sending the SOB booking.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.Enums;
using MelveLin.Veiculo.Modulo;
using System;
using System.Data;
using System.Linq;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        public ObterVisaoGeralAtendimentoResult ObterVisaoGeralAtendimento(int empresa, int revenda, long contato)
        {
            // A null result skips every lookup below and is returned as it is, so callers must
            // handle null.
            var result = ofiAtendimentoModulo.ObterVisaoGeralAtendimento(empresa, revenda, contato);

            if (result != null)
            {
                // The LGPD check uses the company, dealership and client from the loaded result
                // rather than the arguments, and runs before any parts or services are read.
                fatClienteModulo.VerificaClienteLGPD(result.Empresa, result.Revenda, result.Cliente, "LIBERA_ATENDOFICINA");

                var atendimentosPecas = ofiAtendimentoModulo.ObterManutencaoAtendimentoPecas(empresa, revenda, contato);
                var atendimentosServicos = ofiAtendimentoModulo.ObterManutencaoAtendimentoServicos(empresa, revenda, contato);

                var tipoCusto = ObterTipoAtendimentoAutoshop(empresa, revenda, contato);

                var numeroOs = ofiAtendimentoModulo.BuscaNroOSAtendimento(empresa, revenda, contato);
                // When the appointment has no OS number, this fresh model stays in use, so the
                // franchise totals come from its default values.
                var model = new DadosFranquiaModel();
                if (numeroOs > 0)
                {
                    model = ofiOrdemServicoModulo.ObterDadosFranquia(empresa, revenda, numeroOs, null);
                }

                // The gross total adds the discounts back onto the net value. For example,
                // ValTotal 80, ValDescontoTotal 15 and ValDescontoFranquia 5 give 100.
                result.TotPecas = atendimentosPecas != null ? atendimentosPecas.Sum(x => x.ValTotal + x.ValDescontoTotal + x.ValDescontoFranquia) : 0;
                result.TotServicos = atendimentosServicos != null ? atendimentosServicos.Sum(x => x.ValTotal + x.ValDescontoTotal + x.ValDescontoFranquia) : 0;
                result.TotImpostosPecas = atendimentosPecas != null ? atendimentosPecas.Sum(x => x.ValTotalImpostos) : 0;
                result.TotImpostosServicos = atendimentosServicos != null ? atendimentosServicos.Sum(x => x.ValTotalImpostos) : 0;
                result.TotDescontoPecas = atendimentosPecas != null ? atendimentosPecas.Sum(x => x.ValDescontoTotal) : 0;
                // For a courtesy (Cortesia) appointment the service discount total is forced to 0.
                // The parts discount above is not affected.
                result.TotDescontoServicos = tipoCusto == TipoAtendimentoAutoshopEnum.Cortesia ? 0 : atendimentosServicos != null ? atendimentosServicos.Sum(x => x.ValDescontoTotal) : 0;

                // The franchise amounts come from the OS franchise data, not from the summed line
                // items.
                result.TotDescontoFranquiaPecas = (double)model.ValFranquiaPecas;
                result.TotDescontoFranquiaServicos = (double)model.ValFranquiaServicos;
                result.TotDescontoFranquia = (double)model.ValFranquia;
            }
            return result;
        }

        /// <summary>
        /// Returns the text of the confirmation question, or throws a 412 exception when the
        /// booking cannot be changed. It needs dtaAgendamento to have a value and, when Status is
        /// "NC", request.DtaTermino too.
        /// </summary>
        private string ValidaClienteNaoCompareceu(NaoCompareceuRequest request, char? situacaoAgendamento, int? motivoCancelamentoAgenda, DateTime? dtaAgendamento)
        {
            var confirmacaoMensagem = "Confirma cancelamento do horário ?";

            // Both dates are cut to the minute before they are compared. For example, 10:30:45 and
            // 10:30:00 become equal. DateTime equality compares ticks only, so the Utc kind does
            // not affect the result.
            request.DtaAgendamento = new DateTime(request.DtaAgendamento.Year, request.DtaAgendamento.Month, request.DtaAgendamento.Day, request.DtaAgendamento.Hour, request.DtaAgendamento.Minute, 0, DateTimeKind.Utc);
            dtaAgendamento = new DateTime(dtaAgendamento.Value.Year, dtaAgendamento.Value.Month, dtaAgendamento.Value.Day, dtaAgendamento.Value.Hour, dtaAgendamento.Value.Minute, 0, DateTimeKind.Utc);
            // A mismatch means the stored schedule moved after the client loaded it.
            if (request.DtaAgendamento != dtaAgendamento)
                throw new BeltaroException("Agendamento foi alterado, verifique a agenda!", statusCode: 412);

            // For a null char?, ToString gives an empty string, so only a stored 'C' switches the
            // question to asking whether to book the slot again.
            if (!string.IsNullOrEmpty(situacaoAgendamento.ToString()) && situacaoAgendamento == 'C')
                confirmacaoMensagem = "Reservar horário novamente ?";

            if (request.NroOs != null && request.NroOs > 0)
                throw new BeltaroException("Agendamento com situação <O.S. Aberta>. \n Não é possível continuar!", statusCode: 412);

            if (motivoCancelamentoAgenda != null && motivoCancelamentoAgenda > 0)
                throw new BeltaroException("Horário bloqueado não permite esse tipo de registro.", statusCode: 412);

            // This checks the Status sent by the caller. ClienteNaoCompareceu overwrites Status
            // only after this validation.
            if (request.Status == "NC")
            {
                if (!ofiParametroModulo.AgendamentoAutorizadoConsultor(request.Empresa, request.Revenda, request.Vendedor, request.Contato, request.DtaAgendamento, request.DtaTermino.Value))
                {
                    throw new BeltaroException("Já existe agendamento válido para o horário selecionado.", statusCode: 412);
                }
            }
            return confirmacaoMensagem;
        }
        
        /// <summary>
        /// Valida Situação "C"
        /// </summary>
        public void ValidacaoSituacaoTipoC(NaoCompareceuRequest request, char? gerarContatoNaoCompareceu, IDbTransaction transaction = null)
        {
            // The post-sale contact is recorded only when the company is CRP and the parameter
            // flag is 'S'. Otherwise nothing happens.
            var isCRP = agendaEntregaVeiculosModulo.VerificaCRP(request.Empresa, transaction);
            if (isCRP)
            {
                if (gerarContatoNaoCompareceu == 'S')
                    gravaContatoPosVenda.GravaContatoPV(request.Empresa, request.Revenda, request.Cliente, request.Contato, 0, "14", transaction: transaction, chassi: request.Chassi);
            }
        }

        private void ValidaSuzuMits(NaoCompareceuRequest request, string marca, IDbTransaction transaction = null)
        {
            // Only the MITS and SUZU brands are handled here. A budget is cancelled only when the
            // contact has a positive budget number.
            if (marca == "MITS" || marca == "SUZU")
            {
                var nroOrcamento = ofiSolicitacaoModulo.ObterNroOrcamentoContato(request.Empresa, request.Revenda, request.Contato, transaction);
                if (nroOrcamento != null && nroOrcamento > 0)
                    CancelaOrcamento(request.Empresa, request.Revenda, request.Contato, nroOrcamento.Value);
            }
        }

        /// <summary>
        /// Returns a success message after commit. Any exception, including the 208 confirmation
        /// request, rolls back and is rethrown.
        /// </summary>
        public string ClienteNaoCompareceu(NaoCompareceuRequest request, bool perguntaSimNao = false)
        {
            var update = new NaoCompareceuUpdateAux();
            update.RequestNaoCompareceu = request;

            var transaction = base.DbContext.IniciaTransacao();
            try
            {
                // The parameters and auxiliary data are read before validation, because the
                // validation needs the stored situation, block reason and booking date.
                var param = moduloOfiParametro.ObterRegistroOfiParametro(request.Empresa, request.Revenda, transaction);
                var marca = gerRevendaModulo.ObterMarca(request.Empresa, request.Revenda);

                // Obtém os dados prévios do agendamento
                var dados = ofiAtendimentoModulo.ObtemDadosAuxiliaresOfiAtendimento(request.Empresa, request.Revenda, request.Contato, transaction);

                // Faz as validações da entrada
                var confirmacaoMensagem = ValidaClienteNaoCompareceu(request, dados.SituacaoAgendamento, dados.MotivoCancelamentoAgenda, dados.DtaAgendamento);

                // Verifica se veio a pergunta de confirmação
                if (!perguntaSimNao)
                {
                    // Only the message is filled in. The other dialog arguments stay null.
                    string mensagem = confirmacaoMensagem;
                    int? empresa = null;
                    int? revenda = null;
                    object campoOrigem = null;
                    int? motivo = null;
                    decimal? valorTotalCusto = null;
                    string recusado = null;

                    var confirmacao = ConfiguracoesComunsDeDialogo
                        .PerguntaSimNao(mensagem, empresa, revenda, campoOrigem, motivo, valorTotalCusto, recusado);

                    // Throwing here sends the dialog to the caller with status 208. The catch
                    // below rolls back, so nothing is written until the caller repeats the call
                    // with perguntaSimNao true.
                    throw new BeltaroException("Operação necessita de confirmação", statusCode: 208, dialogo: confirmacao);
                }

                char? situacaoAgendamento = dados.SituacaoAgendamento;

                // A null stored situation means the booking is active. It gets cancelled: its
                // programming row is deleted, the situation becomes 'C' and the status becomes
                // "NC".
                if (situacaoAgendamento == null)
                {
                    this.moduloOfiProgramacaoOficina.ExcluirOfiProgramacaoOficina(request.Empresa, request.Revenda, (long)request.Contato, transaction);
                    /// Atualiza o atendimento
                    update.SituacaoAgendamento = 'C';
                    update.RequestNaoCompareceu.Status = "NC";

                    var vendVBO = this.fatVendedorModulo.ObterHoraVendedor(request.Empresa, request.Revenda, request.Vendedor, request.DtaAgendamento, transaction);
                    ///Na VBO colocar a hora como o tempo padrão e a hora do agendamento
                    update.RequestNaoCompareceu.DtaTermino = request.DtaAgendamento.Date + (request.DtaAgendamento.TimeOfDay + vendVBO.TempoAtendimento.TimeOfDay);
                }
                else 
                {
                    // Any non-null stored situation is cleared and the status goes back to "AE",
                    // which restores the slot.
                    update.SituacaoAgendamento = null;
                    update.RequestNaoCompareceu.Status = "AE";
                }

                // Writes status, situation and end time together. In the restore path DtaTermino
                // keeps the value from the request.
                ofiAtendimentoModulo.AtualizaDadosOfiAtendimentoNaoCompareceu(request.Empresa, request.Revenda, request.Contato,
                    update.RequestNaoCompareceu.Status, update.SituacaoAgendamento, update.RequestNaoCompareceu.DtaTermino, transaction);

                // The branch below tests the situation as it was before this update, not the value
                // just written. A booking that was 'C' before takes the first branch, and a
                // booking that was active takes the else branch.
                situacaoAgendamento = dados.SituacaoAgendamento;
                if (situacaoAgendamento == 'C')
                {
                    ValidacaoSituacaoTipoC(request, param.GerarContatoNaoCompareceu, transaction);

                    // Adds a fixed-text follow-up to this contact. The parameter contact form is
                    // passed in both form arguments.
                    new CacProvidenciaModulo().NovaProvidencia(request.Empresa, request.Revenda, request.Contato, request.UsuarioLogado, -1,
                        param.FormaContato, param.FormaContato, "Cliente não compareceu na oficina no horário agendado.",
                        null, -1, "N", "S", "T", "M", "N", "", null);

                    ValidaSuzuMits(request, marca, transaction);
                }
                else
                {
                    // Opcao "A" makes AtualizaContatoRevisao reopen the origin contact and add a
                    // "CLIENTE NÃO COMPARECEU" follow-up.
                    var atualizaRetornoContato = new AtualizaContatoRevisaoRequest
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = request.Contato,
                        Opcao = "A",
                        DtaHoraAgenda = request.DtaAgendamento,
                        Usuario = request.UsuarioLogado,
                        FormaContato = param.FormaContato
                    };

                    this.AtualizaContatoRevisao(atualizaRetornoContato, transaction);

                    var atualizaStatus = new AtualizaSituacaoFechamentoResultadoRequest()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = request.Contato,
                        Situacao = 'A',
                        DtaFechamento = null,
                        Resultado = null
                    };
                    
                    // The contact is first reopened with its close date and result cleared. The
                    // second call then closes it with result "R" and the flag set to true. These
                    // two calls must stay in this order.
                    this.cacContatoModulo.AtualizaCacContatoSituacaoFechamentoResultado(atualizaStatus, false, transaction);

                    /// Seta os campos para situação fechada e resultado Revertido
                    atualizaStatus.Situacao = 'F';
                    atualizaStatus.DtaFechamento = DateTime.Now;
                    atualizaStatus.Resultado = "R";
                    this.cacContatoModulo.AtualizaCacContatoSituacaoFechamentoResultado(atualizaStatus, true, transaction);
                }

                // Commit happens only after every branch step succeeds within the same
                // transaction.
                base.DbContext.FazCommit(transaction);

                return "Operação realizada com sucesso.";
            }
            catch
            {
                base.DbContext.RollbackTransaction(transaction);
                throw;
            }
        }


        /// <summary>
        /// Atualiza Contato origem e brirazo providencia do contato revisao
        /// </summary>
        public void AtualizaContatoRevisao(AtualizaContatoRevisaoRequest request, IDbTransaction transaction = null)
        {
            // Nothing is written when the contact has no origin contact, whether 0 or null.
            var contatoOrigem = this.cacContatoModulo.RetornaContatoOrigem(request.Empresa, request.Revenda, request.Contato, transaction);

            int providencia = 0;

            if (contatoOrigem != 0 && contatoOrigem != null)
            {
                var atualizaStatus = new AtualizaSituacaoFechamentoResultadoRequest()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = contatoOrigem.Value
                };

                // "F" closes the origin contact with result "R". Any other option reopens it and
                // clears the close date and result.
                if (request.Opcao == "F")
                {
                    atualizaStatus.Situacao = 'F';
                    atualizaStatus.DtaFechamento = DateTime.Now;
                    atualizaStatus.Resultado = "R";
                }
                else
                {
                    atualizaStatus.Situacao = 'A';
                    atualizaStatus.DtaFechamento = null;
                    atualizaStatus.Resultado = null;
                }

                this.cacContatoModulo.AtualizaCacContatoSituacaoFechamentoResultado(atualizaStatus, false, transaction);

                // The next follow-up number is the current maximum plus one. For example, a
                // highest follow-up of 3 gives 4.
                providencia = this.cacProvidenciaModulo.SelecionaMaximoProvidencia(request.Empresa, request.Revenda, contatoOrigem.Value, transaction) + 1;

                var inserirCacProvidencia = new InsereCacProvidenciaNaoCompareceu
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = contatoOrigem.Value,
                    NroProvidencia = providencia,
                    Usuario = request.Usuario,
                    FormaContato = request.FormaContato,
                    DtaProvidencia = DateTime.Now,
                    AtivoPassivo = 'P',
                    UsuarioEncaminhado = request.Usuario
                };

                // Option "F" records a type F/R follow-up whose text includes the scheduled date
                // and time. Other options record a type C/N no-show follow-up.
                if (request.Opcao == "F")
                {
                    inserirCacProvidencia.DesProvidencia = $"AGENDADO SERVIÇO NA OFICINA: {request.DtaHoraAgenda}";
                    inserirCacProvidencia.TipoProvidencia = 'F';
                    inserirCacProvidencia.SubTipoProvidencia = 'R';
                    cacProvidenciaModulo.InsereCacProvidenciaNaoCompareceu(inserirCacProvidencia, transaction);
                }
                else
                {
                    inserirCacProvidencia.DesProvidencia = "CLIENTE NÃO COMPARECEU";
                    inserirCacProvidencia.TipoProvidencia = 'C';
                    inserirCacProvidencia.SubTipoProvidencia = 'N';
                    cacProvidenciaModulo.InsereCacProvidenciaNaoCompareceu(inserirCacProvidencia, transaction);
                }
            }
        }

        /// <summary>
        /// Input validation throws 412 before any transaction is opened. Failures after that point
        /// are rolled back and reported through the returned text instead of an exception.
        /// </summary>
        public string RegistrarEntregaDoVeiculo(RequestEntregaDoVeiculo request)
        {
            string placa = "";

            var tipoContato = "C";

            var dados = ofiAtendimentoModulo.RetornaDadosOfiAtendimentoCacContato(request.Empresa, request.Revenda, request.Contato);
            // The check rejects a request whose DtaAgendamento is earlier than the stored end
            // time. An equal time passes.
            if (dados != null && dados.DtaTermino > request.DtaAgendamento)
            {
                throw new BeltaroException("Horário de entrega não pode ser menor ou igual ao horário de agendamento!", statusCode: 412);
            }

            if (dados == null)
            {
                throw new BeltaroException("Contato copiado não encontrado!", statusCode: 412);
            }

            var transaction = base.DbContext.IniciaTransacao();

            try
            {
                ///Busca dados do Parâmetro referentes ao contato
                var param = moduloOfiParametro.ObterRegistroOfiParametro(request.Empresa, request.Revenda, transaction);

                var marca = gerRevendaModuloDbContext.ObterDadosMarca(request.Empresa, request.Revenda, transaction);

                var vendedor = fatVendedorModulo.RetornaDadosVendedorIniciarEntrega(request.Empresa, request.Revenda, request.Vendedor, transaction);

                // An empty plate stays as "", and the new appointment then gets no plate.
                if (!string.IsNullOrEmpty(dados.Placa))
                {
                    placa = dados.Placa;
                }

                // For the MB and RENNOTIA brands, a dealership of type "C" creates the contact with
                // type "A" instead of "C".
                if (marca.Marca == "MB" || marca.Marca == "RENNOTIA")
                {
                    if (marca.TipoMarca == "C") // Concessionária
                    {
                        tipoContato = "A";
                    }
                }

                // The new contact is linked to the original one through request.Contato. The
                // current time is passed as text in the current culture's format.
                int novoContato = this.cacContatoModulo.NovoContato(tipoContato, "AGENDAMENTO DE ENTREGA DO VEÍCULO", "P", "O", vendedor.Departamento, param.TipoContato,
                    param.SubTipoContato, request.Usuario, vendedor.Usuario, request.CodigoCliente, param.FormaContato, param.OrigemTrafego, request.Empresa,
                    request.Revenda, request.Contato, DateTime.Now.ToString(), "", "", 0, 0, false, false, null, null, transaction);

                // Marks the new contact as the OS continuation of the original contact.
                cacContatoModulo.AtualizaOsContinuacaoContatoOrigem(request.Empresa, request.Revenda, novoContato, request.Contato, transaction);

                //Busca os dados para saber se existe a OfiAtendimento
                var ofiAtendimento = ofiAtendimentoModulo.ObterAtendimento(request.Empresa, request.Revenda, novoContato, transaction);
                // An appointment row is inserted only when the new contact has none. It copies the
                // request times and the seller, and links back to the original contact.
                if (ofiAtendimento == null)
                {
                    ofiAtendimento = new OfiAtendimento();
                    ofiAtendimento.Empresa = request.Empresa;
                    ofiAtendimento.Revenda = request.Revenda;
                    ofiAtendimento.Contato = novoContato;
                    ofiAtendimento.ContatoOrigem = request.Contato;
                    ofiAtendimento.Origem = 'O';
                    ofiAtendimento.Situacao = 0;
                    ofiAtendimento.AgendamentoEntrega = 'S';
                    ofiAtendimento.BrirazoSolicitacao = 1;
                    ofiAtendimento.Usuario = vendedor.Usuario;
                    ofiAtendimento.DtaAgendamento = request.DtaAgendamento;
                    ofiAtendimento.DtaPrevista = request.DtaPrevista;
                    ofiAtendimento.DtaTermino = request.DtaTermino; 
                    ofiAtendimento.Vendedor = request.Vendedor;
                    ofiAtendimento.VendedorAgendado = request.Vendedor;

                    if (!string.IsNullOrEmpty(placa))
                    {
                        ofiAtendimento.Placa = placa;
                    }

                    ofiAtendimentoModulo.InserirOfiAtendimento(ofiAtendimento, transaction);
                }

                // The delivery and expected dates are updated on the original contact, not on the
                // new one.
                ofiAtendimentoModulo.AtualizaDtaEntregaPrevista(request.Empresa, request.Revenda, request.Contato, request.DtaEntrega, request.DtaPrevista, transaction);

                // VALIDACAO DE ENVIO DE SOB APENAS PARA MARCA VW
                if (marca.Marca == "VW" && marca.TipoMarca == "A")
                {
                    this.ValidaParametrosVW(request.Empresa, request.Revenda, request.Contato, request.Vendedor, vendedor.Cpf, transaction);
                }

                base.DbContext.FazCommit(transaction);
                return "Entrega agendada com sucesso!";
            }
            catch
            {
                // The exception is not rethrown. Execution falls through to the error message
                // below.
                base.DbContext.FazRollback(transaction);
            }

            return "Erro ao inserir agenda entrega.";
        }

        //FUNÇÃO PARA "VALIDAR" SE SERÁ NECESSÁRIO O USO DE ENVIO DE SOB VEÍCULO, SE SIM CHAMA A FUNÇÃO DE ENVIO DO AGENDAMENTO SOB.
        private void ValidaParametrosVW(int empresa, int revenda, long contato, int vendedor, long? cpfVendedor, IDbTransaction transaction = null)
        {
            // The && order means the SOB booking is sent only when the dealership uses SOB and the
            // seller has a CPF. When the send returns null or empty text, the appointment is
            // marked with 'N'.
            if (vwbParametroModulo.UtilizaSob(empresa, revenda, transaction) && cpfVendedor.HasValue && string.IsNullOrEmpty(
                                moduloFuncoesGeraisOficina.EnviaAgendamentoSOB(empresa, revenda, contato, vendedor, 1, "I", transaction)
                                ))
            {
                this.ofiAtendimentoModulo.AtualizaAgendaFordEnviada(empresa, revenda, contato, 'N', null, false, transaction);
            }
        }
    }
}
