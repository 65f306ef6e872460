/*
 * Carries the filters for a devoluções report. ImprimirTodas is a nullable bool, so null stays
 * distinct from false.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class RequestRelDevolucoesPendentesModel
    {
        public string Ferramenta { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public int Usuario { get; set; }
        public bool? ImprimirTodas { get; set; }
    }
}
