/*
 * Holds the dealer header block of the express-service report. Postcode, city and state are
 * combined in one string, and the block also carries the service order number.
 */
namespace MelveLin.DTO.Results.Mobile
{
    public class RelatorioCheckinLorneren2WAtendimentoExpressoDadosRevendaResult
    {
        public string NomeFantasia { get; set; }

        public string Telefone { get; set; }

        public string Fax { get; set; }

        public string Endereco { get; set; }

        public string CepCidadeUf { get; set; }

        public string CNPJ { get; set; }

        public string InscricaoEstadual { get; set; }

        public string Email { get; set; }

        public string NroOs { get; set; }
    }
}
