/*
 * Adds NovoUsado and an optional Gerente to the inherited date range.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ResumoGerencialInputModel : ResumoGerencialInputBaseModel
    {
        public string NovoUsado { get; set; }
        public int? Gerente { get; set; }
    }
}
