/*
 * Gathers seven result lists plus warning and success texts. Two lists share
 * LogAcertaEstoqueModel. The third-party list uses LogAcertaEstoqueTerceirosModel, which has the
 * same fields but is a distinct type, so rows must be copied field by field. Every list is null
 * until assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    public class ExecutarApuraQtdESaldosEstoqueResult
    {
        public List<EstoqueDivergemteModel> ResultEstoqueDivergente { get; set; }
        public List<EstoqueDiarioModel> ResultEstoqueDiario { get; set; }
        public List<ComparaCtbModel> ResultComparaCtbNota { get; set; }
        public List<ComparaFreteModel> ResultComparaFrete { get; set; }
        public List<LogAcertaEstoqueModel> ResultGerarAcertaPisCofins { get; set; }
        public List<LogAcertaEstoqueModel> ResultGerarAcertaEstoque { get; set; }
        public List<LogAcertaEstoqueTerceirosModel> ResultGerarAcertaEstoqueTerceiros { get; set; }
        public string ToastAviso { get; set; }
        public string ToastSucesso { get; set; }
    }
}
