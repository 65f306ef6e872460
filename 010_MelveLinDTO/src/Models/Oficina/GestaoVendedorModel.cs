/*
 * Describes one seller of a company and dealership: code, name, photo string, a decimal contact
 * count and a string flag about receiving contacts.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class GestaoVendedorModel
    {
        public int Codigo { get; set; }
        public int CodigoEmpresa { get; set; }
        public int CodigoRevenda { get; set; }
        public string Foto { get; set; }
        public string Nome { get; set; }
        public decimal QtdeContatos { get; set; }
        public string RecebeContatos { get; set; }
    }
}
