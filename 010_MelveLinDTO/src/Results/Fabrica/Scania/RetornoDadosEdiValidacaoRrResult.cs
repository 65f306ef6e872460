/*
 * Models a validation reply made of a numeric code, a description and an optional list of detail
 * rows. Each detail row names a date, source, field, received value, message and sequence.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class RetornoDadosEdiValidacaoRrResult
	{
        public int? CodigoRetorno { get; set; }        

        public string? DescricaoRetorno { get; set; }

        /// <summary>
        /// The list may be null or empty, and nothing here tells the two apart.
        /// </summary>
        public List<RetornoDadosEdiValidacaoRrDetalhesResult>? ListaDetalhesRetorno { get; set; }
    }

    public class RetornoDadosEdiValidacaoRrDetalhesResult
    {
		public DateTime? DataValidacaoRr { get; set; }

		public string? FonteErro { get; set; }
		
		public string? CampoComErro { get; set; }
		
		public string? ValorRecebido { get; set; }
		
		public string? MensagemValidacao { get; set; }
		
		public string? Sequencia { get; set; }
    }
}
