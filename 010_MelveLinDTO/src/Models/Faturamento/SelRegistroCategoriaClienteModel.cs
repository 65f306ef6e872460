/*
 * Empresa and Revenda plus the Selecionados values, all carried in one string.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroCategoriaClienteModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }
    }
}
