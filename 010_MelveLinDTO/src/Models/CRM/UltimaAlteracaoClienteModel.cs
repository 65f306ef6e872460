/*
 * Holds an optional day count and an optional last-change date for a client.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class UltimaAlteracaoClienteModel
    {
        public int? DiasNotificacao { get; set; }
		public DateTime? DataUltimaAlteracao { get; set; }
    }
}
