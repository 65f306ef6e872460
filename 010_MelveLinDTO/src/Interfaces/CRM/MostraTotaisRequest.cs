/*
 * A request naming one Empresa and Revenda; both read as 0 if left unset.
 */
namespace MelveLin.DTO.Interfaces.CRM
{
    public class MostraTotaisRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
