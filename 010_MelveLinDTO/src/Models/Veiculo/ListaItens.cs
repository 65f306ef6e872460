/*
 * Holds a ListaVerificacao number for an Empresa and Revenda, with Itens as one string.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ListaItens
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int ListaVerificacao { get; set; }
        public string Itens { get; set; }
    }
}
