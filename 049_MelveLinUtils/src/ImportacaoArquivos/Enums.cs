namespace MelveLin.Utils.ImportacaoArquivos
{
    public enum TipoArquivo
    {
        ColunasFixas,
        DelimitadoCaractere,
        XML
    }

    /// <summary>
    /// Starts at 1, so 0 matches no process.
    /// </summary>
    public enum ProcessoImportacao
    {
        ListaDePreco = 1,
        ListaPrecoMaquinas = 2
    }
}
