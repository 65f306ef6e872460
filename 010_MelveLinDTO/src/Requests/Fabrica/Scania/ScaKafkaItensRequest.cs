/*
 * Defines two unvalidated payloads, ScaKafkaPecaRequest and ScaKafkaServicoRequest, each with
 * decimal Qtde and ValUnitario, a LabourId and descriptions; the first also carries PartId,
 * ItemEstoquePub and a PartFluido char, the second MainGroup and SubGroup.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaKafkaPecaRequest
    {
        public int ItemEstoque { get; set; }
        /// <summary>
        /// decimal keeps base-10 amounts exact, so 0.1 times 3 gives exactly 0.3.
        /// </summary>
        public decimal Qtde { get; set; }
        public decimal ValUnitario { get; set; }
        public string PartId { get; set; }
        public string DesItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public string LabourId { get; set; }
        public string LabourDescription { get; set; }
        public char PartFluido { get; set; }
        public string PartDescription { get; set; }
    }

    public class ScaKafkaServicoRequest
    {
        public int Servico { get; set; }
        public decimal Qtde { get; set; }
        public decimal ValUnitario { get; set; }
        public string DescServico { get; set; }
        public string LabourId { get; set; }
        public string MainGroup { get; set; }
        public string SubGroup { get; set; }
    }
}
