/*
 * Holds the result of a stock simulation for one item. It includes days in the current month,
 * packaging size, quantities by stock state, reservations, pending entries, reorder points and
 * average stocks in sets suffixed Mp, Pe and I. It then adds availability, demand, a maximum, the
 * suggested quantity and its packaged form, plus the monthly sales history. Any derived instance,
 * such as DetalhesSimulacaoModel, can be passed to the copy constructor, which reads only the base
 * fields.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    public class SimularSimulacaoModel
    {
		public string ItemEstoquePub { get; set; }
		public string DesItemEstoque { get; set; }
		public double DiasMesCorrente { get; set; }
		public double QtdEmbalagem { get; set; }
		public double QtdEstDis { get; set; }
		/// <summary>
		/// These nullable quantities keep null through the copy constructor, so a missing value is
		/// not turned into 0.
		/// </summary>
		public double? QtdContabil { get; set; }
		public double? QtdPedida { get; set; }
		public double? QtdResOficina { get; set; }
		public double? QtdOrcada { get; set; }
		public double? QtdLitigio { get; set; }
		public double? QtdTransito { get; set; }
		public double? QtdTerceiros { get; set; }
		public double? QtdConferencia { get; set; }
		public double? QtdNegociacao { get; set; }
		public double? QtdAlocada { get; set; }
		public double? QtdComprometida { get; set; }
		public double QtdResMp { get; set; }
		public double QtdResPe { get; set; }
		public double QtdResI { get; set; }
		public double QtdPrEntMp { get; set; }
		public double QtdPrEntPe { get; set; }
		public double QtdPrEntI { get; set; }
		public double PontoRepMp { get; set; }
		public double PontoRepPe { get; set; }
		public double PontoRepI { get; set; }
		public double EstMedMp { get; set; }
		public double EstMedPe { get; set; }
		public double EstMedI { get; set; }
		public double Disponivel { get; set; }
		public double DemEntrega { get; set; }
		public double EstMax3 { get; set; }
		public double QtdSugerida { get; set; }
		public double QtdSugEmb { get; set; }
		public List<OcorrenciaVendaModel> OcorrenciaVendas { get; set; }

		public SimularSimulacaoModel() { }

		/// <summary>
		/// Copies every field except ItemEstoquePub and DesItemEstoque, which stay null.
		/// OcorrenciaVendas shares the same list object, so adding a month through either model
		/// shows in both.
		/// </summary>
		public SimularSimulacaoModel(SimularSimulacaoModel model)
		{
			DiasMesCorrente = model.DiasMesCorrente;
			QtdEmbalagem = model.QtdEmbalagem;
			QtdEstDis = model.QtdEstDis;
			QtdContabil = model.QtdContabil;
			QtdPedida = model.QtdPedida;
			QtdResOficina = model.QtdResOficina;
			QtdOrcada = model.QtdOrcada;
			QtdLitigio = model.QtdLitigio;
			QtdTransito = model.QtdTransito;
			QtdTerceiros = model.QtdTerceiros;
			QtdConferencia = model.QtdConferencia;
			QtdNegociacao = model.QtdNegociacao;
			QtdAlocada = model.QtdAlocada;
			QtdComprometida = model.QtdComprometida;
			QtdResMp = model.QtdResMp;
			QtdResPe = model.QtdResPe;
			QtdResI = model.QtdResI;
			QtdPrEntMp = model.QtdPrEntMp;
			QtdPrEntPe = model.QtdPrEntPe;
			QtdPrEntI = model.QtdPrEntI;
			PontoRepMp = model.PontoRepMp;
			PontoRepPe = model.PontoRepPe;
			PontoRepI = model.PontoRepI;
			EstMedMp = model.EstMedMp;
			EstMedPe = model.EstMedPe;
			EstMedI = model.EstMedI;
			Disponivel = model.Disponivel;
			DemEntrega = model.DemEntrega;
			EstMax3 = model.EstMax3;
			QtdSugerida = model.QtdSugerida;
			QtdSugEmb = model.QtdSugEmb;
			OcorrenciaVendas = model.OcorrenciaVendas;
		}
	}
}
