/*
 * Same shape as RadioButtonSituacaoServicoModel, but with an int Value.
 */
namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class RadioButtonTipoServicoModel
    {
        public int Value { get; set; }
        public string Label { get; set; }
    }
}
