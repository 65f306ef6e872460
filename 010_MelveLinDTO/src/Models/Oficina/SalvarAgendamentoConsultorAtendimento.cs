/*
 * Attendance half of a consultant scheduling save, held by SalvarAgendamentoConsultorRequest as
 * DadosAtendimento. Only DataAgendamento, DataTermino and Status are marked Required. Most other
 * value-type fields are nullable, so an unset field stays null instead of 0.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class SalvarAgendamentoConsultorAtendimento
    {
        /// <summary>
        /// Empresa, Revenda and Contato are non-nullable and carry no validation attributes here.
        /// </summary>
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        /// <summary>
        /// Single-character flags use char?, so each holds one character or null. The class does
        /// not limit which characters are allowed.
        /// </summary>
        public char? Origem { get; set; }

        public int? Situacao { get; set; }

        public int? ClienteEmissaoNF { get; set; }

        public int? ClienteFaturamento { get; set; }

        public string Chassi { get; set; }

        public string Placa { get; set; }

        public int? AnoFabricacao { get; set; }

        public int? AnoModelo { get; set; }

        public int? Vendedor { get; set; }

        public int? VendedorAgendado { get; set; }

        public int? PoliticaPreco { get; set; }

        public string Modelo { get; set; }

        public int? Departamento { get; set; }

        public int? Kilometragem { get; set; }

        /// <summary>
        /// Non-nullable, so Required cannot detect an omitted date: it binds as DateTime.MinValue
        /// and passes.
        /// </summary>
        [Required(ErrorMessage = "'Data do Agendamento' não informada!")]
        public DateTime DataAgendamento { get; set; }

        public DateTime? DataPrevista { get; set; }

        [Required(ErrorMessage = "'Data/Hora de Término' não informada!")]
        public DateTime DataTermino { get; set; }

        /// <summary>
        /// Required rejects a null, empty or whitespace-only Status.
        /// </summary>
        [Required(ErrorMessage = "'Status' não informado!")]
        public string Status { get; set; }

        public string Retorno { get; set; }

        public int? Usuario { get; set; }

        public char? TransporteAlternativo { get; set; }

        public int? ClienteRennotia { get; set; }

        public int? EnderecoRecolha { get; set; }

        public int? EnderecoEntrega { get; set; }

        public char? TipoRecepcao { get; set; }

        public char? TipoEntrega { get; set; }

        /// <summary>
        /// Several optional times follow, each a DateTime? where null means not given.
        /// </summary>
        public DateTime? HorarioEspecial { get; set; }

        public string ObsOutros { get; set; }

        public string ObsCustos { get; set; }

        public string ObsPecas { get; set; }

        public DateTime? HorarioEspecialRecepcao { get; set; }

        public DateTime? HorarioRecolha { get; set; }

        public DateTime? DataTransporteAlternativo { get; set; }

        public char? LavarCarro { get; set; }

        public char? ClienteAguarda { get; set; }

        public char? ContatoBoutique { get; set; }

        public char? PrecisaTesteRodagem { get; set; }

        /// <summary>
        /// A second emission and billing client pair, kept separate from ClienteEmissaoNF and
        /// ClienteFaturamento above.
        /// </summary>
        public int? ClienteEmissaoNFS { get; set; }

        public int? ClienteFaturamentoS { get; set; }

        public char? AgendamentoFlyChat { get; set; }

        public char? ColaboracaoVenda { get; set; }

        public char? AgendamentoInspecao { get; set; }

        public char? AgendamentoExpresso { get; set; }

        public char? VeiculoRebocado { get; set; }

        public char? AtendimentoEnviadoFord { get; set; }

        public string Observacao { get; set; }

        public int? BrirazoSolicitacao { get; set; }
    }
}
