using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.Utils.JWT;
using MelveLin.Utils.Resources;
using MelveLin.Utils.Resources.Consts.Message;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class VendaPerdidaExcelRequest : VendaPerdidaRequest
    {
        public List<VendaPerdidaResult> CorpoRelatorio { get; set; }
    }
}
