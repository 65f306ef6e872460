/*
 * Empresa and Revenda paired with a Nome and a bool Status that defaults to false.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ListaEmpresaUsuario
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Nome { get; set; }
        public bool Status { get; set; }
    }
}
