/*
 * Update models for a Kafka parameter record. The update model copies the listed settings from the
 * new data while keeping the sequence number of the record being replaced, so both old and new
 * sequence numbers travel together. A wrapper pairs the new data with its identifier, and a base
 * class holds the two required mapped columns.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
	public class ScaParametroKafkaUpdateModel : ScaParametroKafkaModel
	{
		public int OriginalSequencia { get; set; }

		/// <summary>
		/// Both arguments are dereferenced without checks, so passing null for either throws
		/// NullReferenceException.
		/// </summary>
		public ScaParametroKafkaUpdateModel(ScaParametroKafkaModel registroBase, ScaParametroKafkaBaseModel registroOriginal)
		{
			// The old and new sequence numbers are kept apart; for example, original 3 with base 5
			// yields OriginalSequencia 3 and Sequencia 5.
			OriginalSequencia = registroOriginal.Sequencia;
			Sequencia = registroBase.Sequencia;
			Bootstrapservers = registroBase.Bootstrapservers;
			Securityprotocol = registroBase.Securityprotocol;
			Timeout = registroBase.Timeout;
			Sslcalocation = registroBase.Sslcalocation;
			Sslcerticicatelocation = registroBase.Sslcerticicatelocation;
			Sslkeylocation = registroBase.Sslkeylocation;
			Groupid = registroBase.Groupid;
			TopicoProducao = registroBase.TopicoProducao;
			TopicoTeste = registroBase.TopicoTeste;
			TopicoAtivo = registroBase.TopicoAtivo;
			Autooffsetreset = registroBase.Autooffsetreset;
			DtaCadastro = registroBase.DtaCadastro;
			NumMsgLidasFila = registroBase.NumMsgLidasFila;
			AtrasoEventosRemoved = registroBase.AtrasoEventosRemoved;
		}

	}

	public class ScaParametroKafkaEstruturaUpdateModel
	{
		public ScaParametroKafkaModel NovosDadosRegistro { get; set; }
		/// <summary>
		/// Selects the existing record, while NovosDadosRegistro carries its replacement values.
		/// </summary>
		public ScaParametroKafkaBaseModel IdentificadorRegistro { get; set; }
	}

	public class ScaParametroBaseModel
	{
		[Required]
		[System.ComponentModel.DataAnnotations.Schema.Column("EMPRESA")]
		public int Empresa { get; set; }

		[Required]
		[System.ComponentModel.DataAnnotations.Schema.Column("REVENDA")]
		public int Revenda { get; set; }
	}
}
