/*
 * Carries what is prepared before services and parts are added to a work order. It holds the
 * service and part lists, a confirmation message, and the company, dealer, work-order number and
 * line that identify the target.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class PreparaIncServicoPecaResponse
    {
        /// <summary>
        /// Both lists default to null, not empty, when not set.
        /// </summary>
        public List<OsServicos> OsServicos { get; set; }
        public List<OsPecas> OsPecas { get; set; }
        public string MsgConfirmaSgRevisao { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int Linha { get; set; }
    }
}
