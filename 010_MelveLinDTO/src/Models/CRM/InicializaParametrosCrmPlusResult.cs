/*
 * Bundles the data returned when the CrmPlus parameters are set up. It holds a nullable Double, a
 * String, a CacParametroCompletoModel and an InicializaComponentesParametrosCrmPlusResult. The
 * second class is a flat set of Boolean flags, String captions, nullable counts and colour
 * strings. There is no logic in it, and ten captions start with fixed Portuguese texts.
 */
using System;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// None of the four properties is initialised, so a new instance has null in every one of them.
    /// </summary>
    public class InicializaParametrosCrmPlusResult
    {
        
        public Double? NotaMinimaAps { get; set; }
        public String TipoServicoAps { get; set; }
        /// <summary>
        /// The two nested models are independent objects, and either may be left null by whoever
        /// fills this result.
        /// </summary>
        public CacParametroCompletoModel ParametrosCrmPlus { get; set; }
        public InicializaComponentesParametrosCrmPlusResult ComponentesInicializadosParametrosCrmPlus { get; set; }
    }

    /// <summary>
    /// A new instance has every Boolean false and every String null, except the ten captions
    /// initialised further down.
    /// </summary>
    public class InicializaComponentesParametrosCrmPlusResult
    {
        public Boolean TabPesquisaCaixaVisivel { get; set; }
        public Boolean DbResgateNaoDevolverVisivel { get; set; }
        public String GrpLDMFAACaption { get; set; }
        public Boolean TstIntegraLeadsVWVisivel { get; set; }
        public Boolean CkbIntegraDigitroVisivel { get; set; }
        public String TstResgateCaption { get; set; }
        public String MinutosEncaminharContatoCaption { get; set; }
        public String IniciarContagemCaption { get; set; }
        public Boolean PainelOrigemIcarrosVisivel { get; set; }
        public Boolean GrpRegistroLigacaoHabilitado { get; set; }
        public String LabNomeClienteCaption { get; set; }
        /// <summary>
        /// The NroVeiculo and Aquisicao counts are nullable Int32, so null is distinct from 0.
        /// </summary>
        public Int32? NroVeiculoOutro { get; set; }
        public Int32? NroVeiculoPrata { get; set; }
        public Int32? AquisicaoOuro { get; set; }
        public Int32? AquisicaoPrata { get; set; }
        public Int32? NroVeiculoBronze { get; set; }
        public Int32? AquisicaoBronze { get; set; }
        /// <summary>
        /// Cor1 to Cor4 are free strings with no format enforced.
        /// </summary>
        public String Cor1 { get; set; }
        public String Cor2 { get; set; }
        public String Cor3 { get; set; }
        public String Cor4 { get; set; }
        public Boolean TstParametrosCAAFAAVisivel { get; set; }
        public Boolean TabCRMVisivel { get; set; }
        /// <summary>
        /// LabellNomeClienteCaption and LabNomeClienteCaption are separate properties, so setting
        /// one leaves the other null.
        /// </summary>
        public String LabellNomeClienteCaption { get; set; }
        public String GerPerTroCaption { get; set; }
        public String AgenCliCaption { get; set; }
        public Boolean SelrozoAPSNotaMinimaHabilitado { get; set; }
        public Boolean AbaSelrozoAPSVisivel { get; set; }
        public Boolean BotaoPopulaQuestionarioVisivel { get; set; }
        public Boolean CbxAberturaOsHabilitada { get; set; }
        public Boolean CbxInicioServicoHabilitada { get; set; }
        public Boolean CbxConclusaoOsHabilitada { get; set; }
        public Boolean CbxRecebimentoPecaHabilitada { get; set; }
        public Boolean CbxOrcamentoHabilitada { get; set; }
        public Boolean CbxVencimentoSeguroHabilitada { get; set; }
        public Boolean CbxRevisaoHabilitada { get; set; }
        public Boolean CbxAniversarioHabilitada { get; set; }
        public Boolean CbxRecallHabilitada { get; set; }
        public Boolean CbxAgendaOficinaHabilitada { get; set; }
        public Boolean LblAgendaOficinaHabilitada { get; set; }
        public Boolean EdtAgendaOficinaTempoHabilitada { get; set; }
        public Boolean CbxEntregaVeiculoHabilitada { get; set; }
        public Boolean LblEntregaVeiculoHabilitada { get; set; }
        /// <summary>
        /// This and the nine properties below start with fixed Portuguese texts. A caller can
        /// overwrite any of them, and assigning null replaces the default.
        /// </summary>
        public String DepartamentoResgateLabel { get; set; } = "Departamento do resgate";
        public String UsuarioResgateLabel { get; set; } = "Usuário do resgate";
        public String TempoLimiteUsuarioLabel { get; set; } = "Tempo (minutos) limite para o usuário do resgate entrar em contato com o cliente";
        public String BotaoResgateClienteProvidenciasCaption { get; set; } = "Habilitar botão para resgate de cliente na tela manutenção de providências";
        public String EnviarResgateGerenteCaption { get; set; } = "Enviar resgate para o gerente do usuário";
        public String AbaResgateAutomaticoCaption { get; set; } = "Resgate Automático";
        public String EnviarResgateDptoCaption { get; set; } = "Enviar resgate para usuário do mesmo departamento";
        public String FormaContatoResgateCaption { get; set; } = "Forma de contato a considerar para resgate";
        public String UsuariosNaoEnviamResgateCaption { get; set; } = "Usuários que não enviam contatos de resgate automaticamente";
        public String ResgateNaoDevolverCaption { get; set; } = "Não devolver contatos de resgate enquanto o vendedor não finalizar o atendimento.";
        /// <summary>
        /// These last five flags start false like every other Boolean here.
        /// </summary>
        public Boolean DbHorarioEntregaHabilitada { get; set; }
        public Boolean CkbOsInternaHabilitada { get; set; }
        public Boolean CkbOsExternaHabilitada { get; set; }
        public Boolean CkbOsGarantiaHabilitada { get; set; }
        public Boolean CkbOsRevisaoHabilitada { get; set; }
    }
}
