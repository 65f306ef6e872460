namespace MelveLin.Utils.Excel
{
    /// <summary>
    /// A spreadsheet ready to download: the file's name (with its .xls/.xlsx extension) and its
    /// bytes, which the controllers send back with File(arquivoExcel, octet-stream, nomeArquivo).
    /// </summary>
    public class RetornaPlanilhaExcel
    {
        public string nomeArquivo { get; set; }
        public byte[] arquivoExcel { get; set; }
    }
}
