/*
 * Holds one answer to a question, with long ids, answer text and an optional Escolha.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatCheckRespostaItemModel
    {
        public int Empresa { get; set; }
        public long Resposta { get; set; }
        public string DesResposta { get; set; }
        public int? Escolha { get; set; }
        public long Questao { get; set; }
    }
}
