/*
 * Pairs a char Value with a Label string for one option.
 */
namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class RadioButtonSituacaoServicoModel
    {
        public char Value { get; set; }
        public string Label { get; set; }
    }
}
