/*
 * Plain data holder: a Chassi string with integer Km and TipoRevisaoServico.
 */
namespace MelveLin.Veiculo.CicloVida
{
    public class AuxiliarModel
    {
        public string Chassi { get; set; }
        public int Km { get; set; }
        public int TipoRevisaoServico { get; set; }
    }
}
