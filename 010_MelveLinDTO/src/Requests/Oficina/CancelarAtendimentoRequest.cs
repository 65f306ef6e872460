/*
 * Names the attendance to cancel by company, dealership and long contact number.
 */
namespace MelveLin.DTO.Requests.Oficina
{
    public class CancelarAtendimentoRequest
    {
		public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
    }
}
