/*
 * Carries a salesperson's empresa, revenda, user code, name and login; unlike
 * FatVendedorFiltroModel, it has no SQLPaginacaoFiltro attributes.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Results.Faturamento
{
    public class FatVendedorDadosAdicionaisModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string Nome { get; set; }
        public string Login { get; set; }
    }
}
