/*
 * Bundles Empresa, Revenda and Usuario with an uploaded file and the EntradasImportaNfe settings;
 * IFormFile means ASP.NET Core binds the file from form data.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System.ComponentModel.DataAnnotations.Schema;
    using Microsoft.AspNetCore.Http;

    public class LerXmlModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Usuario { get; set; }

        public IFormFile ArquivoXML { get; set; }

        public EntradasImportaNfe EntradasImportacao { get; set; }
    }
}
