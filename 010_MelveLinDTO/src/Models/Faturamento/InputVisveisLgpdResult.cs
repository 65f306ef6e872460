/*
 * Result holding a single bool, Funcao832, which is false unless it is set.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class InputVisveisLgpdResult
    {
        public bool Funcao832 { get; set; }
    }
}
