/*
 * Four int identifiers are marked Required, while the text filters and the two nullable date
 * bounds may be left unset; nothing here checks that DataInicio comes before DataFinal.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Geral
{
    public class ConsultaHistoricoClienteRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Usuario { get; set; }

        [Required]
        public int Cliente { get; set; }

        public string EmpresaRevenda { get; set; }

        public string Transacoes { get; set; }

        public DateTime? DataInicio { get; set; }

        public DateTime? DataFinal { get; set; }
    }
}
