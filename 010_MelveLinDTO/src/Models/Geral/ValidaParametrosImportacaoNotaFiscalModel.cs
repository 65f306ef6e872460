/*
 * Groups a boolean flag, a nullable date, a nullable number and two strings, where null marks a
 * date or number that was left out.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ValidaParametrosImportacaoNotaFiscalModel
    {
        public bool NotaFiscalDevolucao { get; set; }
        public DateTime? DataSaidaNf { get; set; }
        public int? NumeroNotaFiscal { get; set; }
        public string SerieNota { get; set; }
        public string TipoTransacao { get; set; }
    }
}
