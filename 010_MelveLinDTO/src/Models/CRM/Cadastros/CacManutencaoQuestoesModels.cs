/*
 * Holds one row with lowercase names except the two QuestaoExtra members; questao is long, and the
 * optional codes are nullable.
 */
namespace MelveLin.DTO.Models.CRM.Cadastros
{
    public class CacManutencaoQuestoesModels
    {
        public int empresa { get; set; }
        public long questao { get; set; }
        public string desQuestao { get; set; }
        public string tipoQuestao { get; set; }
        public int? questaoJustificativa { get; set; }
        public int? codigoMyLorneren { get; set; }
        public int? psi { get; set; }
        public long? QuestaoExtraVwCem { get; set; }
        public int? NroMinimoQuestaoExtra { get; set; }
    }
}
