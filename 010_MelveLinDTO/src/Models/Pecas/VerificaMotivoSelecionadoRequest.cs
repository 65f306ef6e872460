/*
 * Carries Empresa and Revenda with an optional Motivo that may be null.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class VerificaMotivoSelecionadoRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int? Motivo { get; set; }
    }
}
