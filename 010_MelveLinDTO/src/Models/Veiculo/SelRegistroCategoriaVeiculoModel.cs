/*
 * Scopes a Selecionados string, holding the chosen entries, to one Empresa.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroCategoriaVeiculoModel
    {
        public int Empresa { get; set; }
        public string Selecionados { get; set; }
    }
}
