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
        /// Members up to EnvioFulfillment take implicit values counted from 1 by position, so
        /// inserting one renumbers all later processes. The header comment requires each process
        /// number to be unique.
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

        [Description("Fulfillment")]
        EnvioFulfillment,

        /// <summary>
        /// From here on values are set explicitly with gaps. The numbers between them are not
        /// declared here, so check that a new explicit value does not collide with an implicit one
        /// above.
        /// </summary>
        [Description("Conciliação Conta Lorneren 2R")]
        ConciliacaoContaLorneren2R = 38,

        [Description("Garantia Clara-RENNOTIA")]
        GarantiaClaraRennotia = 40,

        [Description("Integração Renault LGPD e DMSDI")]
        RenaultLgpdDmsdi = 45,

        [Description("Integração OS RENNOTIA MBCV - VANS")]
        IntegracaoOSMBCVRennotia = 49,

        [Description("Transmissão Arquivos GM por Api")]
        GmTransmissaoArquivosApi = 52,

        /// <summary>
        /// Explicit value; the next process needs a number not yet used in this list.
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


    }
}
