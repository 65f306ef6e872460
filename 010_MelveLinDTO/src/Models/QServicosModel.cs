/*
 * One service line. NroSolicitacao and Codigo are int, but NroLancamento, Quantidade and
 * ValUnitario are strings, so callers must parse them before doing arithmetic.
 */
namespace MelveLin.DTO.Models
{
    public class QServicosModel
    {
        public int NroSolicitacao { get; set; }
        public string NroLancamento { get; set; }
        public int Codigo { get; set; }
        public string Quantidade { get; set; }
        public string ValUnitario { get; set; }
        public string DesSolicitacao { get; set; }
        public string TipoServico { get; set; }
        public string Tipo { get; set; }
    }
}
