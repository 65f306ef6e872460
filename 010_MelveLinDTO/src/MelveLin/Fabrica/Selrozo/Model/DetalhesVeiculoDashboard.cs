/*
 * One vehicle card for the dashboard: image, identifiers, model and colour text, and years; the
 * nullable fields may be absent.
 */
namespace MelveLin.Fabrica.Selrozo.Model
{
    public class DetalhesVeiculoDashboard
    {
        public string Imagem { get; set; }
        public long? Ficha { get; set; }
        public string Chassi { get; set; }
        public string DesModelo { get; set; }
        public int? AnoFabricacao { get; set; }
        public int? AnoModelo { get; set; }
        public string DesCor { get; set; }
        public string Ordenacao { get; set; }
    }
}
