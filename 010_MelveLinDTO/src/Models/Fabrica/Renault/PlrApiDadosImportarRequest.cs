/*
 * Names the company and branch for an import request as two integers.
 */
namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class PlrApiDadosImportarRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
