/*
 * Four-part key (Empresa, Codigo, TabelaRetorno, Prazo) that serves as IdentificadorRegistro when
 * a prazo row is updated.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiTaxaPrazoBaseModel
    {
        public int Empresa { get; set; }
        public int Codigo { get; set; }
        public string TabelaRetorno { get; set; }
        public int Prazo { get; set; }
    }
}
