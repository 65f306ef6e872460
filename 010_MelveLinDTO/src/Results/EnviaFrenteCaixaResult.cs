/*
 * Has the same status, message and processing fields as the emission result, without a count, and
 * carries notes under NotasEmitidasModel.
 */
using MelveLin.DTO.Model;
using System.Collections.Generic;

namespace MelveLin.DTO.Results
{
    public class EnviaFrenteCaixaResult
    {
        public int status { get; set; }
        public string mensagem { get; set; }
        public string processamento { get; set; }
        public IList<EmiteNotaFiscalEcommerceModel> NotasEmitidasModel { get; set; }
    }
}
