/*
 * Scopes a Selecionados string to one Kit within an Empresa.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class SelRegistroVeiKitAcessorioItemModel
    {
        public int Empresa { get; set; }
        public string Selecionados { get; set; }
        public int Kit { get; set; }
    }
}
