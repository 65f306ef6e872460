/*
 * Groups the integer keys, a long Contato and a Chassi string into one request; Chassi stays null
 * unless set.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class AbreTransferirItemOsRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public long Contato { get; set; }
        public string Chassi { get; set; }
    }
}
