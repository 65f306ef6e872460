/*
 * Identifies the service order behind a checklist: company, dealer, order number, client name,
 * address and CgcCpf, vehicle chassis, checklist code and description, family type and a general
 * note. IdCheckBase is nullable here, unlike in ScaChecklistItemResult, and StatusSituacaoOs
 * reduces the order status to a bool.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaChecklistIdentificacaoResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public string NomeCliente { get; set; }
        public string Endereco { get; set; }
        public string ChassiVeiculo { get; set; }
        public int ListaVerificacao { get; set; }
        public string DesListaVerificacao { get; set; }
        public string TipoFamilia { get; set; }
        public int? IdCheckBase { get; set; }
        public string CgcCpf { get; set; }
        public string ObservacaoGeral { get; set; }
        public bool StatusSituacaoOs { get; set; }
    }
}
