/*
 * Pairs a report name with its file content as raw bytes.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class MovimentacaoFinanceiraRelatorioModel
    {
        public string NomeRelatorio { get; set; }
        public byte[] Arquivo { get; set; }
    }
}
