namespace MelveLin.Geral.Enumerados
{
    /// <summary>
    /// Operation codes that the general functions write in SisLog entries (SisLogBaseModel.Operacao).
    /// Consultar is 2, the same code the other lookups of FuncoesGerais write as a literal.
    /// </summary>
    public enum Operacoes
    {
        Consultar = 2
    }

    /// <summary>
    /// Error codes that script and general functions pass to BeltaroException (errorCode).
    /// </summary>
    public enum CodigoRetornoScript
    {
        Erro_Generico = 1
    }
}
