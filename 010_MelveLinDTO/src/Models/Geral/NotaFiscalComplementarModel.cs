/*
 * Pairs a message with a note's header data; either one may be null.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class NotaFiscalComplementarModel
    {
        public string? Mensagem { get; set; }
        public FatMovimentoCapaResponse? DadosNotaFiscal { get; set; }
    }
}
