/*
 * Recall record adding the DesRecall description, Observacao and TipoCampanha to the seven recall
 * key fields; all three added fields are plain strings.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbRecallModel : VwbRecallBaseModel
    {
        public int Ano { get; set; }
        public string Campanha { get; set; }
        public string DesRecall { get; set; }
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public string Observacao { get; set; }
        public string Planta { get; set; }
        public int SequenciaFinal { get; set; }
        public int SequenciaInicial { get; set; }
        public string TipoCampanha { get; set; }
    }
}
