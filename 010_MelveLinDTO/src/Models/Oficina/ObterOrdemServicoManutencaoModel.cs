/*
 * Holds the flat header of one maintenance service order: customer, vehicle, dates, flags,
 * franchise values and the location where the service is provided. It stores data only; the length
 * limit on Chassi is the only check declared here. Non-nullable ints and decimals read 0 when a
 * value is absent, so a zero and a missing value look the same. The date fields are nullable and
 * stay null instead.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterOrdemServicoManutencaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int CodigoCliente { get; set; }
        public string NomeCliente { get; set; }
        public string Placa { get; set; }
        public string Modelo { get; set; }
        public string DesModelo { get; set; }
        public string CodFrota { get; set; }
        /// <summary>
        /// AnoFabricacao and AnoModelo are separate ints, and nothing here relates or bounds them.
        /// </summary>
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public int NroOs { get; set; }
        public int SituacaoOS { get; set; }
        public string SituacaoLancamento { get; set; }
        public int NivelCombustivel { get; set; }
        public int NroPrisma { get; set; }
        public string CorPrisma { get; set; }
        public int NroVirada { get; set; }
        public int KM { get; set; }
        public int CategoriaOS { get; set; }
        public DateTime? DtaEmissao { get; set; }
        public DateTime? DtaEncerramento { get; set; }
        public DateTime? DtaConclusao { get; set; }
        public DateTime? DtaPrometida { get; set; }
        public DateTime? DtaPrevistaIniServico { get; set; }
        public DateTime? DtaEfetivaIniServico { get; set; }
        /// <summary>
        /// Yes/no style flags such as TemContrato are held as strings, and no set of allowed values
        /// is enforced on them.
        /// </summary>
        public string TemContrato { get; set; }
        public string OSReceita { get; set; }
        public string OSServExpresso { get; set; }
        public string OSRetrabalho { get; set; }
        public int Contato { get; set; }
        public string PrecisaTesteRodagem { get; set; }
        public string LavarCarro { get; set; }
        public string AgendamentoInspecao { get; set; }
        public string OficDedicadaAtendCampo { get; set; }
        public string AguardaAutorizMontadora { get; set; }
        public string AguardaAutorizCliente { get; set; }
        public int OSOrigem { get; set; }
        public int ServicoOrigem { get; set; }
        public string NumeroCotec { get; set; }
        public string ContratoMVP { get; set; }
        public int NumeroRevisaoYamaha { get; set; }
        public int MotivoRetrabalho { get; set; }
        public string TipoManutencao { get; set; }
        public string IndicadorBreakDown { get; set; }
        /// <summary>
        /// Money values are decimal, so amounts keep exact base-10 cents, and they default to 0
        /// rather than null.
        /// </summary>
        public decimal ValPrevistoServico { get; set; }
        public decimal ValorVeiculoNFVeic { get; set; }
        public string Observacao { get; set; }
        public int ObservacaoPadrao { get; set; }
        public decimal ValFranquia { get; set; }
        public decimal DescontoFranquia { get; set; }
        public string SituacaoFranquia { get; set; }
        public DateTime? DtaFimFranquia { get; set; }
        public string NomeContato { get; set; }
        public int Mecanico { get; set; }
        public DateTime? DtaAgendamento { get; set; }
        public int MunServExt { get; set; }
        public string Localizacao { get; set; }
        public string SiglaUfLocPrest { get; set; }
        public string MunLocPrest { get; set; }
        public string BairroLocPrest { get; set; }
        public string LogLocPrest { get; set; }
        public string ComplEndLocPrest { get; set; }
        public int CepEndLocPrest { get; set; }
        public int NumEndLocPrest { get; set; }
        /// <summary>
        /// MaxLength(17) is checked only when DataAnnotations validation runs. A null Chassi
        /// passes, and an 18-character string fails.
        /// </summary>
        [MaxLength(17)]
        public string Chassi { get; set; }
        public string TipoLogLocPrestst { get; set; }
        /// <summary>
        /// Vendedor is the only nullable int in this class, so an order with no seller yields null
        /// rather than 0.
        /// </summary>
        public int? Vendedor { get; set; }
        public string DeptoDebitoServicoInterno { get; set; }
    }
}
