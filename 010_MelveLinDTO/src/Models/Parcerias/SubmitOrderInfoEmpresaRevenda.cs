/*
 * Pairs an Empresa code with a Revenda code for order submission.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SubmitOrderInfoEmpresaRevenda
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
