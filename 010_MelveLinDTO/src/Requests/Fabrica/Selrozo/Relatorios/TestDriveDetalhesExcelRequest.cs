/*
 * Inherits every TestDriveDetalhesRequest field and adds CorpoRelatorio, a list of
 * TestDriveDetalhesResult rows.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class TestDriveDetalhesExcelRequest : TestDriveDetalhesRequest
    {
        public List<TestDriveDetalhesResult> CorpoRelatorio { get; set; }
    }
}
