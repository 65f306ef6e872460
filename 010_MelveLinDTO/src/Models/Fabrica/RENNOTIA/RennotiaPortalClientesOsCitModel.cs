/*
 * Holds a customer-portal work-order record. It adds the request description, the portal status
 * and the send date to the key.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaPortalClientesOsCitModel : RennotiaPortalClientesOsCitBaseModel
    {
        public string DesSolicitacao { get; set; }
        /// <summary>
        /// The status is a single char and the send date is non-nullable, so unset values read as
        /// '\0' and DateTime.MinValue.
        /// </summary>
        public char StatusPortalClientesRennotia { get; set; }
        public DateTime DtaEnvioRennotia { get; set; }
        public int Empresa { get; set; }
        public int NroOs { get; set; }
        public int Revenda { get; set; }
        public string TipoServico { get; set; }
    }
}
