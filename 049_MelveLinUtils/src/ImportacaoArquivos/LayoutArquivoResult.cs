/*
 * Flat listing shape for a layout, carrying its type and process both as enum values and as
 * description texts, plus an active flag.
 */
namespace MelveLin.Utils.ImportacaoArquivos
{
    public class LayoutArquivoResult
    {
        public int Layout { get; set; }
        public TipoArquivo Tipo { get; set; }
        public string DesTipo { get; set; }
        public ProcessoImportacao Processo { get; set; }
        public string DesProcesso { get; set; }
        public string Descricao { get; set; }
        public char Ativo { get; set; }
    }
}
