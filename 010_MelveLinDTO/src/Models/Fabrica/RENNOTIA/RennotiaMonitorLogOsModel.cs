/*
 * Log record of one OS-integration call: a description, a JSON body, response content and an
 * integer status code, tagged with Empresa and Revenda.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaMonitorLogOsModel
    {
        public string Descricao { get; set; }
        public string JsonBody { get; set; }
        public string Content { get; set; }
        public int StatusCode { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
