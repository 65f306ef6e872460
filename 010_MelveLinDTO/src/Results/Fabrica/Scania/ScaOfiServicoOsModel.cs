using MelveLin.DTO.Models.Fabrica.Ixrano;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaOfiServicoOsModel : ScaOfiServicoOsBaseModel
    {
        public long SeqAtendimento { get; set; }
        public int SeqServico { get; set; }
        public int? NroLancamento { get; set; }
        public int SeqSolicitacao { get; set; }
        public string LabourId { get; set; }
        public string Maingroup { get; set; }
        public string Subgroup { get; set; }
    }
}
