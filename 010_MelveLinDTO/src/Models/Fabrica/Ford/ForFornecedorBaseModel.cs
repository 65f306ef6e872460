/*
 * Key made of Empresa and the text code CodFornecedor.
 */
namespace MelveLin.DTO.Models.Fabrica.Ford
{
    public class ForFornecedorBaseModel
    {
        public int Empresa { get; set; }
        public string CodFornecedor { get; set; }
    }
}
