/*
 * Computes the enable and visibility flags of a ControleAbasDmsOficina for one usuario, empresa
 * and revenda, from function permissions, menu permissions and the Marca stored for the revenda,
 * then derives the starting route from them. Each menu Enabled flag is an OR of its tab flags, so
 * tab flags are set first. DeterminarRotaAcessar reads the finished object, so every flag it
 * checks must be assigned before it runs.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using Task = System.Threading.Tasks.Task;
using T = System.Threading.Tasks.Task;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Geral;

namespace MelveLin.Application.Oficina.Modulo
{
    public class InicializacaoDmsOfiModulo : BaseModulo
    {
      /// <summary>
      /// Chains to the other constructor with null, so BaseModulo receives no context from this
      /// overload.
      /// </summary>
      public InicializacaoDmsOfiModulo() : this(null)
            {

            }
        public InicializacaoDmsOfiModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }
        public InicializaDmsOficinaResponse Inicializa(int empresa, int revenda, int usuario)
        {
            var controleTabs = new ControleAbasDmsOficina();
            var GerRevendaModulo = new GerRevendaModulo();

            // The result is cast to CodEmpresaRevendaModel; only its Marca is used, for the two
            // brand-dependent visibility flags below.
            var revenda_x_empresa_x_marca = ((CodEmpresaRevendaModel)GerRevendaModulo.ObterDadosMarca(empresa, revenda));
            string marca = revenda_x_empresa_x_marca.Marca;

            FuncoesGerais funcoesGerais = new FuncoesGerais();

            // PermissaoFuncao checks a function id for the user alone, while PermissaoMenu checks
            // a fixed menu number against empresa, revenda and usuario.
            controleTabs.TabReceptivoEnabled = funcoesGerais.PermissaoFuncao(usuario, (int)FuncionalidadeOfiAgendamento.Receptivo);
            controleTabs.TabAgendaEnabled = funcoesGerais.PermissaoFuncao(usuario, (int)FuncionalidadeOfiAgendamento.Agenda);
            controleTabs.TabConsultaAvancadaEnabled = funcoesGerais.PermissaoMenu(70100, empresa, revenda, usuario);
            controleTabs.TabContatosAndamentoEnabled = funcoesGerais.PermissaoFuncao(usuario, (int)FuncionalidadeOfiAgendamento.ContatosAndamento);
            controleTabs.TabProspeccaoEnabled = funcoesGerais.PermissaoFuncao(usuario, (int)FuncionalidadeOfiAgendamento.Prospeccao);
            controleTabs.TabPresencialEnabled = funcoesGerais.PermissaoFuncao(usuario, (int)FuncionalidadeOfiAgendamento.Presencial);
            // Uses the same function id as TabContatosAndamentoEnabled, so the two flags always
            // agree.
            controleTabs.TabAcompanhamentoEnabled = funcoesGerais.PermissaoFuncao(usuario, (int)FuncionalidadeOfiAgendamento.ContatosAndamento);

            controleTabs.MenuAgendamentoEnabled = 
                controleTabs.TabAcompanhamentoEnabled || controleTabs.TabPresencialEnabled || 
                controleTabs.TabProspeccaoEnabled || controleTabs.TabContatosAndamentoEnabled ||
                controleTabs.TabConsultaAvancadaEnabled || controleTabs.TabAgendaEnabled || 
                controleTabs.TabReceptivoEnabled;

            controleTabs.MenuPreparacaoEnabled = funcoesGerais.PermissaoFuncao(usuario, (int)FuncionalidadeOfiPreparacaoAtendimento.PreparacaoAtendimento);

            controleTabs.TabAtendimentoRecepcaoEnabled = funcoesGerais.PermissaoMenu(70200, empresa, revenda, usuario);
            controleTabs.TabAgendaRecepcaoEnabled = funcoesGerais.PermissaoFuncao(usuario, (int)FuncionalidadeOfiRecepcaoVeiculo.Agenda);

            controleTabs.MenuRecepcaoEnabled = controleTabs.TabAtendimentoRecepcaoEnabled || controleTabs.TabAgendaRecepcaoEnabled;

            controleTabs.TabOrdemServicoEnabled = funcoesGerais.PermissaoMenu(70780, empresa, revenda, usuario);
            controleTabs.TabRequisicaoEnabled = funcoesGerais.PermissaoFuncao(usuario, (int)FuncionalidadeOfiExecucao.Requisicao);
            controleTabs.TabCDTEnabled = funcoesGerais.PermissaoMenu(71030, empresa, revenda, usuario);

            // Only the OS and CDT tabs feed MenuExecucaoEnabled; TabRequisicaoEnabled is not part
            // of it.
            controleTabs.MenuExecucaoEnabled = controleTabs.TabOrdemServicoEnabled || controleTabs.TabCDTEnabled;

            controleTabs.MenuControleQualidadeEnabled = funcoesGerais.PermissaoFuncao(usuario, (int)FuncionalidadeOfiControleQualidade.ChecklistEntrega);


            // Brand checks compare Marca with an exact string match, so any difference in case or
            // spacing gives the other result.
            controleTabs.MenuEntregaVisible = marca != "RENNOTIA";

            controleTabs.TabTorreControleEnabled = funcoesGerais.PermissaoMenu(70890, empresa, revenda, usuario);
            controleTabs.TabQuadroAgendamentosEnabled = funcoesGerais.PermissaoFuncao(usuario, (int)FuncionalidadeOfiEntregaVeiculo.QuadroAgendamento);

            controleTabs.MenuEntregaEnabled = controleTabs.TabTorreControleEnabled || controleTabs.TabQuadroAgendamentosEnabled;

            controleTabs.TabParametrosVWVisible = marca == "VW";

            controleTabs.MenuGestaoEnabled = funcoesGerais.PermissaoFuncao(usuario, (int)FuncionalidadeOfiGestao.ParametrosOfi);
            // The gestao menu is visible exactly when TabParametrosVWVisible is false; its Enabled
            // flag does not depend on the brand.
            controleTabs.MenuGestaoVisible = !controleTabs.TabParametrosVWVisible;
            
            var activeRoute = DeterminarRotaAcessar(controleTabs);

            return new InicializaDmsOficinaResponse
            {
                ControleTabs = controleTabs,
                ActiveRoute = activeRoute
            };
        }

        /// <summary>
        /// Returns the route of the first set flag in a fixed priority order, agenda tabs first and
        /// gestao last, or "sem-permissao" when none is set. Only Enabled flags are read, so
        /// visibility plays no part. Example: a user with only TabProspeccaoEnabled and
        /// TabOrdemServicoEnabled gets "oficina/agendamento/ativo", as prospeccao is checked first.
        /// </summary>
        private string DeterminarRotaAcessar(ControleAbasDmsOficina controleTabs)
        {
            if (controleTabs.TabReceptivoEnabled)
            {
                return "oficina/agendamento/receptivo";
            }
            if (controleTabs.TabAgendaEnabled)
            {
                return "oficina/agendamento/agenda";
            }
            if (controleTabs.TabConsultaAvancadaEnabled)
            {
                return "oficina/agendamento/consulta-avancada";
            }
            if (controleTabs.TabContatosAndamentoEnabled)
            {
                return "oficina/agendamento/contatos-andamento";
            }
            if (controleTabs.TabProspeccaoEnabled)
            {
                return "oficina/agendamento/ativo";
            }
            if (controleTabs.TabPresencialEnabled)
            {
                return "oficina/agendamento/presencial";
            }
            if (controleTabs.TabAcompanhamentoEnabled)
            {
                return "oficina/agendamento/acompanhamento";
            }
            if (controleTabs.MenuPreparacaoEnabled)
            {
                return "oficina/preparacao-atendimento";
            }
            if (controleTabs.TabAtendimentoRecepcaoEnabled)
            {
                return "oficina/recepcao-veiculo/atendimento";
            }
            if (controleTabs.TabAgendaRecepcaoEnabled)
            {
                return "oficina/recepcao-veiculo/agenda";
            }
            if (controleTabs.MenuRecepcaoEnabled)
            {
                return "oficina/recepcao-veiculo";
            }
            if (controleTabs.TabOrdemServicoEnabled)
            {
                return "oficina/execucao-servico/ordem-servico";
            }
            if (controleTabs.TabRequisicaoEnabled)
            {
                return "oficina/execucao-servico/requisicao";
            }
            if (controleTabs.TabCDTEnabled)
            {
                return "oficina/execucao-servico/cdt";
            }
            if (controleTabs.MenuExecucaoEnabled)
            {
                return "oficina/execucao-servico";
            }
            if (controleTabs.MenuControleQualidadeEnabled)
            {
                return "oficina/controle-qualidade/checklist-entrega";
            }
            if (controleTabs.TabTorreControleEnabled)
            {
                return "oficina/entrega-veiculo/torre-controle";
            }
            if (controleTabs.TabQuadroAgendamentosEnabled)
            {
                return "oficina/entrega-veiculo/quadro-agendamentos";
            }
            if (controleTabs.MenuGestaoEnabled)
            {
                return "oficina/gestao";
            }
            return "sem-permissao";
        }
    }
}
