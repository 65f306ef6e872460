namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaPortalClientesOsCitModel : RennotiaPortalClientesOsCitBaseModel
    {
        public string DesSolicitacao { get; set; }
        public char StatusPortalClientesRennotia { get; set; }
        public DateTime DtaEnvioRennotia { get; set; }
    }
}
