/*
 * Carries Empresa, Revenda and the Url to set as public.
 */
namespace MelveLin.DTO.Requests.Parcerias;
public class DefinirUrlPublicaRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public string Url { get; set; }
}
