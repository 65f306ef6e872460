/*
 * Three string fields with no defaults, so each omitted value stays null.
 */
namespace MelveLin.DTO.Models.Gerencial.Pecas
{
    public class SelRegistroGrupoEmpRevMarcaRequest
    {
        public string EmpresaRevenda { get; set; }
        public string Marca { get; set; }
        public string Selecionados { get; set; }
    }
}
