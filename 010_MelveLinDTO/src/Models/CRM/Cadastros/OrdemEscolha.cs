namespace MelveLin.DTO.Models.CRM.Cadastros
{
    /// <summary>
    /// The choices of a question in their new order (ManutencaoQuestoesModulo.ReordenaMultiplasEscolhas).
    /// </summary>
    public class OrdemEscolha
    {
        public int Empresa { get; set; }
        public long Questao { get; set; }
        public List<long> ListaEscolha { get; set; } = new List<long>();
    }
}
