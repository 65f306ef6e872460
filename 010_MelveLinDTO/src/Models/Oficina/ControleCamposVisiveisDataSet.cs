/*
 * Carries the on/off state of the fields, buttons, tabs and grids of a screen, plus one tab title,
 * as plain properties with no logic. RetornaDataSet holds it as CamposVisiveis next to
 * RetornoVariaveis. Several flags here share a name stem with a value there, such as
 * LANRERIAAnomalia with LANRERIAAnomaliaCod and LANRERIAAnomaliaDesc. Each bool starts false, so a
 * flag the producer never sets reads exactly like one switched off.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ControleCamposVisiveisDataSet
    {
        /// <summary>
        /// The LANRERIA-prefixed flags switch the warranty fields, such as main labor, anomaly and
        /// diagnosis, as one group.
        /// </summary>
        public bool LANRERIATipoGarantia { get; set; }
        public bool FCAMOPrincipal { get; set; }
        public bool LANRERIABtnMOPrincipal { get; set; }
        public bool LANRERIALocalInconv { get; set; }
        public bool LANRERIAAnomalia { get; set; }
        public bool LANRERIASubsMotor { get; set; }
        public bool LANRERIADiagnostico { get; set; }
        public bool LANRERIACompReg { get; set; }
        public bool LANRERIARespCompDiag { get; set; }
        public bool LANRERIADtaAcompanhamento { get; set; }
        public bool LANRERIAFabComunic { get; set; }
        public bool LANRERIARespFabComunic { get; set; }
        public bool LANRERIADtaFabComunic { get; set; }
        public bool PaginaManutencao { get; set; }

        public bool LANRERIASolicitaAutorizacaoHabilitado { get; set; }
        public bool AlertaGarantiaFabricaRalretor { get; set; }
        public bool BtnCancela { get; set; }
        public bool GridDTC { get; set; }
        public bool CheckBoxVeiculoEntregue { get; set; }
        public bool DtaEntregaVeiculo { get; set; }
        public bool BtnAlteraVendedor { get; set; }
        public bool Departamento { get; set; }
        public bool VendedorA { get; set; }
        public bool RG { get; set; }
        public bool ImprimirOSSaidaBraritia { get; set; }
        /// <summary>
        /// The franchise department flags come in sets: DepServicoFranquia and DepPecasFranquia
        /// each have a Ser and a Limpa twin. Each also shares its name with a string member of
        /// RetornoVariaveis, so a rename has to be made in both classes.
        /// </summary>
        public bool DepServicoFranquia { get; set; }
        public bool SerDepServicoFranquia { get; set; }
        public bool DepPecasFranquia { get; set; }
        public bool SerDepPecasFranquia { get; set; }
        public bool TotalFaturado { get; set; }
        public bool DepDebtoPecas { get; set; }
        public bool LimpaDepServicoFranquia { get; set; }
        public bool LimpaDepPecasFranquia { get; set; }
        public bool ChkCortesia { get; set; }
        public bool ChkGarantiaBalcao { get; set; }
        public bool ChkRevisaoNaMedida { get; set; }
        public bool BotaoConsentimentoValvivia { get; set; }
        public bool RadioMelhorPeriodoHabilitado { get; set; }
        public bool MelhorPeriodoHabilitado { get; set; }
        /// <summary>
        /// HorarioHabilitado and PessoaContatoHabilitado share their stems with Horario and
        /// PessoaContato in RetornoVariaveis, and the two Radio flags share theirs with
        /// RadioMelhorPeriodo and RadioMelhorTelefone there.
        /// </summary>
        public bool HorarioHabilitado { get; set; }
        public bool PessoaContatoHabilitado { get; set; }
        public bool RadioMelhorTelefoneHabilitado { get; set; }
        /// <summary>
        /// The three Ddd and three Telefone flags are numbered to match the Ddd1 to Ddd3 and
        /// Telefone1 to Telefone3 strings of RetornoVariaveis; each numbered flag is set on its
        /// own.
        /// </summary>
        public bool Ddd1Habilitado { get; set; }
        public bool Ddd2Habilitado { get; set; }
        public bool Ddd3Habilitado { get; set; }
        public bool Telefone1Habilitado { get; set; }
        public bool Telefone2Habilitado { get; set; }
        public bool Telefone3Habilitado { get; set; }
        public bool GrpAgregaDesagrega { get; set; }
        public bool BtnSolicitaCorrida { get; set; }
        public bool BtnEmitirNFSaida { get; set; }
        public bool AbaXentryOS { get; set; }
        public bool AbaApontamentoMultServicos { get; set; }
        public bool IntegracaoVw { get; set; }
        public bool BtnElsaProVisivel { get; set; }
        public bool ContatoElsaVisivel { get; set; }
        public bool LabelContatoElsaProVisivel { get; set; }
        public bool RadioStatusWarILSVisivel { get; set; }
        public bool CheckStatusEnvio { get; set; }
        public bool DescricaoDetalhada4911Visivel { get; set; }
        public bool MediaFotoAudiouVideoVisivel { get; set; }
        public bool AbaAutoServiceVWVisivel { get; set; }
        public bool LabelNroDissVWVisivel { get; set; }
        /// <summary>
        /// TituloAbaIntegracaoVw is the only member that is not a bool; it starts null, so a
        /// consumer must allow for a missing title.
        /// </summary>
        public string TituloAbaIntegracaoVw { get; set; }
        /// <summary>
        /// From here the names begin with a lower-case letter, and any code or mapping that finds
        /// members by name must keep that casing.
        /// </summary>
        public bool btnSubOrdemVisivel { get; set; }
        public bool btnIntegrarHabilitado { get; set; }
        public bool btnAlteraClienteHabilitado { get; set; }
        public bool edtDtaPrometidaHabilitado { get; set; }
        public bool btnImprimeOSHabilitado { get; set; }
        public bool edtNroViradaHabilitado { get; set; }
        public bool btnReprocessarHabilitado { get; set; }
        public bool btnAtualizaSAGAHabilitado { get; set; }
        public bool btnExcluiSAGAHabilitado { get; set; }
        public bool btnReenviaSGHabilitado { get; set; }
        public bool btnExcluiSGHabilitado { get; set; }
        public bool btnEnviaSAGAHabilitado { get; set; }
        public bool DepartamentoOutraRevenda1 { get; set; }
        public bool PoliticaPrecoHabilitado { get; set; }
    }
}
