/*
 * Carries Modelo, Cor, Combustivel, Categoria, Chassi, AnoFab, AnoMod, Portas, NotaFiscal and two
 * dates alongside TextoPadrao; the dates are nullable, while the int fields hold 0 when not set.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class RequestDescricaoPadraoVeiculoModel
    {
        public string Modelo { get; set; }
        public int Empresa { get; set; }
        public string Cor { get; set; }
        public string Combustivel { get; set; }
        public int Categoria { get; set; }
        public string Chassi { get; set; }
        public int AnoFab { get; set; }
        public int AnoMod { get; set; }
        public string Portas { get; set; }
        public string NotaFiscal { get; set; }
        public DateTime? DtaDocumento { get; set; }
        public DateTime? DtaEntrada { get; set; }
        public string TextoPadrao { get; set; }
    }
}
