/*
 * Report filter combining Empresa, Revenda, Usuario and the EmpresaRevenda string with Familia, an
 * optional DataIni/DataFim pair, Ocorrencia and Interesse, none of them validated.
 */
using System;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class AtendimentoAoClienteRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }

        public string EmpresaRevenda { get; set; }
        public int Familia { get; set; }

        public DateTime? DataIni { get; set; }

        public DateTime? DataFim { get; set; }

        public int Ocorrencia { get; set; }

        public int Interesse { get; set; }
    }
}
