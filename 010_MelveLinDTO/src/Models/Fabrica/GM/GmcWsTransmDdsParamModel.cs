namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcWsTransmDdsParamModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int HoraDownloadAutomatico { get; set; }
    }
}
