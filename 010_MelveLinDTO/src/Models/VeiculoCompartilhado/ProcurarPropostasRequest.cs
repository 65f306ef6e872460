/*
 * Holds the filters for a proposal search. Empresa, Revenda and Usuario are required, and every
 * other field is nullable or a string, so each can be left as null. PropostasAgendaParametroModel
 * builds one from an agenda's stored configuration through GetConfiguracaoJson, so the shape of
 * this class decides what that configuration can fill.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ProcurarPropostasRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        public int? Proposta { get; set; }
        public int? NumeroNota { get; set; }
        public string Veiculo { get; set; }
        public string Ficha { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public int? Cliente { get; set; }
        public int? Avaliacao { get; set; }
        /// <summary>
        /// Emission and billing dates come in Ini/Fim pairs that bound a range, and either end of a
        /// pair can be null by itself.
        /// </summary>
        public DateTime? DataEmissaoIniProposta { get; set; }
        public DateTime? DataEmissaoFimProposta { get; set; }
        public DateTime? DataFaturamentoIniProposta { get; set; }
        public DateTime? DataFaturamentoFimProposta { get; set; }
        public string DepartamentoSelecionado { get; set; }
        public string VendedorSelecionado { get; set; }
        public string RevendaSelecionado { get; set; }
        public int? ConsiderarRevenda { get; set; }
        public float? ValorCondPagto { get; set; }
        /// <summary>
        /// The situation filters from Aberta to Encerrada are separate nullable chars rather than
        /// one value, so several of them can be set at once.
        /// </summary>
        public char? Aberta { get; set; }
        public char? Pendente { get; set; }
        public char? AprovadaGer { get; set; }
        public char? AprovadaFin { get; set; }
        public char? NfEmitida { get; set; }
        public char? Cancelada { get; set; }
        public char? Encerrada { get; set; }
        public int? TipoVenda { get; set; }
        public int? NovoUsado { get; set; }
        public int? TipoProposta { get; set; }
        public string SegmentoSelecionado { get; set; }
        public string NegociacaoDDX { get; set; }
        public char? VisualizarVendaDireta { get; set; }
        public char? FirmOrder { get; set; }
        public string SituacaoVeiculoSelecionado { get; set; }
        public DateTime? DataProcessamento { get; set; }
    }
}
