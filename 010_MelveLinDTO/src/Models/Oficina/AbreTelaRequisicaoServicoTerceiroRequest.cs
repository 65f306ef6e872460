/*
 * Carries Empresa, Revenda, NroOs, NroLancamento and Usuario as one request object, with no
 * validation attributes on any field.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class AbreTelaRequisicaoServicoTerceiroRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public int Usuario { get; set; }

    }
}
