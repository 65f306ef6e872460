/*
 * One dropdown option pairing a single-character Tipo code with its Descricao text.
 */
namespace MelveLin.DTO.Models.Financeiro.Connect
{
    public class CamposDropDownMeiosPagamentoModel
    {
        public char Tipo { get; set; }
        public string Descricao { get; set; }
    }
}
