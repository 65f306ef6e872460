/*
 * Request naming a piece by ItemEstoque, NroSolicitacao and NroLancamento; it also nests a
 * GravaVendaPerdidaPecaRequest, which stays null unless the caller sets it.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ExcluirPecaOsRequisicaoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int NroOs { get; set; }
        public long Contato { get; set; }
        public int ItemEstoque { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
        public GravaVendaPerdidaPecaRequest GravaVendaPerdidaPecaRequest { get; set; }
    }
}
