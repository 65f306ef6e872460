/*
 * Describes one checklist step with Passo and Acao text and Obs and Foto flags; the only
 * constructor sets all four, so every instance starts fully populated.
 */
namespace MelveLin.DTO.Models.Fabrica.Hyundai
{
    public class CheckListConsultorPassoModel
    {
        public string? Passo { get; set; }
        public string? Acao { get; set; }
        public bool Obs { get; set; }
        public bool Foto { get; set; }

        public CheckListConsultorPassoModel(string passo, string acao, bool obs, bool foto)
        {
            this.Passo = passo;
            this.Acao = acao;
            this.Obs = obs;
            this.Foto = foto;
        }
    }
}
