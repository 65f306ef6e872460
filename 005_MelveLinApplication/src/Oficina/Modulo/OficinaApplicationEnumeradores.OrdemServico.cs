using System.ComponentModel;

namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// OFI_PECA_OS.SITUACAO of a new order line: 'A' open (the 'A'/'S' lines the mechanic checks read).
    /// </summary>
    public enum SituacaoItemOSEnum
    {
        [Description("A")]
        ABERTO
    }

    /// <summary>
    /// OFI_PECA_OS.SITUACAO of a line once its picking request is written: 'R' (OfiPecaOSModulo sets 'R').
    /// </summary>
    public enum TipoSituacaoItemOSEnum
    {
        [Description("R")]
        REQUISITADO
    }

    /// <summary>
    /// The table names GER_NUMERADOR counts numbers for; the member's name is the table's name.
    /// </summary>
    public enum GeracaoNumeroTabelaEnum
    {
        PEC_ROMANEIO
    }

    /// <summary>
    /// The launch type SQLLogLancamento logs: "P" a part ("S" a service, as the other callers pass them).
    /// </summary>
    public enum TipoLancamentoOSEnum
    {
        [Description("P")]
        PEÇA
    }
}

namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// OFI_SOLICITACAO.TIPO_SERVICO_OS of a request opened as a service order (compared by its
    /// char code).
    /// </summary>
    public enum TipoRequisicaoServico
    {
        // codes made out: no file shows them; set to the database's values
        ORDEM_SERVICO = 'O'
    }

    /// <summary>
    /// OFI_SOLICITACAO.INFORMADA_ATENDIMENTO: 'S' when the request was given at the opening of
    /// the attendance.
    /// </summary>
    public enum InformadaAtendimento
    {
        INFORMADA_TRUE = 'S'
    }

    /// <summary>
    /// OFI_SOLICITACAO.SOLICITACAO_SERV_PADRAO: 'S' a standard request (the 'S' the order
    /// queries test).
    /// </summary>
    public enum SolicitacaoServPadrao
    {
        SIM = 'S'
    }

    /// <summary>
    /// OFI_SOLICITACAO.SITUACAO of a request back to requested: 1 (SituacaoSolicitacaoOficina.PENDENTE).
    /// </summary>
    public enum SituacaoSolicitacao
    {
        SOLICITADA = 1
    }

    /// <summary>
    /// OFI_ORDEM_SERVICO.SITUACAO of an order that was not carried out: 7, the cancelled
    /// situation of EnumSituacaoOs.
    /// </summary>
    public enum TipoSituacaoOsEnum
    {
        NAO_REALIZADO = 7
    }

    /// <summary>
    /// The origin code a kit of the attendance is read under (one of the codes
    /// OfiAtendimentoModulo.ObterManutencaoAtendimentoKit accepts: 27 the workshop attendance).
    /// </summary>
    public enum AtendimentoOficinaOrigensEnum
    {
        Servico = 27
    }

    /// <summary>
    /// The origin code of a part put in the cart from the workshop quote: 27, the workshop origin
    /// AberturaOSModulo gives TelItemCarrinhoRequest.
    /// </summary>
    public enum EnumOrigemPecaSelecao
    {
        OrcInsereParcial = 27
    }

    /// <summary>
    /// The stock field MovimentaItemModulo.MovimentaItem moves from ("DISPONIVEL", as the other
    /// callers pass it).
    /// </summary>
    public enum EnumOrigemMovimentaItem
    {
        [Description("DISPONIVEL")]
        Disponivel
    }

    /// <summary>
    /// The stock field MovimentaItemModulo.MovimentaItem moves to ("OFICINA").
    /// </summary>
    public enum EnumDestinoMovimentaItem
    {
        [Description("OFICINA")]
        Oficina
    }

    /// <summary>
    /// The event codes written to the Selrozo integration queue (ToyEventoModulo.InserirToyEventoDCheck):
    /// "IOS" the order's integration, as the other callers write it.
    /// </summary>
    public static class CodigosAlertaServiceBus
    {
        public const string IntegracaoSegnoOS = "IOS";
    }
}

namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// TOY_PARAMETRO.INTEGRA_DCHECK as its char: 'S' the Selrozo D-Check integration is on.
    /// </summary>
    public enum IntegraDcheck
    {
        Sim = 'S'
    }

    /// <summary>
    /// HYU_PARAMETRO.INTEGRA_SAP_OS as its char: 'S' the SAP integration of the orders is on.
    /// </summary>
    public enum IntegraSapOs
    {
        Sim = 'S'
    }
}

namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// The stock field MovimentaItemModulo.MovimentaItem moves from, by the member's name in
    /// upper case ("DISPONIVEL").
    /// </summary>
    public enum EstoqueSaldo
    {
        Disponivel
    }

    /// <summary>
    /// The reserve MovimentaItemModulo.MovimentaItem moves to, by the member's name in upper case
    /// ("OFICINA").
    /// </summary>
    public enum D4SomaReserva
    {
        Oficina
    }
}
