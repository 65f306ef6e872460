/*
 * Holds optional filters NumeroOs, WorkOrderOld, Origem and a date range; every field is nullable
 * or a string, so an empty request passes validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaExclusaoOsFiltroRequest
    {
        [Range(0, 9999999, ErrorMessage = "O valor deve estar entre 0 e 9999999.")]
        public int? NumeroOs { get; set; }

        [MaxLength(36, ErrorMessage = "Número máximo de caracteres permitidos são 36.")]
        public string WorkOrderOld { get; set; }

        /// <summary>
        /// Null passes; otherwise only O or A, which the message reads as Ordem de Serviço or
        /// Agendamento.
        /// </summary>
        [RegularExpression("[OA]", ErrorMessage = "Valores permitidos são O -> Ordem de Serviço e A -> Agendamento.")]
        public char? Origem { get; set; }

        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
    }
}
