/*
 * Holds a chassis, its mileage and a service type, with no logic.
 */
namespace MelveLin.Veiculo.CicloVida
{
    public class FichasParaResetarRevisoesModel
    {
        public string Chassi { get; set; }
        public int Km { get; set; }
        public int TipoRevisaoServico { get; set; }
    }
}
