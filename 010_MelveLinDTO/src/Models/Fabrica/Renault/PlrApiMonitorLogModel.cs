/*
 * Log entry for one call: a description, request and response bodies held as untyped objects, a
 * status code, company, branch, URL, operation and log type.
 */
namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class PlrApiMonitorLogModel
    {
        public string Descricao { get; set; }
        public object JsonBody { get; set; }
        public object Content { get; set; }
        public int StatusCode { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlApiExecutada { get; set; }
        public int Operacao { get; set; }
        public string TipoLog { get; set; }
    }
}
