/*
 * Defines a base cancellation payload holding IdKafka, WorkOrderId and JobId, and three subclasses
 * that add job, part or labour details, so any of them can be passed where the base type is
 * expected.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaKafkaServiceCancelamentoOsRequest
    {
        public long IdKafka { get; set; }
        public string WorkOrderId { get; set; }
        public string JobId { get; set; }
    }

    public class ScaKafkaServiceCancelamentoOsJobRequest : ScaKafkaServiceCancelamentoOsRequest
    {
        public string TipoServico { get; set; }
        public string DesSolicitacao { get; set; }
        public string CriaAlteraSol { get; set; }
    }

    public class ScaKafkaServiceCancelamentoOSPartRequest : ScaKafkaServiceCancelamentoOsRequest
    {
        public string PartId { get; set; }
        public string ItemEstoquePub { get; set; }
        /// <summary>
        /// Qtde is a double here, unlike the decimal Qtde of ScaKafkaPecaRequest, so values like
        /// 0.1 are held only approximately.
        /// </summary>
        public double Qtde { get; set; }
        public string LabourId { get; set; }
    }

    public class ScaKafkaServiceCancelamentoOSLabourRequest : ScaKafkaServiceCancelamentoOsRequest
    {
        public string LabourId { get; set; }
        public int Servico { get; set; }
        public string DesServico { get; set; }
        public string ItemEstoquePub { get; set; }
        public double Qtde { get; set; }
    }
}
