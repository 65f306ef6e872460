/*
 * Response DTO carrying the totals, discounts, dates and item lists for items without an
 * orcamento. It also holds the TituloIRISS and TipoServico fields, which the existing comment
 * links to the serviço rápido.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.Enums;

namespace MelveLin.DTO.Models.Oficina
{
	public class ObterItensSemOrcamentoResponseModel
	{
		/// <summary>
		/// These decimal totals are only carried here; no property in this class derives one from
		/// another.
		/// </summary>
		public decimal TotalPecas { get; set; }

		public decimal TotalServicos { get; set; }

		public decimal TotalBruto { get; set; }

		public decimal ValorPcc { get; set; }

		public decimal ValorIss { get; set; }

		public decimal ValorIcmsDesconto { get; set; }

		public decimal Total { get; set; }

		public decimal PercentualDescontoPeca { get; set; }

		public decimal ValorDescontoPeca { get; set; }

		public decimal PercentualDescontoServico { get; set; }

		public decimal ValorDescontoServico { get; set; }

		/// <summary>
		/// The three dates are nullable, so a response may omit any of them.
		/// </summary>
		public DateTime? DataInicio { get; set; }

		public DateTime? DataFim { get; set; }
		public DateTime? DataValidade { get; set; }

		//Propriedades adicionadas para retorno das descrições e identificadores do serviço rápido.
		public string? TituloIRISS { get; set; }
		public TipoServicoOficinaEnum TipoServico { get; set; }

		//Listas de Serviços e Pecas
		public List<PecasOrcamentoModel> Pecas { get; set; } = new List<PecasOrcamentoModel>();
		public List<ServicosOrcamentoModel> Servicos { get; set; } = new List<ServicosOrcamentoModel>();
	}
}
