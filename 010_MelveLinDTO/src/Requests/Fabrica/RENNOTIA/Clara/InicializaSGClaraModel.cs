namespace MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara
{
    public class InicializaSGClaraModel
    {
        public int CodigoConcessaoVega { get; set; }
    }
}
