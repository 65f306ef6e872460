/*
 * Plain creation input that ties a WorkOrderId and JobId to sequence numbers, group codes and a
 * description; no validation attributes or column mappings apply.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania;
    
// BASE -----------------------------------------------

public class ScaSolicitacaoCreateModel
{
        public string WorkOrderId { get; set; }
        public long SeqAtendimento { get; set; }
        public int SeqSolicitacao { get; set; }
        public string JobId { get; set; }
        public string MainGroup { get; set; }
        public string SubGroup { get; set; }
        public string DesSolicitacao { get; set; }
        public int NroSolicitacao { get; set; }
}
