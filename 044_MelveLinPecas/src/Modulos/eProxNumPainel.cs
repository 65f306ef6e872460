namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Scope of a number taken with FuncoesGerais.BuscaProximoNumero (passed as its company): ppnTodaTabela numbers the
    /// whole table, under company 1 and dealer 1, as NorvinoPromoPeca takes its ids.
    /// </summary>
    public static class eProxNumPainel
    {
        // codes made out: no file shows them; set to the database's values
        public const int ppnTodaTabela = 1;
    }
}
