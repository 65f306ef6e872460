namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// A yes/no flag as the char the 'S'/'N' columns hold; (char) compares with the column, (int) with its code.
    /// </summary>
    public enum BeltaroSimNao
    {
        Sim = 'S',
        Nao = 'N'
    }

    /// <summary>
    /// The Rennotia parts price policy, numbered as its name (0 to 4).
    /// </summary>
    public enum PoliticaPrecoPecaEnum
    {
        PoliticaPreco0 = 0,
        PoliticaPreco1 = 1,
        PoliticaPreco2 = 2,
        PoliticaPreco3 = 3,
        PoliticaPreco4 = 4
    }

    /// <summary>
    /// The CodigoOrigem of a workshop kit or part line: which screen or channel it came from.
    /// </summary>
    public enum OrigemAtendimento
    {
        // codes made out: no file shows them; set to the database's values
        Oficina = 101,
        OficinaAgendamento = 102,
        Repair = 103,
        OficinaDadosComplementares = 104,
        AutoShopSelecaoPecas = 105,
        AutoShopServicos = 106,
        AutoShopAgendamento = 107
    }

    /// <summary>
    /// The check-in modes as ManterCheckinRequestModel.Modo holds them ("I" inclusion, "A" change, as
    /// CheckinOficinaMetodosModulo compares).
    /// </summary>
    public static class OfiCheckinBase
    {
        public const string MODO_INCLUSAO = "I";
        public const string MODO_ALTERACAO = "A";
    }

    /// <summary>
    /// The check-in mode as the char ConsultorHorariosAgendaMelveLinRequest.Modo holds ('A' is the change mode it sets).
    /// </summary>
    public enum OfiCheckinModoEnum
    {
        Inclusao = 'I',
        Alteracao = 'A'
    }

    /// <summary>
    /// Which end of a consultant's schedule interval is asked for (ConsultorHorariosAgendaMelveLinRequest.Tipo).
    /// </summary>
    public enum OfiIntervaloAgendaTipoEnum
    {
        // codes made out: no file shows them; set to the database's values
        Inicial = 'I',
        Final = 'F'
    }

    /// <summary>
    /// OFI_SOLICITACAO.TIPO_SERVICO_OS letters, as chars to compare with OfiSolicitacaoModel.TipoServicoOs.
    /// </summary>
    public static class OfiTipoServicoOS
    {
        public const char OSExterna = 'E';
        public const char OSInterno = 'I';
        public const char OSGarantia = 'G';
        public const char OSRevisao = 'R';
    }

    /// <summary>
    /// The FAT_PESSOA_JURIDICA tax incidence flags (INCIDE_CSLL, INCIDE_PIS_ST, INCIDE_COFINS_ST): 'S' is retained.
    /// </summary>
    public static class ServPessoaJuridicaEnums
    {
        public enum Tributacao
        {
            Retido = 'S'
        }
    }

    /// <summary>
    /// The visit situation ObterSituacaoDoAtendimento reads (OfiAtendimentoModulo: 7 frente de caixa, 8 cancelled,
    /// 9 closed).
    /// </summary>
    public enum OfiSituacaoAtendimentoEnum
    {
        FRENTE_DE_CAIXA = 7,
        CANCELADO = 8,
        FINALIZADO = 9
    }

    /// <summary>
    /// OFI_PECA_SOLICITADA.SITUACAO (OfiPecaSolicitadaModulo: 1 Sol., 2 Orc., 3 S/Est., 4 Ped., 9 Aloc.).
    /// </summary>
    public enum SituacaoSolicitacaoOficina
    {
        PENDENTE = 1,
        ORCADA = 2,
        // codes made out: no file shows them; set to the database's values
        REQUISITADA = 9
    }

    /// <summary>
    /// OFI_PECA_SOLICITADA.SITUACAO of a quoted item (2 Orc.).
    /// </summary>
    public enum OfiSituacaoItem
    {
        Orcada = 2,
        // codes made out: no file shows them; set to the database's values
        Emergencia = 5
    }

    /// <summary>
    /// OFI_PECA_SOLICITADA.SITUACAO a part line gets when it is placed (1 Sol., 4 Ped., 9 Aloc.).
    /// </summary>
    public enum EnumSitucaoITOfi
    {
        Pendente = 1,
        // codes made out: no file shows them; set to the database's values
        Providencia = 4,
        Estoque = 9
    }

    /// <summary>
    /// OFI_PECA_SOLICITADA.SITUACAO (1 Sol., 4 Ped., 9 Aloc.).
    /// </summary>
    public enum SituacaoPecaSolicitada
    {
        // codes made out: no file shows them; set to the database's values
        PendenteComprador = 4,
        Alocada = 9
    }

    /// <summary>
    /// OFI_PECA_SOLICITADA.SITUACAO of a new part line (1 Sol.); below 2 or a direct sale allocates nothing.
    /// </summary>
    public enum eSituacaoPecaOfi
    {
        Solicitada = 1,
        // codes made out: no file shows them; set to the database's values
        VendaDireta = 6
    }

    /// <summary>
    /// The situation of the call a part is placed on (ManutencaoAtendimentoResult.Situacao).
    /// </summary>
    public enum EnumSitucaoOfiSolicitacao
    {
        // codes made out: no file shows them; set to the database's values
        Pendente = 0,
        Trabalhando = 1,
        Providenciando = 2
    }

    /// <summary>
    /// Permission function codes (GER_FUNCAO_USUARIO.FUNCAO) of the workshop scheduling tabs.
    /// </summary>
    public enum FuncionalidadeOfiAgendamento
    {
        // codes made out: no file shows them; set to the database's values
        Receptivo = 911,
        Agenda = 912,
        ContatosAndamento = 913,
        Prospeccao = 914,
        Presencial = 915
    }

    /// <summary>
    /// Permission function codes (GER_FUNCAO_USUARIO.FUNCAO) of the order opening screen.
    /// </summary>
    public enum PermissoesEnum
    {
        // codes made out: no file shows them; set to the database's values
        CONTROLE_QUILOMETRAGEM_BOTAO_NROVIRADA = 925,
        GESTAO_OFICINA_ABERTURA_OS = 926,
        GESTAO_OFICINA_ABERTURA_OS_ABRIR_OS_DOS_ITENS_DE_OUTRAS_REVENDAS = 927
    }

    /// <summary>
    /// Permission function codes (GER_FUNCAO_USUARIO.FUNCAO) of the workshop launches.
    /// </summary>
    public enum FuncoesGeraisDmsEnum
    {
        // codes made out: no file shows them; set to the database's values
        AlteraTipoDeLancamento = 928
    }

    /// <summary>
    /// Permission function codes (GER_FUNCAO_USUARIO.FUNCAO) of the counter quote and AutoShop screens.
    /// </summary>
    public enum FunçõesDMS
    {
        // codes made out: no file shows them; set to the database's values
        ORÇAMENTO_BALCÃO__INSERIR_SERVIÇO_PEÇA_EM_ORÇAMENTO_JÁ_VINCULADO = 929,
        AUTOSHOP___ALTERAR_MECÂNICO = 930
    }

    /// <summary>
    /// OFI_SOLICITACAO.SITUACAO a request gets when its quote is finished.
    /// </summary>
    public enum OfiSituacaoOrcamento
    {
        // codes made out: no file shows them; set to the database's values
        OrcamentoFinalizado = 3
    }

    /// <summary>
    /// The CodigoOrigem of a part selection made from the workshop mobile or AutoShop visit, or from an order change.
    /// </summary>
    public enum OrigemReferenciaEnum
    {
        // codes made out: no file shows them; set to the database's values
        ATENDIMENTO_OFICINA_MOBILE = 211,
        ATENDIMENTO_OFICINA_AUTOSHOP = 212,
        ALTERACAO_OS = 213
    }

    /// <summary>
    /// OFI_ORCAMENTO.SITUACAO of an open quote (0 Aberto, as OfiOrcamentoServico.CarregaImpOrcamento's query decodes it).
    /// </summary>
    public static class OrcSituacao
    {
        public const int Aberto = 0;
    }

    /// <summary>
    /// OFI_ATENDIMENTO.SITUACAO of an open visit (0 ABERTO, as OfiAtendimentoModulo decodes it).
    /// </summary>
    public static class OfiAtendimentoSituacao
    {
        public const int Aberto = 0;
    }

    /// <summary>
    /// The answer of FENLEMEXUtils.CompareValue: 1 when the first value is greater (CNPUtils.CompareValue).
    /// </summary>
    public static class QuantityValue
    {
        public const int GreaterThan = 1;
    }

    /// <summary>
    /// OFI_SOLICITACAO.SITUACAO of a cancelled request (8, as the queries leave it out with SITUACAO &lt;&gt; 8).
    /// </summary>
    public enum TipoSituacaoSolicitacaoEnum
    {
        CANCELADO = 8
    }

    /// <summary>
    /// Permission function codes (GER_FUNCAO_USUARIO.FUNCAO) of the workshop DMS menus (InicializacaoDmsOfiModulo).
    /// </summary>
    public enum FuncionalidadeOfiPreparacaoAtendimento
    {
        // codes made out: no file shows them; set to the database's values
        PreparacaoAtendimento = 935
    }

    public enum FuncionalidadeOfiRecepcaoVeiculo
    {
        // codes made out: no file shows them; set to the database's values
        Agenda = 936
    }

    public enum FuncionalidadeOfiExecucao
    {
        // codes made out: no file shows them; set to the database's values
        Requisicao = 937
    }

    public enum FuncionalidadeOfiControleQualidade
    {
        // codes made out: no file shows them; set to the database's values
        ChecklistEntrega = 938
    }

    public enum FuncionalidadeOfiEntregaVeiculo
    {
        // codes made out: no file shows them; set to the database's values
        QuadroAgendamento = 939
    }

    public enum FuncionalidadeOfiGestao
    {
        // codes made out: no file shows them; set to the database's values
        ParametrosOfi = 940
    }

    /// <summary>
    /// PEC_PARAMETRO.CALCULO_RENTABILIDADE value that selects the simplified profitability routine
    /// (CalculaRentabilidades); any other value uses CalculaRentabilidadeReal.
    /// </summary>
    public enum TipoCalculoRentabilidadeCondigoBarra
    {
        CB_GERADO_GED = 'F'
    }

    public static class TipoCalculoRentabilidadeCondigoBarraExtensions
    {
        /// <summary>
        /// The column character the value stands for.
        /// </summary>
        public static char ToChar(this TipoCalculoRentabilidadeCondigoBarra valor)
        {
            return (char)valor;
        }
    }
}
