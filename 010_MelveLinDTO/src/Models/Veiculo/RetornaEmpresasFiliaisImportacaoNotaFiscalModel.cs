/*
 * Holds a company code together with a transaction subtype character.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornaEmpresasFiliaisImportacaoNotaFiscalModel
    {
        public int Empresa { get; set; }
        public char SubtipoTransacao { get; set; }

    }
}
