namespace MelveLin.DTO.Models.Faturamento
{
    public class SqlPesquisaSastifacaoInterna2Model
    {
        public string DesEscolha { get; set; }
        public string DesQuestao { get; set; }
        public string Nota { get; set; }
        public string Psi { get; set; }
        public string Resposta { get; set; }
    }
}
