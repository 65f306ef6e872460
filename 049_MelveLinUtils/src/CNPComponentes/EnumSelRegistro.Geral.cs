namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// Index (Indice) of the SelRegistro pickers the screens open: Filtro is the picker of a filter,
    /// with multiple choice (index 0 of FatCondicaoPagamento.SelRegistroFatCondicaoPagamento).
    /// </summary>
    public enum EnumSelRegistro
    {
        // codes made out: no file shows them; set to the database's values
        Filtro = 0
    }
}
