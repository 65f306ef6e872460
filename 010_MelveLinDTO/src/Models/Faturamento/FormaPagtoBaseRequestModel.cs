/*
 * Carries two integer keys, Empresa and Revenda, which default to zero when unset.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FormaPagtoBaseRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
