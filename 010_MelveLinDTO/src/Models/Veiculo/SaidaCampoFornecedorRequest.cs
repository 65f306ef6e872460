/*
 * Input sent when the supplier field is left: the supplier, the XML-only flag, and Empresa and
 * Revenda.
 */
using MelveLin.DTO.Models;


namespace MelveLin.DTO.Models.Veiculo
{
    public class SaidaCampoFornecedorRequest
    {
        public int? Fornecedor { get; set; }
        public char? NotaSomenteXML { get; set; } // NotaSomenteXML.Value
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
