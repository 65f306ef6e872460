using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Fabrica.RENNOTIA
{
	/// <summary>
	/// Classe mode dos dados dos parametes na default da API de LOG
	/// </summary>
	public class RennotiaPortalClientesLogParametrosDefaultResult
	{
		/// <summary>
		/// Propriedade de codigo da empresa.
		/// </summary>
		[Required]
		public int Empresa { get; set; }
		/// <summary>
		/// Propriedade de codigo da revenda.
		/// </summary>
		[Required]
		public int Revenda { get; set; }
		/// <summary>
		/// Propriedade de data inicio da consulta.
		/// </summary>
		[Required]
		public DateTime DataInicio { get; set; }
		/// <summary>
		/// Propriedade de data final da consulta.
		/// </summary>
		[Required]
		public DateTime DataFim { get; set; }
		/// <summary>
		/// Propriedade de sucesso da mensagem.
		/// S - Sucesso, N - Não Sucesso e T - Total
		/// </summary>
		[Required]
		[RegularExpression("[SNT]", ErrorMessage = "Apenas os caracteres S, N ou T são permitidos")]
		public string Sucesso { get; set; }
		/// <summary>
		/// Propriedade de codigo cadastrado como canonico
		/// </summary>
		[Required]
		public int Canonico { get; set; }
		/// <summary>
		/// Propriedade de direção da mensagem.
		/// </summary>
		[Required]
		public int MensagemDirecao { get; set; }
		/// <summary>
		/// Propriedade de status da mensagem.
		/// </summary>
		[Required]
		public int MensagemStatus { get; set; }
		/// <summary>
		/// Propriedade mensagem de tipo.
		/// </summary>
		[Required]
		public int MensagemTipo { get; set; }
		/// <summary>
		/// Propriedade lista de valores disponiveis para sucesso.
		/// </summary>
		public List<RennotiaPortalClientesLogSucesso> ListaSucesso { get; set; }
		/// <summary>
		/// Propriedade de lista de canonicos.
		/// </summary>
		public List<RennotiaPortalClientesLogCanonico> ListaCanonico { get; set; }
		/// <summary>
		/// Propriedade Direção da mensagem.
		/// </summary>
		public List<RennotiaPortalClientesLogMensagemDirecao> ListaMensagemDirecao { get; set; }
		/// <summary>
		/// Propriedade de status da mensagem.
		/// </summary>
		public List<RennotiaPortalClientesLogMensagemStatus> ListaMensagemStatus { get; set; }
		/// <summary>
		/// Propriedade de tipo de mensagem.
		/// </summary>
		public List<RennotiaPortalClientesLogMensagemTipo> ListaMensagemTipo { get; set; }
	}
}
