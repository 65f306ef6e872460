/*
 * Returns a long note number and its Contador, both non-nullable.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System.ComponentModel.DataAnnotations;

    public class ConsultaNotaFiscalResponseModel
    {
        public long NroNotaFiscal { get; set; }

        public int Contador { get; set; }
    }
}
