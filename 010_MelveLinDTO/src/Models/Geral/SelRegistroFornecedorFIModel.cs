/*
 * Supplier selection request: company, dealer, TipoRetorno and the Selecionado string.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class SelRegistroFornecedorFIModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoRetorno { get; set; }
        public string Selecionado { get; set; }
    }
}
