/*
 * Carries the selected OfiCdtPendenteResult row, an optional Mecanico and DataInicio, and the
 * scope fields. It also holds MostrarServicosParados, a bool that defaults to false.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ValidacoesIniciaCdt
    {
        public OfiCdtPendenteResult ServicoSelecionado { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? Mecanico { get; set; }
        public DateTime? DataInicio { get; set; }
        public int Usuario { get; set; }
        public bool MostrarServicosParados { get; set; }
    }
}
