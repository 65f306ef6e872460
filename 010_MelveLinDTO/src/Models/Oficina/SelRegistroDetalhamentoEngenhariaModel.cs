/*
 * Carries Empresa and Revenda, an EmpresaSelecionada that can be null, and the Selecionados text.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SelRegistroDetalhamentoEngenhariaModel
    {
        public int Empresa { get; set; }
        public int? EmpresaSelecionada { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }
    }
}
