/*
 * Plain data holder pairing a Chassi string with two integer values.
 */
namespace MelveLin.Veiculo.CicloVida
{
    public class AtualizaKM
    {
        public string Chassi { get; set; }
        public int TipoRevisaoServico { get; set; }
        public int Nova_Km { get; set; }
    }
}
