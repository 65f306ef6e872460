/*
 * Processing result: a list of error records, processed and failed counts, and an optional long
 * SequenciaSisLog.
 */
namespace MelveLin.DTO.Models.Geral.Fabrica
{
    public class ContentCkResponse
    {
        public List<DadosErroRegistro> ListaRegistrosErro { get; set; }
        public int RegistrosProcessados { get; set; }
        public int RegistrosComErros { get; set; }
        public long? SequenciaSisLog { get; set; }
    }
}
