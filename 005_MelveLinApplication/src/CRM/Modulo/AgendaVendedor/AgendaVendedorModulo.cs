/*
 * Builds the settings a salesperson agenda screen needs for one company, store and user, and
 * reports whether that salesperson is currently marked with a release date.
 * ObterConfiguracoesGerais fills one AgendaVendedorConfiguracoesGeraisModel in stages. It draws on
 * the telephone central parameters, the store's brand fields, the user record, CAC and PEC
 * parameters, and permission checks on functions and menus. ObterAgendaVendedorStatus is separate
 * and reads only the salesperson's DTA_LIBERACAO. The helper modules in the fields are created
 * once per instance and shared by both methods; the two calls need no particular order.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Base;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.Model;
using MelveLin.Fabrica.Ralretor.Modulo;
using System;

namespace MelveLin.Application.CRM.Modulo.AgendaVendedor
{
    public class AgendaVendedorModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        private readonly GerRevendaModulo _gerRevendaModulo = new GerRevendaModulo();
        private readonly CacParametroModulo _cacParametroModulo = new CacParametroModulo();
        private readonly PecParametroModulo _pecParametroModulo = new PecParametroModulo();
        private readonly CentralTelefonicaModulo _centralTelefonicaModulo = new CentralTelefonicaModulo();


        public AgendaVendedorConfiguracoesGeraisModel ObterConfiguracoesGerais(int empresa, int revenda, int usuario)
        {
            GerUsuarioModulo gerUsuarioModulo = new GerUsuarioModulo();
            AgendaVendedorConfiguracoesGeraisModel retorno = new AgendaVendedorConfiguracoesGeraisModel();
            #region Central Telefonica

            // The user id is passed on; AtualizaParametros converts it to its salesperson record.
            var paramCentralTelefonica = _centralTelefonicaModulo.AtualizaParametros(new CentralTelefonicaConstructorModel { Empresa = empresa, Revenda = revenda, UsuarioVendedor = usuario });//parametro aceita usuario (e converte para vendedor) ou vendedor

            var usuarioAcessoFuncaoLigacoesChegada = _funcoesGerais.PermissaoFuncao(usuario, 152);
            // When the central is not active, none of the telephony flags or the extension number
            // are assigned here.
            if (paramCentralTelefonica.CentralAtiva)
            {
                // Only a positive extension number enables the call buttons. For example, Numero 0
                // sets every call flag to false and the extension value to null, and the calls tab
                // then shows only if the user has the permission checked above.
                var temRamal = paramCentralTelefonica.Ramal.Numero > 0;
                retorno.ExibirAbaLigacoesDigitro = (usuarioAcessoFuncaoLigacoesChegada || temRamal);
                retorno.ExibirBtnChamarCliente = temRamal;
                retorno.ExibirBtnChamarFila = temRamal;
                retorno.ExibirBtnConferencia = temRamal;
                retorno.ExibirOpcaoRealizarChamada = temRamal;
                retorno.HabilitarOpcaoChamarEsteNumero = temRamal;
                retorno.ValorPreencherRamalNumero = !temRamal ? (int?)null : paramCentralTelefonica.Ramal.Numero;
            }
            #endregion Central Telefonica

            #region Configuracao Marca (labels e valores da revenda)
            char tipoMarca = _gerRevendaModulo.ObterCampo<char>(empresa, revenda, "TIPO_MARCA");
            string marca = _gerRevendaModulo.ObterCampo<string>(empresa, revenda, "MARCA");
            // Any brand type other than 'Q' or 'T', including a default char, falls into the
            // vehicle labels.
            var mostrarAbaContatos = tipoMarca == 'Q' || tipoMarca == 'T';
            if (mostrarAbaContatos)
            {
                retorno.LabelAbaControleContato = "Controle de Contatos de Máquinas";
                retorno.LabelControleContatoCliente = "Máquinas do Cliente";
                retorno.LabelOrigemAtualizacaoKm = "Atualização H.";
            }
            else
            {
                retorno.LabelAbaControleContato = "Controle de Contatos de Veículos";
                retorno.LabelControleContatoCliente = "Veículos do Cliente";
                retorno.LabelOrigemAtualizacaoKm = "Atualização KM";
            }
            // If this lookup comes back null, empty or blank, the value falls back to
            // "empresa.revenda". For example, empresa 1 and revenda 3 give "1.3".
            string empresaRevenda = _funcoesGerais.VerificaEmpresaRevenda("", "ER", 20020, usuario, empresa);
            if (string.IsNullOrWhiteSpace(empresaRevenda))
            {
                empresaRevenda = $"{empresa}.{revenda}";
            }
            retorno.ValorPreencherControleContatoEmpresaRevenda = empresaRevenda;
            #endregion Configuracao Marca (labels e valores da revenda)
            #region Aba Ligacoes Telefonica
            // The nullable comparison is true only for 'S'; a null or any other value hides the
            // tab.
            retorno.ExibirAbaLigacoesTelefonicas = _cacParametroModulo.ObterCampo<char?>(empresa, revenda, "INTEGRACAO_CENTRAL_TELEFONICA") == 'S';
            #endregion Aba Ligacoes Telefonica

            // The user record is read once here, and most of the flags below compare one of its
            // char fields with 'S'.
            var geralUsuario = gerUsuarioModulo.ObterRegistroGerUsuario(new GerUsuarioBaseModel { Usuario = usuario });

            retorno.HabilitarAgendaTipoFrota = geralUsuario.HabilitarAgendaTipoFrota == 'S';
            retorno.ExibirAbaGeracaoAgenda = geralUsuario.HabilitarGeracaoAgenda == 'S';
            retorno.ExibirAbaControleContato = geralUsuario.HabilitarControleVeiculo == 'S';
            // Both conditions are needed: the fleet-agenda flag from the user record and at least
            // one of the two function permissions.
            retorno.ExibirAbaCarteiraClientes = retorno.HabilitarAgendaTipoFrota && (usuarioAcessoFuncaoLigacoesChegada || _funcoesGerais.PermissaoFuncao(usuario, (int)Funcao.CarteiraClientes));
            retorno.HabilitarSelecaoUsuario = geralUsuario.HabilitarSelecaoUsuario == 'S';
            retorno.ExibirOpcaoCompleta = geralUsuario.TipoBarraOpcao == 1;
            // This is an exact, case-sensitive string comparison combined with brand type 'A'.
            retorno.RennotiaAutomoveis = marca == "RENNOTIA" && tipoMarca == 'A';
            retorno.MostrarTelefone = geralUsuario.MostrarTelefone == 'S';
            retorno.MostrarCampanha = geralUsuario.MostrarCampanha == 'S';
            retorno.MostrarSeguroFinanc = geralUsuario.MostrarSeguroFinanc == 'S';
            retorno.HabilitarInfoConcorrente = geralUsuario.HabilitarInfoConcorrente == 'S';
            // This is true only when the hours parameter has a value (zero counts) and the user
            // also holds the reschedule permission.
            retorno.ReagendarContatosBloqueados = _cacParametroModulo.ObterCampo<int?>(empresa, revenda, "NRO_HORAS_BLOQUEIO_USU") != null && _funcoesGerais.PermissaoFuncao(usuario, (int)Funcao.ReagendarContatosBloqueados);
            retorno.ExibirContatosAgendadosVisualizarLegenda = marca == "RENA";
            retorno.ExisteVendedoresParticipandoFluxoLoja = new FatVendedorModulo().ExisteVendedoresParticipandoFluxoLoja(empresa, revenda);
            retorno.MostrarObjetivoVenda = _pecParametroModulo.ObterParametro(empresa, revenda, "MOSTRAR_OBJETIVO_VENDA");
            retorno.ExecutarManutencaoProvidencia = geralUsuario.TipoTelaManutencao == 'P';
            retorno.MostrarInfoVeiculo = geralUsuario.MostrarInfoVeiculo == 'S';
            retorno.MostrarInfoVeiculoPlac = geralUsuario.MostrarInfoVeiculoPlac == 'S';
            retorno.ManutencaoContatoSimplificada = geralUsuario.TipoManutencaoContato == 2;

            bool usaWCD = new LanreriaParametroModulo().UtilizaWCD(empresa, revenda);
            // The label depends only on the WCD parameter for this company and store.
            retorno.LabelResgatePerseguissao = usaWCD ? "Perseguição" : "Resgate";

            #region Consulta pagina fatCliente
            // The menu permissions are checked for this company, store and user with fixed menu
            // codes, and each code feeds exactly one property.
            retorno.PMenuCadastroCliente = _funcoesGerais.PermissaoMenu(55910, empresa, revenda, usuario);
            #endregion

            #region Consulta página cadPresentePromo
            retorno.PMenuContatosInteresses = _funcoesGerais.PermissaoMenu(20100, empresa, revenda, usuario);
            #endregion

            retorno.PMenuConsultaFichaSeguimento = _funcoesGerais.PermissaoMenu(70420, empresa, revenda, usuario);
            retorno.PMenuManutencaoFichaSeguimento = _funcoesGerais.PermissaoMenu(70430, empresa, revenda, usuario);

            #region Consulta página CacManutencaoPerfilEmpresa
            retorno.PMenuPainelAtendimentoCrm = _funcoesGerais.PermissaoMenu(20825, empresa, revenda, usuario);
            #endregion

            retorno.ExibirSomenteVendedoresEquipe = geralUsuario.Status == "G";

            var visualizarAgendaVendedorAsString = new GerUsuarioRevendaModulo().ObterCampo<string>(empresa, revenda, usuario, "VISUALIZAR_VENDEDORES");
            // This is true only when the stored value is exactly "S"; null, empty or any other
            // text gives false.
            retorno.VisualizarVendedores = (visualizarAgendaVendedorAsString == "S" && !string.IsNullOrEmpty(visualizarAgendaVendedorAsString));

            retorno.UsaPeriodoTroca = _cacParametroModulo.ObterCampo<char?>(empresa, revenda, "USA_PERIODO_TROCA") == 'S';

            // Only the function ids listed in this array are returned to the screen, so any new
            // function the screen checks has to be added here.
            retorno.FuncoesUsuario = UsuariosModulo.ObterListaFuncoes
            (
                usuario,
                new int[] { 18, 152, 164, 174, 279, 284, 293, 311, 336, 337, 354, 367, 385, 396, 543 }
);
            return retorno;
        }


        /// <summary>
        /// A DTA_LIBERACAO value gives Status "Ocupado" and RealizarChamadaOnTimeout false. A null
        /// value gives Status "Livre" and RealizarChamadaOnTimeout true. Each case also has its own
        /// title text.
        /// </summary>
        public AgendaVendedorStatusVendedorModel ObterAgendaVendedorStatus(int empresa, int revenda, int usuario)
        {
            var vendedorOciosoComDataLiberacao = new FatVendedorModulo().ObterCampo<DateTime?>(empresa, revenda, usuario, "DTA_LIBERACAO");
            var vendedorOcioso = vendedorOciosoComDataLiberacao.HasValue;
            return new AgendaVendedorStatusVendedorModel
            {
                RealizarChamadaOnTimeout = !vendedorOcioso,
                Status = vendedorOcioso ? "Ocupado" : "Livre",
                Titulo = vendedorOcioso ? "Agenda - Vendedor livre (Clique no botão Ocupado para colocá-lo em atendimento)" : "Agenda - Vendedor em atendimento (Clique no botão Livre para liberar)"
            };
        }


    }
}
