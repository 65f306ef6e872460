namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Menu codes (GER_MENU) checked for access by the financial movement screens.
    /// </summary>
    public enum BeltaroMenuEnum
    {
        AcessarMovimentacaoContasBancos = 60130,
        AcessarMovimentacaoCaixa = 60140,
        AcessarMovCCAdiantamento = 60410,
        AcessarMovCCCartaoCredito = 60420,
        AcessarMovCCCheques = 60440,
        AcessarMovimentacaoContasPagar = 60450,
        AcessarMovimentacaoContasAReceber = 60460
    }
}
