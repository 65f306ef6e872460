/*
 * Filter request for a vehicle query; DataInicio and DataFim are nullable, so either bound may be
 * left unset.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ExecutarRequest
    {
        public int Empresa { get; set; }
        public string CodigoVeiculo { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public int NovoUsado { get; set; }
        public string Situacao { get; set; }
    }
}
