/*
 * Flat row for a mirror report; every field, amounts and dates included, is a nullable string, so
 * values are kept as text and none is parsed or formatted here.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class RelatorioEspelhoDemostrativoModel
    {
        public string? Proprietario { get; set; }
        public string? Chassi { get; set; }
        public string? Placa { get; set; }
        public string? CodVeiculo { get; set; }
        public string? IdRenave { get; set; }
        public string? Estado { get; set; }
        public string? NotaFiscal { get; set; }
        public string? Serie { get; set; }
        public string? Chave { get; set; }
        public string? CodBarra { get; set; }
        public string? DtaVencimento { get; set; }
        public string? Valor { get; set; }
    }
}
