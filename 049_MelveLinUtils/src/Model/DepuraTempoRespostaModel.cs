namespace MelveLin.Utils.Model
{
    /// <summary>
    /// Um ponto medido: quantas vezes foi medido e o tempo de processamento (ms) de cada medida.
    /// </summary>
    public class DepuraTempoRespostaModel
    {
        public string Ponto { get; set; }
        public int Quantidade { get; set; }
        public System.Collections.Generic.List<long> TempoProcessamento { get; set; } = new System.Collections.Generic.List<long>();
    }
}
