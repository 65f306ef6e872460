/*
 * Filter request for existing contacts. Required on the int codes Empresa and Revenda passes for
 * any value. On EmpresaRevenda it rejects null and, by default, empty or whitespace text. The two
 * situation flags are nullable bools, so each has a third, unset state.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class ConsultarContatosExistentesRequest
    {
        [Required(ErrorMessage = "Código da empresa não informado!")]
        public int Empresa { get; set; }
        [Required(ErrorMessage = "Código da revenda não informado!")]
        public int Revenda { get; set; }
        [Required(ErrorMessage = "Empresa/Revenda não informados!")]
        public string EmpresaRevenda { get; set; }
        public bool? SituacaoAbertos { get; set; }
        public bool? SituacaoFechados { get; set; }
        public DateTime? DataPrevistaInicial { get; set; }
        public DateTime? DataPrevistaFinal { get; set; }
        public string MotivosEvasao { get; set; }

    }
}
