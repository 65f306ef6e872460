/*
 * Family number and description pair used to fill a selection list.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiFamiliaComboModel
    {
        public int Familia { get; set; }
        public string DescricaoFamilia { get; set; }
    }
}
