namespace MelveLin.Pecas.Compartilhado.Modulos
{
    /// <summary>
    /// Origin codes (CodigoOrigem) of the service screens that InformacoesAdicionaisModulo tests; each
    /// value is the number its name carries.
    /// </summary>
    public enum OrigemEnum
    {
        CodigoOrigem32TelaDescontoFaturamento = 32,
        CodigoOrigem47CancelamentoConsumidor = 47,
        CodigoOrigem90FrenteLoja = 90
    }

    /// <summary>
    /// Error codes by number: ErrO0208 is the 208 reply that asks the user to confirm.
    /// </summary>
    public enum ErrosEnum
    {
        ErrO0208 = 208
    }

    /// <summary>
    /// Menu function codes checked with UsuariosModulo.VerificaFuncao; each value is the number its
    /// name carries.
    /// </summary>
    public enum MenusFuncoesEnum
    {
        _710VisualizarPesoLiquido = 710,
        _711VisualizarPesoBruto = 711
    }
}
