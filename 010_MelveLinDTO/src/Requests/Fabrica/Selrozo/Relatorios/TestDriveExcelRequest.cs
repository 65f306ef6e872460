/*
 * Inherits the TestDriveRequest filter and adds CorpoRelatorio, a list of TestDriveResult rows
 * sent with it.
 */
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class TestDriveExcelRequest : TestDriveRequest
    {
        public List<TestDriveResult> CorpoRelatorio { get; set; }
    }
}
