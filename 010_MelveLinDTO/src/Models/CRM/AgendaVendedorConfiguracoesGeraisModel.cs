/*
 * Bundles the settings a seller-schedule screen reads: boolean switches to show or enable tabs,
 * buttons and panels, text labels for several fields, and an optional number to prefill. Every
 * member is a plain auto-property with no logic, so each stays false, null or zero until whoever
 * builds the model assigns it. The functions list reuses the user-registration response type, so a
 * consumer can check which functions the list contains.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.CRM;

public class AgendaVendedorConfiguracoesGeraisModel
{
    public bool ExibirAbaLigacoesDigitro { get; set; }
    public bool ExibirBtnChamarCliente { get; set; }
    public bool ExibirBtnChamarFila { get; set; }
    public bool ExibirBtnConferencia { get; set; }

    public bool ExibirOpcaoRealizarChamada { get; set; }
    /// <summary>
    /// Nullable, so "no value to prefill" stays distinct from a prefilled zero.
    /// </summary>
    public int? ValorPreencherRamalNumero { get; set; }
    public bool HabilitarOpcaoChamarEsteNumero { get; set; }
    public string LabelAbaControleContato { get; set; }
    public string LabelControleContatoCliente { get; set; }
    public string LabelOrigemAtualizacaoKm { get; set; }
    public string ValorPreencherControleContatoEmpresaRevenda { get; set; }
    public bool ExibirAbaLigacoesTelefonicas { get; set; }
    public bool HabilitarAgendaTipoFrota { get; set; }
    public bool ExibirAbaGeracaoAgenda { get; set; }
    public bool ExibirAbaControleContato { get; set; }
    public bool ExibirAbaCarteiraClientes { get; set; }
    public bool HabilitarSelecaoUsuario { get; set; }
    public bool ExibirOpcaoCompleta { get; set; }
    public bool RennotiaAutomoveis { get; set; }
    public bool MostrarTelefone { get; set; }
    public bool MostrarCampanha { get; set; }
    public bool MostrarSeguroFinanc { get; set; }
    public bool ReagendarContatosBloqueados { get; set; }
    public bool HabilitarInfoConcorrente { get; set; }
    public bool ExibirContatosAgendadosVisualizarLegenda { get; set; }
    public bool ExisteVendedoresParticipandoFluxoLoja { get; set; }
    public bool ExecutarManutencaoProvidencia { get; set; }
    public bool MostrarObjetivoVenda { get; set; }
    public bool MostrarInfoVeiculo { get; set; }
    public bool MostrarInfoVeiculoPlac { get; set; }
    public bool ManutencaoContatoSimplificada { get; set; }
    public string LabelResgatePerseguissao { get; set; }
    /// <summary>
    /// The PMenu-prefixed flags are separate booleans; nothing here derives one from another or
    /// from the other switches.
    /// </summary>
    public bool PMenuCadastroCliente { get; set; }
    public bool PMenuContatosInteresses { get; set; }
    public bool PMenuConsultaFichaSeguimento { get; set; }
    public bool PMenuManutencaoFichaSeguimento { get; set; }
    public bool PMenuPainelAtendimentoCrm { get; set; }
    public bool ExibirSomenteVendedoresEquipe { get; set; }
    public bool VisualizarVendedores { get; set; }
    public bool UsaPeriodoTroca { get; set; }

    /// <summary>
    /// Stays null unless it is assigned, so code that enumerates it has to handle a null list.
    /// </summary>
    public List<RespostaFuncao> FuncoesUsuario { get; set; }
}
