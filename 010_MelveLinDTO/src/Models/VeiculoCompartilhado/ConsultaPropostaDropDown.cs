/*
 * Pairs a string Codigo with its Descricao, one option of a selection list.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ConsultaPropostaDropDown
    {
        public string Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
