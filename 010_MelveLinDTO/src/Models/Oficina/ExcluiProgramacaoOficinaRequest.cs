/*
 * Four plain shapes: a request that adds Usuario and an optional PerguntaExcluirItem string to the
 * schedule key, a bare schedule key, a set of link numbers, and a key extended with a service and
 * a DataIni to DataFim span.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ExcluiProgramacaoOficinaRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Mecanico { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public DateTime DtaAgendamento { get; set; }
        public string PerguntaExcluirItem { get; set; }
    }

    public class HorarioAgendadoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public DateTime DtaAgendamento { get; set; }
    }

    /// <summary>
    /// Every field is nullable, so each link number can be absent independently.
    /// </summary>
    public class DadosAgendaMecanicoCopia
    {
        public long? Contato { get; set; }
        public int? NroSolicitacao { get; set; }
        public int? NroLancamento { get; set; }
        public int? NroOs { get; set; }
        public int? NroLancamentoOs { get; set; }
    }

    /// <summary>
    /// Adds Servico, NroOs and NroLancamento to the key, plus a span from DataIni to DataFim.
    /// </summary>
    public class MesmoServicoAgendadoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public int Servico { get; set; }
        public DateTime DataIni { get; set; }
        public DateTime DataFim { get; set; }
    }
}
