/*
 * Branch identification: Empresa and Revenda integers plus a Bandeira string.
 */
namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class FilialBeltaroModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Bandeira { get; set; }
    }
}
