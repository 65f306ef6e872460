namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// RENNOTIA_CUPOM_REVISAO.SITUACAO, as the coupon search labels it: 0 'Não Transmitido',
    /// 1 'Transmitido', 2 'Retorno OK', 3 'Retorno com Erro'.
    /// </summary>
    public enum RennotiaSituacaoCupomRevisao
    {
        NaoTransmitido = 0,
        Transmitido = 1,
        RetornoOk = 2,
        RetornoErro = 3
    }

    /// <summary>
    /// The status filter of the warranty claim search (MSG.STATUS): 'N' not transmitted, 'T'
    /// transmitted, as the validation message names them.
    /// </summary>
    public enum ConsultaRennotiaSGEnum
    {
        NaoSelecionado = 'N',
        Todos = 'T'
    }

    /// <summary>
    /// What the order search of the warranty claim maintenance selects by.
    /// </summary>
    public enum TipoSelecaoOSEnum
    {
        // codes made out: no file shows them; set to the database's values
        NroOS = 1,
        DtaEmissao = 2,
        DtaEncerramento = 3
    }

    /// <summary>
    /// The date the warranty claim report filters and orders by.
    /// </summary>
    public enum enumTipoDataSolicitacaoGarantiaRelatorio
    {
        // codes made out: no file shows them; set to the database's values
        DataEntradaSaida = 1,
        DataEnvio = 2,
        DataPrevisaoLiberacao = 3
    }

    /// <summary>
    /// The claim status the warranty claim report filters by (0, the request's default, is all);
    /// each maps to MSV.STATUS 'A', 'E', 'C', 'F', 'P'.
    /// </summary>
    public enum enumSolicitacaoGarantiaStatus
    {
        Todas = 0,
        // codes made out: no file shows them; set to the database's values
        Aberta = 1,
        Enviada = 2,
        AguardandoPeca = 3,
        Paga = 4,
        Pendente = 5
    }
}
