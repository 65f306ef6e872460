/*
 * Carries the OfiCdtAndamentoResult row that was selected, an optional Mecanico and DataInicio,
 * and the Empresa, Revenda and Usuario scope.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ValidacoesEncerraCdt
    {
        public OfiCdtAndamentoResult ServicoSelecionado { get; set; }
        public int? Mecanico { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime? DataInicio { get; set; }
        public int Usuario { get; set; }
    }
}
