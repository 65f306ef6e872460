/*
 * A request naming a company and branch, and a reply whose processing date stays null when none is
 * returned.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class PlrApiDadosExportarRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }

    public class PlrApiDadosExportarResponse
    {
        public DateTime? DataProcessamento { get; set; }
    }
}
