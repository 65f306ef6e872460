/*
 * Adds a reference's name, contact, phone split into Ddd and Telefone strings, type and Parecer to
 * its identifying base.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteReferenciaModel : FatClienteReferenciaBaseModel
    {
        public string Contato { get; set; }
        public string Ddd { get; set; }
        public string Nome { get; set; }
        public string Parecer { get; set; }
        public string Telefone { get; set; }
        public string Tipo { get; set; }
    }
}
