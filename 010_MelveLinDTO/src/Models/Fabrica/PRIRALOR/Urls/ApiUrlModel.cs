/*
 * Holds one endpoint entry as plain strings, including its request method and URL.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Urls;

public class ApiUrlModel
{
    public string CodUrl { get; set; }
    public string ModuleUrl { get; set; }
    public string RequestMethod { get; set; }
    public string Url { get; set; }
    public string UrlDescription { get; set; }
    public string InputParameter { get; set; }
    public string ResponseModel { get; set; }
}
