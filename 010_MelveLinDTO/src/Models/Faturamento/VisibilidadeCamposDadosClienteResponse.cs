/*
 * One visibility flag, IcmsComoDescontoVisible, which is false unless set.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class VisibilidadeCamposDadosClienteResponse
    {
        public bool IcmsComoDescontoVisible { get; set; }
    }
}
