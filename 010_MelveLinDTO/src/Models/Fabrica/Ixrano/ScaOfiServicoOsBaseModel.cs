/*
 * Three-part key: a long SeqAtendimento plus the integers SeqSolicitacao and SeqServico.
 */
namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaOfiServicoOsBaseModel
    {
        public long SeqAtendimento { get; set; }
        public int SeqSolicitacao { get; set; }
        public int SeqServico { get; set; }
    }
}
