/*
 * Two plain data carriers: an optional category with a client type, and a department and seller
 * with an optional user.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class CategoriaTipoClienteModel
    {
        public int? Categoria { get; set; }
        public string TipoCliente { get; set; }
    }

    public class DepUsuVendModel
    {
        public int Departamento { get; set; }
        public int Vendedor { get; set; }
        public int? Usuario { get; set; }
    }
}
