/*
 * The built description in DesVeiculo, plus a MensagemAviso warning text.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class MontarDescricaoVeiculoResult
    {
        public string MensagemAviso { get; set; }
        public string DesVeiculo { get; set; }
    }
}
