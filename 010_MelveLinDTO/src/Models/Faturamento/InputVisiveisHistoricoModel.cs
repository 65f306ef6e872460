/*
 * Single flag, Funcao773, which is false unless set.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class InputVisiveisHistoricoModel
    {
        public bool Funcao773 { get; set; }
    }
}
