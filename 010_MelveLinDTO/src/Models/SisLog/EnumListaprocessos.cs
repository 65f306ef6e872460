/*
 * Assigns a numeric code and a Portuguese Description label to every log process, in three parts.
 * The first block is implicitly numbered from InfraBasico = 1 up to EnvioFulfillment = 36. Later
 * members set explicit values up to 92, leaving gaps such as 37 and 39. Between these sit aliases
 * that reuse existing numbers under other names, so an alias and its target are the same value.
 * Because values are shared, turning a number back into a name may yield either name, so compare
 * values rather than ToString results.
 */
namespace MelveLin.DTO.Models.SisLog
{
    using System.ComponentModel;

    /// <summary>
    /// Enumerador que contém a lista de processos válidos para o sistema de logs. Cada processo deve ter um número único, não repetido.
    /// </summary>
    /// <since>07/10/2019</since>
    public enum EnumListaProcessos
    {
        /// <summary>
        /// Members through EnvioFulfillment have no explicit value, so each is the previous one
        /// plus one: Login is 2, AtendimentoBalcao 3, and so on. Inserting or reordering a member
        /// here renumbers every later one up to 36.
        /// </summary>
        [Description("Infraestrutura básica")]
        InfraBasico = 1,

        [Description("Controle de acesso")]
        Login,

        [Description("Venda de Peças")]
        AtendimentoBalcao,

        [Description("Autoshop")]
        AutoShop,

        [Description("Integração Topmotive")]
        Topmotive,

        [Description("Integração Comlink")]
        Comlink,

        [Description("Interfaces de Aplicação")]
        IHM,

        [Description("Biblioteca de Logs")]
        SisLog,

        [Description("Trigger")]
        Trigger,

        [Description("Integração Uber")]
        Uber,

        [Description("API MelveLin")]
        MelveLin,

        [Description("Scania-Digital Dealer")]
        ScaniaDD,

        [Description("Scania-Cores")]
        ScaniaCores,

        [Description("Scania-WHI")]
        ScaniaWHI,

        /// <summary>
        /// ContaDigitalIntegrada is 15; OpenBanking and _StoneOpenBanking further down are other
        /// names for this same value.
        /// </summary>
        [Description("Conta Digital Integrada")]
        ContaDigitalIntegrada,

        [Description("Drabetix Service Book")]
        DrabetixSB,

        [Description("API Credere")]
        CredereIntegracao,

        [Description("Integração Datamart Obvavex")]
        IntegracaoDatamartObvavex,

        [Description("Integração Drabetix")]
        IntegracaoDrabetix,

        [Description("Integração BeltaroPromo")]
        BeltaroPromo,

        [Description("Integração SalesForce Hyundai")]
        IntegracaoSalesForceHyundai,

        [Description("eCommerce")]
        ECommerce,

        [Description("Pagar Me")]
        PagarMe,

        [Description("Movisis")]
        Movisis,

        [Description("Integração Autoservice VW")]
        IntegracaoAutoserviceVW,

        [Description("Integração OS RENNOTIA")]
        IntegracaoOsRENNOTIA,

        /// <summary>
        /// Lorneren is 27, a value also reached through ProcessosFabricaLorneren_IntegracaoLorneren
        /// and AAP_DIGITAL_APPOINTMENT.
        /// </summary>
        [Description("Lorneren Digital-Service")]
        Lorneren,

        [Description("Integração Renault RDCS ")]
        IntegracaoRenaultRDCS,

        [Description("Execute Process")]
        ExecuteProcess,

        [Description("Envio MBCV RENNOTIA")]
        EnvioMbcvRennotia,

        [Description("Campanhas Selrozo")]
        CampanhasSelrozo,

        [Description("Integração Deps")]
        IntegracaoDeps,

        [Description("Integração Renault Renew ")]
        IntegracaoRenaultRenew,

        [Description("Integração Leads RENNOTIA")]
        IntegracaoLeadsRennotia,

        [Description("Scania-Scrm")]
        ScaniaScrm,

        /// <summary>
        /// EnvioFulfillment closes the implicit run at 36; ConciliacaoContaLorneren2R then jumps to
        /// an explicit 38, so 37 belongs to no member.
        /// </summary>
        [Description("Fulfillment")]
        EnvioFulfillment,

        [Description("Conciliação Conta Lorneren 2R")]
        ConciliacaoContaLorneren2R = 38,

        /// <summary>
        /// Explicit 40 leaves 39 unassigned; likewise the next three members skip 41 to 44, 46 to
        /// 48, and 50 and 51.
        /// </summary>
        [Description("Garantia Clara-RENNOTIA")]
        GarantiaClaraRennotia = 40,

        [Description("Integração Renault LGPD e DMSDI")]
        RenaultLgpdDmsdi = 45,

        [Description("Integração OS RENNOTIA MBCV - VANS")]
        IntegracaoOSMBCVRennotia = 49,

        [Description("Transmissão Arquivos GM por Api")]
        GmTransmissaoArquivosApi = 52,

        /// <summary>
        /// RenaultPlrApi is 53; from here to FABR_SCANIA = 68 the explicit values run without gaps.
        /// </summary>
        [Description("Integração Renault PLR Api")]
        RenaultPlrApi = 53,

        [Description("Métodos gerais")]
        MetodosGerais = 54,

        [Description("Faturamento")]
        Faturamento = 55,

        [Description("Fiscal")]
        Fiscal = 56,

        [Description("Nota Fiscal")]
        Nota_Fiscal = 57,

        [Description("ICMS Substituição Tributária")]
        IcmsSt = 58,

        [Description("Geral")]
        Geral = 59,

        [Description("Gerência de itens")]
        GerenciaItens = 60,

        [Description("Aprovação de solicitações")]
        AprovacaoSolicitacaoAprovacao = 61,

        /// <summary>
        /// MelveLinProcesso (62) is a separate value from MelveLin (11).
        /// </summary>
        [Description("Fila de processos MelveLin")]
        MelveLinProcesso = 62,

        [Description("Peças")]
        Pecas = 63,

        [Description("Sistema")]
        Sistema = 64,

        [Description("Segurança")]
        Seguranca = 65,

        [Description("Web")]
        WEB = 66,

        [Description("Console API")]
        ConsoleApi = 67,

        /// <summary>
        /// FABR_SCANIA (68) is the highest number before the alias block; the next new process,
        /// Financeiro, continues at 69.
        /// </summary>
        [Description("Fábrica Scania")]
        FABR_SCANIA = 68,
        /// <summary>
        /// The open banking WebSocket and API logs are the Conta Digital Integrada process.
        /// </summary>
        OpenBanking = ContaDigitalIntegrada,
        /// <summary>
        /// The Lorneren integration service (Digital Appointment Center) logs under the Lorneren
        /// Digital-Service process.
        /// </summary>
        ProcessosFabricaLorneren_IntegracaoLorneren = Lorneren,

        /// <summary>
        /// Names the callers use for processes listed above.
        /// </summary>
        [Description("Lorneren Digital-Service")]
        AAP_DIGITAL_APPOINTMENT = Lorneren,
        /// <summary>
        /// Each alias from here to Peca repeats its target's Description text, so the alias and the
        /// process it names carry the same label; none of these aliases adds a new number.
        /// </summary>
        [Description("Integração Uber")]
        INTEGRACAO_UBER = Uber,
        [Description("Integração Uber")]
        Parceria_Uber = Uber,
        [Description("Integração Renault PLR Api")]
        PlrApi = RenaultPlrApi,
        [Description("Scania-Scrm")]
        Fabrica_Scania_Scrm_ClienteEnvio = ScaniaScrm,
        [Description("Scania-WHI")]
        ServicoWHI = ScaniaWHI,
        [Description("Scania-Digital Dealer")]
        ApagarAgendamentoDD = ScaniaDD,
        [Description("Conta Digital Integrada")]
        _StoneOpenBanking = ContaDigitalIntegrada,
        [Description("Conciliação Conta Lorneren 2R")]
        LornerenConciliacaoContaLorneren = ConciliacaoContaLorneren2R,
        [Description("Garantia Clara-RENNOTIA")]
        SGGarantiaClara = GarantiaClaraRennotia,
        [Description("Integração Leads RENNOTIA")]
        INTEGRACAO_FABRICA_RENNOTIA_LEADS = IntegracaoLeadsRennotia,
        [Description("Integração BeltaroPromo")]
        BeltaroPromoMotor = BeltaroPromo,
        /// <summary>
        /// Peca equals Pecas (63), so the two compare equal, and a switch cannot list both as case
        /// labels because that would duplicate a constant.
        /// </summary>
        [Description("Peças")]
        Peca = Pecas,

        // codes made out: no file shows them; set to the database's values
        [Description("Financeiro")]
        Financeiro = 69,

        /// <summary>
        /// From Financeiro on, every member has an explicit value. An unvalued member placed right
        /// after an alias would instead take the alias's value plus one, for example 64 after Peca,
        /// silently becoming another name for Sistema.
        /// </summary>
        [Description("Financeiro Stone")]
        _FinStone = 70,

        [Description("Cobrança")]
        FinCobranca = 71,

        [Description("Recebimento por maquinetas")]
        FinReceberMaquinetas = 72,

        [Description("Integração Contábil")]
        IntegracaoContabil = 73,

        [Description("Tomada de orçamento")]
        TOMADAORCAMENTO = 74,

        [Description("Seleção de peças")]
        SelecaoDePecas = 75,

        [Description("Manutenção de dados SPP - inclusão de item")]
        PECAS_MANUTENCAO_DADOS_SPP_INSERTITEM = 76,

        [Description("Faturamento de peças")]
        FATURAMENTO_PECAS = 77,

        [Description("Orçamento")]
        Orcamento = 78,

        [Description("Acerto de estoque")]
        j_AcertaEstoque = 79,

        [Description("Atualização de saldos")]
        AtualizarSaldos = 80,

        [Description("Oficina")]
        OFICINA = 81,

        [Description("Oficina - abertura de ordem de serviço")]
        OFICINA_ABRIR_ORDERM_DE_SERVICO = 82,

        [Description("ASP.NET Core")]
        ASPNETCore = 83,

        [Description("Sem referência")]
        Sem_Referencia = 84,

        [Description("Job")]
        JOB = 85,

        [Description("Notificações PopUp Hub")]
        NotificationPopUpHub = 86,

        [Description("Integração Mobile Scania")]
        Integracao_Mobile_Scania = 87,

        [Description("Scania OS")]
        SCANIA_OS = 88,

        [Description("Jornal protocolado WHI")]
        JornalProtocolado = 89,

        [Description("Consulta de leads")]
        CONLEAD = 90,

        [Description("Integração Flash")]
        INTEGRACAO_FLASH = 91,

        /// <summary>
        /// API_MUVSTOK at 92 is the highest number; 69 to 92 run without gaps, so the next free
        /// number above them is 93.
        /// </summary>
        [Description("API Muvstok")]
        API_MUVSTOK = 92,


    }
}
