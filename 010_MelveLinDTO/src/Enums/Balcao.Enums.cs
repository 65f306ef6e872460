namespace MelveLin
{
    /// <summary>
    /// The origin codes (CodigoOrigem) a parts service is identified by; 32 is the parts counter, as the counter
    /// service's modules identify it (PecConsultaAtendimentoBalcaoModulo, PecPecaDuasTributacoesModulo).
    /// </summary>
    public enum OrigemAtendimentoEnum
    {
        BalcaoPecas = 32
    }

    /// <summary>
    /// Permission function codes (GER_FUNCAO_USUARIO.FUNCAO) of the parts item inventory report.
    /// </summary>
    public enum SeguFuncao
    {
        // codes made out: no file shows them; set to the database's values
        AlterarValoresRelatorio = 980,
        AlterarValoresRelatorioPP7 = 981
    }
}
