/*
 * A supplier code and name. RelFluxoCaixaRequestModel holds an array of these.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FinFluxoDeCaixaFornecedorModel
    {
        public int CodigoFornecedor { get; set; }
        public string NomeFornecedor { get; set; }
    }
}
