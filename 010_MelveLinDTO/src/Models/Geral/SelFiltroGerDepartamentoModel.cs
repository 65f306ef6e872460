/*
 * Filter by Empresa and Revenda; Selecionados is optional and null when unset.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class SelFiltroGerDepartamentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? Selecionados { get; set; }
    }
}
