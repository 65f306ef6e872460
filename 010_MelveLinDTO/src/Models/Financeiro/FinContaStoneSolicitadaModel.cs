/*
 * Two shapes for requested accounts: one holds a single request with its person, organization and
 * status, and one is a filter whose fields are all nullable, so each can be left out.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinContaStoneSolicitadaModel
    {
        public string SignUpId { get; set; }
        public string Nome { get; set; }
        public string Documento { get; set; }
        public string Email { get; set; }
        public string NomeOrganizacao { get; set; }
        public string EmailOrganizacao { get; set; }
        public string Cnpj { get; set; }
        public string Status { get; set; }
    }
    public class FinContaStoneSolicitadaFiltro
    {
        public string? Email { get; set; }
        public string? Cpf { get; set; }
        public string? EmailOrganizacao { get; set; }
        public string? Cnpj { get; set; }
        /// <summary>
        /// Status is a list, so a single filter can name several statuses.
        /// </summary>
        public List<string>? Status { get; set; }
    }

}
