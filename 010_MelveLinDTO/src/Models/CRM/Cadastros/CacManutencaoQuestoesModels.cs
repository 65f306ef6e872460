namespace MelveLin.DTO.Models.CRM.Cadastros
{
    public class CacManutencaoQuestoesModels
    {
        public int empresa { get; set; }
        public long questao { get; set; }
        public string desQuestao { get; set; }
        public string tipoQuestao { get; set; }
        public string questaoJustificativa { get; set; }
        public string codigoMyLorneren { get; set; }
        public string psi { get; set; }
        public long? QuestaoExtraVwCem { get; set; }
        public int NroMinimoQuestaoExtra { get; set; }
    }
}
