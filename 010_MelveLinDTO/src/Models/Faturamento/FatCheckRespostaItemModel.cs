namespace MelveLin.DTO.Models.Faturamento
{
    public class FatCheckRespostaItemModel
    {
        public int Empresa { get; set; }
        public string Resposta { get; set; }
        public string DesResposta { get; set; }
        public string Escolha { get; set; }
        public string Questao { get; set; }
    }
}
