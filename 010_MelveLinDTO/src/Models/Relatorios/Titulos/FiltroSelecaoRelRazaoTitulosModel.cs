/*
 * Groups the general filters and the option filters of one RelRazaoTitulos report selection.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FiltroSelecaoRelRazaoTitulosModel
    {
        public FiltrosGeraisRelRazaoTitulosModel FiltroGerais { get; set; }
        public FiltroOpcoesRelRazaoTitulosModel FiltroOpcoes { get; set; }
    }
}
