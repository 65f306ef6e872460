/*
 * Vehicle receipt record: arrival and transmission timestamps, manufacture and model years, fuel,
 * colour, model, transmission number and Transmitir text, on the Empresa, Revenda and Chassi key.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbRecebimentoVeiculoModel : VwbRecebimentoVeiculoBaseModel
    {
        public DateTime DtaChegada { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public string Chassi { get; set; }
        public string Combustivel { get; set; }
        public string Cor { get; set; }
        public DateTime DtaTransmissao { get; set; }
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public string NumTransmissao { get; set; }
        public int Revenda { get; set; }
        public string Transmitir { get; set; }
    }
}
