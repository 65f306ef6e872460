/*
 * Defines the service-order target of an item transfer, validated field by field to digit-count
 * ranges, and three envelopes that carry it alongside Oficina request and item types.
 * ValidaItensSelecionadosResult returns a list of NroOsTransferirItemModel with the items, and
 * TransferirFinalRequest carries a single NroOsTransferirItemModel with the same request and item
 * list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class NroOsTransferirItemModel
    {
        [Required]
		[Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
		public int NroOs { get; set; }


		/// <summary>
		/// Contato is long because 9999999999 exceeds int.MaxValue, and the mixed int and long
		/// bounds make the attribute use its double overload.
		/// </summary>
		[Required]
		[Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
		public long Contato { get; set; }

		[Required]
		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int Empresa { get; set; }

		[Required]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Revenda { get; set; }

		[Required]
		[MaxLength(3)]
		public string Orcamentos { get; set; }
	}


	public class ValidaItensSelecionadosRequest
	{
        public MelveLin.DTO.Models.Oficina.AbreTransferirItemOsRequest Request { get; set; }
        public List<MelveLin.DTO.Models.Oficina.TransferirItemInfo> ListaItens { get; set; }
    }

	public class ValidaItensSelecionadosResult
	{
		public List<NroOsTransferirItemModel> ListaNroOs { get; set; }
		public List<MelveLin.DTO.Models.Oficina.TransferirItemInfo> ListaItens { get; set; }
	}

	public class TransferirFinalRequest
	{
		public MelveLin.DTO.Models.Oficina.AbreTransferirItemOsRequest Request { get; set; }
		public NroOsTransferirItemModel NroOsSelecionada { get; set; }
		public List<MelveLin.DTO.Models.Oficina.TransferirItemInfo> ListaItens { get; set; }
		public string PerguntaSolicitarFuncao { get; set; }
	}
}
