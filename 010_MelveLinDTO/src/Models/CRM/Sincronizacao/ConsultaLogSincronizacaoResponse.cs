namespace MelveLin.DTO.Models.CRM.Sincronizacao
{
    /// <summary>
    /// One sync log entry with Arquivo, Mensagem and process data; Usuario is an int here though
    /// the query filter passes Usuario as text.
    /// </summary>
    public class ConsultaLogSincronizacaoResponse
    {
        public string Arquivo { get; set; }
        public DateTime Datahora { get; set; }
        public string DesProcesso { get; set; }
        public string Mensagem { get; set; }
        public string Nome { get; set; }
        public string Processo { get; set; }
        public int Usuario { get; set; }
    }
}
