/*
 * Extends ScaOfiPecaOsBaseModel with one part line of an OS. It holds the stock item and its
 * descriptions, a nullable Quantidade, the PartId and LabourId fields, and three int sequence
 * numbers.
 */
using MelveLin.DTO.Results.Fabrica.Ixrano;

namespace MelveLin.DTO.Models.Oficina
{
    public class ScaOfiPecaOsModel : ScaOfiPecaOsBaseModel
    {
        public int? NroLancamento { get; set; }
        public string ItemEstoquePub { get; set; }
        public double? Quantidade { get; set; }
        public string PartId { get; set; }
        public string DesItemEstoque { get; set; }
        public string LabourId { get; set; }
        public string LabourDescription { get; set; }
        /// <summary>
        /// This is a char, so it reads '\0' until it is set.
        /// </summary>
        public char PartFluido { get; set; }
        public string PartDescription { get; set; }
        public int SeqAtendimento { get; set; }
        public int SeqPeca { get; set; }
        public int SeqSolicitacao { get; set; }
    }
}
