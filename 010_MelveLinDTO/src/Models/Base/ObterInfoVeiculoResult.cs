/*
 * AnoModelo and AnoFabricacao are ints that read 0 when unset. Chassi and DesCor are strings that
 * read null.
 */
namespace MelveLin.DTO.Models.Base
{
    public class ObterInfoVeiculoResult
    {
        public int AnoModelo { get; set; }
        public int AnoFabricacao { get; set; }
        public string Chassi { get; set; }
        public string DesCor { get; set; }
    }
}
