/*
 * Holds the base visit record: company, branch, contact, visit date, client and seller codes with
 * their names, and a region description.
 */
using System;

namespace MelveLin.DTO.Models.CRM
{
    public class RegistroVisitaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        /// <summary>
        /// Vendedor is nullable, so a record can have no seller code.
        /// </summary>
        public int? Vendedor { get; set; }
        public string NomeContato { get; set; }
        public DateTime? DataVisita { get; set; }
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public string NomeVendedor { get; set; }
        public string DescricaoRegiao { get; set; }

    }
}
