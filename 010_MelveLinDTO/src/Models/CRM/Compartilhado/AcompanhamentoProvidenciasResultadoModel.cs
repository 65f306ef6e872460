/*
 * Holds one row of a follow-up result as plain public fields rather than properties. Keys such as
 * Cliente, Empresa, Revenda, Contato and Providencia are non-nullable, so they are always present.
 * Optional values use nullable types and stay null when absent.
 */
using System;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class AcompanhamentoProvidenciasResultadoModel
    {
        public string Tipo;
        public string Iniciativa;
        public DateTime DataProvidencia;
        public string NomeCliente;
        public string FormaDeContato;
        public string DescricaoAtendimento;
        public int Cliente;
        public int UsuarioEncaminhadoContato;
        public string Usuario;
        public int Empresa;
        public int Revenda;
        public long Contato;
        public long Providencia;
        public int UsuarioProvidencia;
        public int UsuarioEncaminhadoProvidencia;
        public DateTime? DataHoraAgendada;
        /// <summary>
        /// A nullable char stores a single-letter flag, and null means no answer was recorded.
        /// </summary>
        public char? FalouCliente;
        public string OrigemContato;
        public string MotivoDeVendaPerdida;
        public int? Proposta;
        public string AbertoPor;
        public string PrimeiroEncaminhado;
        public string OrigemDeTrafego;
        public string SubtipoDeTrafego;
        /// <summary>
        /// Day and month are kept as separate nullable ints with no year, so either one can be
        /// missing.
        /// </summary>
        public int? DiaAniversario;
        public int? MesAniversario;
        public string Aniversariante;
        public string MotivoNaoFechouNegocio;
        public char? AcaoCorretiva;
        /// <summary>
        /// Each of the three DDD/Telefone pairs is nullable on its own, so a row can carry a number
        /// in one slot and leave another empty.
        /// </summary>
        public int? DDD1;
        public long? Telefone1;
        public int? DDD2;
        public long? Telefone2;
        public int? DDD3;
        public long? Telefone3;
        public string DescricaoEvento;
    }
}
