/*
 * Matches LerXmlModel except that EntradasImportacao is a plain string, so whatever reads it must
 * turn that text into settings itself.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System.ComponentModel.DataAnnotations.Schema;
    using Microsoft.AspNetCore.Http;

    public class LerXmlModel2
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Usuario { get; set; }

        public IFormFile ArquivoXML { get; set; }

        public string EntradasImportacao { get; set; }
    }
}
