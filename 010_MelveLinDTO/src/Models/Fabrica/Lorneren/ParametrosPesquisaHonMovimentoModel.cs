/*
 * Search filter values. Either date bound may be null, and Status is an unchecked string here.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class ParametrosPesquisaHonMovimentoModel
    {
        public string EmpresaRevenda { get; set; }
        public DateTime? DtaInicial { get; set; }
        public DateTime? DtaFinal { get; set; }
        public string CodHistorico { get; set; }
        public string Status { get; set; }
    }
}
