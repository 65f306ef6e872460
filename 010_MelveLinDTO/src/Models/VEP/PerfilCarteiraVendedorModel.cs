/*
 * One profile in a seller's portfolio, with its name, description and count.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class PerfilCarteiraVendedorModel
    {
        public string Nome { get; set; }
        public string Descricao { get; set; }
        public int Quantidade { get;  set; }
    }
}
