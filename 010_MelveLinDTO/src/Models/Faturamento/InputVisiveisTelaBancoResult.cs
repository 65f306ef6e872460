/*
 * Carries one bool, Funcao29, which reads false unless explicitly set.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class InputVisiveisTelaBancoResult
    {
        public bool Funcao29 { get; set; }
    }
}
