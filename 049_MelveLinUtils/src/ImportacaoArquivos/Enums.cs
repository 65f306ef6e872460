namespace MelveLin.Utils.ImportacaoArquivos
{
    public enum TipoArquivo
    {
        ColunasFixas,
        DelimitadoCaractere,
        XML,
        // The names the import module writes: the same values as above.
        Delimitado = DelimitadoCaractere,
        Xml = XML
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
