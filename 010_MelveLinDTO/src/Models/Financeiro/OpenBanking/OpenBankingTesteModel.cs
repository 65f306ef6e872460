/*
 * Carries only a string Nome and an int Idade, without serialization attributes.
 */
namespace MelveLin.DTO.Models.Financeiro.OpenBanking
{
    public class OpenBankingTesteModel
    {
        public string Nome { get; set; }
        public int Idade { get; set; }
    }
}
