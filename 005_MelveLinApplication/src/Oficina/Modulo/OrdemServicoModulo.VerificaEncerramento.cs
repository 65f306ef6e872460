/*
 * Decides whether a workshop service order may be closed by running a chain of private checks from
 * VerificaEncerramentoOs, where a failing check throws BeltaroException and so ends the flow.
 * Brand data, workshop parameters and the chassis are loaded once at the start and passed to the
 * checks that need them. The flow also writes data: it can update expense processes, call
 * AtualizaDTC for Ford and record a periodic-service providence. If periodic data is still
 * missing, the result carries a modal setup and returns early, so a later request that carries
 * DadosIncluiPeriodico can record it. Public helpers at the end read single values of an order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.OrdemServico;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Compartilhado.Modulos;
using MelveLin.Tordavo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using RequicaoServicoTerceirosModel = MelveLin.DTO.Models.Oficina.OrdemServico.RequicaoServicoTerceirosModel;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OrdemServicoModulo : BaseModulo, IOrdemServicoModulo
    {
        /// <summary>
        /// Goes through each type 2 service, reloads it from storage, and checks the third-party
        /// requisition linked to it. Both flags are collected across the whole list before any
        /// error is thrown. If one service has a pending requisition and another has none, only the
        /// pending-approval message is raised, because that check is thrown first.
        /// </summary>
        private void ValidaServicosTerceiros(List<OfiServicoOSModel> listaOfiServicoOS)
        {
            // The flags are combined with |=, so one match anywhere in the list keeps them true.
            var servicoSituacaoPendente = false;
            var servicoRequisicaoNaoGerada = false;

            foreach (var servicoOsAtual in listaOfiServicoOS)
            {
                if (servicoOsAtual.TipoRequisicao != null && (servicoOsAtual.TipoRequisicao == 2)) //TIPO REQUISICAO 2 - SERVICO TERCEIROS
                {
                    // The requisition number is read from the reloaded record, not from the list
                    // item that was passed in.
                    var servico = new OfiServicoOSModulo().ObterOfiServicoOs(servicoOsAtual.Empresa, servicoOsAtual.Revenda,
                        servicoOsAtual.NroOS, servicoOsAtual.NroLancamento);

                    // A record returned with a zero Empresa or Revenda is treated as not found,
                    // and the service is skipped.
                    if (servico != null && servico.Empresa > 0 && servico.Revenda > 0)
                    {
                        if (servico.NroRequisicao != null && servico.NroRequisicao.Value > 0)
                        {
                            var req = new OfiRequisicaoServicoTerceirosModulo();
                            var requisicao = req.ObterRegistro(servico.Empresa, servico.Revenda, (int)servico.NroRequisicao.Value);
                            // Situation 80 counts as pending approval, which is the case the first
                            // error message reports.
                            servicoSituacaoPendente |= requisicao.Situacao != null && ((int?)requisicao.Situacao.Value ?? 0) == 80;

                            // A requisition whose NroRequisicaoServ is 0 counts as not generated.
                            servicoRequisicaoNaoGerada |= requisicao.NroRequisicaoServ == 0;
                        }
                    }
                }
            }

            if (servicoSituacaoPendente)
                throw new BeltaroException("Existem serviços com requisição de serviço de terceiro pendente de aprovação!", null, 412);

            if (servicoRequisicaoNaoGerada)
                throw new BeltaroException("Existem serviços de terceiro sem requisição!", null, 412);
        }

        /// <summary>
        /// Cancelled orders (situation 7) skip this check. Otherwise, if all five service statuses
        /// are in {0, 8, 9}, other brands fail here, and Scania moves on to the PMS check. For
        /// example, all five at 0 on a VW dealer throws, while any single status of 1 lets the
        /// order pass.
        /// </summary>
        private void VerificaOsEnviadaParaFrenteCaixa(VerificaEncerramentoOsRequest request,
            GerRevendaDadosMarcaModel dadosMarca)
        {
            if (request.DadosOfiOrdemServico.SituacaoOS != 7) //OfiOrdemServicoSituacao.Cancelada
            {
                int[] valoresPermitidosSituacao = { 0, 8, 9 }; //NaoEnviado,Em andamento devido ao Scania,Encerrada
                if (valoresPermitidosSituacao.Contains(request.DadosOfiOrdemServico.ServicoExterno) &&
                    valoresPermitidosSituacao.Contains(request.DadosOfiOrdemServico.ServicoRevisao) &&
                    valoresPermitidosSituacao.Contains(request.DadosOfiOrdemServico.ServicoInterno) &&
                    valoresPermitidosSituacao.Contains(request.DadosOfiOrdemServico.ServicoGarantia) &&
                    valoresPermitidosSituacao.Contains(request.DadosOfiOrdemServico.SituacaoFranquia))
                {
                    // For Scania, the outcome depends only on the PMS status checked by
                    // VerificaServicoScania.
                    if (CNPMarcas.VerificaMarca(dadosMarca.Marca, "SCA"))
                        VerificaServicoScania(request, valoresPermitidosSituacao);
                    else
                        throw new BeltaroException("Ordem de Serviço enviada para o frente de caixa", null, 412);
                }
            }
        }

        /// <summary>
        /// A null ServicoPmsScania passes both checks. A value in the allowed set throws the
        /// front-of-cash message, and 7 throws the pending-PMS message. For example, a value of 1
        /// passes.
        /// </summary>
        private void VerificaServicoScania(VerificaEncerramentoOsRequest request, int[] valoresPermitidosSituacao)
        {
            if (request.DadosOfiOrdemServico.ServicoPmsScania != null)
            {
                if (valoresPermitidosSituacao.Contains(request.DadosOfiOrdemServico.ServicoPmsScania.Value))
                    throw new BeltaroException("Ordem de Serviço enviada para o frente de caixa", null, 412);
            }

            if (request.DadosOfiOrdemServico.ServicoPmsScania != null)
            {
                if (request.DadosOfiOrdemServico.ServicoPmsScania == 7)
                    throw new BeltaroException("Ordem de Serviço com PMS pendente de envio ao Frente de Caixa", null, 412);
            }
        }

        /// <summary>
        /// Function 7 is always required. Lacking function 450 is allowed only when the user's own
        /// vendor code equals VendedorAtendimento. For example, a user without 450 and with vendor
        /// 12 fails on an order whose attending vendor is 15.
        /// </summary>
        private void ValidaPermissaoFuncao(VerificaEncerramentoOsRequest request)
        {
            if (!new FuncoesGerais().PermissaoFuncao(request.Usuario, 7))
            {
                throw new BeltaroException("Usuário não possui permissão para executar a função.", null, 412);
            }

            // The vendor lookup runs only when function 450 is missing, because && short-circuits.
            if (!new FuncoesGerais().PermissaoFuncao(request.Usuario, 450) && new FuncoesGeraisOficinaModulo().VendedorUsuario(request.Empresa, request.Revenda, request.Usuario) != request.VendedorAtendimento)
            {
                throw new BeltaroException("Usuário não possui permissão na função 450 para executar essa função.", null, 412);
            }
        }

        private void ValidaInformacoesOs(VerificaEncerramentoOsRequest request)
        {
            // This check comes first because every later condition here dereferences
            // DadosOfiOrdemServico.
            if (request.DadosOfiOrdemServico == null)
            {
                throw new BeltaroException("Dados da Ordem de Serviço Vazios.", null, 412);
            }

            // FechaOSVencida is a flag supplied in the request. When it is set, closing is blocked
            // until the unlock described in the message is done.
            if (request.FechaOSVencida)
            {
                throw new BeltaroException(
                    "A ordem de serviço está vencida.\r\n\r\nAutorize o desbloqueio da O.S em: [Oficina - Ordem de Serviço - Manutenção - Aba Solicitações] e efetue a liberação no campo [Autorizante].\r\n\r\nÉ necessário possuir a função [382 - Autorizar desbloqueio de O.S. Vencidas].", null, 412);
            }

            // Situation 9 is an order that is already closed and situation 7 a cancelled one. A
            // null situation passes both checks.
            if (request.DadosOfiOrdemServico.SituacaoOS != null && request.DadosOfiOrdemServico.SituacaoOS == 9)
            {
                throw new BeltaroException("Ordem de Serviço já encerrada.", null, 412);
            }

            if (request.DadosOfiOrdemServico.SituacaoOS != null && request.DadosOfiOrdemServico.SituacaoOS == 7)
            {
                throw new BeltaroException("Ordem de Serviço cancelada.", null, 412);
            }
        }

        private void VerificaCaixaVinculadoUsuario(VerificaEncerramentoOsRequest request)
        {
            var codFuncoesCaixa = (new UsuariosModulo()).BuscaCaixaUsuarioRevenda(request.Empresa, request.Revenda, request.Usuario);
            // Any value of zero or below means no cashier is linked to the user for this dealer.
            if (codFuncoesCaixa <= 0)
            {

                throw new BeltaroException("[Erro 2066] Usuário não possui caixa vinculado. Vincule um caixa para o usuário em Configuração - Cadastros - Menus/Usuários - Usuários e Permissões, aba [Acesso Menus], campo [Caixa].", null, 412);
            }
        }

        /// <summary>
        /// Counts the service fronts with status 1 (sent). The customer and manufacturer
        /// authorization flags block closing only when at most one front was sent. For example,
        /// external and internal both at 1 give 2, so those flags are not checked.
        /// </summary>
        private void ValdiaServicosAbertos(VerificaEncerramentoOsRequest request, GerRevendaDadosMarcaModel dadosMarca)
        {
            var qtdServico = 0;
            if (request.DadosOfiOrdemServico.ServicoExterno == 1) //OfiOrdemServicoServicoExterno.Enviado
                qtdServico += 1;

            if (request.DadosOfiOrdemServico.ServicoInterno == 1) //OfiOrdemServicoServicoInterno.Enviado
                qtdServico += 1;

            if (request.DadosOfiOrdemServico.ServicoGarantia == 1) //OfiOrdemServicoServicoGarantia.Enviado
                qtdServico += 1;

            if (request.DadosOfiOrdemServico.ServicoRevisao == 1) //OfiOrdemServicoServicoRevicao.Enviado
                qtdServico += 1;

            // For Scania, a sent revision is counted twice, so a revision alone gives 2 and skips
            // the authorization checks.
            if (CNPMarcas.VerificaMarca(dadosMarca.Marca, "SCA") &&
                request.DadosOfiOrdemServico.ServicoRevisao == 1)  //OfiOrdemServicoServicoRevicao.Enviado
                qtdServico += 1;

            // Manufacturer authorization is checked before customer authorization, so with both
            // flags marked the manufacturer message is the one shown.
            if (qtdServico <= 1)
            {
                if (request.DadosOfiOrdemServico.AguardaAutorizMontadora != null && request.DadosOfiOrdemServico.AguardaAutorizMontadora == 83) //OfiOrdemServicoAguardaAutorizMontadora.Sim
                {
                    throw new BeltaroException("Ordem de Serviço não pode ser encerrada. A opção aguardando autorização da montadora está marcada.", null, 412);
                }

                if (request.DadosOfiOrdemServico.AguardaAutorizCliente != null && request.DadosOfiOrdemServico.AguardaAutorizCliente == 83) //OfiOrdemServicoAguardaAutorizCliente.sim
                {
                    throw new BeltaroException("Ordem de Serviço não pode ser encerrada. A opção aguardando autorização do cliente está marcada.", null, 412);
                }
            }
        }

        /// <summary>
        /// Applies only when product CMM is enabled for the company and the chassis has a
        /// maintenance contract; otherwise nothing is asked.
        /// </summary>
        private void ValidaContratoManutencaoMaquinas(VerificaEncerramentoOsRequest request)
        {
            if (ChaveMelveLinModulo.ProdutoLiberado(request.Empresa, "CMM", false) &&
                new FuncoesGeraisOficinaModulo().TemContratoManutencao(request.Empresa, request.Revenda, request.Chassi))
            {

                // With no answer yet, the method throws status 209 with a yes/no dialog attached,
                // which stops the flow so the question can be answered and sent back in
                // PerguntaContratoManutencao.
                if (string.IsNullOrEmpty(request.PerguntaContratoManutencao))
                {
                    var dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Este veículo possui contrato de manutenção. Deseja continuar?");

                    throw new BeltaroException("Operação necessita de confirmação", "", null, 209, "", dialog);
                }

                // Only an exact "N" cancels, because Equals is case-sensitive. Any other answer,
                // including "n", lets the flow continue.
                if (request.PerguntaContratoManutencao.Equals("N"))
                {
                    throw new BeltaroException("Operação cancelada.", null, 412);
                }
            }
        }

        /// <summary>
        /// When ControlaNfdespesa is 'S', each type 2 labor code on the order needs at least one
        /// expense process. Only after all of them pass does AlteraDtaESituacaoFatProcessoDespesa
        /// update the order's processes. An empty labor list throws nothing and still runs the
        /// update.
        /// </summary>
        private void VerificaAutorisacaoServicosDespesa(VerificaEncerramentoOsRequest request,
            OfiParametroCompletoModel parametrosOficina)
        {
            if (parametrosOficina.ControlaNfdespesa != null && parametrosOficina.ControlaNfdespesa == 'S')
            {
                var dadosControleDespesa = RetornaDadosControleDespesa(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.NroOS);
                foreach (var maoObra in dadosControleDespesa)
                {
                    var movimentoDespesaModel = new FatProcessoDespesaModulo().RetornaProcessoDespesaPorMaoDeObra(
                        request.Empresa, request.Revenda,
                        maoObra, request.DadosOfiOrdemServico.NroOS);
                    if (!movimentoDespesaModel.Any())
                    {
                        throw new BeltaroException("[Erro 2362] Obrigatório efetuar Autorização de Despesa \r\nPara serviços feito fora.", null, 412);
                    }
                }
                new FatProcessoDespesaModulo().AlteraDtaESituacaoFatProcessoDespesa(request.Empresa, request.Revenda,
                    request.DadosOfiOrdemServico.NroOS);
            }
        }

        /// <summary>
        /// Returns true only when the periodic-service modal must be shown, which makes the caller
        /// return early. Without product CRP, or once DadosIncluiPeriodico is present and the
        /// providence has been recorded, it returns false and closing continues.
        /// </summary>
        private bool ValidaNecessidadePeriodico(VerificaEncerramentoOsRequest request, VerificaEncerramentoOsResult result, OfiParametroCompletoModel parametrosOficina)
        {
            if (ChaveMelveLinModulo.ProdutoLiberado(request.Empresa, "CRP", false))
            {
                if (request.DadosIncluiPeriodico == null)
                    return InicializaModelModalPeriodico(request, result);

                IncluiNovaProvidenciaPeriodico(request, parametrosOficina);
            }

            return false;
        }

        /// <summary>
        /// Builds the modal data only when the contact has no usable revision type and at least one
        /// related labor exists. It returns false when the stored type is already matched by a
        /// labor on the order or when no related labor is found.
        /// </summary>
        private bool InicializaModelModalPeriodico(VerificaEncerramentoOsRequest request, VerificaEncerramentoOsResult result)
        {
            var tipoRevisaoOs = new CacContatoModulo().ObterTipoRevisaoServico(request.Empresa, request.Revenda,
                request.DadosOfiOrdemServico.Contato);

            // A stored type that no labor for this contact and chassis matches (the check returns
            // 0) is treated as unusable.
            if (tipoRevisaoOs > 0 && new OfiCicloTabPeriodicosItensModulo().VerificaMaodeobraTipoRevisao(request.Empresa, request.Revenda,
                    request.DadosOfiOrdemServico.Contato, request.Chassi, tipoRevisaoOs.ToString()) == 0)
            {
                new CacContatoModulo().AtualizarTipoRevisaoServico(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.Contato);
                // The local value is set to 0 so that the related-labor search below runs in the
                // same call.
                tipoRevisaoOs = 0;
            }

            if (tipoRevisaoOs == 0)
            {
                var maodeobra = new OfiCicloTabPeriodicosItensModulo().VerificaMaodeobraRelacionadaPeriodico(request.Empresa, request.Revenda,
                    request.DadosOfiOrdemServico.Contato, request.Chassi);

                if (maodeobra.Any())
                {
                    // Each labor code is quoted and joined. For example, codes 1001 and 2002
                    // become "'1001', '2002'".
                    var maodeobraClient = maodeobra.Select(item => "'" + item.Maodeobra + "'").ToList();
                    var result2 = string.Join(", ", maodeobraClient);

                    result.InicializaIncluiPeriodico = new InicializaModalIncluiPeriodicoResult()
                    {
                        Chassi = request.Chassi,
                        MostrarDepartamento = false,
                        Maodeobra = result2
                    };

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The chosen revision must be nonzero. The contact's revision type is updated first, then
        /// the agenda providences are deleted, and then a new providence and the periodic record
        /// are written with the same code.
        /// </summary>
        private void IncluiNovaProvidenciaPeriodico(VerificaEncerramentoOsRequest request, OfiParametroCompletoModel parametrosOficina)
        {
            if (request.DadosIncluiPeriodico != null)
            {
                if (request.DadosIncluiPeriodico.TipoRevisaoServico == 0)
                {
                    throw new BeltaroException("É necessário selecionar uma revisão para " + Environment.NewLine +
                                            "\n                                               continuar com o encerramento.", null, 412);
                }

                var codTipoRevisao = request.DadosIncluiPeriodico.TipoRevisaoServico;
                new CacContatoModulo().AtualizarTipoRevisaoServico(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.Contato, codTipoRevisao);
                new CacProvidenciaModulo().DeletaContatoAgendaTipoProvR(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.Contato);
                // Contato is cast to int for NovaProvidencia. The description combines the
                // revision description with the plate and chassis text.
                new CacProvidenciaModulo().NovaProvidencia(request.Empresa, request.Revenda, (int)request.DadosOfiOrdemServico.Contato,
                    request.Usuario, request.Usuario, parametrosOficina.FormaContato, parametrosOficina.FormaContato,
                    "Serviço periódico (" + new OfiRevisaoServicoModulo().BuscaDescricaoTipoRevisao(codTipoRevisao) +
                    " ) incluído em ordem de serviço. " + new AgendamentoModulo().MontaPlacaChassi(request.Placa, request.Chassi));
                new OfiFichaPeriodicosModulo().AtualizarContatoFichaPeriodicos(request.Empresa, request.Revenda,
                    request.DadosOfiOrdemServico.Contato, request.Chassi, codTipoRevisao);
            }
        }

        /// <summary>
        /// Applies to the Ford brand when the chassis family type is "C". It throws only when both
        /// TipoOsFordCam and MotivoOSFordCam are empty, so filling either one is enough.
        /// </summary>
        private void VerificaMarcaFord(VerificaEncerramentoOsRequest request, GerRevendaDadosMarcaModel dadosMarca, string chassi)
        {
            if (CNPMarcas.VerificaMarca(dadosMarca.Marca, "FORD") &&
                new VeiFamiliaModulo().ObterTipoFamilia(request.Empresa, chassi) == "C")
            {

                if (string.IsNullOrEmpty(request.TipoOsFordCam) && string.IsNullOrEmpty(request.MotivoOSFordCam))
                {
                    throw new BeltaroException("Dados da Aba O.S. Caminhões Ford não informados.", null, 412);
                }
            }
        }

        /// <summary>
        /// Runs every closing rule in a fixed order, and each rule stops the flow by throwing
        /// BeltaroException with status 412. The first failing rule is the only message the user
        /// sees. ContinuaEncerramentoOs is set to true only when every check passes.
        /// </summary>
        public VerificaEncerramentoOsResult VerificaEncerramentoOs(VerificaEncerramentoOsRequest request)
        {
            VerificaEncerramentoOsResult result = new();
            // These three values are read once and shared by the checks below instead of being
            // looked up again.
            var dadosMarca = gerRevendaModulo.ObterDadosMarca(request.Empresa, request.Revenda);
            var parametrosOficina = (new OfiParametroModulo()).ObterRegistroOfiParametro(request.Empresa, request.Revenda);
            var chassi = new OfiAtendimentoModulo().ObterChassi(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.Contato);

            // The order of these calls decides which message appears when several rules fail at
            // once.
            VerificaReconEncerramentoOs(request);
            VerificaControleQualidadeVw(request, dadosMarca);
            RealizaValidacoesMarca(request, dadosMarca, chassi);
            ValidaTransacoesGrupoUsuario(request);
            ValidaCategoriasPermitidas(request);
            ValidaParametrosOficina(request, parametrosOficina, dadosMarca, chassi);
            ValidaInformacoesOs(request);
            ValidaPermissaoFuncao(request);
            VerificaCaixaVinculadoUsuario(request);
            VerificaOsEnviadaParaFrenteCaixa(request, dadosMarca);
            ValdiaServicosAbertos(request, dadosMarca);
            // These three checks take the EmpresaServicoRequisitado, RevendaServicoRequisitado and
            // NroOsServicoRequisitado fields, not Empresa, Revenda and the order's NroOS.
            RemessaTerceirosPendente(request.EmpresaServicoRequisitado, request.RevendaServicoRequisitado,
                request.NroOsServicoRequisitado);
            new OfiRequisicaoServicoTerceirosModulo().ServicoMarkupInvalido(request.EmpresaServicoRequisitado, request.RevendaServicoRequisitado,
                request.NroOsServicoRequisitado);
            ValidaContratoManutencaoMaquinas(request);
            // The expense update and AtualizeDTC are the first steps that write data, and they run
            // only after all of the checks above have passed.
            VerificaAutorisacaoServicosDespesa(request, parametrosOficina);
            AtualizaDtcFord(request, dadosMarca);

            // The early return leaves ContinuaEncerramentoOs at its default and skips the insurer
            // step.
            if (ValidaNecessidadePeriodico(request, result, parametrosOficina))
                return result;

            VerificaSeguradora(request, result);

            result.ContinuaEncerramentoOs = true;

            return result;
        }

        /// <summary>
        /// When the contact has no insurer, the closing modal is set up with Seguradora false and
        /// client 0. When an insurer exists, InicializaEncerramentoOs is left unset.
        /// </summary>
        private void VerificaSeguradora(VerificaEncerramentoOsRequest request, VerificaEncerramentoOsResult result)
        {
            var idSeguradora = new OfiAtendimentoModulo().RetornaSeguradora(request.Empresa, request.Revenda,
                request.DadosOfiOrdemServico.Contato);

            if (!idSeguradora.HasValue)
            {
                result.InicializaEncerramentoOs = new InicializaModalEncerramentoOs()
                {
                    Seguradora = false,
                    ClienteSeguradora = 0
                };
            }
        }

        /// <summary>
        /// Runs only for the Ford brand and passes the order's contact and number to AtualizaDTC.
        /// </summary>
        private void AtualizaDtcFord(VerificaEncerramentoOsRequest request, GerRevendaDadosMarcaModel dadosMarca)
        {
            if (CNPMarcas.VerificaMarca(dadosMarca.Marca, "FORD"))
            {
                new AberturaOSModulo().AtualizaDTC
                    (request.Empresa, request.Revenda, request.DadosOfiOrdemServico.Contato, request.DadosOfiOrdemServico.NroOS);
            }
        }

        /// <summary>
        /// Returns the labor code of each type 2 service on the order. The joins keep only services
        /// whose order, service and labor rows exist. Services that share a labor code each add
        /// their own row.
        /// </summary>
        private List<string> RetornaDadosControleDespesa(int empresa, int revenda, int nroOs)
        {
            return DbContext.ObterLista<string>(
                @" select SERV.MAODEOBRA
                           from OFI_SERVICO_OS SOS, OFI_SERVICO SERV, OFI_MAODEOBRA MO, OFI_ORDEM_SERVICO OS
                          where SOS.EMPRESA  =  :empresa
                            and SOS.REVENDA  =  :revenda
                            and OS.EMPRESA   = SOS.EMPRESA
                            and OS.REVENDA   = SOS.REVENDA
                            and OS.NRO_OS    = SOS.NRO_OS
                            and SERV.EMPRESA = SOS.EMPRESA
                            and SERV.SERVICO = SOS.SERVICO
                            and MO.EMPRESA   = SERV.EMPRESA
                            and MO.MAODEOBRA = SERV.MAODEOBRA
                            and SOS.NRO_OS  = :nroOs
                            and sos.TIPO_REQUISICAO  = '2' ", new { empresa, revenda, nroOs });
        }

        /// <summary>
        /// Does nothing when no pending third-party remittance is found. Otherwise it throws once,
        /// with a message naming every entry returned.
        /// </summary>
        public void RemessaTerceirosPendente(int empresa, int revenda, long nroOs)
        {
            var req = new OfiRequisicaoServicoTerceirosModulo();
            var requisicoes = req.RetornaRemessaTerceiros(empresa, revenda, nroOs);
            var mensagem = string.Empty;
            if (requisicoes.Any())
            {

                foreach (var lancamento in requisicoes)
                {
                    var result = string.Join(", ", requisicoes);

                    // With more than one entry, the regex replaces the last ", " with " e ". For
                    // example, 3, 5, 8 becomes "3, 5 e 8". The regex has a 100 ms timeout.
                    mensagem = (requisicoes.Count > 1
                        ? "Os lançamentos " + Regex.Replace(result, ", (\\d+)$", " e $1", RegexOptions.None, TimeSpan.FromMilliseconds(100)) + " possuem Remessas de Serviço de Terceiro pendentes."
                        : "O lançamento " + requisicoes[0] + " possui uma Remessa de Serviço de Terceiro pendente.");
                }

                throw new BeltaroException(mensagem, null, 412);

            }
        }

        /// <summary>
        /// Looks for the given CCC complaint code among the solicitations of the contact linked to
        /// the order. Because of the equality filter, the only value it can return is codCCC
        /// itself.
        /// </summary>
        public string VerificaCCC(int empresa, int revenda, long nroOs, string codCCC)
        {
            return DbContext.Obter<string>(
                @" select DISTINCT OFS.COD_CCC_RECLAMACAO
                   from OFI_SOLICITACAO OFS, OFI_ORDEM_SERVICO OOS
                  where OOS.EMPRESA = :empresa
                    and OOS.REVENDA = :revenda
                    and OOS.NRO_OS  = :nroOs
                    and OFS.EMPRESA = OOS.EMPRESA
                    and OFS.REVENDA = OOS.REVENDA
                    and OFS.CONTATO = OOS.CONTATO
                    and OFS.COD_CCC_RECLAMACAO = :codCCC ", new { empresa, revenda, nroOs, codCCC }
            );
        }

        /// <summary>
        /// Reads the order's final test date, which can be null in the column.
        /// </summary>
        public DateTime? RetornaDtaFinalTesteOs(int empresa, int revenda, long nroOs)
        {
            return DbContext.ObterScalar<DateTime?>(@" select DTA_FINAL_TESTE 
                      from OFI_ORDEM_SERVICO 
                     where EMPRESA = :empresa
                       and REVENDA = :revenda
                       and NRO_OS = :nroOs", new { empresa, revenda, nroOs });
        }

        /// <summary>
        /// COALESCE turns a stored null into 'N', so an order row always yields a flag.
        /// </summary>
        public char? RetornaInspecaoFinalizadaOs(int empresa, int revenda, long nroOs)
        {
            return DbContext.ObterScalar<char?>(
                @" select COALESCE(INSPECAO_FINALIZADA, 'N') INSPECAO_FINALIZADA 
                      from OFI_ORDEM_SERVICO 
                     where EMPRESA = :empresa
                       and REVENDA = :revenda
                       and NRO_OS = :nroOs",
                new { empresa, revenda, nroOs }
            );
        }

        /// <summary>
        /// Applies only to VW dealers with TipoMarca "A" when parameter BLOQ_OS_SEM_CQ is "S".
        /// </summary>
        private void VerificaControleQualidadeVw(VerificaEncerramentoOsRequest request, GerRevendaDadosMarcaModel dadosMarca)
        {
            if (CNPMarcas.VerificaMarca(dadosMarca.Marca, "VW") && dadosMarca.TipoMarca == "A" &&
                new OfiParametroModulo().ObterParametroOficina(request.Empresa, request.Revenda, "BLOQ_OS_SEM_CQ") == "S")
            {

                DateTime? DatFinalCq = RetornaDtaFinalCq(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.NroOS);
                // A missing date and DateTime.MinValue are both treated as quality control not yet
                // done.
                if (!DatFinalCq.HasValue || DatFinalCq.Value <= DateTime.MinValue)
                {
                    throw new BeltaroException("Controle de Qualidade do veículo não realizado. Encerramento da O.S. não permitido", null, 412);
                }
            }
        }
    }
}
