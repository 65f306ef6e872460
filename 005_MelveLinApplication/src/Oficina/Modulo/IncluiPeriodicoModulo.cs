/*
 * Drives the inclusion of a periodic service for a vehicle chassis through four public steps, each
 * creating its helper modules on the spot and keeping no state on the instance.
 * InicializaIncluiPeriodico loads the periodic items for the chassis and sets CalculaCicloVida.
 * VerificaInicializacaoServicoPeriodico decides whether to return nothing, an empty response or a
 * preset department panel. ValidaBotaoIncluirPeriodico checks the selected item and returns its
 * TipoRevisao as TipoRevisaoServico, the field IncluirTipoRevisao reads from its own request to
 * create the solicitation and possibly insert a kit. Failures reach the caller as BeltaroException
 * messages.
 */
using System;
using System.Linq;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Veiculo.Modulo;
using MelveLin.ExceptionManager;

namespace MelveLin.Application.Oficina.Modulo
{
    public class IncluiPeriodicoModulo : BaseModulo
    {
        /// <summary>
        /// CalculaCicloVida ends true when no items exist for the chassis today, or when at least
        /// one comma-separated code in request.Maodeobra matches no item; it ends false when every
        /// code matches or no codes were sent. Example: codes "A1, B2" against items A1 and C3: A1
        /// matches, B2 does not, so the flag is true and the table is narrowed to the A1 row.
        /// </summary>
        public IniciaInclusaPeriodicoResult InicializaIncluiPeriodico(IniciaInclusaPeriodico request)
        {
            var response = new IniciaInclusaPeriodicoResult();

            var calculaCicloVida = false;
            string[] maosDeObra = null;

            var ofiFichaPeriodicosModulo = new OfiFichaPeriodicosModulo();

            var retornoConsulta = ofiFichaPeriodicosModulo.BuscaPeriodicos(request.Chassi, DateTime.Now.Date);
            response.RetornoTabela = retornoConsulta.RetornoTabela;
            
            if (retornoConsulta.RetornoTabela.Any())
            {
                if (!string.IsNullOrEmpty(request.Maodeobra))
                {
                    maosDeObra = request.Maodeobra.Split(',');

                    calculaCicloVida = true;
                    // The flag is set to true for each code and cleared only on a match, so the
                    // first unmatched code leaves the loop with the flag still true.
                    foreach (var maodeobra in maosDeObra)
                    {
                        calculaCicloVida = true;
                        var maodeobraAtual = maodeobra.Trim();
                        foreach (var periodico in retornoConsulta.RetornoTabela)
                        {
                            if (maodeobraAtual == periodico.Maodeobra)
                            {
                                calculaCicloVida = false;
                                break;
                            }
                        }

                        if (calculaCicloVida)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // With no items the flag is true whatever codes were sent, and maosDeObra stays
                // null, so the empty table is returned unfiltered.
                calculaCicloVida = true;
            }

            // maosDeObra is assigned only when items exist and codes were sent, so filtering
            // happens only then; codes are trimmed again so " A1" matches "A1".
            if (maosDeObra != null)
            {
                response.RetornoTabela = retornoConsulta.RetornoTabela.Where(item => maosDeObra.Any(maodeobra => maodeobra.Trim() == item.Maodeobra)).ToList();
            }

            response.CalculaCicloVida = calculaCicloVida;
            return response;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure throws: department and seller when the
        /// panel is shown, then a selected item, then an existing revision for a positive contact,
        /// then Status 'P'. The null check must stay ahead of the Status read.
        /// </summary>
        public InclusaoPeriodicoResult ValidaBotaoIncluirPeriodico(InclusaoPeriodicoRequest request)
        {
            if (request.PainelDepartamentoVisible)
            {
                if (request.PainelDepartamentoVisible && (!request.Departamento.HasValue || !request.Vendedor.HasValue))
                {
                    throw new BeltaroException("Informe o Departamento e o Vendedor para continuar a operação!");
                }
            }

            if (request.RetornoTabela == null)
            {
                throw new BeltaroException("Nenhum serviço selecionado");
            }

            if (request.ContatoSelecionado.HasValue && request.ContatoSelecionado > 0)
            {
                var ofiModeloVeiculoModulo = new OfiFichaPeriodicosModulo();

                // A positive count for this Empresa, Revenda, chassis and contact blocks the
                // inclusion; a null or zero contact skips the query.
                if (ofiModeloVeiculoModulo.RetornaTipoRevisaoContato(request.Empresa, request.Revenda, request.Chassi, request.ContatoSelecionado.Value) > 0)
                {
                    throw new BeltaroException("Agendamento/Atendimento já possui uma revisão lançada.");
                }
            }

            if (request.RetornoTabela.Status != 'P')
            {
                throw new BeltaroException("Selecione um serviço pendente para continuar!");
            }

            return new InclusaoPeriodicoResult
            {
                Km = request.Km,
                TipoRevisaoServico = request.RetornoTabela.TipoRevisao,
                KmSelecionada = request.RetornoTabela.Kilometragem
            };
        }

        /// <summary>
        /// Returns null when VerificaCRP is false, the chassis is empty, or, with AbaAtendimento,
        /// no OS and a positive contact, revision services are already counted. Any other call
        /// returns a response that is filled only when the condition below holds and the parameter
        /// for Empresa and Revenda is 'S'.
        /// </summary>
        public InicializaServicoPeriodicoResult VerificaInicializacaoServicoPeriodico(VerificaInicializacaoServicoPeriodicoRequest request)
        {
            var response = new InicializaServicoPeriodicoResult();
            var agendaEntregaVeiculosModulo = new AgendaEntregaVeiculosModulo();
            var opcao = agendaEntregaVeiculosModulo.VerificaCRP(request.Empresa, null);

            if (!opcao)
            {
                return null;
            }

            if (string.IsNullOrEmpty(request.Chassi))
            {
                return null; 
            }

            var ofiCicloTabPeriodicosItensModulo = new OfiCicloTabPeriodicosItensModulo();
            int? qtdServicoRevisaoOS = null;

            if (!request.NroOs.HasValue && request.ContatoPesquisado.HasValue && request.ContatoPesquisado > 0 && request.AbaAtendimento)
            {
                qtdServicoRevisaoOS = ofiCicloTabPeriodicosItensModulo.RetornaQtdServicoRevisaoOS(request.Empresa, request.Revenda, (long)request.ContatoPesquisado, request.Chassi);

                if (qtdServicoRevisaoOS > 0)
                {
                    return null;
                }
            }

            // Example: NroOs 10, AbaAtendimento true, ContatoPesquisado 5 matches none of the
            // three alternatives, so an empty response is returned.
            if (!request.NroOs.HasValue || (request.AbaAtendimento && request.ContatoPesquisado == 0) || (!request.AbaAtendimento && request.ContatoPesquisado.HasValue && request.ContatoPesquisado > 0))
            {
                var cacParametroModulo = new CacParametroModulo();
                var cacParametroMostraRevisoesOS = cacParametroModulo.ObtemMostraRevisoesAberturaOS(request.Empresa, request.Revenda);

                if (cacParametroMostraRevisoesOS != null && cacParametroMostraRevisoesOS == 'S')
                {
                    // ContatoPesquisado can be null when NroOs is missing and no contact was
                    // searched. Then no contact is preset.
                    if (request.ContatoPesquisado.HasValue)
                    {
                        response.Contato = (long)request.ContatoPesquisado;
                    }
                    response.Chassi = request.Chassi;
                    response.PainelDepartamentoVisible = true;
                }
            }

            return response;
        }

        /// <summary>
        /// An unknown revision, or a service type still empty after falling back to the default for
        /// Empresa and Revenda, throws before anything is written.
        /// </summary>
        public string IncluirTipoRevisao(IncluiTipoRevisaoRequest request)
        {
            var ofiCicloTabPeriodicosItensModulo = new OfiCicloTabPeriodicosItensModulo();
            var infoTipoRevisao = ofiCicloTabPeriodicosItensModulo.RetornaInfoTipoRevisao(request.TipoRevisaoServico, request.Chassi);
            string tipoServico = string.Empty;
            if (infoTipoRevisao != null)
            {
                tipoServico = infoTipoRevisao.TipoServico;
                if (string.IsNullOrEmpty(tipoServico))
                {
                    var tipoServicoModulo = new OfiTipoServicoModulo();
                    tipoServico = tipoServicoModulo.ObterTipoServicoPadraoRevisao(request.Empresa, request.Revenda);
                }
                if (string.IsNullOrEmpty(tipoServico))
                {
                    throw new BeltaroException(
                                        "Tipo de Serviço padrão para revisões não cadastrado. \n                                        " + Environment.NewLine +
                                        " \n                                        Acesse Oficina > Cadastros > Tipos de Serviço e marque o padrão para revisões.");
                }
            }
            else
            {
                throw new BeltaroException(
                              "Serviço periódico não encontrado no cadastro de modelo de veículo. \n                                        " + Environment.NewLine +
                              " \n                                        Inclusão do serviço não realizada!");
            }

            var solicitacaoModel = new OfiSolicitacaoModel()
            {
                TipoServico = tipoServico,
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = request.ContatoSelecionado,
                DesSolicitacao = request.DesSolicitacao,
                RennotiaServiceMeasure = request.TipoSolXentry,
                DtaInclusao = DateTime.Now
            };

            // The solicitation is created before the kit step, so it stays in place whichever
            // string is returned.
            var ofiSolicitacaoModulo = new OfiSolicitacaoModulo();
            var nroSolicitacao = ofiSolicitacaoModulo.CriaRegistroOfiSolicitacao(solicitacaoModel);

            // infoTipoRevisao is non-null here because the null case threw above. Only the first
            // record from ObterManutencaoAtendimentoKit goes to InserirKit.
            if (!string.IsNullOrEmpty(infoTipoRevisao.Maodeobra))
            {
                if (infoTipoRevisao.Kit > 0)
                {
                    var ofiAtendimentoModulo = new OfiAtendimentoModulo();
                    var todasAsOSAbertas = ofiAtendimentoModulo.ObterManutencaoAtendimentoKit(request.Empresa, request.Revenda, request.ContatoSelecionado, nroSolicitacao, 28, (int)infoTipoRevisao.Kit);
                    if (todasAsOSAbertas.Any())
                    {
                        var atendimentoOficinaModulo = new AtendimentoOficinaModulo(null);
                        atendimentoOficinaModulo.InserirKit(todasAsOSAbertas.FirstOrDefault());

                        return $"Kits Inseridos com sucesso na Solicitacao: {nroSolicitacao}";
                    }

                    return "Kits/Servicos não incluídos";
                }
            }
            // Reached when the revision has no labour code or its Kit is not above zero.
            return "SelServicoForm";
        }
    }
}
