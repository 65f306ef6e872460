/*
 * Three sequence numbers locating a part within a visit and its request.
 */
namespace MelveLin.DTO.Results.Fabrica.Ixrano
{
    public class ScaOfiPecaOsBaseModel
    {
        public int SeqAtendimento { get; set; }
        public int SeqSolicitacao { get; set; }
        public int SeqPeca { get; set; }
    }
}
