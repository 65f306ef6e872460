/*
 * Carries the integer ids Empresa, Revenda and Usuario plus the nested filter selection for a
 * RelRazaoTitulos report.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class RelRazaoTitulosRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public FiltroSelecaoRelRazaoTitulosModel Filtros { get; set; }
    }
}
